/*
 * Holds one hireable trader as a plain config row. Other rows refer to it by TraderId, among them
 * TraderSkill, TraderDialog, StoreProductBundle, UserPolice, UserRecommendTrader and
 * UserNewsRecord.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// A trader the player can hire (config row).
    /// </summary>
    public class Trader
    {
        public int TraderId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string TraderType { get; set; }
        public string TraderGrade { get; set; }
        /// <summary>
        /// TraderRank is the key that TraderUpgrade, TraderGetcha and TraderInvestmentConfig rows
        /// share; TraderGetcha.IsRank5 tests it against 5.
        /// </summary>
        public int TraderRank { get; set; }
        public string Platform { get; set; }
        public string Body { get; set; }
        public int MaxLevel { get; set; }
        public float GetchaChance { get; set; }
        public float BaseAccuracy { get; set; }
        public int BaseEarnCoin { get; set; }
        public int EarnCoinPeriod { get; set; }
        public int EarnLearningPeriod { get; set; }
        public int FrenzyCoinPerSecond { get; set; }
        public float TradeSuccessRewardChance { get; set; }
        /// <summary>
        /// A currency type kept as a plain string, like the CurrencyType strings of the other
        /// config rows, rather than an enum.
        /// </summary>
        public string TradeSuccessRewardCurrencyType { get; set; }
        public int TradeSuccessRewardCurrencyAmount { get; set; }
        public float TradeSuccessLearningMultiplier { get; set; }
        public float TradeFailLearningMultiplier { get; set; }
        public int TradeFailDisablePeriod { get; set; }
        public float MovementSpeed { get; set; }
        public bool Teleport { get; set; }
        public int RecommendGem { get; set; }
        public string RecommendDialog { get; set; }
    }
}
