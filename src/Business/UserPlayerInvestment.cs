namespace IXNETEC.Business
{
    /// <summary>
    /// The player's holding and price chart of one player investment (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserPlayerInvestment : ObservableObject
    {
        public int UserPlayerInvestmentId { get; set { Set(ref field, value); } }
        public int InvestmentId { get; set { Set(ref field, value); } }
        public int LotCount { get; set { Set(ref field, value); } }
        public float BuyPrice { get; set { Set(ref field, value); } }
        public float ChartPrice1 { get; set { Set(ref field, value); } }
        public float ChartPrice2 { get; set { Set(ref field, value); } }
        public float ChartPrice3 { get; set { Set(ref field, value); } }
        public float ChartPrice4 { get; set { Set(ref field, value); } }
        public float CurrentPrice { get; set { Set(ref field, value); } }
        public int RemainRefreshTime { get; set { Set(ref field, value); } }
        public int CurrentPattern { get; set { Set(ref field, value); } }
        public int RemainPatternCount { get; set { Set(ref field, value); } }
        public bool Unlocked { get; set { Set(ref field, value); } }
        public int NewsId { get; set { Set(ref field, value); } }

        /// <summary>
        /// Linked by UserService from InvestmentId.
        /// </summary>
        public PlayerInvestment PlayerInvestment { get; set { Set(ref field, value); } }

        /// <summary>
        /// The news moving the price, linked by UserService from NewsId; null when none is.
        /// </summary>
        public News News { get; set { Set(ref field, value); } }

        /// <summary>
        /// The price pattern running, linked by UserService from CurrentPattern.
        /// </summary>
        public PlayerInvestmentPattern PlayerInvestmentPattern { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
