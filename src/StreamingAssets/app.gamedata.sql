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

-- ---------------------------------------------------------------------------------------------
-- Rows. Plain round values; times are in game seconds, chances and portions are 0..1, skill and
-- buff amounts are whole percentages unless a comment says otherwise. Each INSERT lists the
-- columns in table order, so the comment above it only says what the rows are for.
-- ---------------------------------------------------------------------------------------------

-- general_config: the one row of game rules (4 desks; timed visitors within a minute or two)
INSERT INTO "general_config" VALUES
(1, 4, 30, 5, 20, 20, 5, 0.5, 20, 40, 60, 30, 90, 30, 120, 3600, 15, 300, 5, 2, 0.1, 0.2, 2, 5, 3);

-- initial_config: the start of a new save; trader 101 is the first hire
INSERT INTO "initial_config" VALUES
(1, 0, 50, 10, 101, 20, 3);

-- trader: ranks 1-5 as the collection shows them; 105-107 are Premium (the hire menu previews
-- three distinct premium traders) and can be offered by the visitor for gems
INSERT INTO "trader" VALUES
(101, 'Sam Rivers', 'A cheerful rookie who never misses a coffee break.', 'Rookie', 'Normal', 1, '', 'trader_101', 3, 1.0, 0.5, 5, 5, 20, 2, 0.2, 'Gem', 1, 1.0, 0.5, 10, 1.0, 0, 0, ''),
(102, 'Lena Ward', 'Reads every chart twice before she trades.', 'Analyst', 'Normal', 1, '', 'trader_102', 3, 1.0, 0.5, 5, 5, 20, 2, 0.2, 'Gem', 1, 1.0, 0.5, 10, 1.0, 0, 0, ''),
(103, 'Omar Quinn', 'Fast talker, faster hands.', 'Broker', 'Normal', 2, '', 'trader_103', 3, 1.0, 0.55, 10, 5, 20, 4, 0.2, 'Gem', 1, 1.0, 0.5, 10, 1.2, 0, 0, ''),
(104, 'Rita Chen', 'Has a clean record and intends to keep it.', 'Veteran', 'Normal', 3, '', 'trader_104', 3, 1.0, 0.6, 20, 5, 20, 8, 0.2, 'Gem', 1, 1.0, 0.5, 10, 1.0, 0, 0, ''),
(105, 'Victor Hale', 'Every trading floor knows his name.', 'Star', 'Premium', 4, '', 'trader_105', 3, 1.0, 0.65, 40, 5, 15, 16, 0.3, 'Gem', 2, 1.5, 0.5, 8, 1.2, 0, 100, 'I hear your firm is hiring. I am not cheap, but I am worth it.'),
(106, 'Nova Sterling', 'Turns quiet markets into loud profits.', 'Legend', 'Premium', 5, '', 'trader_106', 3, 1.0, 0.7, 80, 5, 15, 32, 0.3, 'Gem', 3, 2.0, 0.5, 5, 1.5, 0, 200, 'Hire me and your whole team will earn more.'),
(107, 'Max Golden', 'Never sleeps, never stops.', 'Legend', 'Premium', 5, '', 'trader_107', 3, 1.0, 0.7, 80, 5, 15, 32, 0.3, 'Gem', 3, 2.0, 0.5, 5, 1.5, 0, 200, 'Nobody naps on my watch. Want me on your team?');

-- trader_upgrade: earn_coin (per earn period) and accuracy are what the level adds to the trader's base
INSERT INTO "trader_upgrade" VALUES
(1, 1, 1, 0, 0, 'Coin', 0),
(2, 1, 2, 5, 0.05, 'Coin', 100),
(3, 1, 3, 15, 0.1, 'Coin', 300),
(4, 2, 1, 0, 0, 'Coin', 0),
(5, 2, 2, 10, 0.05, 'Coin', 200),
(6, 2, 3, 30, 0.1, 'Coin', 600),
(7, 3, 1, 0, 0, 'Coin', 0),
(8, 3, 2, 20, 0.05, 'Coin', 400),
(9, 3, 3, 60, 0.1, 'Coin', 1200),
(10, 4, 1, 0, 0, 'Coin', 0),
(11, 4, 2, 40, 0.05, 'Coin', 800),
(12, 4, 3, 120, 0.1, 'Coin', 2400),
(13, 5, 1, 0, 0, 'Coin', 0),
(14, 5, 2, 80, 0.05, 'Coin', 1600),
(15, 5, 3, 240, 0.1, 'Coin', 4800);

-- trader_skill: one skill per trader (the code uses the first row of a trader)
INSERT INTO "trader_skill" VALUES
(1, 101, 201, 'Sharp Seller', 1, 20),
(2, 102, 205, 'Keen Eye', 1, 10),
(3, 103, 212, 'Hustler', 1, 20),
(4, 104, 222, 'Clean Record', 1, 20),
(5, 105, 216, 'Frenzy Starter', 1, 50),
(6, 106, 204, 'Team Spirit', 1, 20),
(7, 107, 218, 'Coffee Lover', 1, 100);

-- trader_config: timers by the number of traders at desks (the last row also covers other counts)
INSERT INTO "trader_config" VALUES
(1, 1, 10, 5, 60, 0.2, 0.1),
(2, 2, 8, 5, 60, 0.2, 0.1),
(3, 3, 6, 4, 60, 0.2, 0.1),
(4, 4, 5, 3, 60, 0.2, 0.1);

-- trader_dialog: what each trader says on a buy offer and on a sale
INSERT INTO "trader_dialog" VALUES
(1, 101, 'Buy', 'Boss, this one looks like a bargain!'),
(2, 101, 'SellProfit', 'Told you it was a bargain!'),
(3, 101, 'SellLoss', 'Oops. Coffee is on me.'),
(4, 102, 'Buy', 'The numbers say buy.'),
(5, 102, 'SellProfit', 'Right on the forecast.'),
(6, 102, 'SellLoss', 'The numbers lied to me.'),
(7, 103, 'Buy', 'Quick, before everyone else sees it!'),
(8, 103, 'SellProfit', 'In and out, easy money.'),
(9, 103, 'SellLoss', 'Too fast, even for me.'),
(10, 104, 'Buy', 'A safe pick. Trust me.'),
(11, 104, 'SellProfit', 'Steady wins the race.'),
(12, 104, 'SellLoss', 'That never happened in my day.'),
(13, 105, 'Buy', 'I only pick winners.'),
(14, 105, 'SellProfit', 'As expected.'),
(15, 105, 'SellLoss', 'Even stars have cloudy days.'),
(16, 106, 'Buy', 'This is the one. Buy it now.'),
(17, 106, 'SellProfit', 'Another record for the team.'),
(18, 106, 'SellLoss', 'The market will pay for this.'),
(19, 107, 'Buy', 'I stayed up all night for this deal.'),
(20, 107, 'SellProfit', 'Sleep is for people without profits.'),
(21, 107, 'SellLoss', 'Maybe I should have slept.');

-- trader_getcha: the rank a hire rolls, per currency (chances add up to 1)
INSERT INTO "trader_getcha" VALUES
(1, 'Coin', 1, 0.6),
(2, 'Coin', 2, 0.3),
(3, 'Coin', 3, 0.1),
(4, 'Gem', 3, 0.6),
(5, 'Gem', 4, 0.3),
(6, 'Gem', 5, 0.1);

-- trader_getcha_config: coin price of a hire by coin hires so far (the last row covers the rest)
INSERT INTO "trader_getcha_config" VALUES
(1, 0, 0),
(2, 1, 100),
(3, 2, 300),
(4, 3, 1000);

-- skill: the player skills (Player), then the trader (2xx), customisation (3xx) and decoration
-- (4xx) skills the code names
INSERT INTO "skill" VALUES
(101, 'CEO', 'Earn [AMOUNT] coins per tap.', 0, 0, 0, 'Player', 'skill_101'),
(102, 'Stock Trading License', 'Hold [AMOUNT]% more stock lots.', 101, 2, 0, 'Player', 'skill_102'),
(103, 'Artifact Trading License', 'Hold [AMOUNT]% more artifact lots.', 101, 4, 0, 'Player', 'skill_103'),
(104, 'Bond Trading License', 'Hold [AMOUNT]% more bond lots.', 101, 3, 0, 'Player', 'skill_104'),
(105, 'Katching Moment', 'After [DURATION] seconds, earn [AMOUNT] coins.', 101, 2, 0, 'Player', 'skill_105'),
(106, 'Automated Trading', 'Earn [AMOUNT] coins every second for [DURATION] seconds.', 101, 3, 0, 'Player', 'skill_106'),
(107, 'Major Trade', 'Coins per tap +[AMOUNT]% for [DURATION] seconds.', 101, 4, 0, 'Player', 'skill_107'),
(108, 'Motivational Speech', 'Traders earn [AMOUNT]% more for [DURATION] seconds.', 101, 5, 0, 'Player', 'skill_108'),
(201, 'Sharp Seller', 'This [CLASS] earns [AMOUNT] more coins.', 0, 0, 0, 'Trader', 'skill_201'),
(202, 'Gift Finder', 'Coin gifts in the mail are worth [AMOUNT] more.', 0, 0, 0, 'Trader', 'skill_202'),
(203, 'Tap Coach', 'Coins per tap +[AMOUNT].', 0, 0, 0, 'Trader', 'skill_203'),
(204, 'Team Spirit', 'All rank [RANK] traders earn [AMOUNT] more coins.', 0, 0, 0, 'Trader', 'skill_204'),
(205, 'Keen Eye', 'This [CLASS] gains [AMOUNT] accuracy.', 0, 0, 0, 'Trader', 'skill_205'),
(206, 'Mentor', 'All rank [RANK] traders gain [AMOUNT] accuracy.', 0, 0, 0, 'Trader', 'skill_206'),
(208, 'Quick Study', 'This [CLASS] learns [AMOUNT] more while working.', 0, 0, 0, 'Trader', 'skill_208'),
(209, 'Study Group', 'All rank [RANK] traders learn [AMOUNT] more from trades.', 0, 0, 0, 'Trader', 'skill_209'),
(210, 'Deal Learner', 'This [CLASS] learns [AMOUNT] more from trades.', 0, 0, 0, 'Trader', 'skill_210'),
(211, 'Night Shift', 'The offline vault holds [AMOUNT] more.', 0, 0, 0, 'Trader', 'skill_211'),
(212, 'Hustler', 'Works [AMOUNT] faster and earns more in a frenzy.', 0, 0, 0, 'Trader', 'skill_212'),
(213, 'Bookworm', 'Learns [AMOUNT] faster.', 0, 0, 0, 'Trader', 'skill_213'),
(214, 'Fast Hands', 'Earns coins [AMOUNT] faster.', 0, 0, 0, 'Trader', 'skill_214'),
(215, 'Long Frenzy', 'A frenzy lasts [AMOUNT] longer.', 0, 0, 0, 'Trader', 'skill_215'),
(216, 'Frenzy Starter', 'Frenzy chance +[AMOUNT].', 0, 0, 0, 'Trader', 'skill_216'),
(218, 'Coffee Lover', 'No trader falls asleep while this [CLASS] is at a desk.', 0, 0, 0, 'Trader', 'skill_218'),
(219, 'Investor Magnet', 'Investors come [AMOUNT] seconds sooner.', 0, 0, 0, 'Trader', 'skill_219'),
(220, 'Patient Host', 'Investors stay [AMOUNT] seconds longer.', 0, 0, 0, 'Trader', 'skill_220'),
(221, 'Smooth Talker', 'Bribes succeed [AMOUNT] more often.', 0, 0, 0, 'Trader', 'skill_221'),
(222, 'Clean Record', 'Bribes for this [CLASS] succeed [AMOUNT] more often.', 0, 0, 0, 'Trader', 'skill_222'),
(223, 'Talent Scout', 'Better odds of a top trader: +[AMOUNT].', 0, 0, 0, 'Trader', 'skill_223'),
(224, 'Party Maker', 'Frenzy chance of every trader +[AMOUNT].', 0, 0, 0, 'Trader', 'skill_224'),
(225, 'Good Lawyer', 'Jail time of every trader [AMOUNT].', 0, 0, 0, 'Trader', 'skill_225'),
(226, 'Own Lawyer', 'Jail time of this [CLASS] [AMOUNT].', 0, 0, 0, 'Trader', 'skill_226'),
(227, 'Time Saver', 'Player skill cooldowns [AMOUNT].', 0, 0, 0, 'Trader', 'skill_227'),
(301, 'Charm', 'Bribes succeed [AMOUNT]% more often.', 0, 0, 0, 'PlayerCustom', 'skill_301'),
(302, 'Lucky Charm', 'Better odds of a rank 5 gem hire: +[AMOUNT]%.', 0, 0, 0, 'PlayerCustom', 'skill_302'),
(303, 'Party Spirit', 'Frenzy chance +[AMOUNT]%.', 0, 0, 0, 'PlayerCustom', 'skill_303'),
(304, 'Quick Recovery', 'Player skill cooldowns -[AMOUNT]%.', 0, 0, 0, 'PlayerCustom', 'skill_304'),
(305, 'Boss Look', 'Traders earn [AMOUNT]% more.', 0, 0, 0, 'PlayerCustom', 'skill_305'),
(306, 'Fast Learner', 'Learning from taps +[AMOUNT]%.', 0, 0, 0, 'PlayerCustom', 'skill_306'),
(307, 'Legal Aid', 'Jail time -[AMOUNT]%.', 0, 0, 0, 'PlayerCustom', 'skill_307'),
(401, 'Good Mood', 'Frenzy chance +[AMOUNT]%.', 0, 0, 0, 'Decoration', 'skill_401'),
(402, 'Fast Fingers', 'Coins per tap +[AMOUNT]%.', 0, 0, 0, 'Decoration', 'skill_402'),
(403, 'Calm Office', 'Jail time -[AMOUNT]%.', 0, 0, 0, 'Decoration', 'skill_403'),
(405, 'Clear Mind', 'Trader accuracy +[AMOUNT]%.', 0, 0, 0, 'Decoration', 'skill_405'),
(406, 'Welcome Sign', 'Investors come sooner.', 0, 0, 0, 'Decoration', 'skill_406'),
(407, 'Golden Door', 'Better odds of a rank 5 gem hire: +[AMOUNT]%.', 0, 0, 0, 'Decoration', 'skill_407');

-- skill_upgrade: levels of the player skills, paid in learning (101 starts at level 1)
INSERT INTO "skill_upgrade" VALUES
(1, 101, 1, 'Learning', 0, 1, 0, 0),
(2, 101, 2, 'Learning', 10, 2, 0, 0),
(3, 101, 3, 'Learning', 30, 4, 0, 0),
(4, 101, 4, 'Learning', 60, 8, 0, 0),
(5, 101, 5, 'Learning', 100, 16, 0, 0),
(6, 102, 1, 'Learning', 20, 10, 0, 0),
(7, 102, 2, 'Learning', 40, 20, 0, 0),
(8, 102, 3, 'Learning', 80, 50, 0, 0),
(9, 103, 1, 'Learning', 40, 10, 0, 0),
(10, 103, 2, 'Learning', 80, 20, 0, 0),
(11, 103, 3, 'Learning', 160, 50, 0, 0),
(12, 104, 1, 'Learning', 30, 10, 0, 0),
(13, 104, 2, 'Learning', 60, 20, 0, 0),
(14, 104, 3, 'Learning', 120, 50, 0, 0),
(15, 105, 1, 'Learning', 20, 100, 10, 60),
(16, 105, 2, 'Learning', 40, 200, 10, 60),
(17, 105, 3, 'Learning', 80, 400, 10, 60),
(18, 106, 1, 'Learning', 30, 10, 15, 60),
(19, 106, 2, 'Learning', 60, 20, 15, 60),
(20, 106, 3, 'Learning', 120, 40, 15, 60),
(21, 107, 1, 'Learning', 40, 50, 15, 60),
(22, 107, 2, 'Learning', 80, 100, 15, 60),
(23, 107, 3, 'Learning', 160, 200, 15, 60),
(24, 108, 1, 'Learning', 50, 50, 15, 60),
(25, 108, 2, 'Learning', 100, 100, 15, 60),
(26, 108, 3, 'Learning', 200, 200, 15, 60);

-- skill_upgrade: CEO levels 6-120, so that the x10 and x100 level steps land on a level
WITH RECURSIVE ceo("level") AS (SELECT 6 UNION ALL SELECT "level" + 1 FROM ceo WHERE "level" < 120)
INSERT INTO "skill_upgrade" ("skill_id", "level", "currency_type", "currency_cost", "amount", "duration", "cooldown_time")
SELECT 101, "level", 'Learning', "level" * 20, "level" * 4, 0, 0 FROM ceo;

-- trader_investment: what traders offer to buy (ids kept apart from player_investment ids)
INSERT INTO "trader_investment" VALUES
(1, 'Tech Shares', 'icon_trader_stock', 'Stock', 'Coin', 20, 10, 1, 10, 5000, 0.2, 30),
(2, 'City Bonds', 'icon_trader_bond', 'Bond', 'Coin', 60, 50, 1, 5, 5000, 0.2, 30),
(3, 'Old Vase', 'icon_trader_artifact', 'Artifact', 'Gem', 10, 5, 1, 1, 100, 0.2, 30);

-- trader_investment_config: target and loss steps, holding time and coin share, per type and rank
INSERT INTO "trader_investment_config" VALUES
(1, 'Stock', 'Coin', 1, 0, 0, 3, 2, 20, 0.1, 0.3, 5),
(2, 'Stock', 'Coin', 2, 0, 0, 3, 2, 20, 0.1, 0.3, 5),
(3, 'Stock', 'Coin', 3, 0, 0, 3, 2, 20, 0.1, 0.3, 5),
(4, 'Stock', 'Coin', 4, 0, 0, 4, 2, 20, 0.1, 0.3, 5),
(5, 'Stock', 'Coin', 5, 0, 0, 4, 2, 20, 0.1, 0.3, 5),
(6, 'Bond', 'Coin', 1, 0, 0, 2, 1, 30, 0.2, 0.4, 5),
(7, 'Bond', 'Coin', 2, 0, 0, 2, 1, 30, 0.2, 0.4, 5),
(8, 'Bond', 'Coin', 3, 0, 0, 2, 1, 30, 0.2, 0.4, 5),
(9, 'Bond', 'Coin', 4, 0, 0, 3, 1, 30, 0.2, 0.4, 5),
(10, 'Bond', 'Coin', 5, 0, 0, 3, 1, 30, 0.2, 0.4, 5),
(11, 'Artifact', 'Gem', 1, 0, 0, 2, 1, 40, 0, 0, 0),
(12, 'Artifact', 'Gem', 2, 0, 0, 2, 1, 40, 0, 0, 0),
(13, 'Artifact', 'Gem', 3, 0, 0, 2, 1, 40, 0, 0, 0),
(14, 'Artifact', 'Gem', 4, 0, 0, 3, 1, 40, 0, 0, 0),
(15, 'Artifact', 'Gem', 5, 0, 0, 3, 1, 40, 0, 0, 0);

-- player_investment: what the player trades; 201 (Stock) is unlocked from the start
INSERT INTO "player_investment" VALUES
(201, 'Acme Motors', 'A car maker with steady sales.', 'icon_stock_201', 'Stock', 'Coin', 0, 10, 1, 0.5, 1, 10, 20, 0.5, 10),
(202, 'Globex Tech', 'A young tech firm with big plans.', 'icon_stock_202', 'Stock', 'Coin', 1000, 60, 20, 0.5, 2, 10, 20, 0.5, 15),
(301, 'City Bond', 'Slow and safe.', 'icon_bond_301', 'Bond', 'Coin', 2000, 110, 90, 0.5, 1, 5, 50, 0.5, 30),
(401, 'Old Map', 'Collectors pay well for these.', 'icon_artifact_401', 'Artifact', 'Coin', 5000, 500, 100, 0.5, 50, 1, 5, 0.5, 60);

-- player_investment_pattern: a rising (0.7) and a falling (0.3) pattern per investment
INSERT INTO "player_investment_pattern" VALUES
(1, 201, 1, 0.7, 2, 5),
(2, 201, 2, 0.3, 2, 5),
(3, 202, 1, 0.7, 2, 5),
(4, 202, 2, 0.3, 2, 5),
(5, 301, 1, 0.7, 2, 5),
(6, 301, 2, 0.3, 2, 5),
(7, 401, 1, 0.7, 2, 5),
(8, 401, 2, 0.3, 2, 5);

-- decoration: the five starting pieces (Default), one piece for each other office slot, four
-- two-piece themes (1-4) for the collect-theme achievements, one TraderOnly piece for the salesman;
-- skill 406's amount is in hundredths of a second (1000 = investors come 10 s sooner)
INSERT INTO "decoration" VALUES
(1, 1, 'Basic Desk', 'A plain desk.', '', 'Desk', 0, 1, 0, 'desk_basic', '', 'Coin', 0, 0, 0, '', 0, 0, 0, 0, 0, 0, 0),
(2, 1, 'Basic Computer', 'It still works.', '', 'Computer', 0, 1, 0, 'computer_basic', '', 'Coin', 0, 0, 0, '', 0, 0, 0, 0, 0, 0, 0),
(3, 1, 'Basic Chair', 'A plain chair.', '', 'Chair', 0, 1, 0, 'chair_basic', '', 'Coin', 0, 0, 0, '', 0, 0, 0, 0, 0, 0, 0),
(4, 1, 'Basic Boss Desk', 'Where the boss sits.', '', 'Boss Spot', 0, 1, 0, 'boss_basic', '', 'Coin', 0, 0, 0, '', 0, 0, 0, 0, 0, 0, 0),
(5, 1, 'Plain Wall', 'White walls, nothing else.', '', 'Background', 0, 1, 0, 'background_plain', 'background_plain', 'Coin', 0, 0, 0, '', 0, 0, 0, 0, 0, 0, 0),
(6, 2, 'Oak Desk', 'Solid wood helps traders think.', '', 'Desk', 0, 0, 0, 'desk_oak', '', 'Coin', 500, 0, 0, '', 0, 0, 0, 1, 405, 5, 0),
(7, 2, 'Leather Chair', 'Comfy enough for a frenzy.', '', 'Chair', 0, 0, 0, 'chair_leather', '', 'Coin', 300, 0, 0, '', 0, 0, 0, 1, 401, 20, 0),
(8, 2, 'Slim Monitor', 'More screen, faster taps.', '', 'Computer', 0, 0, 0, 'computer_slim', '', 'Coin', 800, 0, 0, '', 0, 0, 0, 2, 402, 10, 0),
(9, 2, 'Glass Boss Desk', 'Top traders like what they see.', '', 'Boss Spot', 0, 0, 0, 'boss_glass', '', 'Gem', 30, 0, 0, '', 0, 0, 0, 2, 407, 50, 5),
(10, 1, 'Potted Palm', 'A little green in the office.', '', 'Decoration Piece', 1, 0, 0, 'piece_palm', 'piece_palm', 'Coin', 200, 0, 0, '', 0, 0, 0, 3, 0, 0, 0),
(11, 1, 'Grass Mat', 'Feels like a park.', '', 'Mat', 1, 0, 0, 'mat_grass', 'mat_grass', 'Coin', 150, 0, 0, '', 0, 0, 0, 3, 0, 0, 0),
(12, 1, 'Abstract Painting', 'Investors love it.', '', 'Wall Piece', 1, 0, 0, 'wall_painting', 'wall_painting', 'Coin', 400, 0, 0, '', 0, 0, 0, 4, 406, 1000, 0),
(13, 1, 'Marble Statue', 'Calm and serious.', '', 'Office Piece', 1, 0, 0, 'office_statue', 'office_statue', 'Gem', 20, 0, 0, '', 0, 0, 0, 4, 403, -20, 0),
(14, 1, 'Arcade Machine', 'For the breaks.', '', 'Entertainment', 1, 0, 0, 'fun_arcade', 'fun_arcade', 'Gem', 50, 0, 0, '', 0, 0, 0, 0, 0, 0, 0),
(15, 1, 'Punching Bag', 'For the bad days.', '', 'Boss Fail Spot', 1, 0, 0, 'fail_bag', 'fail_bag', 'Coin', 250, 0, 0, '', 0, 0, 0, 0, 0, 0, 0),
(16, 1, 'Lucky Cat', 'Waves in 20 coins every 30 seconds.', '', 'Fortune Spot', 1, 0, 0, 'fortune_cat', 'fortune_cat', 'Coin', 1000, 0, 0, 'Coin', 20, 30, 0, 0, 0, 0, 0),
(17, 1, 'Office Dog', 'Good for morale.', 'This little fellow needs a good home. Special price, today only!', 'Office Companion', 1, 0, 1, 'pet_dog', 'pet_dog', 'Coin', 2000, 0.1, 0.3, '', 0, 0, 1.0, 0, 0, 0, 0);

-- achievement: two tiers of every type the code updates; CollectTheme01-04 are themes 2, 3, 4, 1
INSERT INTO "achievement" VALUES
(1, '', 'Busy Fingers', 1, 'TapCount', 'achievement_tap', 100, 'Gem', 5),
(2, '', 'Busy Fingers', 2, 'TapCount', 'achievement_tap', 1000, 'Gem', 10),
(3, 'coin_second_breakthrough', 'Cash Flow', 1, 'CoinPerSecond', 'achievement_cps', 10, 'Gem', 5),
(4, 'coin_second_breakthrough', 'Cash Flow', 2, 'CoinPerSecond', 'achievement_cps', 100, 'Gem', 10),
(5, '', 'Big Saver', 1, 'MaxCoin', 'achievement_max_coin', 10000, 'Gem', 5),
(6, '', 'Big Saver', 2, 'MaxCoin', 'achievement_max_coin', 1000000, 'Gem', 10),
(7, 'collect_coins', 'Coin Collector', 1, 'CollectCoin', 'achievement_collect_coin', 10000, 'Gem', 5),
(8, 'collect_coins', 'Coin Collector', 2, 'CollectCoin', 'achievement_collect_coin', 1000000, 'Gem', 10),
(9, 'funiture_collector', 'Decorator', 1, 'CollectDecoration', 'achievement_decoration', 3, 'Gem', 5),
(10, 'funiture_collector', 'Decorator', 2, 'CollectDecoration', 'achievement_decoration', 8, 'Gem', 10),
(11, '', 'Stylist', 1, 'CollectPlayerCustomization', 'achievement_custom', 2, 'Gem', 5),
(12, '', 'Stylist', 2, 'CollectPlayerCustomization', 'achievement_custom', 4, 'Gem', 10),
(13, '', 'Modern Office', 1, 'CollectTheme01', 'achievement_theme', 1, 'Gem', 5),
(14, '', 'Modern Office', 2, 'CollectTheme01', 'achievement_theme', 2, 'Gem', 10),
(15, '', 'Garden Office', 1, 'CollectTheme02', 'achievement_theme', 1, 'Gem', 5),
(16, '', 'Garden Office', 2, 'CollectTheme02', 'achievement_theme', 2, 'Gem', 10),
(17, '', 'Gallery Office', 1, 'CollectTheme03', 'achievement_theme', 1, 'Gem', 5),
(18, '', 'Gallery Office', 2, 'CollectTheme03', 'achievement_theme', 2, 'Gem', 10),
(19, '', 'Classic Office', 1, 'CollectTheme04', 'achievement_theme', 1, 'Gem', 5),
(20, '', 'Classic Office', 2, 'CollectTheme04', 'achievement_theme', 2, 'Gem', 10),
(21, 'impress_investors', 'Investor Friend', 1, 'InvestorSuccessCount', 'achievement_investor', 1, 'Gem', 5),
(22, 'impress_investors', 'Investor Friend', 2, 'InvestorSuccessCount', 'achievement_investor', 5, 'Gem', 10),
(23, '', 'Katching', 1, 'KatchingMomentCount', 'achievement_katching', 1, 'Gem', 5),
(24, '', 'Katching', 2, 'KatchingMomentCount', 'achievement_katching', 10, 'Gem', 10),
(25, 'level_up_traders', 'Coach', 1, 'TraderLevelUpCount', 'achievement_trader_level', 3, 'Gem', 5),
(26, 'level_up_traders', 'Coach', 2, 'TraderLevelUpCount', 'achievement_trader_level', 10, 'Gem', 10),
(27, 'open_gift_mails', 'Mail Opener', 1, 'MailCollectCount', 'achievement_mail', 3, 'Gem', 5),
(28, 'open_gift_mails', 'Mail Opener', 2, 'MailCollectCount', 'achievement_mail', 10, 'Gem', 10),
(29, 'stock_trade', 'Stock Seller', 1, 'TraderSellStock', 'achievement_stock', 3, 'Gem', 5),
(30, 'stock_trade', 'Stock Seller', 2, 'TraderSellStock', 'achievement_stock', 10, 'Gem', 10),
(31, 'bonds_trade', 'Bond Seller', 1, 'TraderSellBond', 'achievement_bond', 3, 'Gem', 5),
(32, 'bonds_trade', 'Bond Seller', 2, 'TraderSellBond', 'achievement_bond', 10, 'Gem', 10),
(33, 'artifact_trade', 'Artifact Seller', 1, 'TraderSellArtifact', 'achievement_artifact', 3, 'Gem', 5),
(34, 'artifact_trade', 'Artifact Seller', 2, 'TraderSellArtifact', 'achievement_artifact', 10, 'Gem', 10);

-- mail: gifts (amount of CoinDrop is multiplied by the Katching Moment amount; MajorTrade amount
-- is a fraction, AutomatedTrading amount is taps per second); the GemDrop with watch_ads needs an ad
INSERT INTO "mail" VALUES
(1, 'A bag of coins', 'CoinDrop', 0, 2, 0, 0.5),
(2, 'A few gems', 'GemDrop', 0, 2, 0, 0.2),
(3, 'Gems for watching an ad', 'GemDrop', 1, 10, 0, 0.1),
(4, 'Major Trade for 30 seconds', 'MajorTrade', 0, 0.5, 30, 0.1),
(5, 'Automated Trading for 20 seconds', 'AutomatedTrading', 0, 5, 20, 0.1);

-- news: headlines by type; OwnedPlayerInvestment rows move the price of their investment
INSERT INTO "news" VALUES
(1, 'Markets open for another day at [PLAYER_NAME]''s firm.', 'StartGame', 0, 0),
(2, 'Acme Motors shows a new car. Shares are expected to rise.', 'OwnedPlayerInvestment', 201, 2),
(3, 'Acme Motors calls back a faulty model.', 'OwnedPlayerInvestment', 201, -2),
(4, 'Globex Tech reports record sales.', 'OwnedPlayerInvestment', 202, 3),
(5, 'City Bond gets a better rating.', 'OwnedPlayerInvestment', 301, 2),
(6, 'Old maps are the new craze among collectors.', 'OwnedPlayerInvestment', 401, 2),
(7, '[TRADER_NAME] is waiting for a free desk.', 'InactiveTrader', 0, 0),
(8, 'Coffee prices rise across the city.', 'General', 0, 0),
(9, 'Analysts expect a calm week.', 'General', 0, 0),
(10, 'The investor leaves [PLAYER_NAME]''s office impressed.', 'TapEventSuccess', 0, 0),
(11, 'The investor leaves without a deal.', 'TapEventFail', 0, 0),
(12, '[PLAYER_NAME] sets a new profit record!', 'NewMaxProfit', 0, 0),
(13, '[PLAYER_NAME] buys a [DECORATION_NAME] for the office.', 'BuyDecoration', 0, 0),
(14, '[PLAYER_NAME] can now trade [INVESTMENT_NAME].', 'UnlockPlayerInvestment', 0, 0),
(15, '[PLAYER_NAME] learns a new skill.', 'UnlockPlayerSkill', 0, 0),
(16, '[TRADER_NAME] joins [PLAYER_NAME]''s team.', 'EarnNormalTrader', 0, 0),
(17, 'Star trader [TRADER_NAME] signs with [PLAYER_NAME]!', 'EarnPremiumTrader', 0, 0),
(18, '[TRADER_NAME] invests [INVESTMENT_AMOUNT] for the firm.', 'BuyTraderInvestment', 0, 0),
(19, '[TRADER_NAME] closes a deal worth [INVESTMENT_AMOUNT].', 'SellTraderInvestment', 0, 0),
(20, '[TRADER_NAME] is sent on vacation.', 'SendOnVacation', 0, 0);

-- news_config: which kind of headline fills an empty news queue
INSERT INTO "news_config" VALUES
(1, 'OwnedPlayerInvestment', 0.4),
(2, 'InactiveTrader', 0.2),
(3, 'General', 0.4);

-- tap_event: the investor visits, in sequence order (1..3, then back to 1)
INSERT INTO "tap_event" VALUES
(1, 1, 20, 10, 0.3, 1.5, 0.6, 1.2, 0.9, 1.0, 60),
(2, 2, 30, 15, 0.3, 1.5, 0.6, 1.2, 0.9, 1.0, 60),
(3, 3, 40, 20, 0.3, 1.5, 0.6, 1.2, 0.9, 1.0, 90);

-- police_config: by the number of owned traders (the last row also covers other counts)
INSERT INTO "police_config" VALUES
(1, 1, 2, 1, 2, 2, 3, 0.1, 0.2, 0.5, 0.8, 30, 60),
(2, 2, 2, 1, 2, 2, 3, 0.1, 0.2, 0.5, 0.8, 30, 60),
(3, 3, 2, 1, 2, 2, 3, 0.1, 0.2, 0.4, 0.7, 45, 90),
(4, 4, 2, 1, 2, 2, 3, 0.1, 0.2, 0.4, 0.7, 60, 120);

-- npc_text: what the police and the accused trader say (the bribe outcomes split at [BREAK])
INSERT INTO "npc_text" VALUES
(1, 0, 'PoliceIntro', 'Police! We have questions about your last trade.'),
(2, 0, 'TraderAccuse', 'It was not me, I swear!'),
(3, 0, 'PoliceBriberySuccess', 'Looks like a misunderstanding.[BREAK]Have a nice day.'),
(4, 0, 'PoliceBriberyFail', 'Trying to bribe an officer?[BREAK]You are coming with me.');

-- bubble_text: speech bubbles of the player, traders and the investor (trader_id 0 = anyone)
INSERT INTO "bubble_text" VALUES
(1, 'TraderInvestmentBuyAccept', 'Player', 0, 'Go for it!'),
(2, 'TraderInvestmentBuyReject', 'Player', 0, 'Not this time.'),
(3, 'TraderInvestmentSellProfit', 'Player', 0, 'Well done!'),
(4, 'TraderInvestmentSellLoss', 'Player', 0, 'Do better next time.'),
(5, 'TraderInvestmentSellRecover', 'Player', 0, 'I will cover that loss.'),
(6, 'TraderAccused', 'Trader', 0, 'Why are the police looking at me?'),
(7, 'FrenzyEnd', 'Trader', 0, 'Phew, what a rush!'),
(8, 'FrenzyEnd', 'Trader', 107, 'Still not sleepy.'),
(9, 'TapEventSuccess', 'Investor', 0, 'Impressive! Here is a little something.'),
(10, 'TapEventFail', 'Investor', 0, 'Maybe next time.');

-- store_product: gem items (Coin amount is seconds of income, CoinHold amount is taps per second),
-- in-app gem packs and a time-limited bundle
INSERT INTO "store_product" VALUES
(1, 'Coin Rain', 'Coin', 0, 600, '', 'Get [AMOUNT] coins at once.', '', 'Gem', 10, 'store_coin', 0, ''),
(2, 'Power of Holding', 'CoinHold', 60, 10, '', 'Hold your finger down to tap 10 times a second for 60 seconds.', '', 'Gem', 20, 'store_coin_hold', 0, ''),
(3, 'Skill Refresh', 'RefreshSkill', 0, 0, '', 'All player skills are ready again.', '', 'Gem', 15, 'store_refresh', 0, ''),
(4, 'Handful of Gems', 'Gem', 0, 100, '', '100 gems', 'gems_100', 'IAP', 0.99, 'store_gem_1', 0, ''),
(5, 'Pile of Gems', 'Gem', 0, 600, '+20%', '600 gems[NEW_LINE]20% more', 'gems_600', 'IAP', 4.99, 'store_gem_2', 0, ''),
(6, 'Chest of Gems', 'Gem', 0, 1500, '+50%', '1,500 gems[NEW_LINE]50% more', 'gems_1500', 'IAP', 9.99, 'store_gem_3', 0, ''),
(7, 'Starter Bundle', 'Bundle', 0, 0, '', 'Gems, coins and a star trader.', 'bundle_starter', 'IAP', 4.99, 'store_bundle', 86400, '20');

-- store_product_bundle: what the bundle grants (a currency amount, or a trader)
INSERT INTO "store_product_bundle" VALUES
(1, 7, 'Gem', 300, 0, 0),
(2, 7, 'Coin', 5000, 0, 0),
(3, 7, '', 0, 105, 0);

-- player_custom: ids below 100 are the starting looks; above 100 one look per gender is claimed
-- by max coin, one by the Stylist achievement (tier 1), the rest are bought with coins or gems
INSERT INTO "player_custom" VALUES
(1, 1, 'Short Hair', 'Male', 'Head', 0, 0, 0, 'Coin', '0', 'player_101'),
(2, 1, 'Shirt and Tie', 'Male', 'Body', 0, 0, 0, 'Coin', '0', 'player_101'),
(3, 1, 'No Accessory', 'Male', 'Accessory', 0, 0, 0, 'Coin', '0', ''),
(11, 1, 'Long Hair', 'Female', 'Head', 0, 0, 0, 'Coin', '0', 'player_201'),
(12, 1, 'Blouse', 'Female', 'Body', 0, 0, 0, 'Coin', '0', 'player_201'),
(13, 1, 'No Accessory', 'Female', 'Accessory', 0, 0, 0, 'Coin', '0', ''),
(101, 2, 'Pinstripe Suit', 'Male', 'Body', 305, 10, 0, 'Max Coin', '10000', 'custom_suit_m'),
(102, 2, 'Pinstripe Suit', 'Female', 'Body', 305, 10, 0, 'Max Coin', '10000', 'custom_suit_f'),
(103, 2, 'Gold Watch', 'Male', 'Accessory', 301, 10, 0, 'Achievement', 'Stylist_1', 'custom_watch_m'),
(104, 2, 'Pearl Necklace', 'Female', 'Accessory', 301, 10, 0, 'Achievement', 'Stylist_1', 'custom_necklace_f'),
(105, 2, 'Blue Flame', 'Male', 'Fire', 304, -10, 0, 'Gem', '50', 'custom_fire_blue'),
(106, 2, 'Blue Flame', 'Female', 'Fire', 304, -10, 0, 'Gem', '50', 'custom_fire_blue'),
(107, 2, 'Slick Hair', 'Male', 'Head', 306, 100, 0, 'Coin', '5000', 'custom_hair_m'),
(108, 2, 'Curly Hair', 'Female', 'Head', 306, 100, 0, 'Coin', '5000', 'custom_hair_f'),
(109, 3, 'Lucky Pin', 'Male', 'Accessory', 302, 50, 5, 'Gem', '100', 'custom_pin'),
(110, 3, 'Lucky Pin', 'Female', 'Accessory', 302, 50, 5, 'Gem', '100', 'custom_pin'),
(111, 3, 'Track Suit', 'Male', 'Body', 303, 20, 0, 'Coin', '20000', 'custom_track_m'),
(112, 3, 'Track Suit', 'Female', 'Body', 303, 20, 0, 'Coin', '20000', 'custom_track_f'),
(113, 3, 'Red Flame', 'Male', 'Fire', 307, -20, 0, 'Gem', '80', 'custom_fire_red'),
(114, 3, 'Red Flame', 'Female', 'Fire', 307, -20, 0, 'Gem', '80', 'custom_fire_red');

-- translation: en is the key the code passes (and the English text); then Traditional and
-- Simplified Chinese
INSERT INTO "translation" VALUES
('LV', '等級', '等级'),
('min', '分', '分'),
('Buy', '購買', '购买'),
('Buy Max', '買到上限', '买到上限'),
('Sell', '賣出', '卖出'),
('Sell All', '全部賣出', '全部卖出'),
('Switch', '更換', '更换'),
('Unlock', '解鎖', '解锁'),
('Locked', '未解鎖', '未解锁'),
('Claim', '領取', '领取'),
('Disable', '停用', '停用'),
('Earn', '賺取', '赚取'),
('Level up', '升級', '升级'),
('Skill', '技能', '技能'),
('Max', '最大', '最大'),
('Reach Max', '已達上限', '已达上限'),
('FREE', '免費', '免费'),
('Expired', '已過期', '已过期'),
('on', '開', '开'),
('off', '關', '关'),
('low', '低', '低'),
('medium', '中', '中'),
('high', '高', '高'),
('Music', '音樂', '音乐'),
('Sound', '音效', '音效'),
('Notification', '通知', '通知'),
('Reset Game!', '重置遊戲！', '重置游戏！'),
('Tap again to Reset!', '再按一次即可重置！', '再按一次即可重置！'),
('share', '分享', '分享'),
('shares', '股', '股'),
('Stock', '股票', '股票'),
('Bond', '債券', '债券'),
('Artifact', '古董', '古董'),
('Coin', '金幣', '金币'),
('Coins', '金幣', '金币'),
('Gem', '寶石', '宝石'),
('Gems', '寶石', '宝石'),
('Learning', '學識', '学识'),
('Books', '書本', '书本'),
('Profit', '獲利', '获利'),
('Lost', '虧損', '亏损'),
('Latest News', '最新消息', '最新消息'),
('Refresh every', '更新間隔', '更新间隔'),
('Max lot count', '最大持有數', '最大持有数'),
('{0} of max stock shares', '最多持股的 {0}', '最多持股的 {0}'),
('Level up to increase the maximum number of shares you can buy', '升級可提高可購買的股數上限', '升级可提高可购买的股数上限'),
('need CEO level', '需要 CEO 等級', '需要 CEO 等级'),
('Not at desk', '不在座位上', '不在座位上'),
('Number of Traders: {0}', '交易員人數：{0}', '交易员人数：{0}'),
('Not enough {0}', '{0}不足', '{0}不足'),
('You Got a', '你得到了', '你得到了'),
('You Acquired {0}', '你獲得了 {0}', '你获得了 {0}'),
('Your Trader gains' || char(10) || 'New {0}', '你的交易員獲得' || char(10) || '新的 {0}', '你的交易员获得' || char(10) || '新的 {0}'),
('Your traders earned {0} while you were away.', '你不在時，交易員賺了 {0}。', '你不在时，交易员赚了 {0}。'),
('Purchase Successful!' || char(10) || 'Acquired {0}', '購買成功！' || char(10) || '獲得 {0}', '购买成功！' || char(10) || '获得 {0}'),
('Purchase Fail!' || char(10) || 'Please try again.', '購買失敗！' || char(10) || '請再試一次。', '购买失败！' || char(10) || '请再试一次。'),
('Earn {0} Coins Per Tap', '每次點擊賺取 {0} 金幣', '每次点击赚取 {0} 金币'),
('Increase Coin Tap Earnings by {0}%', '點擊金幣收入增加 {0}%', '点击金币收入增加 {0}%'),
('Increase all coins per tap by {0}%  {1}s', '每次點擊的金幣增加 {0}%  {1}秒', '每次点击的金币增加 {0}%  {1}秒'),
('Performs {0} Coin Earnings per second', '每秒賺取 {0} 金幣', '每秒赚取 {0} 金币'),
('Performs {0} coin earnings per second  {1}s', '每秒賺取 {0} 金幣  {1}秒', '每秒赚取 {0} 金币  {1}秒'),
('for {0} seconds', '持續 {0} 秒', '持续 {0} 秒'),
('buff - Power of Holding  {0}', '加成 - 長按之力  {0}', '加成 - 长按之力  {0}'),
('Wake up!', '起床了！', '起床了！'),
('Travelling salesman arrived', '行腳商人來了', '行脚商人来了'),
('Travelling salesman arrive in:', '行腳商人抵達倒數：', '行脚商人抵达倒数：'),
('Purchase from travelling salesman', '向行腳商人購買', '向行脚商人购买'),
('Bribe Police', '賄賂警察', '贿赂警察'),
('{0} is caught!', '{0} 被抓了！', '{0} 被抓了！'),
('{0} is proven innocent.', '{0} 證明是清白的。', '{0} 证明是清白的。'),
('{0} remaining', '剩餘 {0}', '剩余 {0}'),
('{0} value!', '價值 {0}！', '价值 {0}！'),
('Hold {0} to unlock this look', '持有 {0} 即可解鎖此造型', '持有 {0} 即可解锁此造型'),
('Complete Achievement {0}', '完成成就「{0}」', '完成成就“{0}”'),
('Play Games Services Achievement', 'Play 遊戲服務成就', 'Play 游戏服务成就'),
('Bravo [TRADER_NAME] just made me $[AMOUNT] PROFIT!!!', '太棒了！[TRADER_NAME] 剛幫我賺了 $[AMOUNT]！！！', '太棒了！[TRADER_NAME] 刚帮我赚了 $[AMOUNT]！！！'),
('[TRADER_NAME] just lost me $[AMOUNT]...', '[TRADER_NAME] 剛讓我虧了 $[AMOUNT]……', '[TRADER_NAME] 刚让我亏了 $[AMOUNT]……'),
('Desk', '辦公桌', '办公桌'),
('Computer', '電腦', '电脑'),
('Chair', '椅子', '椅子'),
('Boss Spot', '老闆座位', '老板座位'),
('Boss Fail Spot', '老闆出氣處', '老板出气处'),
('Fortune Spot', '招財位', '招财位'),
('Entertainment', '娛樂', '娱乐'),
('Decoration Piece', '擺飾', '摆饰'),
('Wall Piece', '壁飾', '壁饰'),
('Office Piece', '辦公室擺設', '办公室摆设'),
('Office Companion', '辦公室夥伴', '办公室伙伴'),
('Mat', '地墊', '地垫'),
('Background', '背景', '背景');
