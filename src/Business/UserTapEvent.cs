namespace IXNETEC.Business
{
    /// <summary>
    /// The tap event (the single user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserTapEvent : ObservableObject
    {
        public int UserTapEventId { get; set { Set(ref field, value); } }
        public int Sequence { get; set { Set(ref field, value); } }
        public long Amount { get; set { Set(ref field, value); } }
        public long RequireAmount { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }
        public bool NeedReset { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
