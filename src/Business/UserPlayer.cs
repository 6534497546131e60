namespace IXNETEC.Business
{
    /// <summary>
    /// The player character (the single user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserPlayer : ObservableObject
    {
        public int UserPlayerId { get; set { Set(ref field, value); } }
        public int PlayerCharacterId { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// Taps in the last second; the view speeds the animation up with it (run time).
        /// </summary>
        public int TapCountPerSecond { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to the coins of a tap, each tap; the view pops them (run time).
        /// </summary>
        public long PopEarnCoin { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to a large coin amount to show its effect (run time).
        /// </summary>
        public long TriggerMassiveCoin { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to learning earned, to show it (run time).
        /// </summary>
        public int TriggerEarnLearning { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to learning earned by taps, to pop it (run time).
        /// </summary>
        public int TriggerPopLearning { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to gems earned, to pop them (run time).
        /// </summary>
        public int TriggerPopGem { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to a line the player says (run time).
        /// </summary>
        public string TriggerBubbleText { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set when the player walks up from the desk (run time).
        /// </summary>
        public bool WalkUpFlag { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to true each time a buff starts (run time).
        /// </summary>
        public bool TriggerBuff { get; set { Set(ref field, value); } }

        /// <summary>
        /// The player skill being used; 0 when none is (run time).
        /// </summary>
        public int ActiveSkillId { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set to true each time the worn items change (run time).
        /// </summary>
        public bool TriggerEquip { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// The hundreds digit of PlayerCharacterId is the gender: 101 is male, 201 female. Before
        /// the player has chosen (0) the player counts as male.
        /// </summary>
        public bool IsMale()
        {
            return PlayerCharacterId / 100 != 2;
        }
    }
}
