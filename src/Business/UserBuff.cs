namespace IXNETEC.Business
{
    /// <summary>
    /// A running buff (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserBuff : ObservableObject
    {
        public int UserBuffId { get; set { Set(ref field, value); } }
        public float Amount { get; set { Set(ref field, value); } }
        public string BuffType { get; set { Set(ref field, value); } }
        public int RemainTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
