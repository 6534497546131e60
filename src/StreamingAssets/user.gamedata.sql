-- The save: the user tables, no rows. Built into user.gamedata where that file is missing
-- (and anew on a reset); each table as its [Table] row class in src/Models/DB maps it.

CREATE TABLE "user_achievement" (
    "user_achievement_id" integer PRIMARY KEY AUTOINCREMENT,
    "achievement_type" varchar,
    "rating" integer,
    "amount" integer
);

CREATE TABLE "user_buff" (
    "user_buff_id" integer PRIMARY KEY AUTOINCREMENT,
    "amount" float,
    "buff_type" varchar,
    "remain_time" integer
);

CREATE TABLE "user_data" (
    "user_id" integer PRIMARY KEY AUTOINCREMENT,
    "player_name" varchar,
    "user_coin" integer,
    "user_gem" integer,
    "user_learning" integer,
    "inited" integer,
    "launch_time" bigint,
    "launch_version" varchar,
    "game_time" float,
    "sign_out_time" bigint,
    "buy_recommend_remain_time" integer,
    "sell_recommend_remain_time" integer,
    "news_remain_time" integer,
    "trader_sleep_remain_time" integer,
    "ads_gem_remain_time" integer,
    "offline_vault_coin" integer,
    "max_profit" integer,
    "become_trillionaire" integer,
    "Police_success_count" integer
);

CREATE TABLE "user_decoration" (
    "decoration_id" integer PRIMARY KEY,
    "owned" integer
);

CREATE TABLE "user_decoration_trader" (
    "user_decoration_trader_id" integer PRIMARY KEY AUTOINCREMENT,
    "decoration_id" integer,
    "action_type" varchar,
    "action_remain_time" integer,
    "discount" float
);

CREATE TABLE "user_decoration_type" (
    "user_decoration_type_id" integer PRIMARY KEY AUTOINCREMENT,
    "decoration_id" integer,
    "decoration_type" varchar,
    "show" integer,
    "earn_currency_remain_time" integer
);

CREATE TABLE "user_investment_record" (
    "user_investment_record_id" integer PRIMARY KEY AUTOINCREMENT,
    "investment_type" varchar,
    "sell_count" integer
);

CREATE TABLE "user_mail" (
    "user_mail_id" integer PRIMARY KEY AUTOINCREMENT,
    "mail_id" integer,
    "action_type" varchar,
    "action_remain_time" integer,
    "ads_watched" integer
);

CREATE TABLE "user_news_record" (
    "user_news_record_id" integer PRIMARY KEY AUTOINCREMENT,
    "news_id" integer,
    "publish_game_time" float,
    "trader_id" integer,
    "investment_id" integer,
    "investment_amount" integer,
    "decoration_id" integer
);

CREATE TABLE "user_player" (
    "user_player_id" integer PRIMARY KEY AUTOINCREMENT,
    "player_character_id" integer,
    "action_type" varchar,
    "action_remain_time" integer
);

CREATE TABLE "user_player_custom" (
    "player_custom_id" integer PRIMARY KEY,
    "owned" integer,
    "wear" integer
);

CREATE TABLE "user_player_investment" (
    "user_player_investment_id" integer PRIMARY KEY AUTOINCREMENT,
    "investment_id" integer,
    "lot_count" integer,
    "buy_price" float,
    "chart_price_1" float,
    "chart_price_2" float,
    "chart_price_3" float,
    "chart_price_4" float,
    "current_price" float,
    "remain_refresh_time" integer,
    "current_pattern" integer,
    "remain_pattern_count" integer,
    "unlocked" integer,
    "news_id" integer
);

CREATE TABLE "user_police" (
    "user_police_id" integer PRIMARY KEY AUTOINCREMENT,
    "earn_count" integer,
    "reject_count" integer,
    "require_active_count" integer,
    "require_leave_count" integer,
    "trader_id" integer,
    "police_intro_text" varchar,
    "trader_accuse_text" varchar,
    "accuracy" float,
    "accuse_period" integer,
    "bribe_coin" integer,
    "action_type" varchar,
    "action_remain_time" integer,
    "ads_watched" integer
);

CREATE TABLE "user_recommend_trader" (
    "user_recommend_trader_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_id" integer,
    "action_type" varchar,
    "action_remain_time" integer
);

CREATE TABLE "user_skill" (
    "user_skill_id" integer PRIMARY KEY AUTOINCREMENT,
    "skill_id" integer,
    "level" integer,
    "action_type" varchar,
    "action_remain_time" integer
);

CREATE TABLE "user_stats" (
    "user_stats" integer PRIMARY KEY AUTOINCREMENT,
    "tutorial" varchar,
    "retained" integer,
    "paid" integer,
    "gems_bought" integer,
    "mail_with_video_gems" integer,
    "mail_without_video_gems" integer,
    "investor_gems" integer,
    "achievement_gems" integer,
    "make_it_rain_gem_spent" integer,
    "power_of_holding_gem_spent" integer,
    "skill_refresh_gem_spent" integer,
    "decoration_coin_spent" integer,
    "decoration_gem_spend" integer,
    "trader_coin_profit" integer,
    "trader_coin_loss" integer,
    "trader_gem_profit" integer,
    "trader_gem_loss" integer,
    "trader_upgrade_coins_spent" integer,
    "investor_success_count" integer,
    "investor_fail_count" integer,
    "bond_sell_count" integer,
    "artifact_sell_count" integer,
    "stock_sell_count" integer,
    "trader_coin_getcha_count" integer,
    "trader_gem_getcha_count" integer,
    "trader_coin_duplicate_count" integer,
    "trader_gem_duplicate_count" integer,
    "video_views" integer,
    "no_pay_leave_count" integer,
    "recover_gem_count" integer,
    "recommend_trader_gem_count" integer
);

CREATE TABLE "user_store_product_bundle" (
    "user_store_product_bundle_id" integer PRIMARY KEY AUTOINCREMENT,
    "store_product_id" integer,
    "remain_time" integer,
    "purchased" integer
);

CREATE TABLE "user_tap_event" (
    "user_tap_event_id" integer PRIMARY KEY AUTOINCREMENT,
    "sequence" integer,
    "amount" integer,
    "require_amount" integer,
    "action_type" varchar,
    "action_remain_time" integer,
    "need_reset" integer
);

CREATE TABLE "user_trader" (
    "user_trader_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_id" integer,
    "level" integer,
    "earn_coin_remain_time" integer,
    "earn_learning_remain_time" integer,
    "action_remain_time" integer,
    "action_type" varchar,
    "is_owned" integer,
    "is_new" integer
);

CREATE TABLE "user_trader_investment" (
    "user_trader_investment_id" integer PRIMARY KEY AUTOINCREMENT,
    "trader_investment_id" integer,
    "spot" integer,
    "lot_count" integer,
    "trader_investment_config_id" integer,
    "buy_price" float,
    "target_price" float,
    "target_percentage" float,
    "sell_price" float,
    "sell_percentage" float,
    "action_type" varchar,
    "remain_time" integer
);

CREATE TABLE "user_trader_spot" (
    "user_trader_spot_id" integer PRIMARY KEY AUTOINCREMENT,
    "user_trader_id" integer,
    "spot" integer,
    "show" integer
);

CREATE TABLE "user_tutorial" (
    "user_tutorial_id" integer PRIMARY KEY AUTOINCREMENT,
    "tutorial_name" varchar,
    "require_tutorial_name" varchar,
    "action_type" varchar
);

