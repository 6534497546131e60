namespace IXNETEC.Business
{
    /// <summary>
    /// The player's level of one player skill (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserSkill : ObservableObject
    {
        public int UserSkillId { get; set { Set(ref field, value); } }
        public int SkillId { get; set { Set(ref field, value); } }
        public int Level { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
        public int ActionRemainTime { get; set { Set(ref field, value); } }

        /// <summary>
        /// The upgrade of the current level, linked by UserService; null before the first level.
        /// </summary>
        public SkillUpgrade CurrentSkillUpgrade { get; set { Set(ref field, value); } }

        /// <summary>
        /// The upgrade of the next level, linked by UserService; null at the top level.
        /// </summary>
        public SkillUpgrade NextSkillUpgrade { get; set { Set(ref field, value); } }

        /// <summary>
        /// Linked by UserService from SkillId.
        /// </summary>
        public Skill Skill { get; set { Set(ref field, value); } }

        /// <summary>
        /// Set by UserService while the skill's required skill level is not reached.
        /// </summary>
        public bool Locked { get; set { Set(ref field, value); } }

        /// <summary>
        /// Game time of the last once-a-second update (run time, not stored).
        /// </summary>
        public float LastUpdateTime { get; set { Set(ref field, value); } }
    }
}
