namespace IXNETEC.Business
{
    /// <summary>
    /// A trader and its state: owned or not, level, what it is doing (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserTrader : ObservableObject
    {
        public int UserTraderId { get; set { Set(ref field, value); } }
        public int TraderId { get; set { Set(ref field, value); } }
        public int Level { get; set { Set(ref field, value); } }
        public int EarnCoinRemainTime { get; set { Set(ref field, value); } }
        public int EarnLearningRemainTime { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public bool IsOwned { get; set { Set(ref field, value); } }
        public bool IsNew { get; set { Set(ref field, value); } }

        /// <summary>
        /// Linked by UserService from TraderId.
        /// </summary>
        public Trader Trader { get; set { Set(ref field, value); } }

        /// <summary>
        /// The trader's skill, linked by UserService; null when it has none.
        /// </summary>
        public TraderSkill TraderSkill { get; set { Set(ref field, value); } }

        /// <summary>
        /// The upgrade of the current level, linked by UserService.
        /// </summary>
        public TraderUpgrade CurrentTraderUpgrade { get; set { Set(ref field, value); } }

        /// <summary>
        /// The upgrade of the next level, linked by UserService; null at the top level.
        /// </summary>
        public TraderUpgrade NextTraderUpgrade { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to a line the trader says (run time).
        /// </summary>
        public string TriggerBubbleText { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to the coins the trader earns, each time it earns (run time).
        /// </summary>
        public int TriggerEarnCoin { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to the learning the trader earns, each time it earns (run time).
        /// </summary>
        public int TriggerEarnLearning { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to the learning a trade earns (run time).
        /// </summary>
        public int TriggerPopLearning { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last frenzy coin tick (run time).
        /// </summary>
        public float LastUpdateFrenzyTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// Base accuracy of the trader plus what its level adds.
        /// </summary>
        public float Accuracy
        {
            get
            {
                var accuracy = Trader != null ? Trader.BaseAccuracy : 0f;
                return CurrentTraderUpgrade != null ? accuracy + CurrentTraderUpgrade.Accuracy : accuracy;
            }
        }

        /// <summary>
        /// Coins earned each EarnCoinPeriod: base earning of the trader plus what its level adds.
        /// </summary>
        public float EarnCoin
        {
            get
            {
                var earnCoin = Trader != null ? Trader.BaseEarnCoin : 0;
                return CurrentTraderUpgrade != null ? earnCoin + CurrentTraderUpgrade.EarnCoin : earnCoin;
            }
        }

        /// <summary>
        /// A trader can be sent away only while it sits at its desk (one of the Idle actions), not
        /// while it trades, walks, is disabled or is with the police.
        /// </summary>
        public bool CanDismiss
        {
            get
            {
                switch (ActionType)
                {
                    case IXNETEC.Business.ActionType.Idle:
                    case IXNETEC.Business.ActionType.IdleFrenzy:
                    case IXNETEC.Business.ActionType.IdleStop:
                    case IXNETEC.Business.ActionType.IdleSleep:
                    case IXNETEC.Business.ActionType.IdleAwake:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Coin price of an upgrade by more than one level (UpgradeUserTrader with a step other
        /// than 1). Nothing prices such a step, so it stays unaffordable and UpgradeUserTrader
        /// buys the levels the coins cover instead.
        /// </summary>
        public long StepUpgradeCoin { get; set { Set(ref field, value); } } = long.MaxValue;
    }
}
