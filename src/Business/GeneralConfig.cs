/*
 * Settable properties with no logic or checks; every value stays zero until it is set.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// Game-wide tuning values (the single config row).
    /// </summary>
    public class GeneralConfig
    {
        public int GeneralConfigId { get; set; }
        /// <summary>
        /// SceneBuilder ties its SeatCount of 4 to this value and builds Desk_1 to Desk_4, each
        /// with a matching Computer, Chair and ChairArm sprite, as the office's spots.
        /// </summary>
        public int MaxTraderSpot { get; set; }
        public int GetchaGemAmount { get; set; }
        /// <summary>
        /// Learning is the third currency in Currency, beside Coin and Gem.
        /// </summary>
        public int CoinGetchaDuplicateLearning { get; set; }
        public int GemGetchaDuplicateLearning { get; set; }
        public int TapEventDuration { get; set; }
        public int TapEventRewardGemAmount { get; set; }
        public float TapEventLearningMultiplier { get; set; }
        public int LearningTapCountMin { get; set; }
        public int LearningTapCountMax { get; set; }
        public int MailCooldownTime { get; set; }
        public int DecorationTraderPeriod { get; set; }
        public int DecorationTraderCooldownTime { get; set; }
        public int RecommendTraderPeriod { get; set; }
        public int RecommendTraderCooldownTime { get; set; }
        public float OfflineVaultCapMultiplier { get; set; }
        public int NewsCooldownTime { get; set; }
        public int AdsGemCooldownTime { get; set; }
        public int PlayerDisablePeriod { get; set; }
        public int DistinctTraderCount { get; set; }
        /// <summary>
        /// Normal and Premium match the two TraderGrade values, so each grade has its own
        /// multiplier here and its own reward gem amount below.
        /// </summary>
        public float BailNormalRequireGemMultiplier { get; set; }
        public float BailPremiumRequireGemMultiplier { get; set; }
        public int PoliceSuccessNormalRewardGem { get; set; }
        public int PoliceSuccessPremiumRewardGem { get; set; }
        public int PoliceSuccessCount { get; set; }
    }
}
