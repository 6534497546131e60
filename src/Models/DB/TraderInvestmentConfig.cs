/*
 * Maps each row of trader_investment_config to an object whose mixed int and float columns are
 * stored by SQLite4Unity3d as INTEGER and REAL values.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;
    [Table("trader_investment_config")]
    public class TraderInvestmentConfig : IDataAccessObject
    {
        /// <summary>
        /// The database generates this key on insert and writes it back to the object, so callers
        /// leave it at 0 for new rows.
        /// </summary>
        [Column("trader_investment_config_id"), AutoIncrement, PrimaryKey]
        public int TraderInvestmentConfigId { get; set; }

        /// <summary>
        /// Unlike the same columns in trader_investment, investment_type and currency_type carry no
        /// index here, so filters on them scan the whole table.
        /// </summary>
        [Column("investment_type")]
        public string InvestmentType { get; set; }

        [Column("currency_type")]
        public string CurrencyType { get; set; }

        /// <summary>
        /// Nothing makes investment type, currency type and rank unique together, so the table can
        /// hold several rows for the same combination.
        /// </summary>
        [Column("trader_rank")]
        public int TraderRank { get; set; }

        [Column("buy_accuracy")]
        public float BuyAccuracy { get; set; }

        [Column("sell_accuracy")]
        public float SellAccuracy { get; set; }

        /// <summary>
        /// The two multipliers are whole numbers, while the accuracy and portion columns are
        /// floats.
        /// </summary>
        [Column("buy_change_price_unit_multiplier")]
        public int BuyChangePriceUnitMultiplier { get; set; }

        [Column("sell_change_price_unit_multiplier")]
        public int SellChangePriceUnitMultiplier { get; set; }

        [Column("investment_duration")]
        public int InvestmentDuration { get; set; }

        [Column("min_portion")]
        public float MinPortion { get; set; }

        [Column("max_portion")]
        public float MaxPortion { get; set; }

        [Column("recover_gem")]
        public int RecoverGem { get; set; }
    }
}
