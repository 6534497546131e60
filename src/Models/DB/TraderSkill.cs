/*
 * Maps trader_skill rows, each pairing a trader id with a skill id plus a name, an unlock level
 * and a float amount.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("trader_skill")]
    public class TraderSkill : IDataAccessObject
    {
        [Column("trader_skill_id"), AutoIncrement, PrimaryKey]
        public int TraderSkillId { get; set; }

        /// <summary>
        /// trader_id and skill_id are plain integers with no foreign-key or uniqueness constraint,
        /// so the same pair can be stored twice.
        /// </summary>
        [Column("trader_id")]
        public int TraderId { get; set; }

        [Column("skill_id")]
        public int SkillId { get; set; }

        [Column("skill_name")]
        public string SkillName { get; set; }

        [Column("skill_unlock_level")]
        public int SkillUnlockLevel { get; set; }

        [Column("amount")]
        public float Amount { get; set; }
    }
}
