/*
 * Holds one skill level's values as settable properties: its cost in a named currency, amount,
 * duration and cooldown, keyed by SkillId and Level.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// One level of a skill (config row).
    /// </summary>
    public class SkillUpgrade
    {
        public int SkillUpgradeId { get; set; }
        public int SkillId { get; set; }
        public int Level { get; set; }
        public string CurrencyType { get; set; }
        /// <summary>
        /// A long, unlike the int fields, so a cost can exceed int.MaxValue.
        /// </summary>
        public long CurrencyCost { get; set; }
        public float Amount { get; set; }
        public int Duration { get; set; }
        public int CooldownTime { get; set; }
    }
}
