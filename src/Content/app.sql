-- Game content: the schema of every content table the models in src/RED/Models map with
-- [Table]/[Column], and the few rows each player job needs. The database service runs this
-- script into a fresh app.gamedata. The player's own tables (user_*) are not made here.
-- Types follow the property types: INTEGER for int, long and bool (0/1), REAL for float,
-- TEXT for string. Columns a row leaves out take their default (0 or '').

-- ============================================================================
-- Game-wide settings
-- ============================================================================

CREATE TABLE "general_config" (
  "general_config_id" INTEGER PRIMARY KEY,
  "month_refresh_time" INTEGER DEFAULT 0,
  "population_refresh_time" INTEGER DEFAULT 0,
  "early_population_refresh_time" INTEGER DEFAULT 0,
  "early_population_amount" INTEGER DEFAULT 0,
  "late_populatio_refresh_time" INTEGER DEFAULT 0,
  "late_population_amount" INTEGER DEFAULT 0,
  "late_population_year" INTEGER DEFAULT 0,
  "death_rate_refresh_time" INTEGER DEFAULT 0,
  "birth_rate_refresh_time" INTEGER DEFAULT 0,
  "base_temperature" REAL DEFAULT 0,
  "base_carbon_rate" REAL DEFAULT 0,
  "base_happiness" REAL DEFAULT 0,
  "base_death_rate" REAL DEFAULT 0,
  "base_birth_rate" REAL DEFAULT 0,
  "base_population" INTEGER DEFAULT 0,
  "impatient_refresh_time" REAL DEFAULT 0,
  "birth_rate_cap" REAL DEFAULT 0,
  "death_rate_cap" REAL DEFAULT 0,
  "tip_gem_requirement" INTEGER DEFAULT 0,
  "tip_refresh_time" INTEGER DEFAULT 0,
  "max_block_diff" INTEGER DEFAULT 0,
  "late_max_block_diff" INTEGER DEFAULT 0,
  "late_max_block_diff_tier_unlock" INTEGER DEFAULT 0,
  "year_gem_reward" INTEGER DEFAULT 0,
  "year_gem_reward_period" INTEGER DEFAULT 0,
  "disable_blocks_by_tier_amount" INTEGER DEFAULT 0,
  "emergency_activate_value" INTEGER DEFAULT 0,
  "news_cooldown_time" INTEGER DEFAULT 0,
  "start_game_idle_cooldown" INTEGER DEFAULT 0,
  "game_target_years" INTEGER DEFAULT 0,
  "decision_refresh_time" INTEGER DEFAULT 0,
  "starter_pack_id" INTEGER DEFAULT 0,
  "quiz_cooldown_time" INTEGER DEFAULT 0,
  "gacha_ticket_requirement" INTEGER DEFAULT 0,
  "over_pop_deduct_base_percent" REAL DEFAULT 0,
  "over_pop_deduct_cooldown" INTEGER DEFAULT 0,
  "base_carbon" INTEGER DEFAULT 0,
  "base_growth" REAL DEFAULT 0,
  "base_treasury" INTEGER DEFAULT 0,
  "news_text_speed" INTEGER DEFAULT 0,
  "decoration_fart_variance" INTEGER DEFAULT 0,
  "scientist_penalty_amount" REAL DEFAULT 0,
  "citizen_penalty_amount" REAL DEFAULT 0,
  "capitalist_penalty_amount" REAL DEFAULT 0,
  "legendary_structure_duplicates" INTEGER DEFAULT 0,
  "epic_structure_duplicates" INTEGER DEFAULT 0,
  "common_structure_duplicates" INTEGER DEFAULT 0,
  "carbon_max" INTEGER DEFAULT 0,
  "carbon_yellow_percentage" REAL DEFAULT 0,
  "carbon_red_percentage" REAL DEFAULT 0,
  "map_common_building_count" INTEGER DEFAULT 0,
  "map_epic_building_count" INTEGER DEFAULT 0,
  "map_legendary_building_count" INTEGER DEFAULT 0,
  "post_build_character_buffer_time" INTEGER DEFAULT 0,
  "post_decision_build_buffer_time" INTEGER DEFAULT 0,
  "base_gem" INTEGER DEFAULT 0,
  "gacha_dup_count" INTEGER DEFAULT 0,
  "free_spin_time" INTEGER DEFAULT 0,
  "video_carbon_reduction" INTEGER DEFAULT 0,
  "video_bankrupt_coin_add" INTEGER DEFAULT 0,
  "video_civilization_end_citizen_add" INTEGER DEFAULT 0,
  "video_civiliaztion_end_growth_add" REAL DEFAULT 0
);
-- One row: the game-wide tuning values. Times are in game ticks (one tick = one second).
INSERT INTO general_config (general_config_id) VALUES (1);
UPDATE general_config SET
  month_refresh_time = 10,                 -- ticks per game month
  population_refresh_time = 3,             -- ticks between population updates
  early_population_refresh_time = 2,       -- used while the city is small in the early years
  early_population_amount = 2000,
  late_populatio_refresh_time = 4,         -- used for a small city after late_population_year
  late_population_amount = 2000,
  late_population_year = 5,
  base_carbon_rate = 0.1,                  -- carbon emission per citizen
  base_happiness = 0.5,
  base_population = 1000,
  base_growth = 0.02,                      -- population growth per update
  base_treasury = 5000,
  base_carbon = 0,
  base_gem = 50,                           -- gems of a new player
  tip_gem_requirement = 5,                 -- gems for a decision tip
  gacha_ticket_requirement = 20,           -- gems for one gacha draw
  gacha_dup_count = 3,                     -- duplicates in a row before a new item is forced
  free_spin_time = 600,                    -- seconds until the next free gacha draw
  starter_pack_id = 11,                    -- iap_store row of the starter bundle
  decision_refresh_time = 15,              -- ticks an adviser rests before the next decision
  start_game_idle_cooldown = 5,
  post_build_character_buffer_time = 3,
  post_decision_build_buffer_time = 3,
  news_cooldown_time = 5,
  news_text_speed = 60,
  game_target_years = 10,
  year_gem_reward = 2,                     -- gems per year survived, paid at game end
  disable_blocks_by_tier_amount = 0,       -- keeps all 16 tiered cells buildable
  map_common_building_count = 8,           -- structures built before rarer ones are drawn
  map_epic_building_count = 7,             -- 8 Epic draws (count + 1) for builds 9..16
  map_legendary_building_count = 0,
  carbon_max = 2000,
  carbon_yellow_percentage = 0.5,
  carbon_red_percentage = 0.8,
  emergency_activate_value = 1600,         -- carbon emission that starts the emergency
  over_pop_deduct_base_percent = 0.02,     -- growth lost per cooldown while overcrowded
  over_pop_deduct_cooldown = 10,
  scientist_penalty_amount = 0.05,         -- share of the emission added by an ignored scientist
  citizen_penalty_amount = 0.01,           -- growth lost by an ignored citizen
  capitalist_penalty_amount = 0.05,        -- share of the treasury lost by an ignored capitalist
  video_carbon_reduction = 300,
  video_bankrupt_coin_add = 2000,
  video_civilization_end_citizen_add = 500,
  video_civiliaztion_end_growth_add = 0.02
WHERE general_config_id = 1;

-- ============================================================================
-- Advisers
-- ============================================================================

CREATE TABLE "character_type" (
  "character_type_id" INTEGER PRIMARY KEY,
  "name" TEXT DEFAULT ''
);
INSERT INTO character_type (character_type_id, name) VALUES
  (1, 'Scientist'),
  (2, 'Capitalist'),
  (3, 'Citizen');

CREATE TABLE "character" (
  "character_id" INTEGER PRIMARY KEY,
  "sequence" INTEGER DEFAULT 0,
  "name" TEXT DEFAULT '',
  "rarity" TEXT DEFAULT '',
  "character_type_id" INTEGER DEFAULT 0,
  "decision_affect_multiplier" REAL DEFAULT 0,
  "reqirement_type" TEXT DEFAULT '',
  "requirement_amount" INTEGER DEFAULT 0,
  "impatient_warning_time" INTEGER DEFAULT 0,
  "impatient_refresh_time" INTEGER DEFAULT 0,
  "impatient_happiness_reduction" REAL DEFAULT 0,
  "gem_direct_buy" INTEGER DEFAULT 0,
  "default" INTEGER DEFAULT 0
);
-- The three starting advisers, one of each type, and one more scientist the gacha can draw.
INSERT INTO character (character_id, sequence, name, rarity, character_type_id, decision_affect_multiplier,
    impatient_warning_time, impatient_refresh_time, impatient_happiness_reduction, gem_direct_buy, "default") VALUES
  (101, 1, 'Scientist',       'Common', 1, 1.0, 5, 20, 0.1,   0, 1),
  (201, 1, 'Capitalist',      'Common', 2, 1.0, 5, 20, 0.1,   0, 1),
  (301, 1, 'Citizen',         'Common', 3, 1.0, 5, 20, 0.1,   0, 1),
  (102, 2, 'Field Scientist', 'Rare',   1, 1.0, 5, 20, 0.1, 100, 0);

-- ============================================================================
-- Buildings and the map
-- ============================================================================

CREATE TABLE "structure" (
  "structure_id" INTEGER PRIMARY KEY,
  "type" TEXT DEFAULT '',
  "sequence" INTEGER DEFAULT 0,
  "is_eco_friendly" INTEGER DEFAULT 0,
  "rarity" TEXT DEFAULT '',
  "base_structure_value" INTEGER DEFAULT 0,
  "additional_structure_value" INTEGER DEFAULT 0,
  "base_carbon" INTEGER DEFAULT 0,
  "additional_carbon" INTEGER DEFAULT 0,
  "carbon_release_period" INTEGER DEFAULT 0,
  "build_block_cap" INTEGER DEFAULT 0,
  "structure_count_cap" INTEGER DEFAULT 0,
  "requirement_type" TEXT DEFAULT '',
  "requirement_amount" INTEGER DEFAULT 0,
  "pattern_type" INTEGER DEFAULT 0,
  "build_block_variance" INTEGER DEFAULT 0,
  "structure_name" TEXT DEFAULT '',
  "population_bonus" INTEGER DEFAULT 0,
  "image_id" INTEGER DEFAULT 0,
  "gem_direct_buy" INTEGER DEFAULT 0,
  "earn_treasury_amount" INTEGER DEFAULT 0,
  "earn_treasury_period" INTEGER DEFAULT 0,
  "default" INTEGER DEFAULT 0,
  "gacha" INTEGER DEFAULT 0,
  "platform" TEXT DEFAULT ''
);
-- Default eco and non-eco structures of rarity Common, and two Epic ones from the gacha.
INSERT INTO structure (structure_id, sequence, is_eco_friendly, rarity, structure_name, image_id,
    base_carbon, additional_carbon, carbon_release_period, earn_treasury_amount, earn_treasury_period,
    build_block_cap, build_block_variance, structure_count_cap, pattern_type, gem_direct_buy, "default", gacha, platform) VALUES
  (101, 1, 1, 'Common', 'Solar Farm',   101,  0, 0, 10,  20, 10, 3, 1, 16, 1,   0, 1, 0, ''),
  (102, 1, 0, 'Common', 'Coal Plant',   102, 30, 2, 10,  60, 10, 3, 1, 16, 1,   0, 1, 0, ''),
  (210, 2, 1, 'Epic',   'Wind Farm',    210,  0, 0, 10,  40, 10, 4, 1, 16, 1, 100, 0, 1, ''),
  (211, 2, 0, 'Epic',   'Oil Refinery', 211, 50, 4, 10, 120, 10, 4, 1, 16, 1, 100, 0, 1, '');

CREATE TABLE "tier_config" (
  "tier_config_id" INTEGER PRIMARY KEY,
  "x" INTEGER DEFAULT 0,
  "y" INTEGER DEFAULT 0,
  "tier" INTEGER DEFAULT 0
);
-- The 16 buildable cells of the 6x6 map: x, y 1..4. Tier 1 (built first) is the centre.
INSERT INTO tier_config (x, y, tier) VALUES
  (1, 1, 2), (2, 1, 2), (3, 1, 2), (4, 1, 2),
  (1, 2, 2), (2, 2, 1), (3, 2, 1), (4, 2, 2),
  (1, 3, 2), (2, 3, 1), (3, 3, 1), (4, 3, 2),
  (1, 4, 2), (2, 4, 2), (3, 4, 2), (4, 4, 2);

CREATE TABLE "tier_unlock_config" (
  "tier_unlock_config_id" INTEGER PRIMARY KEY,
  "structure_count" INTEGER DEFAULT 0,
  "treasury_requirement" INTEGER DEFAULT 0
);
-- Treasury cost of the n-th eco structure (non-eco structures are free).
INSERT INTO tier_unlock_config (structure_count, treasury_requirement) VALUES
  (1, 500), (2, 600), (3, 700), (4, 800), (5, 1000), (6, 1200), (7, 1400), (8, 1600),
  (9, 1800), (10, 2000), (11, 2500), (12, 3000), (13, 3500), (14, 4000), (15, 5000), (16, 6000);

CREATE TABLE "city_display" (
  "city_display_id" INTEGER PRIMARY KEY,
  "population" INTEGER DEFAULT 0,
  "build_count" INTEGER DEFAULT 0,
  "tier" INTEGER DEFAULT 0,
  "structure_count" INTEGER DEFAULT 0
);
-- Population steps: each step reached adds build_count blocks or allows the next structure.
INSERT INTO city_display (population, build_count, tier, structure_count) VALUES
  (0,    0, 1, 0),
  (1000, 1, 1, 1),
  (1300, 1, 1, 2),
  (1700, 1, 1, 3),
  (2200, 1, 1, 4),
  (2800, 1, 2, 5),
  (3500, 1, 2, 6),
  (4500, 1, 2, 7),
  (6000, 1, 2, 8),
  (8000, 1, 2, 9);

CREATE TABLE "prop" (
  "prop_id" INTEGER PRIMARY KEY,
  "sprite_name" TEXT DEFAULT ''
);
-- sprite_name takes the season sprite name (spring .. winter_carbon) for {0}.
INSERT INTO prop (prop_id, sprite_name) VALUES
  (1, 'prop_tree_{0}'),
  (2, 'prop_rock_{0}');

CREATE TABLE "map_prop_layout" (
  "map_prop_layout_id" INTEGER PRIMARY KEY,
  "group_id" INTEGER DEFAULT 0,
  "x" INTEGER DEFAULT 0,
  "y" INTEGER DEFAULT 0,
  "prop_id" INTEGER DEFAULT 0
);
-- One layout, props on the map edge outside the buildable cells.
INSERT INTO map_prop_layout (group_id, x, y, prop_id) VALUES
  (1, 0, 0, 1),
  (1, 0, 5, 2),
  (1, 5, 5, 1);

-- ============================================================================
-- Carbon and climate
-- ============================================================================

CREATE TABLE "carbon_config" (
  "carbon_config_id" INTEGER PRIMARY KEY,
  "character_type" TEXT DEFAULT '',
  "trigger_effect_type" TEXT DEFAULT '',
  "trigger_effect_direction" TEXT DEFAULT '',
  "indicator_range" INTEGER DEFAULT 0,
  "change_type" TEXT DEFAULT '',
  "change_amount" REAL DEFAULT 0
);
-- Growth change when the emission crosses a threshold: rising past one ('Negative') lowers
-- growth, falling below the next lower one ('Positive') gives that amount back.
INSERT INTO carbon_config (character_type, trigger_effect_type, trigger_effect_direction, indicator_range, change_type, change_amount) VALUES
  ('', 'Carbon', 'Negative',      0, 'Death',    0.0),
  ('', 'Carbon', 'Negative',    300, 'Death', -0.005),
  ('', 'Carbon', 'Negative',    600, 'Death',  -0.01),
  ('', 'Carbon', 'Negative',   1000, 'Death',  -0.01),
  ('', 'Carbon', 'Negative',   2000, 'Death',  -0.02),
  ('', 'Carbon', 'Negative',   5000, 'Death',  -0.05),
  ('', 'Carbon', 'Negative',  10000, 'Death',   -0.1),
  ('', 'Carbon', 'Negative',  50000, 'Death',   -0.2),
  ('', 'Carbon', 'Negative', 500000, 'Death',   -0.5),
  ('', 'Carbon', 'Positive',      0, 'Death',  0.005),
  ('', 'Carbon', 'Positive',    300, 'Death',   0.01),
  ('', 'Carbon', 'Positive',    600, 'Death',   0.01),
  ('', 'Carbon', 'Positive',   1000, 'Death',   0.02),
  ('', 'Carbon', 'Positive',   2000, 'Death',   0.05),
  ('', 'Carbon', 'Positive',   5000, 'Death',    0.1),
  ('', 'Carbon', 'Positive',  10000, 'Death',    0.2),
  ('', 'Carbon', 'Positive',  50000, 'Death',    0.5),
  ('', 'Carbon', 'Positive', 500000, 'Death',    0.0);

CREATE TABLE "climate_display" (
  "climate_display_id" INTEGER PRIMARY KEY,
  "carbon_emission" INTEGER DEFAULT 0,
  "month" INTEGER DEFAULT 0,
  "season_display" TEXT DEFAULT '',
  "intensity" INTEGER DEFAULT 0,
  "season" INTEGER DEFAULT 0
);
-- Season of each month (0 spring, 1 summer, 2 autumn, 3 winter) for two emission levels.
INSERT INTO climate_display (carbon_emission, month, season_display, intensity, season) VALUES
  (0,  1, 'Winter', 1, 3), (0,  2, 'Winter', 1, 3), (0,  3, 'Spring', 1, 0), (0,  4, 'Spring', 1, 0),
  (0,  5, 'Spring', 1, 0), (0,  6, 'Summer', 1, 1), (0,  7, 'Summer', 1, 1), (0,  8, 'Summer', 1, 1),
  (0,  9, 'Autumn', 1, 2), (0, 10, 'Autumn', 1, 2), (0, 11, 'Autumn', 1, 2), (0, 12, 'Winter', 1, 3),
  (1000,  1, 'Winter', 2, 3), (1000,  2, 'Spring', 2, 0), (1000,  3, 'Spring', 2, 0), (1000,  4, 'Summer', 2, 1),
  (1000,  5, 'Summer', 2, 1), (1000,  6, 'Summer', 2, 1), (1000,  7, 'Summer', 2, 1), (1000,  8, 'Summer', 2, 1),
  (1000,  9, 'Summer', 2, 1), (1000, 10, 'Autumn', 2, 2), (1000, 11, 'Autumn', 2, 2), (1000, 12, 'Winter', 2, 3);

-- ============================================================================
-- Decorations
-- ============================================================================

CREATE TABLE "decoration" (
  "decoration_id" INTEGER PRIMARY KEY,
  "decoration_name" INTEGER DEFAULT 0,
  "sequence" INTEGER DEFAULT 0,
  "type" TEXT DEFAULT '',
  "rarity" TEXT DEFAULT '',
  "theme_id" INTEGER DEFAULT 0,
  "default" INTEGER DEFAULT 0,
  "gem_direct_buy" INTEGER DEFAULT 0,
  "carbon_release_amount" INTEGER DEFAULT 0,
  "carbon_release_period" INTEGER DEFAULT 0,
  "treasury_release_amount" INTEGER DEFAULT 0,
  "treasury_release_period" INTEGER DEFAULT 0,
  "active" TEXT DEFAULT '',
  "gacha" INTEGER DEFAULT 0,
  "platform" TEXT DEFAULT ''
);
-- A default pet, deco piece and floor, plus a pet and a deco piece from the gacha.
-- active names the effect a tap gives, the other effect is released on its period.
INSERT INTO decoration (decoration_id, decoration_name, sequence, type, rarity, "default", gem_direct_buy,
    carbon_release_amount, carbon_release_period, treasury_release_amount, treasury_release_period, active, gacha, platform) VALUES
  (101, 101, 1, 'Pet',       'Common', 1,  0,   5, 20, 20,  0, 'Treasury', 0, ''),
  (102, 102, 1, 'DecoPiece', 'Common', 1,  0, -10,  0, 10, 15, 'Carbon',   0, ''),
  (103, 103, 2, 'Pet',       'Common', 0, 30,  -5,  0, 10, 20, 'Carbon',   1, ''),
  (104, 104, 1, 'Floor',     'Common', 1,  0,   0,  0,  0,  0, '',         0, ''),
  (107, 107, 2, 'DecoPiece', 'Epic',   0, 60,  -5, 20, 50,  0, 'Treasury', 1, '');

-- ============================================================================
-- News and rewards
-- ============================================================================

CREATE TABLE "news" (
  "news_id" INTEGER PRIMARY KEY,
  "trigger_type" TEXT DEFAULT '',
  "text" TEXT DEFAULT '',
  "trigger_id" INTEGER DEFAULT 0,
  "outcome_type" TEXT DEFAULT ''
);
-- Only Population and Overpopulation news are pushed. [AMOUNT] is filled in by the game.
INSERT INTO news (trigger_type, text, trigger_id, outcome_type) VALUES
  ('Population',     'City planners expect a new building at [AMOUNT] citizens.', 0, ''),
  ('Population',     'More families arrive. [AMOUNT] citizens will need new homes.', 0, ''),
  ('Overpopulation', 'The city is overcrowded. Growth drops by [AMOUNT].', 0, '');

CREATE TABLE "reward" (
  "reward_id" INTEGER PRIMARY KEY,
  "reward_type" TEXT DEFAULT '',
  "rewarde_amount" INTEGER DEFAULT 0,
  "city_value" INTEGER DEFAULT 0,
  "title_unlock" TEXT DEFAULT ''
);
-- Gems paid at game end for the highest population reached.
INSERT INTO reward (reward_id, reward_type, rewarde_amount, city_value, title_unlock) VALUES
  (1, 'Gem',  5,  2000, ''),
  (2, 'Gem', 10,  4000, ''),
  (3, 'Gem', 20,  8000, ''),
  (4, 'Gem', 40, 15000, '');

-- ============================================================================
-- Decisions
-- ============================================================================

CREATE TABLE "decision" (
  "decision_id" INTEGER PRIMARY KEY,
  "unlock_type" TEXT DEFAULT '',
  "unlock_value" INTEGER DEFAULT 0,
  "requirement_group_id" INTEGER DEFAULT 0,
  "character_type_id" INTEGER DEFAULT 0,
  "cooldown_count" INTEGER DEFAULT 0,
  "requirement_population" INTEGER DEFAULT 0,
  "requirement_treasury" INTEGER DEFAULT 0,
  "group_id" INTEGER DEFAULT 0,
  "chance" REAL DEFAULT 0,
  "type" TEXT DEFAULT ''
);
-- One decision per adviser: group 1 (the tutorial group) belongs to the citizen.
-- 'YesNo': Yes pays requirement_treasury. 'A/B': plan B pays it, plan A is free.
-- chance 0 shows the tip button instead of a success chance.
INSERT INTO decision (decision_id, character_type_id, group_id, type, requirement_treasury, chance) VALUES
  (1, 3, 1, 'YesNo',  500, 0),
  (2, 1, 2, 'YesNo',  800, 0),
  (3, 2, 3, 'A/B',   1000, 0);

CREATE TABLE "decision_outcome" (
  "decision_outcome_id" INTEGER PRIMARY KEY,
  "decision_id" INTEGER DEFAULT 0,
  "outcome_type" TEXT DEFAULT '',
  "character_type_id" INTEGER DEFAULT 0,
  "effect_multiplier" INTEGER DEFAULT 0,
  "effect_type" TEXT DEFAULT '',
  "effect_direction" TEXT DEFAULT '',
  "base_effect_level" INTEGER DEFAULT 0,
  "variance" TEXT DEFAULT '',
  "affected_character_id" INTEGER DEFAULT 0
);
-- Three effects per answer: carbon (scientist, 1), treasury (capitalist, 2), growth (citizen, 3).
-- 'OK' is Yes or plan B, 'NO' is No or plan A.
INSERT INTO decision_outcome (decision_id, outcome_type, character_type_id, affected_character_id, effect_multiplier, effect_type, effect_direction, base_effect_level, variance) VALUES
  (1, 'OK', 1, 1, 1, 'Carbon',   'Positive', 1, 'Normal'),
  (1, 'OK', 2, 2, 1, 'Treasury', 'Negative', 1, 'Normal'),
  (1, 'OK', 3, 3, 1, 'Growth',   'Positive', 1, 'Normal'),
  (1, 'NO', 1, 1, 1, 'Carbon',   'Negative', 1, 'Normal'),
  (1, 'NO', 2, 2, 1, 'Treasury', 'Positive', 1, 'Normal'),
  (1, 'NO', 3, 3, 1, 'Growth',   'Negative', 1, 'Normal'),
  (2, 'OK', 1, 1, 1, 'Carbon',   'Positive', 2, 'Normal'),
  (2, 'OK', 2, 2, 1, 'Treasury', 'Negative', 1, 'Normal'),
  (2, 'OK', 3, 3, 1, 'Growth',   'Negative', 1, 'Normal'),
  (2, 'NO', 1, 1, 1, 'Carbon',   'Negative', 1, 'Normal'),
  (2, 'NO', 2, 2, 1, 'Treasury', 'Positive', 1, 'Normal'),
  (2, 'NO', 3, 3, 1, 'Growth',   'Positive', 1, 'Normal'),
  (3, 'OK', 1, 1, 1, 'Carbon',   'Negative', 2, 'Normal'),
  (3, 'OK', 2, 2, 1, 'Treasury', 'Positive', 3, 'Normal'),
  (3, 'OK', 3, 3, 1, 'Growth',   'Negative', 1, 'Normal'),
  (3, 'NO', 1, 1, 1, 'Carbon',   'Negative', 1, 'Normal'),
  (3, 'NO', 2, 2, 1, 'Treasury', 'Negative', 1, 'Normal'),
  (3, 'NO', 3, 3, 1, 'Growth',   'Positive', 2, 'Normal');

CREATE TABLE "decision_effect_level_config" (
  "decision_effect_level_config_id" INTEGER PRIMARY KEY,
  "effect_multiplier" INTEGER DEFAULT 0,
  "effect_type" TEXT DEFAULT '',
  "effect_direction" TEXT DEFAULT '',
  "indicator_type" TEXT DEFAULT '',
  "indicator_range" INTEGER DEFAULT 0,
  "effect_level" INTEGER DEFAULT 0,
  "effect_amount" REAL DEFAULT 0,
  "effect_amount_long" INTEGER DEFAULT 0
);
-- Effect size per level. Carbon and Treasury are shares of the current value, Growth is added.
-- A 'Positive' carbon effect lowers the emission.
INSERT INTO decision_effect_level_config (effect_multiplier, effect_type, effect_direction, effect_level, effect_amount) VALUES
  (1, 'Carbon',   'Positive', 1, -0.02), (1, 'Carbon',   'Positive', 2, -0.05), (1, 'Carbon',   'Positive', 3, -0.1),
  (1, 'Carbon',   'Negative', 1,  0.02), (1, 'Carbon',   'Negative', 2,  0.05), (1, 'Carbon',   'Negative', 3,  0.1),
  (1, 'Treasury', 'Positive', 1,  0.05), (1, 'Treasury', 'Positive', 2,  0.1),  (1, 'Treasury', 'Positive', 3,  0.2),
  (1, 'Treasury', 'Negative', 1, -0.05), (1, 'Treasury', 'Negative', 2, -0.1),  (1, 'Treasury', 'Negative', 3, -0.2),
  (1, 'Growth',   'Positive', 1,  0.01), (1, 'Growth',   'Positive', 2,  0.02), (1, 'Growth',   'Positive', 3,  0.03),
  (1, 'Growth',   'Negative', 1, -0.01), (1, 'Growth',   'Negative', 2, -0.02), (1, 'Growth',   'Negative', 3, -0.03);

CREATE TABLE "decision_variance_config" (
  "decision_variance_config_id" INTEGER PRIMARY KEY,
  "character_type_id" INTEGER DEFAULT 0,
  "variance" TEXT DEFAULT '',
  "amount" INTEGER DEFAULT 0,
  "chance" REAL DEFAULT 0
);
-- 'Normal' variance: the base level stays with chance 2, moves one down or up with chance 1 each.
INSERT INTO decision_variance_config (character_type_id, variance, amount, chance) VALUES
  (1, 'Normal', -1, 1), (1, 'Normal', 0, 2), (1, 'Normal', 1, 1),
  (2, 'Normal', -1, 1), (2, 'Normal', 0, 2), (2, 'Normal', 1, 1),
  (3, 'Normal', -1, 1), (3, 'Normal', 0, 2), (3, 'Normal', 1, 1);

CREATE TABLE "decision_chance_config_new" (
  "group_id" INTEGER PRIMARY KEY,
  "character_id" INTEGER DEFAULT 0,
  "chance" REAL DEFAULT 0,
  "requirement_treasury" INTEGER DEFAULT 0,
  "requirement_population_min" INTEGER DEFAULT 0,
  "requirement_population_max" INTEGER DEFAULT 0
);
-- The decision group each adviser draws from (character_id holds the adviser type).
INSERT INTO decision_chance_config_new (group_id, character_id, chance, requirement_treasury, requirement_population_min, requirement_population_max) VALUES
  (1, 3, 1, 0, 0, 0),
  (2, 1, 1, 0, 0, 0),
  (3, 2, 1, 0, 0, 0);

-- ============================================================================
-- Gacha
-- ============================================================================

CREATE TABLE "gacha_config" (
  "gacha_config_id" INTEGER PRIMARY KEY,
  "type" TEXT DEFAULT '',
  "rank" TEXT DEFAULT '',
  "chance" REAL DEFAULT 0,
  "duplicate_reward_type" TEXT DEFAULT '',
  "duplicate_reward_amount" INTEGER DEFAULT 0,
  "requirement" TEXT DEFAULT ''
);
-- Draw tables for a gem draw and a free (video or timer) draw. rank Epic is a two-star item
-- (for characters the rarity 'Rare'). A duplicate pays duplicate_reward_amount gems.
INSERT INTO gacha_config (requirement, type, rank, chance, duplicate_reward_type, duplicate_reward_amount) VALUES
  ('Gem',   'Character',  'Epic',   10, 'Gem', 10),
  ('Gem',   'Decoration', 'Common', 40, 'Gem',  5),
  ('Gem',   'Decoration', 'Epic',   20, 'Gem', 10),
  ('Gem',   'Structure',  'Epic',   30, 'Gem', 10),
  ('Video', 'Decoration', 'Common', 60, 'Gem',  5),
  ('Video', 'Structure',  'Epic',   40, 'Gem', 10);

-- ============================================================================
-- Store
-- ============================================================================

CREATE TABLE "iap_store" (
  "iap_store_id" INTEGER PRIMARY KEY,
  "sequence" INTEGER DEFAULT 0,
  "icon" TEXT DEFAULT '',
  "product_type" TEXT DEFAULT '',
  "amount" INTEGER DEFAULT 0,
  "sku" TEXT DEFAULT '',
  "purchase_type" TEXT DEFAULT '',
  "purchase_cost" REAL DEFAULT 0,
  "is_enable" INTEGER DEFAULT 0,
  "bundle_duration" INTEGER DEFAULT 0,
  "bundle_value" REAL DEFAULT 0,
  "best_value" INTEGER DEFAULT 0
);
-- Two gem packs and the starter bundle (a Bundle offered for bundle_duration seconds).
INSERT INTO iap_store (iap_store_id, sequence, icon, product_type, amount, sku, purchase_type, purchase_cost, is_enable, bundle_duration, bundle_value, best_value) VALUES
  (1,  1, 'store_gem_1',        'Gem',    100, 'gem_pack_100', 'IAP', 0.99, 1,      0, 0,    0),
  (2,  2, 'store_gem_2',        'Gem',    550, 'gem_pack_550', 'IAP', 4.99, 1,      0, 0,    1),
  (11, 3, 'store_starter_pack', 'Bundle',   0, 'starter_pack', 'IAP', 2.99, 1, 259200, 9.99, 0);

CREATE TABLE "store_product_bundle" (
  "store_product_bundle_id" INTEGER PRIMARY KEY,
  "iap_store_id" INTEGER DEFAULT 0,
  "type" TEXT DEFAULT '',
  "value" INTEGER DEFAULT 0
);
-- Contents of the starter bundle: value is a gem amount or a decoration or structure id.
INSERT INTO store_product_bundle (iap_store_id, type, value) VALUES
  (11, 'Gem',        200),
  (11, 'Decoration', 107),
  (11, 'Structure',  210);

-- ============================================================================
-- Achievements
-- ============================================================================

CREATE TABLE "achievement" (
  "achievement_detail_id" INTEGER PRIMARY KEY,
  "achievement_id" INTEGER DEFAULT 0,
  "sequence" INTEGER DEFAULT 0,
  "rank" INTEGER DEFAULT 0,
  "social_achievement_id" TEXT DEFAULT '',
  "android_social_achievement_id" TEXT DEFAULT '',
  "amount" INTEGER DEFAULT 0,
  "reward_type" TEXT DEFAULT '',
  "reward_amount" INTEGER DEFAULT 0
);
-- One rank for each achievement 1..11 (AchievementIndex). For the target structures,
-- amount is the structure id.
INSERT INTO achievement (achievement_detail_id, achievement_id, sequence, rank, social_achievement_id, android_social_achievement_id, amount, reward_type, reward_amount) VALUES
  (1,  1,  1, 1, 'ach_collect_structures', 'ach_collect_structures', 3,     'Gem', 5),
  (2,  2,  2, 1, 'ach_wind_farm',          'ach_wind_farm',          210,   'Gem', 5),
  (3,  3,  3, 1, 'ach_oil_refinery',       'ach_oil_refinery',       211,   'Gem', 5),
  (4,  4,  4, 1, 'ach_reach_years',        'ach_reach_years',        1,     'Gem', 5),
  (5,  5,  5, 1, 'ach_citizens_1',         'ach_citizens_1',         5000,  'Gem', 5),
  (6,  6,  6, 1, 'ach_citizens_2',         'ach_citizens_2',         20000, 'Gem', 5),
  (7,  7,  7, 1, 'ach_mail_power_up',      'ach_mail_power_up',      1,     'Gem', 5),
  (8,  8,  8, 1, 'ach_richy_rich',         'ach_richy_rich',         10000, 'Gem', 5),
  (9,  9,  9, 1, 'ach_eco_buildings',      'ach_eco_buildings',      4,     'Gem', 5),
  (10, 10, 10, 1, 'ach_industry',          'ach_industry',           4,     'Gem', 5),
  (11, 11, 11, 1, 'ach_balanced_city',     'ach_balanced_city',      2,     'Gem', 5);

-- ============================================================================
-- Text
-- ============================================================================

CREATE TABLE "translation_text" (
  "translation_text_id" INTEGER PRIMARY KEY,
  "key" TEXT DEFAULT '',
  "eng" TEXT DEFAULT '',
  "s_chi" TEXT DEFAULT '',
  "t_chi" TEXT DEFAULT ''
);
-- Text of every key the game shows, in English, simplified and traditional Chinese.
-- No column may be NULL. A key may repeat: GetTranslatedTextList returns all its texts.
INSERT INTO translation_text ("key", eng, s_chi, t_chi) VALUES
  -- Menu, units and calendar
  ('UI_MainMenu_DefaultCityName', 'My City', '我的城市', '我的城市'),
  ('UI_Treasury_Unit', ' coins', '金币', '金幣'),
  ('UI_TimeUnit_Second', 's', '秒', '秒'),
  ('UI_GameResult_Term', 'years', '年', '年'),
  ('UI_Month_1', 'Jan', '一月', '一月'),
  ('UI_Month_2', 'Feb', '二月', '二月'),
  ('UI_Month_3', 'Mar', '三月', '三月'),
  ('UI_Month_4', 'Apr', '四月', '四月'),
  ('UI_Month_5', 'May', '五月', '五月'),
  ('UI_Month_6', 'Jun', '六月', '六月'),
  ('UI_Month_7', 'Jul', '七月', '七月'),
  ('UI_Month_8', 'Aug', '八月', '八月'),
  ('UI_Month_9', 'Sep', '九月', '九月'),
  ('UI_Month_10', 'Oct', '十月', '十月'),
  ('UI_Month_11', 'Nov', '十一月', '十一月'),
  ('UI_Month_12', 'Dec', '十二月', '十二月'),
  -- News ticker: [AMOUNT] and [UNIT] are filled in by the game
  ('UI_NewsHeadline_Population', 'Next building at [AMOUNT] citizens', '人口达到[AMOUNT]时可建新建筑', '人口達到[AMOUNT]時可建新建築'),
  ('UI_NewsHeadline_Overpopulation', 'Overcrowding cuts growth by [AMOUNT]%', '人口过多，增长下降[AMOUNT]%', '人口過多，增長下降[AMOUNT]%'),
  ('UI_NewsHeadline_BuildingCost', 'Next eco building costs [AMOUNT][UNIT]', '下一座环保建筑需要[AMOUNT][UNIT]', '下一座環保建築需要[AMOUNT][UNIT]'),
  ('UI_NewsHeadline_CarbonLevel', 'Carbon emission is at [AMOUNT]', '碳排放量为[AMOUNT]', '碳排放量為[AMOUNT]'),
  ('UI_NewsHeadline_Generic', 'The city is fully built', '城市已全部建成', '城市已全部建成'),
  -- Decisions
  ('UI_DecisionOutcome_TitleYes', 'Decision made', '决定已执行', '決定已執行'),
  ('UI_DecisionOutcome_TitleNo', 'Proposal declined', '提议已拒绝', '提議已拒絕'),
  ('UI_DecisionResult_Scientist', 'Carbon', '碳排放', '碳排放'),
  ('UI_DecisionResult_Capitalist', 'Treasury', '财政', '財政'),
  ('UI_DecisionResult_Citizen', 'Growth', '增长', '增長'),
  ('UI_DecisionResult_Population', 'Population', '人口', '人口'),
  ('Decision_DecisionTitle_1', 'Open a public park?', '开放公园吗？', '開放公園嗎？'),
  ('Decision_DecisionText_1', 'Citizens ask for a green park in the city centre.', '市民希望在市中心建一座绿色公园。', '市民希望在市中心建一座綠色公園。'),
  ('Decision_DecisionTitle_2', 'Put solar panels on public buildings?', '在公共建筑上安装太阳能板吗？', '在公共建築上安裝太陽能板嗎？'),
  ('Decision_DecisionText_2', 'The scientist says this will cut the city''s emission.', '科学家说这能减少城市的碳排放。', '科學家說這能減少城市的碳排放。'),
  ('Decision_DecisionTitle_3', 'How should we boost trade?', '如何促进贸易？', '如何促進貿易？'),
  ('Decision_DecisionText_3', 'The capitalist has two plans for the economy.', '资本家为经济提出了两个方案。', '資本家為經濟提出了兩個方案。'),
  ('Decision_PlanA_3', 'Lower taxes', '降低税收', '降低稅收'),
  ('Decision_PlanB_3', 'Build a trade port', '建设贸易港', '建設貿易港'),
  -- End of game
  ('UI_GameResult_Congratulations', 'Congratulations!', '恭喜！', '恭喜！'),
  ('UI_GameResult_YouCompleted', 'Your city lasted', '你的城市坚持了', '你的城市堅持了'),
  ('UI_GameResult_Bankrupt', 'Bankrupt!', '破产了！', '破產了！'),
  ('UI_GameResult_BankruptSub', 'The treasury is empty.', '财政已经用光。', '財政已經用光。'),
  ('UI_GameResult_NoPopulation', 'No citizens left!', '没有市民了！', '沒有市民了！'),
  ('UI_GameResult_NoPopulationSub', 'Everyone has left the city.', '所有人都离开了城市。', '所有人都離開了城市。'),
  ('Characters_CharacterEndDialogueSuccess_101', 'The air is cleaner thanks to you.', '多亏了你，空气更清新了。', '多虧了你，空氣更清新了。'),
  ('Characters_CharacterEndDialogueSuccess_201', 'Business is booming!', '生意兴隆！', '生意興隆！'),
  ('Characters_CharacterEndDialogueSuccess_301', 'We love living here.', '我们爱住在这里。', '我們愛住在這裡。'),
  ('Characters_CharacterEndDialogueFail_101', 'We should have listened to science.', '我们应该听从科学。', '我們應該聽從科學。'),
  ('Characters_CharacterEndDialogueFail_201', 'The money ran out.', '钱用光了。', '錢用光了。'),
  ('Characters_CharacterEndDialogueFail_301', 'We had to move away.', '我们只好搬走了。', '我們只好搬走了。'),
  -- Revert popups: [AMOUNT] is filled in by the game
  ('UI_RevertCarbon_Title', 'Carbon emergency!', '碳排放紧急状态！', '碳排放緊急狀態！'),
  ('UI_RevertCarbon_Description', 'Watch a video to remove [AMOUNT] carbon.', '观看视频可减少[AMOUNT]碳排放。', '觀看影片可減少[AMOUNT]碳排放。'),
  ('UI_RevertPopulation_Title', 'Bring people back?', '让市民回来？', '讓市民回來？'),
  ('UI_RevertPopulation_Description', 'Watch a video to get [AMOUNT] citizens back.', '观看视频可召回[AMOUNT]位市民。', '觀看影片可召回[AMOUNT]位市民。'),
  ('UI_RevertTreasury_Title', 'Save the treasury?', '拯救财政？', '拯救財政？'),
  ('UI_RevertTreasury_Description', 'Watch a video to get [AMOUNT] back.', '观看视频可获得[AMOUNT]。', '觀看影片可獲得[AMOUNT]。'),
  ('UI_Pause_QuitTitle', 'Quit game?', '退出游戏？', '退出遊戲？'),
  ('UI_Pause_QuitDescription', 'This city will be lost.', '这座城市将会消失。', '這座城市將會消失。'),
  -- Collection
  ('UI_Collection_New', 'NEW', '新', '新'),
  ('UI_CollectionCategory_Character', 'Characters', '角色', '角色'),
  ('UI_CollectionCategory_Decoration', 'Decorations', '装饰', '裝飾'),
  ('UI_CollectionCategory_Structure', 'Buildings', '建筑', '建築'),
  ('UI_CollectionTag_Scientist', 'Scientist', '科学家', '科學家'),
  ('UI_CollectionTag_Capitalist', 'Capitalist', '资本家', '資本家'),
  ('UI_CollectionTag_Citizen', 'Citizen', '市民', '市民'),
  ('UI_CollectionTag_Pet', 'Pet', '宠物', '寵物'),
  ('UI_CollectionTag_DecoPiece', 'Decoration', '摆设', '擺設'),
  ('UI_CollectionTag_Floor', 'Floor', '地面', '地面'),
  ('UI_CollectionTag_EcoBuilding', 'Eco building', '环保建筑', '環保建築'),
  ('UI_CollectionTag_NonEcoBuilding', 'Industrial building', '工业建筑', '工業建築'),
  ('UI_CollectionTag_Character', 'Character', '角色', '角色'),
  ('UI_CollectionTag_CharacterTraveler', 'Traveller', '旅行者', '旅行者'),
  ('UI_CollectionTag_CharacterSpirit', 'Spirit', '精灵', '精靈'),
  ('UI_CollectionTag_DecorationCarbonPositive', 'Lowers carbon', '减少碳排放', '減少碳排放'),
  ('UI_CollectionTag_DecorationCarbonNegative', 'Adds carbon', '增加碳排放', '增加碳排放'),
  ('UI_CollectionTag_DecorationOthers', 'Other', '其他', '其他'),
  ('UI_CollectionTag_StructureEcoFriendly', 'Eco building', '环保建筑', '環保建築'),
  ('UI_CollectionTag_StructureEcoUnfriendly', 'Industrial building', '工业建筑', '工業建築'),
  ('UI_CollectionDetail_Collected', 'Collected', '已收集', '已收集'),
  ('UI_CollectionDetail_Appointed', 'Appointed', '已任命', '已任命'),
  ('UI_CollectionDetail_InUse', 'In use', '使用中', '使用中'),
  ('UI_CollectionDetail_Limited', 'Limited', '限定', '限定'),
  ('UI_CollectionDetail_Locked', 'Locked', '未解锁', '未解鎖'),
  ('UI_CollectionDetail_Tap', 'Tap', '点击', '點擊'),
  ('UI_CollectionEffect_Carbon', 'Carbon', '碳排放', '碳排放'),
  ('UI_CollectionEffect_StructurePopulation', 'Population', '人口', '人口'),
  ('UI_BuildStructure_MaxBlock', 'Max floors', '最高层数', '最高層數'),
  ('Characters_CharacterName_101', 'Scientist', '科学家', '科學家'),
  ('Characters_CharacterDescription_101', 'Watches the city''s carbon emission.', '关注城市的碳排放。', '關注城市的碳排放。'),
  ('Characters_CharacterName_201', 'Capitalist', '资本家', '資本家'),
  ('Characters_CharacterDescription_201', 'Looks after the treasury.', '负责城市财政。', '負責城市財政。'),
  ('Characters_CharacterName_301', 'Citizen', '市民', '市民'),
  ('Characters_CharacterDescription_301', 'Speaks for the people of the city.', '代表城市居民发声。', '代表城市居民發聲。'),
  ('Characters_CharacterName_102', 'Field Scientist', '野外科学家', '野外科學家'),
  ('Characters_CharacterDescription_102', 'Studies the climate out in the field.', '在野外研究气候。', '在野外研究氣候。'),
  ('Decoration_DecorationName_101', 'Sheep', '绵羊', '綿羊'),
  ('Decoration_DecoratoinDescription_101', 'Tap it for coins.', '点击获得金币。', '點擊獲得金幣。'),
  ('Decoration_DecorationName_102', 'Fountain', '喷泉', '噴泉'),
  ('Decoration_DecoratoinDescription_102', 'Tap it to clean the air.', '点击净化空气。', '點擊淨化空氣。'),
  ('Decoration_DecorationName_103', 'Cat', '猫', '貓'),
  ('Decoration_DecoratoinDescription_103', 'Tap it to clean the air.', '点击净化空气。', '點擊淨化空氣。'),
  ('Decoration_DecorationName_104', 'Grass', '草地', '草地'),
  ('Decoration_DecoratoinDescription_104', 'A green floor for the city.', '城市的绿色地面。', '城市的綠色地面。'),
  ('Decoration_DecorationName_107', 'Wind Chime', '风铃', '風鈴'),
  ('Decoration_DecoratoinDescription_107', 'Tap it for coins.', '点击获得金币。', '點擊獲得金幣。'),
  ('Structure_StructureName_101', 'Solar Farm', '太阳能电场', '太陽能電場'),
  ('Structure_StructureDescription_101', 'Clean power for the city.', '为城市提供清洁能源。', '為城市提供清潔能源。'),
  ('Structure_StructureName_102', 'Coal Plant', '燃煤电厂', '燃煤電廠'),
  ('Structure_StructureDescription_102', 'Cheap power, but it emits carbon.', '电力便宜，但排放碳。', '電力便宜，但排放碳。'),
  ('Structure_StructureName_210', 'Wind Farm', '风力发电场', '風力發電場'),
  ('Structure_StructureDescription_210', 'Power from the wind.', '利用风力发电。', '利用風力發電。'),
  ('Structure_StructureName_211', 'Oil Refinery', '炼油厂', '煉油廠'),
  ('Structure_StructureDescription_211', 'Earns a lot and emits a lot.', '收入高，排放也高。', '收入高，排放也高。'),
  -- Gacha and rewards: [CATEGORY], [NAME] and [AMOUNT] are filled in by the game
  ('UI_GachaReward_NewItem', 'New [CATEGORY]!', '新的[CATEGORY]！', '新的[CATEGORY]！'),
  ('UI_GachaTag_Scientist', 'scientist', '科学家', '科學家'),
  ('UI_GachaTag_Capitalist', 'capitalist', '资本家', '資本家'),
  ('UI_GachaTag_Citizen', 'citizen', '市民', '市民'),
  ('UI_GachaTag_Pet', 'pet', '宠物', '寵物'),
  ('UI_GachaTag_DecoPiece', 'decoration', '摆设', '擺設'),
  ('UI_GachaTag_Floor', 'floor', '地面', '地面'),
  ('UI_GachaTag_EcoBuilding', 'eco building', '环保建筑', '環保建築'),
  ('UI_GachaTag_NonEcoBuilding', 'industrial building', '工业建筑', '工業建築'),
  ('UI_ServerMail_RewardGem', 'You received [AMOUNT] gems.', '你获得了[AMOUNT]颗宝石。', '你獲得了[AMOUNT]顆寶石。'),
  ('UI_ServerMail_RewardCharacter', 'You received [NAME].', '你获得了[NAME]。', '你獲得了[NAME]。'),
  ('UI_ServerMail_RewardDecoration', 'You received [NAME].', '你获得了[NAME]。', '你獲得了[NAME]。'),
  ('UI_ServerMail_RewardStructure', 'You received [NAME].', '你获得了[NAME]。', '你獲得了[NAME]。'),
  ('UI_ServerMail_RewardDupCharacter', 'You already have [NAME].', '你已经拥有[NAME]。', '你已經擁有[NAME]。'),
  ('UI_ServerMail_RewardDupDecoration', 'You already have [NAME].', '你已经拥有[NAME]。', '你已經擁有[NAME]。'),
  ('UI_ServerMail_RewardDupStructure', 'You already have [NAME].', '你已经拥有[NAME]。', '你已經擁有[NAME]。'),
  ('UI_ServerMail_RewardDup', 'You get [AMOUNT] gems instead.', '改为获得[AMOUNT]颗宝石。', '改為獲得[AMOUNT]顆寶石。'),
  ('UI_ServerMail_MailGem', 'Gift: [AMOUNT] gems', '礼物：[AMOUNT]颗宝石', '禮物：[AMOUNT]顆寶石'),
  ('UI_ServerMail_MailItem', 'Gift: [NAME]', '礼物：[NAME]', '禮物：[NAME]'),
  -- Store
  ('UI_PurcharePopup_SuccessTitle', 'Thank you!', '谢谢！', '謝謝！'),
  ('UI_PurcharePopup_SuccessDesc', 'You received [AMOUNT] gems.', '你获得了[AMOUNT]颗宝石。', '你獲得了[AMOUNT]顆寶石。'),
  ('UI_PurcharePopup_RemoveAdSuccessTitle', 'Thank you!', '谢谢！', '謝謝！'),
  ('UI_PurcharePopup_RemoveAdSuccessDesc', 'Ads are removed.', '广告已移除。', '廣告已移除。'),
  ('UI_PurcharePopup_FailTitle', 'Purchase failed', '购买失败', '購買失敗'),
  ('UI_PurcharePopup_FailDesc', 'Nothing was charged. Please try again.', '未扣款，请重试。', '未扣款，請重試。'),
  ('UI_RestoreResult_TitleSuccess', 'Purchases restored', '已恢复购买', '已恢復購買'),
  ('UI_RestoreResult_TitleFail', 'Restore failed', '恢复失败', '恢復失敗'),
  ('UI_iCloudResult_TitleSuccess', 'Backup saved', '备份完成', '備份完成'),
  ('UI_iCloudResult_TitleFail', 'Backup failed', '备份失败', '備份失敗'),
  ('UI_ResultPopup_DescSuccess', 'All done.', '已完成。', '已完成。'),
  ('UI_ResultPopup_DescFail', 'Please try again later.', '请稍后再试。', '請稍後再試。'),
  ('UI_StarterBundle_Currency', 'Gems', '宝石', '寶石'),
  ('UI_StarterBundle_Leaves', '[AMOUNT] gems', '[AMOUNT]颗宝石', '[AMOUNT]顆寶石'),
  ('UI_StarterBundle_Decoration', 'Decoration', '装饰', '裝飾'),
  ('UI_StarterBundle_Eco', 'Eco building', '环保建筑', '環保建築'),
  -- Settings, sharing and rating
  ('UI_Settings_Music', 'Music', '音乐', '音樂'),
  ('UI_Settings_Sound', 'Sound', '音效', '音效'),
  ('UI_Settings_High', 'High', '高', '高'),
  ('UI_Settings_Middle', 'Medium', '中', '中'),
  ('UI_Settings_Low', 'Low', '低', '低'),
  ('UI_Settings_No', 'Off', '关', '關'),
  ('UI_Settings_Language', 'Language', '语言', '語言'),
  ('UI_Settings_Achievement', 'Achievements', '成就', '成就'),
  ('UI_Settings_RestoreIap', 'Restore purchases', '恢复购买', '恢復購買'),
  ('UI_Settings_OtherGames', 'More games', '更多游戏', '更多遊戲'),
  ('UI_Settings_RateUs', 'Rate us', '给我们评分', '給我們評分'),
  ('UI_Settings_EmailUs', 'Email us', '联系我们', '聯絡我們'),
  ('UI_Settings_MelsatraWebsite', 'Website', '官方网站', '官方網站'),
  ('UI_Settings_FAQ', 'FAQ', '常见问题', '常見問題'),
  ('UI_Settings_CloudSave', 'Cloud save', '云端存档', '雲端存檔'),
  ('UI_iCloudUpload_Desc', 'Save your game to iCloud?', '要将游戏存到 iCloud 吗？', '要將遊戲存到 iCloud 嗎？'),
  ('UI_WhatsNew_Title', 'What''s New', '新内容', '新內容'),
  ('UI_WhatsNew_Desc', 'Version {0}', '版本 {0}', '版本 {0}'),
  ('UI_Settings_Notification', 'Notifications', '通知', '通知'),
  ('UI_Settings_Help', 'Help', '帮助', '幫助'),
  ('UI_Settings_FollowUs', 'Follow us', '关注我们', '關注我們'),
  ('UI_Settings_Connect', 'Sign in', '登录', '登入'),
  ('UI_Settings_Disconnect', 'Sign out', '登出', '登出'),
  ('UI_ShareReview_ShareTitle', 'Share your city', '分享你的城市', '分享你的城市'),
  ('UI_ShareReview_ShareDesc', 'Show your friends how your city is doing.', '让朋友看看你的城市。', '讓朋友看看你的城市。'),
  ('UI_ShareReview_ShareMessage', 'Look at the city I built!', '看看我建的城市！', '看看我建的城市！'),
  ('UI_ShareReview_ReviewTitle', 'Enjoying the game?', '喜欢这个游戏吗？', '喜歡這個遊戲嗎？'),
  ('UI_ShareReview_ReviewDesc', 'Please leave us a review.', '请给我们留下评价。', '請給我們留下評價。');

-- ============================================================================
-- Tables the game maps but never reads: schema only
-- ============================================================================

CREATE TABLE "decision_chance_config" (
  "decision_chance_config_id" INTEGER PRIMARY KEY,
  "group_id" INTEGER DEFAULT 0,
  "character_id" INTEGER DEFAULT 0,
  "chance" REAL DEFAULT 0,
  "affected_character_id" INTEGER DEFAULT 0,
  "effect_multiplier" INTEGER DEFAULT 0,
  "effect_type" TEXT DEFAULT '',
  "effect_direction" TEXT DEFAULT ''
);

CREATE TABLE "decision_chance_lookup" (
  "decision_chance_lookup_id" INTEGER PRIMARY KEY,
  "character_type_id" INTEGER DEFAULT 0,
  "key" TEXT DEFAULT '',
  "chance" REAL DEFAULT 0
);

CREATE TABLE "decision_chance_lookup_new" (
  "group_id" INTEGER PRIMARY KEY,
  "character_type_id" INTEGER DEFAULT 0,
  "chance" REAL DEFAULT 0
);

CREATE TABLE "decision_outcome_lookup" (
  "DecisionId" INTEGER PRIMARY KEY,
  "character_type_id" INTEGER DEFAULT 0,
  "key" TEXT DEFAULT '',
  "population_requirement" INTEGER DEFAULT 0
);

CREATE TABLE "decision_requirement" (
  "decision_requirement_id" INTEGER PRIMARY KEY,
  "group_id" INTEGER DEFAULT 0,
  "requirement_type" TEXT DEFAULT '',
  "requirement_value" INTEGER DEFAULT 0
);

CREATE TABLE "eco_structure_chance" (
  "eco_structure_chance_id" INTEGER PRIMARY KEY,
  "happiness_range" INTEGER DEFAULT 0,
  "build_chance" REAL DEFAULT 0
);

CREATE TABLE "fun_fact" (
  "fun_fact_id" INTEGER PRIMARY KEY,
  "title" TEXT DEFAULT '',
  "Description" TEXT DEFAULT ''
);

CREATE TABLE "mail" (
  "mail_id" INTEGER PRIMARY KEY,
  "skill_description" TEXT DEFAULT '',
  "watch_video" INTEGER DEFAULT 0,
  "cooldown_time" INTEGER DEFAULT 0
);

CREATE TABLE "player_level" (
  "level" INTEGER PRIMARY KEY,
  "exp_requirement" INTEGER DEFAULT 0,
  "reward_type" TEXT DEFAULT '',
  "reward_amount" INTEGER DEFAULT 0
);

CREATE TABLE "tutorial_page" (
  "tutorial_page_id" INTEGER PRIMARY KEY,
  "name" TEXT DEFAULT '',
  "description" TEXT DEFAULT '',
  "icon" TEXT DEFAULT ''
);
