namespace IXNETEC.Business
{
    /// <summary>
    /// The decoration placed in one decoration slot (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserDecorationType : ObservableObject
    {
        public int UserDecorationTypeId { get; set { Set(ref field, value); } }
        public int DecorationId { get; set { Set(ref field, value); } }
        public string DecorationType { get; set { Set(ref field, value); } }
        public bool Show { get; set { Set(ref field, value); } }
        public int EarnCurrencyRemainTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// Whether the slot may be left empty, copied by UserService from the slot's decorations.
        /// </summary>
        public bool CanRemove { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to the coins the decoration earns, each time it earns; the view pops them (run time).
        /// </summary>
        public int TriggerEarnCoin { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to the learning the decoration earns, each time it earns (run time).
        /// </summary>
        public int TriggerEarnLearning { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to the gems the decoration earns, each time it earns (run time).
        /// </summary>
        public int TriggerPopGem { get; set { Set(ref field, value); } }

        /// <summary>
        /// The placed decoration, linked by UserService from DecorationId; null when the slot is empty.
        /// </summary>
        public Decoration Decoration { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
