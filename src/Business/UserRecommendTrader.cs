namespace IXNETEC.Business
{
    /// <summary>
    /// The visitor who recommends a trader (the single user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserRecommendTrader : ObservableObject
    {
        public int UserRecommendTraderId { get; set { Set(ref field, value); } }
        public int TraderId { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// The recommended trader, linked by UserService from TraderId; null when none is.
        /// </summary>
        public Trader Trader { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set while a panel shows it, so its timer stands still (run time, not stored).
        /// </summary>
        public bool Paused { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
