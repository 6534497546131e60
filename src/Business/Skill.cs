namespace IXNETEC.Business
{
    /// <summary>
    /// A skill of the player, a trader, a decoration or a customisation item (config row).
    /// </summary>
    public class Skill
    {
        public int SkillId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int RequireSkillId { get; set; }
        public int RequireSkillLevel { get; set; }
        public int RequireCompetitionId { get; set; }
        public string SkillType { get; set; }
        public string Icon { get; set; }
    }
}
