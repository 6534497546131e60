/*
 * Holds the player's running play counters as one user row. Unlike most user rows here, it does
 * not derive from ObservableObject, so setting a counter raises no PropertyChanged.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// Counters of the player's play (the single user row).
    /// </summary>
    public class UserStats
    {
        public int UserStatsId { get; set; }
        /// <summary>
        /// Tutorial is a string, not a flag or a step number.
        /// </summary>
        public string Tutorial { get; set; }
        public bool Retained { get; set; }
        public bool Paid { get; set; }
        public int GemsBought { get; set; }
        public int MailWithVideoGems { get; set; }
        public int MailWithoutVideoGems { get; set; }
        public int InvestorGems { get; set; }
        public int AchievementGems { get; set; }
        public int MakeItRainGemSpent { get; set; }
        public int PowerOfHoldingGemSpent { get; set; }
        public int SkillRefreshGemSpent { get; set; }
        /// <summary>
        /// Coin amounts here are long and gem amounts are int, although UserData keeps both
        /// UserCoin and UserGem as long, so gem totals added here must fit an int.
        /// </summary>
        public long DecorationCoinSpent { get; set; }
        public int DecorationGemSpent { get; set; }
        public long TraderCoinProfit { get; set; }
        public long TraderCoinLoss { get; set; }
        public int TraderGemProfit { get; set; }
        public int TraderGemLoss { get; set; }
        public long TraderUpgradeCoinsSpent { get; set; }
        public int InvestorSuccessCount { get; set; }
        public int InvestorFailCount { get; set; }
        /// <summary>
        /// These per-type sell counts sit beside the SellCount that UserInvestmentRecord keeps for
        /// each investment type.
        /// </summary>
        public int BondSellCount { get; set; }
        public int ArtifactSellCount { get; set; }
        public int StockSellCount { get; set; }
        public int TraderCoinGetchaCount { get; set; }
        public int TraderGemGetchaCount { get; set; }
        public int TraderCoinDuplicateCount { get; set; }
        public int TraderGemDuplicateCount { get; set; }
        public int VideoViews { get; set; }
        public int NoPayLeaveCount { get; set; }
        public int RecoverGemCount { get; set; }
        public int RecommendTraderGemCount { get; set; }
    }
}
