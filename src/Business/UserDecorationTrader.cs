namespace IXNETEC.Business
{
    /// <summary>
    /// The decoration trader who visits with an offer (the single user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserDecorationTrader : ObservableObject
    {
        public int UserDecorationTraderId { get; set { Set(ref field, value); } }
        public int DecorationId { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }
        public float Discount { get; set { Set(ref field, value); } }

        /// <summary>
        /// The decoration on offer, linked by UserService from DecorationId; null when none is.
        /// </summary>
        public Decoration Decoration { get; set { Set(ref field, value); } }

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
