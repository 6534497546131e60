using System;

namespace IXNETEC.Business
{
    /// <summary>
    /// The player's currencies, timers and flags (the single user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserData : ObservableObject
    {
        public int UserId { get; set { Set(ref field, value); } }
        public string PlayerName { get; set { Set(ref field, value); } }
        public long UserCoin { get; set { Set(ref field, value); } }
        public long UserGem { get; set { Set(ref field, value); } }
        public long UserLearning { get; set { Set(ref field, value); } }
        public bool Inited { get; set { Set(ref field, value); } }
        public DateTime LaunchTime { get; set { Set(ref field, value); } }
        public string LaunchVersion { get; set { Set(ref field, value); } }
        public float GameTime { get; set { Set(ref field, value); } }
        public DateTime SignOutTime { get; set { Set(ref field, value); } }
        public int BuyRecommendRemainTime { get; set { Set(ref field, value); } }
        public int SellRecommendRemainTime { get; set { Set(ref field, value); } }
        public int NewsRemainTime { get; set { Set(ref field, value); } }
        public int TraderSleepRemainTime { get; set { Set(ref field, value); } }
        public int AdsGemRemainTime { get; set { Set(ref field, value); } }
        public int OfflineVaultCoin { get; set { Set(ref field, value); } }
        public long MaxProfit { get; set { Set(ref field, value); } }
        public bool BecomeTrillionaire { get; set { Set(ref field, value); } }
        public int PoliceSuccessCount { get; set { Set(ref field, value); } }

        /// <summary>
        /// The buy recommendation the HUD offers; null when there is none (run time).
        /// </summary>
        public UserTraderInvestment BuyRecommendInvestment { get; set { Set(ref field, value); } }

        /// <summary>
        /// The sell recommendation the HUD offers; null when there is none (run time).
        /// </summary>
        public UserTraderInvestment SellRecommendInvestment { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set while an achievement reward waits to be claimed (run time).
        /// </summary>
        public bool HasAchievementReward { get; set { Set(ref field, value); } }

        /// <summary>
        /// The news item the HUD shows; null when there is none (run time).
        /// </summary>
        public UserNewsRecord CurrentNewsRecord { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// Taps counted towards the next learning reward (run time).
        /// </summary>
        public int CurrentLearningTapCount { get; set { Set(ref field, value); } }

        /// <summary>
        /// Taps that earn the next learning reward (run time).
        /// </summary>
        public int RewardLearningTapCount { get; set { Set(ref field, value); } }
    }
}
