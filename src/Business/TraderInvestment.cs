/*
 * Holds one investment that traders can recommend, as a plain config row with no logic.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// An investment traders recommend (config row).
    /// </summary>
    public class TraderInvestment
    {
        public int TraderInvestmentId { get; set; }
        public string InvestmentName { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// InvestmentType and CurrencyType are strings that TraderInvestmentConfig rows also carry,
        /// so the two kinds of row can be matched on them.
        /// </summary>
        public string InvestmentType { get; set; }
        public string CurrencyType { get; set; }
        public float MaxPrice { get; set; }
        public float MinPrice { get; set; }
        public float ChangePriceUnit { get; set; }
        public int Lot { get; set; }
        public long MaxTotalPrice { get; set; }
        public float MaxTotalPriceReducePortion { get; set; }
        public int InvestmentRecommendTime { get; set; }
    }
}
