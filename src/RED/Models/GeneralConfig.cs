/*
 * Holds one row of game-wide tuning values read from the general_config table through
 * SQLite4Unity3d, which maps each property to the column named in its Column attribute rather than
 * to the property's own name. The class has no logic: every member is a plain get/set property,
 * and it implements Melsatra.Data.IDataAccessObject like the other models. Numeric widths differ
 * by field: population, carbon and treasury amounts are long, rates and percentages are float, and
 * most times and counts are int, so values stored in the table must fit those types.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("general_config")]
    public class GeneralConfig : Melsatra.Data.IDataAccessObject
    {
        /// <summary>
        /// PrimaryKey with AutoIncrement lets SQLite assign the id when a row is inserted without
        /// one.
        /// </summary>
        [PrimaryKey, Column("general_config_id"), AutoIncrement]
        public int GeneralConfigId { get; set; }

        [Column("month_refresh_time")]
        public int MonthRefreshTime { get; set; }

        [Column("population_refresh_time")]
        public int PopulationRefreshTime { get; set; }

        /// <summary>
        /// The early and late population settings come as matched refresh-time and amount pairs;
        /// the late set also has LatePopulationYear, the only year-valued field here.
        /// </summary>
        [Column("early_population_refresh_time")]
        public int EarlyPopulationRefreshTime { get; set; }

        [Column("early_population_amount")]
        public long EarlyPopulationAmount { get; set; }

        /// <summary>
        /// The attribute names the column late_populatio_refresh_time, and that exact text, not the
        /// property name, is what the mapping reads and writes.
        /// </summary>
        [Column("late_populatio_refresh_time")]
        public int LatePopulationRefreshTime { get; set; }

        [Column("late_population_amount")]
        public long LatePopulationAmount { get; set; }

        [Column("late_population_year")]
        public int LatePopulationYear { get; set; }

        [Column("death_rate_refresh_time")]
        public int DeathRateRefreshTime { get; set; }

        [Column("birth_rate_refresh_time")]
        public int BirthRateRefreshTime { get; set; }

        [Column("base_temperature")]
        public float BaseTemperature { get; set; }

        [Column("base_carbon_rate")]
        public float BaseCarbonRate { get; set; }

        [Column("base_happiness")]
        public float BaseHappiness { get; set; }

        [Column("base_death_rate")]
        public float BaseDeathRate { get; set; }

        [Column("base_birth_rate")]
        public float BaseBirthRate { get; set; }

        [Column("base_population")]
        public long BasePopulation { get; set; }

        /// <summary>
        /// ImpatientRefreshTime is the only refresh time stored as float, so unlike the int refresh
        /// times it can hold fractional values.
        /// </summary>
        [Column("impatient_refresh_time")]
        public float ImpatientRefreshTime { get; set; }

        /// <summary>
        /// The two caps sit beside BaseBirthRate and BaseDeathRate as floats; this class stores
        /// them but applies no cap itself.
        /// </summary>
        [Column("birth_rate_cap")]
        public float BirthRateCap { get; set; }

        [Column("death_rate_cap")]
        public float DeathRateCap { get; set; }

        [Column("tip_gem_requirement")]
        public int TipGemRequirement { get; set; }

        [Column("tip_refresh_time")]
        public int TipRefreshTime { get; set; }

        /// <summary>
        /// MaxBlockDiff, LateMaxBlockDiff and LateMaxBlockDiffTierUnlock are three independent
        /// ints; nothing in this class relates one to another.
        /// </summary>
        [Column("max_block_diff")]
        public int MaxBlockDiff { get; set; }

        [Column("late_max_block_diff")]
        public int LateMaxBlockDiff { get; set; }

        [Column("late_max_block_diff_tier_unlock")]
        public int LateMaxBlockDiffTierUnlock { get; set; }


        [Column("year_gem_reward")]
        public int YearGemReward { get; set; }

        [Column("year_gem_reward_period")]
        public int YearGemRewardPeriod { get; set; }

        [Column("disable_blocks_by_tier_amount")]
        public int DisableBlocksByTierAmount { get; set; }

        [Column("emergency_activate_value")]
        public long EmergencyActivateValue { get; set; }

        [Column("news_cooldown_time")]
        public int NewsCooldownTime { get; set; }

        [Column("start_game_idle_cooldown")]
        public int StartGameIdleCooldown { get; set; }

        [Column("game_target_years")]
        public int GameTargetYears { get; set; }

        [Column("decision_refresh_time")]
        public int DecisionRefreshTime { get; set; }

        [Column("starter_pack_id")]
        public int StarterPackId { get; set; }

        [Column("quiz_cooldown_time")]
        public int QuizCooldownTime { get; set; }

        [Column("gacha_ticket_requirement")]
        public int GachaTicketRequirement { get; set; }

        [Column("over_pop_deduct_base_percent")]
        public float OverPopDeductBasePercent { get; set; }

        [Column("over_pop_deduct_cooldown")]
        public int OverPopDeductCooldown { get; set; }

        /// <summary>
        /// BaseCarbon and BaseTreasury are long, unlike the int carbon values on Structure, so
        /// these totals can go beyond the int range.
        /// </summary>
        [Column("base_carbon")]
        public long BaseCarbon { get; set; }

        [Column("base_growth")]
        public float BaseGrowth { get; set; }

        [Column("base_treasury")]
        public long BaseTreasury { get; set; }

        [Column("news_text_speed")]
        public int NewsTextSpeed { get; set; }

        [Column("decoration_fart_variance")]
        public int DecorationFartVariance { get; set; }

        [Column("scientist_penalty_amount")]
        public float ScientistPenaltyAmount { get; set; }

        [Column("citizen_penalty_amount")]
        public float CitizenPenaltyAmount { get; set; }

        [Column("capitalist_penalty_amount")]
        public float CapitalistPenaltyAmount { get; set; }

        /// <summary>
        /// The three duplicate counts here and the three map building counts below are each split
        /// by the same common, epic and legendary levels that Structure compares its Rarity
        /// against.
        /// </summary>
        [Column("legendary_structure_duplicates")]
        public int LegendaryStructureDuplicates { get; set; }

        [Column("epic_structure_duplicates")]
        public int EpicStructureDuplicates { get; set; }

        [Column("common_structure_duplicates")]
        public int CommonStructureDuplicates { get; set; }

        /// <summary>
        /// CarbonMax is a long while the yellow and red percentages are floats; no threshold is
        /// computed from them in this class.
        /// </summary>
        [Column("carbon_max")]
        public long CarbonMax { get; set; }

        [Column("carbon_yellow_percentage")]
        public float CarbonYellowPercentage { get; set; }

        [Column("carbon_red_percentage")]
        public float CarbonRedPercentage { get; set; }

        [Column("map_common_building_count")]
        public int MapCommonBuildingCount { get; set; }

        [Column("map_epic_building_count")]
        public int MapEpicBuildingCount { get; set; }

        [Column("map_legendary_building_count")]
        public int MapLegendaryBuildingCount { get; set; }

        [Column("post_build_character_buffer_time")]
        public int PostBuildCharacterBufferTime { get; set; }

        [Column("post_decision_build_buffer_time")]
        public int PostDecisionBuildBufferTime { get; set; }

        [Column("base_gem")]
        public int BaseGem { get; set; }

        [Column("gacha_dup_count")]
        public int GachaDupCount { get; set; }

        [Column("free_spin_time")]
        public int FreeSpinTime { get; set; }
        
        /// <summary>
        /// The video rewards are int except the growth addition, which is a float like BaseGrowth.
        /// </summary>
        [Column("video_carbon_reduction")]
        public int VideoCarbonReduction { get; set; }

        [Column("video_bankrupt_coin_add")]
        public int VideoBankruptCoinAdd { get; set; }

        [Column("video_civilization_end_citizen_add")]
        public int VideoCivilizationEndCitizenAdd { get; set; }

        /// <summary>
        /// Both the property and its column keep the spelling shown; the column text must match the
        /// table exactly for the value to load.
        /// </summary>
        [Column("video_civiliaztion_end_growth_add")]
        public float VideoCiviliaztionEndGrowthAdd { get; set; }
    }
}
