/*
 * Maps trader_upgrade rows, each holding per-rank and per-level values such as earnings, accuracy
 * and an upgrade cost.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("trader_upgrade")]
    public class TraderUpgrade : IDataAccessObject
    {
        [Column("trader_upgrade_id"), AutoIncrement, PrimaryKey]
        public int TraderUpgradeId { get; set; }

        /// <summary>
        /// Rank and level carry no unique constraint together, so duplicate rank-level rows are
        /// accepted.
        /// </summary>
        [Column("trader_rank")]
        public int TraderRank { get; set; }

        [Column("level")]
        public int Level { get; set; }

        [Column("earn_coin")]
        public int EarnCoin { get; set; }

        [Column("accuracy")]
        public float Accuracy { get; set; }

        [Column("upgrade_currency_type")]
        public string UpgradeCurrencyType { get; set; }

        /// <summary>
        /// The cost is a long while earn_coin is an int. Both become SQLite INTEGER, so only the C#
        /// type caps earn_coin at 32 bits.
        /// </summary>
        [Column("upgrade_currency_cost")]
        public long UpgradeCurrencyCost { get; set; }
    }
}
