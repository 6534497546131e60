using System;

namespace IXNETEC.Business
{
    /// <summary>
    /// The skill a trader has (config row).
    /// </summary>
    public class TraderSkill
    {
        public int TraderSkillId { get; set; }
        public int TraderId { get; set; }
        public int SkillId { get; set; }
        public string SkillName { get; set; }
        public int SkillUnlockLevel { get; set; }
        public float Amount { get; set; }

        /// <summary>
        /// The skill, linked by UserService from SkillId.
        /// </summary>
        public Skill Skill { get; set; }

        /// <summary>
        /// The amount for the "[AMOUNT]" of a skill description, without its sign (the text says
        /// whether it adds or takes off).
        /// </summary>
        public string GetAmountStr()
        {
            return Math.Abs(Amount).ToString();
        }
    }
}
