/*
 * Maps user_stats rows, which hold running totals: gems and coins gained or spent by source,
 * trader profit and loss, sell and draw counts, video views and several other counters, all as
 * ints or longs beside two flags and a tutorial string.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_stats")]
    public class UserStats : IDataAccessObject
    {

        /// <summary>
        /// The column is named user_stats, not user_stats_id, so raw SQL must use that name. SQLite
        /// generates the value on insert.
        /// </summary>
        [Column("user_stats"), PrimaryKey,AutoIncrement]
        public int UserStatsId { get; set; }

        /// <summary>
        /// A free-form string. The mapping places no format or length limit on it.
        /// </summary>
        [Column("tutorial")]
        public string Tutorial { get; set; }

        /// <summary>
        /// Both flags are stored as integer 0 or 1.
        /// </summary>
        [Column("retained")]
        public bool Retained { get; set; }

        [Column("paid")]
        public bool Paid { get; set; }

        [Column("gems_bought")]
        public int GemsBought { get; set; }

        [Column("mail_with_video_gems")]
        public int MailWithVideoGems { get; set; }

        [Column("mail_without_video_gems")]
        public int MailWithoutVideoGems { get; set; }

        [Column("investor_gems")]
        public int InvestorGems { get; set; }

        [Column("achievement_gems")]
        public int AchievementGems { get; set; }

        [Column("make_it_rain_gem_spent")]
        public int MakeItRainGemSpent { get; set; }

        [Column("power_of_holding_gem_spent")]
        public int PowerOfHoldingGemSpent { get; set; }

        [Column("skill_refresh_gem_spent")]
        public int SkillRefreshGemSpent { get; set; }

        /// <summary>
        /// Coin totals here and the trader coin profit, loss and upgrade totals are longs, while
        /// gem totals are ints.
        /// </summary>
        [Column("decoration_coin_spent")]
        public long DecorationCoinSpent { get; set; }

        /// <summary>
        /// The property is DecorationGemSpent, but the column is decoration_gem_spend, so raw
        /// queries must use the column spelling.
        /// </summary>
        [Column("decoration_gem_spend")]
        public int DecorationGemSpent { get; set; }

        /// <summary>
        /// Profit and loss are kept in separate non-negative-looking columns rather than one signed
        /// net, though nothing prevents negative values.
        /// </summary>
        [Column("trader_coin_profit")]
        public long TraderCoinProfit { get; set; }

        [Column("trader_coin_loss")]
        public long TraderCoinLoss { get; set; }

        [Column("trader_gem_profit")]
        public int TraderGemProfit { get; set; }

        [Column("trader_gem_loss")]
        public int TraderGemLoss { get; set; }

        [Column("trader_upgrade_coins_spent")]
        public long TraderUpgradeCoinsSpent { get; set; }

        [Column("investor_success_count")]
        public int InvestorSuccessCount { get; set; }

        [Column("investor_fail_count")]
        public int InvestorFailCount { get; set; }

        [Column("bond_sell_count")]
        public int BondSellCount { get; set; }

        [Column("artifact_sell_count")]
        public int ArtifactSellCount { get; set; }

        [Column("stock_sell_count")]
        public int StockSellCount { get; set; }

        /// <summary>
        /// The column names use getcha as written. The coin and gem variants are separate counters.
        /// </summary>
        [Column("trader_coin_getcha_count")]
        public int TraderCoinGetchaCount { get; set; }

        [Column("trader_gem_getcha_count")]
        public int TraderGemGetchaCount { get; set; }

        [Column("trader_coin_duplicate_count")]
        public int TraderCoinDuplicateCount { get; set; }

        [Column("trader_gem_duplicate_count")]
        public int TraderGemDuplicateCount { get; set; }

        [Column("video_views")]
        public int VideoViews { get; set; }

        /// <summary>
        /// Like the other counters, this is a 32-bit int, so increments past about 2.1 billion
        /// overflow.
        /// </summary>
        [Column("no_pay_leave_count")]
        public int NoPayLeaveCount { get; set; }

        [Column("recover_gem_count")]
        public int RecoverGemCount { get; set; }

        [Column("recommend_trader_gem_count")]
        public int RecommendTraderGemCount { get; set; }

    }
}
