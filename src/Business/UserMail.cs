namespace IXNETEC.Business
{
    /// <summary>
    /// The mail that comes and goes (the single user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserMail : ObservableObject
    {
        public int UserMailId { get; set { Set(ref field, value); } }
        public int MailId { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }
        public bool AdsWatched { get; set { Set(ref field, value); } }

        /// <summary>
        /// The mail on hand, linked by UserService from MailId; null when none is.
        /// </summary>
        public Mail Mail { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
