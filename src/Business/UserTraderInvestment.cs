namespace IXNETEC.Business
{
    /// <summary>
    /// The investment a trader at a desk recommends or holds (user row).
    /// </summary>
    public class UserTraderInvestment
    {
        public int UserTraderInvestmentId { get; set; }
        public int TraderInvestmentId { get; set; }
        public int Spot { get; set; }
        public int LotCount { get; set; }
        public int TraderInvestmentConfigId { get; set; }
        public float BuyPrice { get; set; }
        public float TargetPrice { get; set; }
        public float TargetPercentage { get; set; }
        public float SellPrice { get; set; }
        public float SellPercentage { get; set; }
        public string ActionType { get; set; }
        public int RemainTime { get; set; }

        /// <summary>
        /// Linked by UserService from TraderInvestmentId.
        /// </summary>
        public TraderInvestment TraderInvestment { get; set; }

        /// <summary>
        /// Linked by UserService from TraderInvestmentConfigId.
        /// </summary>
        public TraderInvestmentConfig TraderInvestmentConfig { get; set; }

        /// <summary>
        /// Set while a panel shows it, so its timer stands still (run time, not stored).
        /// </summary>
        public bool Paused { get; set; }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set; }

        /// <summary>
        /// Price of the whole purchase: lots bought times units a lot times the unit price.
        /// </summary>
        public long TotalBuyPrice
        {
            get { return TraderInvestment != null ? (long)(BuyPrice * LotCount * TraderInvestment.Lot) : 0; }
        }

        /// <summary>
        /// Price of the whole sale: lots held times units a lot times the unit sell price.
        /// </summary>
        public long TotalSellPrice
        {
            get { return TraderInvestment != null ? (long)(SellPrice * LotCount * TraderInvestment.Lot) : 0; }
        }
    }
}
