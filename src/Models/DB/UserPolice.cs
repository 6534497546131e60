/*
 * Maps user_police rows that hold earn, reject and requirement counters, a trader id, two text
 * fields, an accuracy, a period, a long coin amount, and an action state with an ads flag.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_police")]
    public class UserPolice : IDataAccessObject
    {
        [Column("user_police_id"), PrimaryKey, AutoIncrement]
        public int UserPoliceId { get; set; }

        /// <summary>
        /// These four counters are ints, and no constraint keeps them non-negative.
        /// </summary>
        [Column("earn_count")]
        public int EarnCount { get; set; }

        [Column("reject_count")]
        public int RejectCount { get; set; }

        [Column("require_active_count")]
        public int RequireActiveCount { get; set; }

        [Column("require_leave_count")]
        public int RequireLeaveCount { get; set; }

        /// <summary>
        /// A plain integer with no foreign-key constraint to any trader table.
        /// </summary>
        [Column("trader_id")]
        public int TraderId { get; set; }

        /// <summary>
        /// Free text columns. A null property is written as NULL, since nothing here marks them
        /// not-null.
        /// </summary>
        [Column("police_intro_text")]
        public string PoliceIntroText { get; set; }

        [Column("trader_accuse_text")]
        public string TraderAccuseText { get; set; }

        [Column("accuracy")]
        public float Accuracy { get; set; }

        [Column("accuse_period")]
        public int AccusePeriod { get; set; }

        /// <summary>
        /// A long, unlike the int counters, so it can hold amounts beyond about 2.1 billion.
        /// </summary>
        [Column("bribe_coin")]
        public long BribeCoin { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }

        /// <summary>
        /// Stored as integer 0 or 1.
        /// </summary>
        [Column("ads_watched")]
        public bool AdsWatched { get; set; }
    }
}
