/*
 * Holds the buy and sell tuning for one trader rank, investment type and currency as a plain
 * config row. Rows are told apart by InvestmentType, CurrencyType and TraderRank.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// How a trader rank buys and sells an investment type (config row).
    /// </summary>
    public class TraderInvestmentConfig
    {
        public int TraderInvestmentConfigId { get; set; }
        public string InvestmentType { get; set; }
        public string CurrencyType { get; set; }
        public int TraderRank { get; set; }
        /// <summary>
        /// Buy and sell each get their own accuracy and price-unit multiplier.
        /// </summary>
        public float BuyAccuracy { get; set; }
        public float SellAccuracy { get; set; }
        public int BuyChangePriceUnitMultiplier { get; set; }
        public int SellChangePriceUnitMultiplier { get; set; }
        public int InvestmentDuration { get; set; }
        public float MinPortion { get; set; }
        public float MaxPortion { get; set; }
        public int RecoverGem { get; set; }
    }
}
