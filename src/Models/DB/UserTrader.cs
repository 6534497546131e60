/*
 * Maps user_trader rows, each holding a trader id, a level, three remaining-time counters, an
 * action type and ownership and newness flags.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_trader")]
    public class UserTrader : IDataAccessObject
    {
        /// <summary>
        /// SQLite generates this key on insert, separate from trader_id.
        /// </summary>
        [Column("user_trader_id"), AutoIncrement, PrimaryKey]
        public int UserTraderId { get; set; }

        /// <summary>
        /// Not unique, so the table can hold more than one row for the same trader id.
        /// </summary>
        [Column("trader_id")]
        public int TraderId { get; set; }

        [Column("level")]
        public int Level { get; set; }

        /// <summary>
        /// These three remaining-time fields are independent int columns, so each counts down
        /// separately.
        /// </summary>
        [Column("earn_coin_remain_time")]
        public int EarnCoinRemainTime { get; set; }

        [Column("earn_learning_remain_time")]
        public int EarnLearningRemainTime { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        /// <summary>
        /// Both flags are stored as integer 0 or 1.
        /// </summary>
        [Column("is_owned")]
        public bool IsOwned { get; set; }

        [Column("is_new")]
        public bool IsNew { get; set; }
    }
}
