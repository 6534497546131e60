/*
 * Maps each row of the user_trader_investment table to this object through SQLite4Unity3d
 * attributes, so every property is read and written under the column named on it.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    /// <summary>
    /// Saved investment a seated trader holds or is recommending, with prices and an integer
    /// countdown.
    /// </summary>
    [Table("user_trader_investment")]
    public class UserTraderInvestment : IDataAccessObject
    {
        /// <summary>
        /// Key is assigned by SQLite on insert.
        /// </summary>
        [Column("user_trader_investment_id"), AutoIncrement, PrimaryKey]
        public int UserTraderInvestmentId { get; set; }

        /// <summary>
        /// Not this row's own key, which is UserTraderInvestmentId; this column holds another id.
        /// </summary>
        [Column("trader_investment_id")]
        public int TraderInvestmentId { get; set; }

        [Column("spot")]
        public int Spot { get; set; }

        [Column("lot_count")]
        public int LotCount { get; set; }

        [Column("trader_investment_config_id")]
        public int TraderInvestmentConfigId { get; set; }

        /// <summary>
        /// Prices and percentages are stored as single-precision floats.
        /// </summary>
        [Column("buy_price")]
        public float BuyPrice { get; set; }

        [Column("target_price")]
        public float TargetPrice { get; set; }

        [Column("target_percentage")]
        public float TargetPercentage { get; set; }

        [Column("sell_price")]
        public float SellPrice { get; set; }

        [Column("sell_percentage")]
        public float SellPercentage { get; set; }

        /// <summary>
        /// Stored as free text, so the column does not restrict which values appear.
        /// </summary>
        [Column("action_type")]
        public string ActionType { get; set; }

        /// <summary>
        /// An int, so a countdown kept here has no fractional seconds.
        /// </summary>
        [Column("remain_time")]
        public int RemainTime { get; set; }
    }
}
