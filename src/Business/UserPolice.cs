namespace IXNETEC.Business
{
    /// <summary>
    /// The police visit (the single user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserPolice : ObservableObject
    {
        public int UserPoliceId { get; set { Set(ref field, value); } }
        public int EarnCount { get; set { Set(ref field, value); } }
        public int RejectCount { get; set { Set(ref field, value); } }
        public int RequireActiveCount { get; set { Set(ref field, value); } }
        public int RequireLeaveCount { get; set { Set(ref field, value); } }
        public int TraderId { get; set { Set(ref field, value); } }
        public string PoliceIntroText { get; set { Set(ref field, value); } }
        public string TraderAccuseText { get; set { Set(ref field, value); } }
        public float Accuracy { get; set { Set(ref field, value); } }
        public int AccusePeriod { get; set { Set(ref field, value); } }
        public long BribeCoin { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }
        public bool AdsWatched { get; set { Set(ref field, value); } }

        /// <summary>
        /// The accused trader, linked by UserService from TraderId; null when none is.
        /// </summary>
        public Trader Trader { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
