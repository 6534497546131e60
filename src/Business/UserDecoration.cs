namespace IXNETEC.Business
{
    /// <summary>
    /// A decoration the player has bought (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserDecoration : ObservableObject
    {
        public int DecorationId { get; set { Set(ref field, value); } }
        public bool Owned { get; set { Set(ref field, value); } }

        /// <summary>
        /// Linked by UserService from DecorationId.
        /// </summary>
        public Decoration Decoration { get; set { Set(ref field, value); } }
    }
}
