/*
 * Plain data with settable properties and no checks; several fields hold the same string values
 * that the Business constants define.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// A decoration the player can buy and place (config row).
    /// </summary>
    public class Decoration
    {
        public int DecorationId { get; set; }
        public int Sequence { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string SellDialog { get; set; }
        public string DecorationType { get; set; }
        public bool CanRemove { get; set; }
        public bool Default { get; set; }
        public bool TraderOnly { get; set; }
        public string Image { get; set; }
        public string Prefab { get; set; }
        /// <summary>
        /// Holds a Currency name such as "Coin" or "Gem", paired with the long CurrencyAmount
        /// below.
        /// </summary>
        public string CurrencyType { get; set; }
        public long CurrencyAmount { get; set; }
        public float MinDiscount { get; set; }
        public float MaxDiscount { get; set; }
        public string EarnCurrencyType { get; set; }
        public int EarnCurrencyAmount { get; set; }
        public int EarnCooldownTime { get; set; }
        public float DecorationTraderChance { get; set; }
        /// <summary>
        /// GetCollectThemeId maps the CollectTheme achievements to this value, so buying a
        /// decoration of theme 2 counts toward CollectTheme01 and buying one of theme 1 counts
        /// toward CollectTheme04.
        /// </summary>
        public int ThemeId { get; set; }
        public int SkillId { get; set; }
        public float SkillAmount { get; set; }
        public int SkillRank { get; set; }
    }
}
