/*
 * Row type for the achievement table, mapped to snake_case columns by SQLite4Unity3d's Table and
 * Column attributes. AchievementId is the auto-incremented primary key. Amount is stored as a
 * long, while RewardAmount is an int.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace IXNETEC.Models.DB
{
    [Table("achievement")]
    public class Achievement : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("achievement_id")]
        public int AchievementId { get; set; }

        [Column("social_achievement_id")]
        public string SocialAchievementId { get; set; }

        [Column("title")]
        public string Title { get; set; }

        [Column("rating")]
        public int Rating { get; set; }

        [Column("achievement_type")]
        public string AchievementType { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("amount")]
        public long Amount { get; set; }

        [Column("reward_type")]
        public string RewardType { get; set; }

        [Column("reward_amount")]
        public int RewardAmount { get; set; }
    }
}
