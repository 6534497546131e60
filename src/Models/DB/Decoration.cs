/*
 * Row type for the decoration table, mapped through SQLite4Unity3d's Table and Column attributes.
 * One row shape serves every decoration kind, so some columns matter only for certain kinds.
 * DecorationId is the auto-incremented primary key.
 */
using System.ComponentModel;
using System.Linq;
using Melsatra.Data;
using SQLite4Unity3d;

namespace IXNETEC.Models.DB
{
    [Table("decoration")]
    public class Decoration : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("decoration_id")]
        public int DecorationId { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }
      
        [Column("name")]
        public string Name { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("sell_dialog")]
        public string SellDialog { get; set; }

        //bg, fg, top, other, skill
        [Column("decoration_type")]
        public string DecorationType { get; set; }

        [Column("can_remove")]
        public bool CanRemove { get; set; }

        /// <summary>
        /// Maps to the column named default. Because default is a C# keyword, that name appears
        /// only in the attribute.
        /// </summary>
        [Column("default")]
        public bool Default { get; set; }

        [Column("trader_only")]
        public bool TraderOnly { get; set; }

        [Column("image")]
        public string Image { get; set; }

        [Column("prefab")]
        public string Prefab { get; set; }

        //Coin, Gem or Trader
        [Column("currency_type")]
        public string CurrencyType { get; set; }

        /// <summary>
        /// Price in the currency named by CurrencyType. It is a long, unlike the int
        /// EarnCurrencyAmount.
        /// </summary>
        [Column("currency_amount")]
        public long CurrencyAmount { get; set; }

        //for toys only, min and max discount from prestige
        [Column("min_discount")]
        public float MinDiscount { get; set; }

        [Column("max_discount")]
        public float MaxDiscount { get; set; }

        //for money tree only, earn trader, coin, or gem
        [Column("earn_currency_type")]
        public string EarnCurrencyType { get; set; }

        /// <summary>
        /// Amount earned each time, in the currency given by EarnCurrencyType.
        /// </summary>
        [Column("earn_currency_amount")]
        public int EarnCurrencyAmount { get; set; }

        [Column("earn_cooldown_time")]
        public int EarnCooldownTime { get; set; }

        //special skill decoration data
        [Column("decoration_trader_chance")]
        public float DecorationTraderChance { get; set; }

        [Column("theme_id")]
        public int ThemeId { get; set; }

        //for skill purpose
        [Column("skill_id")]
        public int SkillId { get; set; }

        /// <summary>
        /// Float size of the skill effect, read together with SkillId and SkillRank.
        /// </summary>
        [Column("skill_amount")]
        public float SkillAmount { get; set; }

        [Column("skill_rank")]
        public int SkillRank { get; set; }
        //end of special skill decoration data
    }
}
