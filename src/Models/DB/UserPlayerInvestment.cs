/*
 * Maps user_player_investment rows, each holding one investment's lot count, buy price, four chart
 * prices, current price, refresh and pattern counters, an unlocked flag and a news id.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;
    [Table("user_player_investment")]
    public class UserPlayerInvestment : IDataAccessObject
    {
        [Column("user_player_investment_id"), PrimaryKey, AutoIncrement]
        public int UserPlayerInvestmentId { get; set; }

        /// <summary>
        /// Neither unique nor indexed, so one investment id may appear in several rows and lookups
        /// by it scan the table.
        /// </summary>
        [Column("investment_id")]
        public int InvestmentId { get; set; }

        [Column("lot_count")]
        public int LotCount { get; set; }

        [Column("buy_price")]
        public float BuyPrice { get; set; }

        /// <summary>
        /// The chart prices are four fixed columns rather than rows in a child table. Keeping a
        /// fifth value needs a new column and property.
        /// </summary>
        [Column("chart_price_1")]
        public float ChartPrice1 { get; set; }

        [Column("chart_price_2")]
        public float ChartPrice2 { get; set; }

        [Column("chart_price_3")]
        public float ChartPrice3 { get; set; }

        [Column("chart_price_4")]
        public float ChartPrice4 { get; set; }

        [Column("current_price")]
        public float CurrentPrice { get; set; }

        [Column("remain_refresh_time")]
        public int RemainRefreshTime { get; set; }

        /// <summary>
        /// An integer code whose meaning lives outside this mapping. The database does not
        /// range-check it.
        /// </summary>
        [Column("current_pattern")]
        public int CurrentPattern { get; set; }

        [Column("remain_pattern_count")]
        public int RemainPatternCount { get; set; }

        [Column("unlocked")]
        public bool Unlocked { get; set; }

        /// <summary>
        /// A plain integer with no foreign-key constraint.
        /// </summary>
        [Column("news_id")]
        public int NewsId { get; set; }
    }
}
