/*
 * Maps the user_data table to one object that holds the player's currencies, several
 * remaining-time counters, launch and sign-out times, and progress flags, all written as one row
 * through SQLite4Unity3d.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;
    using System;

    [Table("user_data")]
    public class UserData : IDataAccessObject
    {
        /// <summary>
        /// Generated by SQLite on insert and written back to the object. Nothing here limits the
        /// table to a single row.
        /// </summary>
        [Column("user_id"), AutoIncrement, PrimaryKey]
		public int UserId { get; set; }

        [Column("player_name")]
        public string PlayerName { get; set; }

        /// <summary>
        /// Coin, gem and learning totals are longs, while offline_vault_coin below is an int and
        /// overflows past about 2.1 billion.
        /// </summary>
        [Column("user_coin")]
        public long UserCoin { get; set; }

        [Column("user_gem")]
        public long UserGem { get; set; }

        [Column("user_learning")]
        public long UserLearning { get; set; }

        /// <summary>
        /// SQLite has no boolean type, so this flag and become_trillionaire are stored as integer 0
        /// or 1.
        /// </summary>
        [Column("inited")]
        public bool Inited { get; set; }

        /// <summary>
        /// How a DateTime is stored, as ticks or as text, follows the SQLite connection's setting
        /// and not this mapping.
        /// </summary>
        [Column("launch_time")]
        public DateTime LaunchTime { get; set; }

        [Column("launch_version")]
        public string LaunchVersion { get; set; }

        [Column("game_time")]
        public float GameTime { get; set; }

        [Column("sign_out_time")]
        public DateTime SignOutTime { get; set; }

        [Column("buy_recommend_remain_time")]
        public int BuyRecommendRemainTime { get; set; }

        [Column("sell_recommend_remain_time")]
        public int SellRecommendRemainTime { get; set; }

        [Column("news_remain_time")]
        public int NewsRemainTime { get; set; }

        [Column("trader_sleep_remain_time")]
        public int TraderSleepRemainTime { get; set; }

        [Column("ads_gem_remain_time")]
        public int AdsGemRemainTime { get; set; }

        [Column("offline_vault_coin")]
        public int OfflineVaultCoin { get; set; }

        [Column("max_profit")]
        public long MaxProfit { get; set; }

        [Column("become_trillionaire")]
        public bool BecomeTrillionaire { get; set; }

        /// <summary>
        /// The column name starts with a capital P. SQLite matches identifiers without regard to
        /// case, so raw queries may use either spelling.
        /// </summary>
        [Column("Police_success_count")]
        public int PoliceSuccessCount { get; set; }


    }
}
