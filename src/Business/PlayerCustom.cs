using System;

namespace IXNETEC.Business
{
    /// <summary>
    /// A customisation item the player can wear (config row).
    /// </summary>
    public class PlayerCustom
    {
        public int PlayerCustomId { get; set; }
        public int Sequence { get; set; }
        public string ItemName { get; set; }
        public string Gender { get; set; }
        public string Type { get; set; }
        public int SkillId { get; set; }
        public float SkillAmount { get; set; }
        public int SkillRank { get; set; }
        public string UnlockType { get; set; }
        public string UnlockValue { get; set; }
        public string ImageName { get; set; }

        /// <summary>
        /// The skill the item gives, linked by UserService from SkillId; null when it gives none.
        /// </summary>
        public Skill PlayerCustomSkill { get; set; }

        /// <summary>
        /// Gender is "Male" or "Female"; an item with any other value fits both.
        /// </summary>
        public bool ForMale()
        {
            return Gender != "Female";
        }

        public bool ForFemale()
        {
            return Gender != "Male";
        }

        /// <summary>
        /// "Max Coin" and "Achievement" items are claimed once their condition is met. For any
        /// other item, UnlockType is the currency it is bought with.
        /// </summary>
        public bool IsClaimCustom()
        {
            return UnlockType == "Max Coin" || UnlockType == "Achievement";
        }

        /// <summary>
        /// UnlockValue as a number: the price, or the coin record of a "Max Coin" item (capped at
        /// int.MaxValue). A value that is not a number, such as an "Achievement" key "MaxCoin_3",
        /// gives 0.
        /// </summary>
        public int GetIntUnlockValue()
        {
            long value;
            return long.TryParse(UnlockValue, out value) ? (int)Math.Clamp(value, int.MinValue, int.MaxValue) : 0;
        }

        /// <summary>
        /// The front-facing still frame that icons show, named as UserService names the animation
        /// frames: "x_head_front_3" for a head "x". An accessory without an image gives null.
        /// </summary>
        public string GetDisplaySpriteName()
        {
            if (string.IsNullOrEmpty(ImageName))
                return null;

            switch (Type)
            {
                case "Accessory":
                    return ImageName + "_accessory_front_3";
                case "Head":
                    return ImageName + "_head_front_3";
                case "Body":
                    return ImageName + "_stand_body_front_3";
                case "Fire":
                    return ImageName + "_1";
                default:
                    return ImageName;
            }
        }
    }
}
