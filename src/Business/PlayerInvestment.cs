/*
 * Plain data with settable properties and no checks; prices are floats, while the unlock amount is
 * a long, like Decoration.CurrencyAmount.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// An investment the player trades personally (config row).
    /// </summary>
    public class PlayerInvestment
    {
        public int PlayerInvestmentId { get; set; }
        public string InvestmentName { get; set; }
        public string InvestmentDescription { get; set; }
        public string Icon { get; set; }
        public string InvestmentType { get; set; }
        /// <summary>
        /// Named like Decoration.CurrencyType; the Currency class lists Coin, Gem and Learning.
        /// </summary>
        public string UnlockCurrencyType { get; set; }
        public long UnlockCurrencyAmount { get; set; }
        public float MaxPrice { get; set; }
        public float MinPrice { get; set; }
        public float AccuracyPrice { get; set; }
        public float ChangePriceUnit { get; set; }
        public int Lot { get; set; }
        public int MaxLot { get; set; }
        public float MaxCoinPortion { get; set; }
        public int InvestmentRefreshTime { get; set; }
    }
}
