/*
 * Maps each row of the trader_investment table to one object, so SQLite4Unity3d can create the
 * table and read or write rows through these column names instead of the property names.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("trader_investment")]
    public class TraderInvestment : IDataAccessObject
    {
        /// <summary>
        /// SQLite assigns this key on insert. A new object holds 0 until the library writes the
        /// generated id back after Insert.
        /// </summary>
        [Column("trader_investment_id"), AutoIncrement, PrimaryKey]
        public int TraderInvestmentId { get; set; }

        [Column("investment_name")]
        public string InvestmentName { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// Indexed adds a non-unique index, so many rows may share a value while filters on this
        /// column avoid a full table scan.
        /// </summary>
        [Indexed, Column("investment_type")]
        public string InvestmentType { get; set; }

        /// <summary>
        /// This index is separate from the one on investment_type. It is not one composite index
        /// over both columns.
        /// </summary>
        [Indexed, Column("currency_type")]
        public string CurrencyType { get; set; }
        
        [Column("max_price")]
        public float MaxPrice { get; set; }

        [Column("min_price")]
        public float MinPrice { get; set; }

        [Column("change_price_unit")]
        public float ChangePriceUnit { get; set; }

        [Column("lot")]
        public int Lot { get; set; }

        [Column("max_total_price")]
        public long MaxTotalPrice { get; set; }

        [Column("max_total_price_reduce_portion")]
        public float MaxTotalPriceReducePortion { get; set; }

        [Column("investment_recommend_time")]
        public int InvestmentRecommendTime { get; set; }
    }
}
