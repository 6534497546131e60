/*
 * Plain data with settable properties and no logic; unset strings stay null and numbers zero.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// One rating step of an achievement (config row).
    /// </summary>
    public class Achievement
    {
        public int AchievementId { get; set; }
        public string SocialAchievementId { get; set; }
        public string Title { get; set; }
        public int Rating { get; set; }
        /// <summary>
        /// An AchievementType constant, or a CollectTheme key that
        /// AchievementType.GetCollectThemeId maps to a decoration ThemeId.
        /// </summary>
        public string AchievementType { get; set; }
        public string Icon { get; set; }
        public long Amount { get; set; }
        public string RewardType { get; set; }
        public int RewardAmount { get; set; }
    }
}
