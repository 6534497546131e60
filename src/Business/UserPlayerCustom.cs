namespace IXNETEC.Business
{
    /// <summary>
    /// The player's state of one customisation item (user row).
    /// </summary>
    public class UserPlayerCustom
    {
        public int PlayerCustomId { get; set; }
        public int Owned { get; set; }
        public bool Wear { get; set; }

        /// <summary>
        /// Linked by UserService from PlayerCustomId.
        /// </summary>
        public PlayerCustom PlayerCustom { get; set; }

        /// <summary>
        /// Owned holds the item's state: 0 locked, 1 ready to claim, 2 owned.
        /// </summary>
        private const int OwnedClaimable = 1;
        private const int OwnedOwned = 2;

        public bool IsOwned()
        {
            return Owned == OwnedOwned;
        }

        public bool CanClaim()
        {
            return Owned == OwnedClaimable;
        }

        public void SetOwned()
        {
            Owned = OwnedOwned;
        }

        /// <summary>
        /// An owned item stays owned.
        /// </summary>
        public void SetCanClaim()
        {
            if (!IsOwned())
                Owned = OwnedClaimable;
        }
    }
}
