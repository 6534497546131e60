namespace IXNETEC.Business
{
    /// <summary>
    /// A store bundle on offer (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserStoreProductBundle : ObservableObject
    {
        public int UserStoreProductBundleId { get; set { Set(ref field, value); } }
        public int StoreProductId { get; set { Set(ref field, value); } }
        public int RemainTime { get; set { Set(ref field, value); } }
        public bool Purchased { get; set { Set(ref field, value); } }

        /// <summary>
        /// Linked by UserService from StoreProductId.
        /// </summary>
        public StoreProduct StoreProduct { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
