-- The game's data: the config and translation tables, built into app.gamedata at each start
-- (the data ships with the version); each table as its [Table] row class in src/Models/DB maps it.

CREATE TABLE "achievement" (
    "achievement_id" integer PRIMARY KEY AUTOINCREMENT,
    "social_achievement_id" varchar,
    "title" varchar,
    "rating" integer,
    "achievement_type" varchar,
    "icon" varchar,
    "amount" integer,
    "reward_type" varchar,
    "reward_amount" integer
);

CREATE TABLE "bubble_text" (
    "bubble_text_id" integer PRIMARY KEY AUTOINCREMENT,
    "bubble_text_type" varchar,
    "bubble_character_type" varchar,
    "trader_id" integer,
    "text" varchar
);

CREATE TABLE "decoration" (
    "decoration_id" integer PRIMARY KEY AUTOINCREMENT,
    "sequence" integer,
    "name" varchar,
    "description" varchar,
    "sell_dialog" varchar,
    "decoration_type" varchar,
    "can_remove" integer,
    "default" integer,
    "trader_only" integer,
    "image" varchar,
    "prefab" varchar,
    "currency_type" varchar,
    "currency_amount" integer,
    "min_discount" float,
    "max_discount" float,
    "earn_currency_type" varchar,
    "earn_currency_amount" integer,
    "earn_cooldown_time" integer,
    "decoration_trader_chance" float,
    "theme_id" integer,
    "skill_id" integer,
    "skill_amount" float,
    "skill_rank" integer
);

CREATE TABLE "general_config" (
    "general_config_id" integer PRIMARY KEY AUTOINCREMENT,
    "max_trader_spot" integer,
    "getcha_gem_amount" integer,
    "coin_getcha_duplicate_learning" integer,
    "gem_getcha_duplicate_learning" integer,
    "tap_event_duration" integer,
    "tap_event_reward_gem_amount" integer,
    "tap_event_learning_multiplier" float,
    "learning_tap_count_min" integer,
    "learning_tap_count_max" integer,
    "mail_cooldown_time" integer,
    "decoration_trader_period" integer,
    "decoration_trader_cooldown_time" integer,
    "recommend_trader_period" integer,
    "recommend_trader_cooldown_time" integer,
    "offline_vault_cap_multiplier" float,
    "news_cooldown_time" integer,
    "ads_gem_cooldown_time" integer,
    "player_disable_period" integer,
    "distinct_trader_count" integer,
    "bail_normal_require_gem_multiplier" float,
    "bail_premium_require_gem_multiplier" float,
    "police_success_normal_reward_gem" integer,
    "police_success_premium_reward_gem" integer,
    "police_success_count" integer
);

CREATE TABLE "initial_config" (
    "initial_config_id" integer PRIMARY KEY AUTOINCREMENT,
    "initial_coin" integer,
    "initial_gem" integer,
    "initial_learning" integer,
    "first_getcha_trader_id" integer,
    "initial_tap_event_require_amount" integer,
    "initial_trader_investment_profit_count" integer
);

CREATE TABLE "mail" (
    "mail_id" integer PRIMARY KEY AUTOINCREMENT,
    "description" varchar,
    "mail_type" varchar,
    "watch_ads" integer,
    "amount" float,
    "duration" integer,
    "chance" float
);

CREATE TABLE "news" (
    "news_id" integer PRIMARY KEY AUTOINCREMENT,
    "description" varchar,
    "news_type" varchar,
    "investment_id" integer,
    "price_change_factor" integer
);

CREATE TABLE "news_config" (
    "news_config_id" integer PRIMARY KEY AUTOINCREMENT,
    "news_type" varchar,
    "chance" float
);

CREATE TABLE "npc_text" (
    "npc_text_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_id" integer,
    "npc_text_type" varchar,
    "text" varchar
);

CREATE TABLE "player_custom" (
    "player_custom_id" integer PRIMARY KEY AUTOINCREMENT,
    "sequence" integer,
    "item_name" varchar,
    "gender" varchar,
    "type" varchar,
    "skill_id" integer,
    "skill_amount" float,
    "skill_rank" integer,
    "unlock_type" varchar,
    "unlock_value" varchar,
    "image_name" varchar
);

CREATE TABLE "player_investment" (
    "player_investment_id" integer PRIMARY KEY AUTOINCREMENT,
    "investment_name" varchar,
    "investment_description" varchar,
    "icon" varchar,
    "investment_type" varchar,
    "unlock_currency_type" varchar,
    "unlock_currency_amount" integer,
    "max_price" float,
    "min_price" float,
    "accuracy_price" float,
    "change_price_unit" float,
    "lot" integer,
    "max_lot" integer,
    "max_coin_portion" float,
    "investment_refresh_time" integer
);

CREATE TABLE "player_investment_pattern" (
    "player_investment_pattern_id" integer PRIMARY KEY AUTOINCREMENT,
    "investment_id" integer,
    "pattern" integer,
    "accuracy" float,
    "change_price_bound" integer,
    "count" integer
);

CREATE TABLE "police_config" (
    "police_config_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_count" integer,
    "police_standby_count" integer,
    "police_active_min_count" integer,
    "police_active_max_count" integer,
    "police_leave_min_count" integer,
    "police_leave_max_count" integer,
    "bribery_min_coin_portion" float,
    "bribery_max_coin_portion" float,
    "bribery_min_success_chance" float,
    "bribery_max_success_chance" float,
    "jail_time" integer,
    "fail_bribery_jail_time" integer
);

CREATE TABLE "skill" (
    "skill_id" integer PRIMARY KEY AUTOINCREMENT,
    "name" varchar,
    "description" varchar,
    "require_skill_id" integer,
    "require_skill_level" integer,
    "require_competition_id" integer,
    "skill_type" varchar,
    "icon" varchar
);

CREATE TABLE "skill_upgrade" (
    "skill_upgrade_id" integer PRIMARY KEY AUTOINCREMENT,
    "skill_id" integer,
    "level" integer,
    "currency_type" varchar,
    "currency_cost" integer,
    "amount" float,
    "duration" integer,
    "cooldown_time" integer
);

CREATE TABLE "store_product" (
    "store_product_id" integer PRIMARY KEY AUTOINCREMENT,
    "name" varchar,
    "product_type" varchar,
    "duration" integer,
    "amount" integer,
    "bonus" varchar,
    "description" varchar,
    "sku" varchar,
    "purchase_type" varchar,
    "purchase_cost" float,
    "icon" varchar,
    "bundle_duration" integer,
    "bundle_value" varchar
);

CREATE TABLE "store_product_bundle" (
    "store_product_bundle_id" integer PRIMARY KEY AUTOINCREMENT,
    "store_product_id" integer,
    "currency_type" varchar,
    "amount" integer,
    "trader_id" integer,
    "decoration_id" integer
);

CREATE TABLE "tap_event" (
    "tap_event_id" integer PRIMARY KEY AUTOINCREMENT,
    "sequence" integer,
    "coin_tap_multiplier" integer,
    "trader_earn_coin_multiplier" integer,
    "cooldown_portion_1" float,
    "cooldown_multiplier_1" float,
    "cooldown_portion_2" float,
    "cooldown_multiplier_2" float,
    "cooldown_portion_3" float,
    "cooldown_multiplier_3" float,
    "cooldown_time" integer
);

CREATE TABLE "trader" (
    "trader_id" integer PRIMARY KEY AUTOINCREMENT,
    "name" varchar,
    "description" varchar,
    "trader_type" varchar,
    "trader_grade" varchar,
    "trader_rank" integer,
    "platform" varchar,
    "body" varchar,
    "max_level" integer,
    "getcha_chance" float,
    "base_accuracy" float,
    "base_earn_coin" integer,
    "earn_coin_period" integer,
    "earn_learning_period" integer,
    "frenzy_coin_per_second" integer,
    "trade_success_reward_chance" float,
    "trade_success_reward_currency_type" varchar,
    "trade_success_reward_currency_amount" integer,
    "trade_success_learning_multiplier" float,
    "trade_fail_learning_multiplier" float,
    "trade_fail_disable_period" integer,
    "movement_speed" float,
    "teleport" integer,
    "recommend_gem" integer,
    "recommend_dialog" varchar
);

CREATE TABLE "trader_config" (
    "trader_config_id" integer PRIMARY KEY AUTOINCREMENT,
    "active_trader_count" integer,
    "next_buy_recommend_time" integer,
    "next_sell_recommend_time" integer,
    "trader_sleep_cooldown_time" integer,
    "premium_frenzy_chance" float,
    "normal_frenzy_chance" float
);

CREATE TABLE "trader_dialog" (
    "trader_dialog_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_id" integer,
    "trader_dialog_type" varchar,
    "dialog" varchar
);

CREATE TABLE "trader_getcha" (
    "trader_getcha_id" integer PRIMARY KEY AUTOINCREMENT,
    "currency_type" varchar,
    "trader_rank" integer,
    "chance" float
);

CREATE TABLE "trader_getcha_config" (
    "trader_getcha_config_id" integer PRIMARY KEY AUTOINCREMENT,
    "coin_getcha_count" integer,
    "trader_getcha_coin" integer
);

CREATE TABLE "trader_investment" (
    "trader_investment_id" integer PRIMARY KEY AUTOINCREMENT,
    "investment_name" varchar,
    "icon" varchar,
    "investment_type" varchar,
    "currency_type" varchar,
    "max_price" float,
    "min_price" float,
    "change_price_unit" float,
    "lot" integer,
    "max_total_price" integer,
    "max_total_price_reduce_portion" float,
    "investment_recommend_time" integer
);

CREATE TABLE "trader_investment_config" (
    "trader_investment_config_id" integer PRIMARY KEY AUTOINCREMENT,
    "investment_type" varchar,
    "currency_type" varchar,
    "trader_rank" integer,
    "buy_accuracy" float,
    "sell_accuracy" float,
    "buy_change_price_unit_multiplier" integer,
    "sell_change_price_unit_multiplier" integer,
    "investment_duration" integer,
    "min_portion" float,
    "max_portion" float,
    "recover_gem" integer
);

CREATE TABLE "trader_skill" (
    "trader_skill_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_id" integer,
    "skill_id" integer,
    "skill_name" varchar,
    "skill_unlock_level" integer,
    "amount" float
);

CREATE TABLE "trader_upgrade" (
    "trader_upgrade_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_rank" integer,
    "level" integer,
    "earn_coin" integer,
    "accuracy" float,
    "upgrade_currency_type" varchar,
    "upgrade_currency_cost" integer
);

CREATE TABLE "translation" (
    "en" varchar PRIMARY KEY,
    "zhtw" varchar,
    "zhcn" varchar
);

CREATE INDEX "npc_text_npc_text_type" on "npc_text"("npc_text_type");
CREATE INDEX "npc_text_trader_id" on "npc_text"("trader_id");
CREATE INDEX "player_investment_investment_type" on "player_investment"("investment_type");
CREATE INDEX "skill_upgrade_level" on "skill_upgrade"("level");
CREATE INDEX "skill_upgrade_skill_id" on "skill_upgrade"("skill_id");
CREATE INDEX "store_product_bundle_currency_type" on "store_product_bundle"("currency_type");
CREATE INDEX "store_product_product_type" on "store_product"("product_type");
CREATE INDEX "trader_dialog_trader_dialog_type" on "trader_dialog"("trader_dialog_type");
CREATE INDEX "trader_dialog_trader_id" on "trader_dialog"("trader_id");
CREATE INDEX "trader_investment_currency_type" on "trader_investment"("currency_type");
CREATE INDEX "trader_investment_investment_type" on "trader_investment"("investment_type");
