/*
 * Declares stat tracking. Bit flags are recorded through set, unset and has calls, and stat events
 * are logged by StatType, alone or with a long or string parameter.
 */
using SQLite4Unity3d;
using System;

namespace RED.Service
{
    /// <summary>
    /// Each named flag is one bit, so flags combine with the | operator; for example,
    /// FirstGemBoughtItem | FirstBuyTip is 3. None is 0 and sets no bit.
    /// </summary>
    [Flags]
    public enum StatFlag
    {
        None = 0x00000000,
        FirstGemBoughtItem = 0x00000001,
        FirstBuyTip = 0x00000002
    }

    /// <summary>
    /// No values are given explicitly, so each member equals its position from 0:
    /// nux_step_001_start is 0 and ironsource_ad_finish is 32. Inserting or reordering members
    /// shifts every later value.
    /// </summary>
    public enum StatType
    {
        nux_step_001_start,
        nux_step_002_welcome,
        nux_step_003_calender,
        nux_step_004_population,
        nux_step_005_build_panel_show,
        nux_step_006_ecofriendly_building,
        nux_step_007_industrial_building,
        nux_step_008_build_eco_structure,
        nux_step_009_build_industrial_structure,
        nux_step_010_build_completion_dialogue,
        nux_step_011_advisor,
        nux_step_012_decision,
        nux_step_013_decision_intro,
        nux_step_014_decision_intro_ok,
        nux_step_015_decision_intro_no,
        nux_step_016_outcome_intro,
        nux_step_017_carbon_explain,
        nux_step_018_citizen_growth_explain,
        nux_step_019_treasury_explain,
        nux_step_020_decision_outcome_ok,
        nux_step_021_lose_explain,
        nux_step_022_win_explain,
        nux_step_023_tutorial_finish,
        nux_step_024_decision_2,
        nux_end_population_n,
        decision_set_retain_n,
        decision_set_reach_n,
        first_gem_item,
        first_tip,
        game_reach_month_n,
        game_decisions_made_n,
        ironsource_ad_start,
        ironsource_ad_finish
    }

    public interface IStatService
    {
        void SetStatFlag(StatFlag flag);
        void UnsetStatFlag(StatFlag flag);
        bool HasStatFlag(StatFlag flag);

        void LogStat(StatType type);
        /// <summary>
        /// The overloads differ only in the extra parameter: none or a long, with the string
        /// variant under its own name.
        /// </summary>
        void LogStat(StatType type, long param);
        void LogStatDetail(StatType type, string param);
        /// <summary>
        /// Read-only int, with no matching setter in this contract.
        /// </summary>
        int LastGameReachSetId { get; }
        bool IsPayUser();
    }
}
