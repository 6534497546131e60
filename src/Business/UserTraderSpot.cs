namespace IXNETEC.Business
{
    /// <summary>
    /// A desk for a trader (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserTraderSpot : ObservableObject
    {
        public int UserTraderSpotId { get; set { Set(ref field, value); } }
        public int UserTraderId { get; set { Set(ref field, value); } }
        public int Spot { get; set { Set(ref field, value); } }
        public bool Show { get; set { Set(ref field, value); } }

        /// <summary>
        /// The trader at the desk, linked by UserService from UserTraderId; null when the desk is free.
        /// </summary>
        public UserTrader UserTrader { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to true each time a buff reaches the trader at the desk (run time).
        /// </summary>
        public bool TriggerBuff { get; set { Set(ref field, value); } }
    }
}
