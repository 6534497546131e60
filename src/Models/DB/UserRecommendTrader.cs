/*
 * Maps user_recommend_trader rows pairing a trader id with an action type and its remaining time.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_recommend_trader")]
    public class UserRecommendTrader : IDataAccessObject
    {
        [Column("user_recommend_trader_id"), AutoIncrement, PrimaryKey]
		public int UserRecommendTraderId { get; set; }

        /// <summary>
        /// Not unique, so the same trader id can appear in several rows.
        /// </summary>
        [Column("trader_id")]
		public int TraderId { get; set; }

        [Column("action_type")]
		public string ActionType { get; set; }

        [Column("action_remain_time")]
		public int ActionRemainTime { get; set; }
    }
}
