/*
 * Declares the row classes that SQLite4Unity3d maps to database tables for game settings and
 * content. Each class maps to one table through its Table attribute, and each property maps to one
 * column through its Column attribute, so the quoted strings, not the C# names, must match the
 * stored schema. Every class implements the same data-access interface and has an integer primary
 * key that SQLite assigns. None of the classes holds logic or shared state. Rows point at each
 * other only through plain integer id columns, such as trader, skill, investment and store product
 * ids, and no attribute here links them.
 */
using System;
using UnityEngine;
using SQLite4Unity3d;

namespace IXNETEC.Models.DB
{
    /// <summary>
    /// Holds global tuning numbers as columns of one row type. Nothing in the class limits the
    /// table to a single row.
    /// </summary>
    [Table("general_config")]
    public class GeneralConfig : Melsatra.Data.IDataAccessObject
    {
		/// <summary>
		/// With AutoIncrement, inserting a row whose key is still 0 lets SQLite pick the id, and
		/// the library writes the new id back into the property. Every key in this file follows the
		/// same pattern.
		/// </summary>
		[PrimaryKey, AutoIncrement, Column("general_config_id")]
		public int GeneralConfigId { get; set; }
		[Column("max_trader_spot")]
		public int MaxTraderSpot { get; set; }
		[Column("getcha_gem_amount")]
		public int GetchaGemAmount { get; set; }
		[Column("coin_getcha_duplicate_learning")]
		public int CoinGetchaDuplicateLearning { get; set; }
		[Column("gem_getcha_duplicate_learning")]
		public int GemGetchaDuplicateLearning { get; set; }
		[Column("tap_event_duration")]
		public int TapEventDuration { get; set; }
		[Column("tap_event_reward_gem_amount")]
		public int TapEventRewardGemAmount { get; set; }
		/// <summary>
		/// A float maps to a SQLite REAL column. A multiplier such as 1.5 round-trips exactly, but
		/// 0.1 comes back only to float precision.
		/// </summary>
		[Column("tap_event_learning_multiplier")]
		public float TapEventLearningMultiplier { get; set; }
		/// <summary>
		/// The minimum and maximum tap counts are separate columns. The class does not check that
		/// the minimum is no greater than the maximum, so the stored data has to keep that order.
		/// </summary>
		[Column("learning_tap_count_min")]
		public int LearningTapCountMin { get; set; }
		[Column("learning_tap_count_max")]
		public int LearningTapCountMax { get; set; }
		/// <summary>
		/// Cooldowns and periods are bare ints with no unit in their type. The code that reads them
		/// fixes the unit, so keep the stored values in that unit.
		/// </summary>
		[Column("mail_cooldown_time")]
		public int MailCooldownTime { get; set; }
		[Column("decoration_trader_period")]
		public int DecorationTraderPeriod { get; set; }
		[Column("decoration_trader_cooldown_time")]
		public int DecorationTraderCooldownTime { get; set; }
		[Column("recommend_trader_period")]
		public int RecommendTraderPeriod { get; set; }
		[Column("recommend_trader_cooldown_time")]
		public int RecommendTraderCooldownTime { get; set; }
		[Column("offline_vault_cap_multiplier")]
		public float OfflineVaultCapMultiplier { get; set; }
		[Column("news_cooldown_time")]
		public int NewsCooldownTime { get; set; }
		[Column("ads_gem_cooldown_time")]
		public int AdsGemCooldownTime { get; set; }
		[Column("player_disable_period")]
		public int PlayerDisablePeriod { get; set; }
		[Column("distinct_trader_count")]
		public int DistinctTraderCount { get; set; }
		/// <summary>
		/// The two bail multipliers are floats, while the police reward gems below are ints. A
		/// fractional gem reward would need a type change here and in the table.
		/// </summary>
		[Column("bail_normal_require_gem_multiplier")]
		public float BailNormalRequireGemMultiplier { get; set; }
		[Column("bail_premium_require_gem_multiplier")]
		public float BailPremiumRequireGemMultiplier { get; set; }
        [Column("police_success_normal_reward_gem")]
        public int PoliceSuccessNormalRewardGem { get; set; }
        [Column("police_success_premium_reward_gem")]
        public int PoliceSuccessPremiumRewardGem { get; set; }
        [Column("police_success_count")]
        public int PoliceSuccessCount { get; set; }
    }

    /// <summary>
    /// Holds starting amounts as one row type. The columns are all int, so each starting value must
    /// fit within int's 2,147,483,647 limit.
    /// </summary>
    [Table("initial_config")]
    public class InitialConfig : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("initial_config_id")]
		public int InitialConfigId { get; set; }
		[Column("initial_coin")]
		public int InitialCoin { get; set; }
		[Column("initial_gem")]
		public int InitialGem { get; set; }
		[Column("initial_learning")]
		public int InitialLearning { get; set; }
        /// <summary>
        /// Names a trader only by its integer value. No attribute ties it to the trader table, so
        /// an id with no matching trader is not caught here.
        /// </summary>
        [Column("first_getcha_trader_id")]
        public int FirstGetchaTraderId { get; set; }
        [Column("initial_tap_event_require_amount")]
        public int InitialTapEventRequireAmount { get; set; }
        [Column("initial_trader_investment_profit_count")]
        public int InitialTraderInvestmentProfitCount { get; set; }

    }
    /// <summary>
    /// Each mail row carries its kind as free text in MailType. The class has no enum or check
    /// limiting which strings are allowed.
    /// </summary>
    [Table("mail")]
    public class Mail : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("mail_id")]
		public int MailId { get; set; }
		[Column("description")]
		public string Description { get; set; }
		[Column("mail_type")]
		public string MailType { get; set; }
		/// <summary>
		/// The library stores a bool column as an integer, 0 for false and 1 for true.
		/// </summary>
		[Column("watch_ads")]
		public bool WatchAds { get; set; }
		/// <summary>
		/// Amount is a float here, while the store tables hold amounts as long. Whole-number
		/// amounts above about 16,777,216 lose precision in a float.
		/// </summary>
		[Column("amount")]
		public float Amount { get; set; }
		[Column("duration")]
		public int Duration { get; set; }
		[Column("chance")]
		public float Chance { get; set; }
    }
    /// <summary>
    /// A news row points at an investment through InvestmentId by value. PriceChangeFactor is an
    /// int, so fractional factors cannot be stored.
    /// </summary>
    [Table("news")]
    public class News : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("news_id")]
		public int NewsId { get; set; }
		[Column("description")]
		public string Description { get; set; }
		[Column("news_type")]
		public string NewsType { get; set; }
		[Column("investment_id")]
		public int InvestmentId { get; set; }
		[Column("price_change_factor")]
		public int PriceChangeFactor { get; set; }
    }

    /// <summary>
    /// Pairs a news type string with a chance. The strings here and in the news table are separate
    /// columns, so they must be spelled the same to line up.
    /// </summary>
    [Table("news_config")]
    public class NewsConfig : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("news_config_id")]
		public int NewsConfigId { get; set; }
		[Column("news_type")]
		public string NewsType { get; set; }
		[Column("chance")]
		public float Chance { get; set; }
    }

    /// <summary>
    /// Text lines keyed by trader id and text type.
    /// </summary>
    [Table("npc_text")]
    public class NpcText : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("npc_text_id")]
		public int NpcTextId { get; set; }
        /// <summary>
        /// TraderId and NpcTextType each get their own single-column index when the library creates
        /// the table, not one index over both columns.
        /// </summary>
        [Indexed]
		[Column("trader_id")]
		public int TraderId { get; set; }
        [Indexed]
        [Column("npc_text_type")]
        public string NpcTextType { get; set; }
        [Column("text")]
        public string Text { get; set; }
    }

    /// <summary>
    /// Customization items. SkillId and SkillRank tie an item to a skill only by value.
    /// </summary>
    [Table("player_custom")]
    public class PlayerCustom : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("player_custom_id")]
		public int PlayerCustomId { get; set; }
		[Column("sequence")]
		public int Sequence { get; set; }
		[Column("item_name")]
		public string ItemName { get; set; }
		[Column("gender")]
		public string Gender { get; set; }
		[Column("type")]
		public string Type { get; set; }
		[Column("skill_id")]
		public int SkillId { get; set; }
		[Column("skill_amount")]
		public float SkillAmount { get; set; }
		[Column("skill_rank")]
		public int SkillRank { get; set; }
        /// <summary>
        /// UnlockValue is a string column even when it holds a number. Numeric values are kept as
        /// text and must be converted by whoever reads them.
        /// </summary>
        [Column("unlock_type")]
        public string UnlockType { get; set; }
        [Column("unlock_value")]
        public string UnlockValue { get; set; }
        [Column("image_name")]
        public string ImageName { get; set; }
    }

    /// <summary>
    /// Settings for one tradable investment, including its price bounds, lot sizes and refresh
    /// time.
    /// </summary>
    [Table("player_investment")]
    public class PlayerInvestment : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("player_investment_id")]
		public int PlayerInvestmentId { get; set; }
		[Column("investment_name")]
		public string InvestmentName { get; set; }
		[Column("investment_description")]
		public string InvestmentDescription { get; set; }
		[Column("icon")]
		public string Icon { get; set; }
        /// <summary>
        /// The index is created with the table and covers lookups by investment type. It is not
        /// unique, so many rows may share a type.
        /// </summary>
        [Indexed]
		[Column("investment_type")]
		public string InvestmentType { get; set; }
		[Column("unlock_currency_type")]
		public string UnlockCurrencyType { get; set; }
		/// <summary>
		/// A long maps to a 64-bit INTEGER column, so this unlock amount can exceed int's
		/// 2,147,483,647 limit.
		/// </summary>
		[Column("unlock_currency_amount")]
		public long UnlockCurrencyAmount { get; set; }
		/// <summary>
		/// The maximum and minimum price are separate float columns. The class keeps no ordering
		/// between them, so the data must keep the minimum at or below the maximum.
		/// </summary>
		[Column("max_price")]
		public float MaxPrice { get; set; }
		[Column("min_price")]
		public float MinPrice { get; set; }
		[Column("accuracy_price")]
		public float AccuracyPrice { get; set; }
		[Column("change_price_unit")]
		public float ChangePriceUnit { get; set; }
		[Column("lot")]
		public int Lot { get; set; }
		[Column("max_lot")]
		public int MaxLot { get; set; }
		[Column("max_coin_portion")]
		public float MaxCoinPortion { get; set; }
		[Column("investment_refresh_time")]
		public int InvestmentRefreshTime { get; set; }
    }
    /// <summary>
    /// Pattern rows reference an investment through InvestmentId. That column has no index, unlike
    /// the indexed columns elsewhere in this file.
    /// </summary>
    [Table("player_investment_pattern")]
    public class PlayerInvestmentPattern : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("player_investment_pattern_id")]
		public int PlayerInvestmentPatternId { get; set; }
		[Column("investment_id")]
		public int InvestmentId { get; set; }
		[Column("pattern")]
		public int Pattern { get; set; }
		[Column("accuracy")]
		public float Accuracy { get; set; }
		[Column("change_price_bound")]
		public int ChangePriceBound { get; set; }
		[Column("count")]
		public int Count { get; set; }
    }
    
    /// <summary>
    /// Police tuning, kept as inclusive-looking minimum and maximum pairs for counts, bribery
    /// portions and chances. The class does not check that any pair is ordered.
    /// </summary>
    [Table("police_config")]
    public class PoliceConfig : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("police_config_id")]
		public int PoliceConfigId { get; set; }
		[Column("trader_count")]
		public int TraderCount { get; set; }
		[Column("police_standby_count")]
		public int PoliceStandbyCount { get; set; }
		[Column("police_active_min_count")]
		public int PoliceActiveMinCount { get; set; }
		[Column("police_active_max_count")]
		public int PoliceActiveMaxCount { get; set; }
		[Column("police_leave_min_count")]
		public int PoliceLeaveMinCount { get; set; }
		[Column("police_leave_max_count")]
		public int PoliceLeaveMaxCount { get; set; }
		[Column("bribery_min_coin_portion")]
		public float BriberyMinCoinPortion { get; set; }
		[Column("bribery_max_coin_portion")]
		public float BriberyMaxCoinPortion { get; set; }
		[Column("bribery_min_success_chance")]
		public float BriberyMinSuccessChance { get; set; }
		[Column("bribery_max_success_chance")]
		public float BriberyMaxSuccessChance { get; set; }
		/// <summary>
		/// Both jail times are ints in the same unspecified unit as the other periods in this file.
		/// </summary>
		[Column("jail_time")]
		public int JailTime { get; set; }
		[Column("fail_bribery_jail_time")]
		public int FailBriberyJailTime { get; set; }
    }

    /// <summary>
    /// Skill definitions. A skill names its prerequisites through RequireSkillId, RequireSkillLevel
    /// and RequireCompetitionId, all stored as plain ints.
    /// </summary>
    [Table("skill")]
    public class Skill : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("skill_id")]
		public int SkillId { get; set; }
		[Column("name")]
		public string Name { get; set; }
		[Column("description")]
		public string Description { get; set; }
		[Column("require_skill_id")]
		public int RequireSkillId { get; set; }
		[Column("require_skill_level")]
		public int RequireSkillLevel { get; set; }
		[Column("require_competition_id")]
		public int RequireCompetitionId { get; set; }
		[Column("skill_type")]
		public string SkillType { get; set; }
		[Column("icon")]
		public string Icon { get; set; }
    }
    /// <summary>
    /// One row per upgrade step of a skill.
    /// </summary>
    [Table("skill_upgrade")]
    public class SkillUpgrade : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("skill_upgrade_id")]
		public int SkillUpgradeId { get; set; }
        /// <summary>
        /// SkillId and Level are indexed separately and neither index is unique. Two rows with the
        /// same skill and level can both exist, and a reader taking one of them gets whichever the
        /// query returns.
        /// </summary>
        [Indexed]
        [Column("skill_id")]
        public int SkillId { get; set; }
        [Indexed]
        [Column("level")]
        public int Level { get; set; }
        [Column("currency_type")]
        public string CurrencyType { get; set; }
        /// <summary>
        /// Costs are long, so they can exceed the int range that the config tables use.
        /// </summary>
        [Column("currency_cost")]
        public long CurrencyCost { get; set; }
        [Column("amount")]
        public float Amount { get; set; }
        [Column("duration")]
        public int Duration { get; set; }
        [Column("cooldown_time")]
        public int CooldownTime { get; set; }
    }
    /// <summary>
    /// Describes a purchasable product. ProductType is indexed for lookups, and Bonus and
    /// BundleValue are free text.
    /// </summary>
    [Table("store_product")]
    public class StoreProduct : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("store_product_id")]
		public int StoreProductId { get; set; }
		[Column("name")]
		public string Name { get; set; }
        [Indexed]
        [Column("product_type")]
        public string ProductType { get; set; }
        [Column("duration")]
        public int Duration { get; set; }
        /// <summary>
        /// A long amount, which keeps product quantities consistent with the long costs and bundle
        /// amounts.
        /// </summary>
        [Column("amount")]
        public long Amount { get; set; }
        [Column("bonus")]
        public string Bonus { get; set; }
        [Column("description")]
        public string Description { get; set; }
        /// <summary>
        /// Sku is stored as given. Nothing here checks it for empty or duplicate values.
        /// </summary>
        [Column("sku")]
        public string Sku { get; set; }
        [Column("purchase_type")]
        public string PurchaseType { get; set; }
        [Column("purchase_cost")]
        public float PurchaseCost { get; set; }
        [Column("icon")]
        public string Icon { get; set; }
        [Column("bundle_duration")]
        public int BundleDuration { get; set; }
        [Column("bundle_value")]
        public string BundleValue { get; set; }
    }
    /// <summary>
    /// Lists what a product grants. StoreProductId is not indexed, so looking up the lines of one
    /// product scans the table unless the schema adds an index elsewhere.
    /// </summary>
    [Table("store_product_bundle")]
    public class StoreProductBundle : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("store_product_bundle_id")]
		public int StoreProductBundleId { get; set; }
		[Column("store_product_id")]
		public int StoreProductId { get; set; }
        [Indexed]
        [Column("currency_type")]
        public string CurrencyType { get; set; }
        [Column("amount")]
        public long Amount { get; set; }
        /// <summary>
        /// TraderId and DecorationId are both present on every line. The class itself does not say
        /// which one applies to a given currency type.
        /// </summary>
        [Column("trader_id")]
        public int TraderId { get; set; }
        [Column("decoration_id")]
        public int DecorationId { get; set; }
    }

    /// <summary>
    /// Tap event tuning with three numbered cooldown portion and multiplier pairs, each pair stored
    /// as its own two columns.
    /// </summary>
    [Table("tap_event")]
    public class TapEvent : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("tap_event_id")]
		public int TapEventId { get; set; }
		[Column("sequence")]
		public int Sequence { get; set; }
		[Column("coin_tap_multiplier")]
		public int CoinTapMultiplier { get; set; }
		[Column("trader_earn_coin_multiplier")]
		public int TraderEarnCoinMultiplier { get; set; }
		[Column("cooldown_portion_1")]
		public float CooldownPortion1 { get; set; }
		[Column("cooldown_multiplier_1")]
		public float CooldownMultiplier1 { get; set; }
		[Column("cooldown_portion_2")]
		public float CooldownPortion2 { get; set; }
		[Column("cooldown_multiplier_2")]
		public float CooldownMultiplier2 { get; set; }
		[Column("cooldown_portion_3")]
		public float CooldownPortion3 { get; set; }
		[Column("cooldown_multiplier_3")]
		public float CooldownMultiplier3 { get; set; }
		/// <summary>
		/// Mapping goes by the Column string, so the column cooldown_time binds to CoolDownTime
		/// despite the different capitals.
		/// </summary>
		[Column("cooldown_time")]
		public int CoolDownTime { get; set; }
    }

    /// <summary>
    /// Full definition of a trader: identity text, rank, earning rates, trade outcomes and
    /// movement.
    /// </summary>
    [Table("trader")]
    public class Trader : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("trader_id")]
		public int TraderId { get; set; }
		[Column("name")]
		public string Name { get; set; }
		[Column("description")]
		public string Description { get; set; }
		[Column("trader_type")]
		public string TraderType { get; set; }
		[Column("trader_grade")]
		public string TraderGrade { get; set; }
		[Column("trader_rank")]
		public int TraderRank { get; set; }
		[Column("platform")]
		public string Platform { get; set; }
		[Column("body")]
		public string Body { get; set; }
		[Column("max_level")]
		public int MaxLevel { get; set; }
		/// <summary>
		/// GetchaChance is a float. Whether the chances across traders sum to any total is not
		/// enforced here.
		/// </summary>
		[Column("getcha_chance")]
		public float GetchaChance { get; set; }
		[Column("base_accuracy")]
		public float BaseAccuracy { get; set; }
		[Column("base_earn_coin")]
		public int BaseEarnCoin { get; set; }
		[Column("earn_coin_period")]
		public int EarnCoinPeriod { get; set; }
		[Column("earn_learning_period")]
		public int EarnLearningPeriod { get; set; }
		[Column("frenzy_coin_per_second")]
		public int FrenzyCoinPerSecond { get; set; }
		[Column("trade_success_reward_chance")]
		public float TradeSuccessRewardChance { get; set; }
		[Column("trade_success_reward_currency_type")]
		public string TradeSuccessRewardCurrencyType { get; set; }
		[Column("trade_success_reward_currency_amount")]
		public int TradeSuccessRewardCurrencyAmount { get; set; }
		[Column("trade_success_learning_multiplier")]
		public float TradeSuccessLearningMultiplier { get; set; }
		[Column("trade_fail_learning_multiplier")]
		public float TradeFailLearningMultiplier { get; set; }
		[Column("trade_fail_disable_period")]
		public int TradeFailDisablePeriod { get; set; }
        [Column("movement_speed")]
        public float MovementSpeed { get; set; }
        /// <summary>
        /// Teleport is stored as 0 or 1 like every bool in this file.
        /// </summary>
        [Column("teleport")]
        public bool Teleport { get; set; }
        [Column("recommend_gem")]
        public int RecommendGem { get; set; }
        [Column("recommend_dialog")]
        public string RecommendDialog { get; set; }
    }
    /// <summary>
    /// Trader scheduling and frenzy settings. The two frenzy chances are independent floats.
    /// </summary>
    [Table("trader_config")]
    public class TraderConfig : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("trader_config_id")]
		public int TraderConfigId { get; set; }
		[Column("active_trader_count")]
		public int ActiveTraderCount { get; set; }
		[Column("next_buy_recommend_time")]
		public int NextBuyRecommendTime { get; set; }
        [Column("next_sell_recommend_time")]
        public int NextSellRecommendTime { get; set; }
        [Column("trader_sleep_cooldown_time")]
        public int TraderSleepCooldownTime { get; set; }
        [Column("premium_frenzy_chance")]
        public float PremiumFrenzyChance { get; set; }
        [Column("normal_frenzy_chance")]
        public float NormalFrenzyChance { get; set; }
    }
    /// <summary>
    /// Dialog lines keyed like the NPC text table, with separate non-unique indexes on trader id
    /// and dialog type.
    /// </summary>
    [Table("trader_dialog")]
    public class TraderDialog : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("trader_dialog_id")]
		public int TraderDialogId { get; set; }
        [Indexed]
        [Column("trader_id")]
        public int TraderId { get; set; }
        [Indexed]
        [Column("trader_dialog_type")]
        public string TraderDialogType { get; set; }
        [Column("dialog")]
        public string Dialog { get; set; }
    }
    /// <summary>
    /// Chance rows keyed by currency type and trader rank. Neither column is indexed or unique, so
    /// duplicate pairs are possible.
    /// </summary>
    [Table("trader_getcha")]
    public class TraderGetcha : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("trader_getcha_id")]
		public int TraderGetchaId { get; set; }
		[Column("currency_type")]
		public string CurrencyType { get; set; }
		[Column("trader_rank")]
		public int TraderRank { get; set; }
		[Column("chance")]
		public float Chance { get; set; }
    }
    /// <summary>
    /// The coin cost is a long while the count is an int, matching the wider type used for currency
    /// amounts elsewhere in this file.
    /// </summary>
    [Table("trader_getcha_config")]
    public class TraderGetchaConfig : Melsatra.Data.IDataAccessObject
    {
		[PrimaryKey, AutoIncrement, Column("trader_getcha_config_id")]
		public int TraderGetchaConfigId { get; set; }
		[Column("coin_getcha_count")]
		public int CoinGetchaCount { get; set; }
		[Column("trader_getcha_coin")]
		public long TraderGetchaCoin { get; set; }
    }

}
