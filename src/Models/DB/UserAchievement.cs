/*
 * Maps user_achievement rows, each holding an achievement type with an integer rating and a long
 * amount.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_achievement")]
    public class UserAchievement : IDataAccessObject
    {

        [Column("user_achievement_id"), AutoIncrement, PrimaryKey]
        public int UserAchievementId { get; set; }

        /// <summary>
        /// The type has no unique constraint, so several rows may share one achievement type.
        /// </summary>
        [Column("achievement_type")]
        public string AchievementType { get; set; }

        [Column("rating")]
        public int Rating { get; set; }

        [Column("amount")]
        public long Amount { get; set; }

    }
}
