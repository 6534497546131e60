/*
 * Maps user_skill rows, each holding a skill id, a level and an action type with its remaining
 * time.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_skill")]
    public class UserSkill : IDataAccessObject
    {

        [Column("user_skill_id"), AutoIncrement, PrimaryKey]
		public int UserSkillId { get; set; }

        /// <summary>
        /// Nothing makes skill_id unique, so two rows may record the same skill at different
        /// levels.
        /// </summary>
        [Column("skill_id")]
		public int SkillId { get; set; }

        [Column("level")]
		public int Level { get; set; }

        [Column("action_type")]
		public string ActionType { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }
    }
}
