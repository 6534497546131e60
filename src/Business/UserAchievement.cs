namespace IXNETEC.Business
{
    /// <summary>
    /// The player's progress on one achievement type (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserAchievement : ObservableObject
    {
        public int UserAchievementId { get; set { Set(ref field, value); } }
        public string AchievementType { get; set { Set(ref field, value); } }
        public int Rating { get; set { Set(ref field, value); } }
        public long Amount { get; set { Set(ref field, value); } }

        /// <summary>
        /// The next rating step to reach, linked by UserService from AchievementType and Rating.
        /// </summary>
        public Achievement Achievement { get; set { Set(ref field, value); } }
    }
}
