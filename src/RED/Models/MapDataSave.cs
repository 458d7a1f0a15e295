/*
 * Defines the saved form of city decisions and the string constant sets their fields use.
 * DecisionData and DecisionOutcomeData round-trip through MiniJSON dictionaries under short keys.
 * DecisionData writes each outcome map as two parallel lists, one of effect ids and one of nested
 * outcome JSON strings, and reads them back by index. The remaining classes are plain holders or
 * string tables compared by value.
 */
using Melsatra.Data;
using Melsatra.ISOMap;
using Melsatra.ISOMap.MiniJSON;
using RED.Service;
using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RED.Models
{
    public class CityParameterChangeResult
    {
        public CityParameterChangeResult()
        {
        }
          
        public string ChangeType { get; set; }
        public float ChangeAmount { get; set; }
        /// <summary>
        /// Range is a 64-bit integer, unlike the float amount.
        /// </summary>
        public System.Int64 Range { get; set; }
    }

    /// <summary>
    /// DecisionType reuses several of these strings, so values from the two sets compare equal.
    /// </summary>
    public class EffectType
    {
        public const string None        = "None";
        public const string Carbon      = "Carbon";
        public const string Happy       = "Happy";
        public const string Birth       = "Birth";
        public const string Death       = "Death";
        public const string Population  = "Population";
        public const string Treasury    = "Treasury";
        public const string Growth      = "Growth";
        public const string Growth1     = "Growth1";
        public const string Coin        = "Coin";
        public const string Coin1       = "Coin1";
        public const string Coin2       = "Coin2";
    }

    public class DecisionData
    {
        /// <summary>
        /// These keys are the field names in saved JSON; changing one stops older saves from
        /// loading.
        /// </summary>
        private const string DecisionIdKey              = "id";
        private const string YesTreasuryCostKey         = "cost";
        private const string DecisionTypeKey            = "type";
        private const string CharacterTypeIdKey         = "ctid";

        private const string YesResultEffectIdsKey      = "yes_ids";
        private const string YesResultEffectDatasKey    = "yes_datas";

        private const string NoResultEffectIdsKey       = "no_ids";
        private const string NoResultEffectDatasKey     = "no_datas";

        private const string IsShowDecisionKey          = "is_dec";
        private const string IsShowOutcomeKey           = "is_outcome";
        private const string ChosenOutcomeTypeKey       = "chosen_outcome";
        private const string IsBoughtTipKey             = "is_btip";

        /// <summary>
        /// Both maps start empty, so ToJson and LoadJson can use them on a fresh object without
        /// null checks.
        /// </summary>
        public DecisionData()
        {
            NoResultEffects = new Dictionary<int, DecisionOutcomeData>();
            YesResultEffects = new Dictionary<int, DecisionOutcomeData>();
        }

        public int DecisionId
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by effect id, so one decision holds at most one outcome per id.
        /// </summary>
        public Dictionary<int, DecisionOutcomeData> YesResultEffects
        {
            get;
            set;
        }

        public Dictionary<int, DecisionOutcomeData> NoResultEffects
        {
            get;
            set;
        }

        public long YesTreasuryCost
        {
            get;
            set;
        }

        public string DecisionType
        {
            get;
            set;
        }

        public int CharacterTypeId
        {
            get;
            set;
        }

        public bool IsShowDecision
        {
            get;
            set;
        }

        public bool IsShowOutcome
        {
            get;
            set;
        }

        public string ChosenOutcomeType
        {
            get;
            set;
        }

        public bool IsBoughtTip
        {
            get;
            set;
        }

        /// <summary>
        /// True when the yes answer was paid by a video rather than the treasury; not saved.
        /// </summary>
        public bool IsAnsweredFree
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a dictionary and serializes it. IsAnsweredFree is not written, so it resets to
        /// false after a load.
        /// </summary>
        public string ToJson()
        {
            Dictionary<string, object> dataObj = new Dictionary<string, object>();
            dataObj.Add(DecisionIdKey, DecisionId);
            dataObj.Add(YesTreasuryCostKey, YesTreasuryCost);
            dataObj.Add(DecisionTypeKey, DecisionType);

            List<int> yesEffectId = new List<int>();
            List<string> yesOutcomeData = new List<string>();
            // Ids and outcome JSON are added in the same pass, so position i in both lists
            // describes the same outcome; LoadJson pairs them by that index.
            foreach (int effectId in YesResultEffects.Keys)
            {
                yesEffectId.Add(effectId);
                // Each outcome is stored as its own JSON string nested inside this object.
                yesOutcomeData.Add(YesResultEffects[effectId].ToJson());
            }
            dataObj.Add(YesResultEffectIdsKey, yesEffectId);
            dataObj.Add(YesResultEffectDatasKey, yesOutcomeData);

            List<int> noEffectId = new List<int>();
            List<string> noOutcomeData = new List<string>();
            foreach (int effectId in NoResultEffects.Keys)
            {
                noEffectId.Add(effectId);
                noOutcomeData.Add(NoResultEffects[effectId].ToJson());
            }
            dataObj.Add(NoResultEffectIdsKey, noEffectId);
            dataObj.Add(NoResultEffectDatasKey, noOutcomeData);

            dataObj.Add(CharacterTypeIdKey, CharacterTypeId);
            dataObj.Add(IsShowDecisionKey, IsShowDecision);
            dataObj.Add(IsShowOutcomeKey, IsShowOutcome);

            // chosen_outcome is written only while the outcome is shown; LoadJson leaves
            // ChosenOutcomeType untouched when the key is absent.
            if (IsShowOutcome)
            {
                dataObj.Add(ChosenOutcomeTypeKey, ChosenOutcomeType);
            }

            dataObj.Add(IsBoughtTipKey, IsBoughtTip);

            string json = Json.Serialize(dataObj);
            return json;
        }

        /// <summary>
        /// Returns false when the text is not a JSON object, when a nested outcome fails to load,
        /// or on a repeated effect id. Every key except chosen_outcome must be present, since the
        /// dictionary indexer throws on a missing key. Properties set before a failure keep their
        /// new values.
        /// </summary>
        public bool LoadJson(string json)
        {
            Dictionary<string, object> dataObj = Json.Deserialize(json) as Dictionary<string, object>;
            if (dataObj == null)
            {
                LogService.LogError("LoadMapJson deserialized fail, data is null");
                return false;
            }
            else
            {
                // Parsing each value's string form accepts whatever numeric type the deserializer
                // produced.
                DecisionId          = int.Parse(dataObj[DecisionIdKey].ToString());
                YesTreasuryCost     = long.Parse(dataObj[YesTreasuryCostKey].ToString());
                DecisionType        = dataObj[DecisionTypeKey].ToString();
                CharacterTypeId     = int.Parse(dataObj[CharacterTypeIdKey].ToString());

                //Yes result decision outcome
                YesResultEffects.Clear();
                // Ids and data strings are paired by index, and the loop stops at the shorter
                // list. For example, three ids with two data strings give two outcomes and drop
                // the third id.
                List<int> yesEffects = (dataObj[YesResultEffectIdsKey] as List<object>).Select(x => Int32.Parse(x.ToString())).ToList();
                List<string> yesDatas = (dataObj[YesResultEffectDatasKey] as List<object>).Select(x => x.ToString()).ToList();
                for (int i = 0; i < yesEffects.Count && i < yesDatas.Count; i++)
                {
                    DecisionOutcomeData outcomeData = new DecisionOutcomeData();

                    if (!outcomeData.LoadJson(yesDatas[i]))
                    {
                        return false;
                    }
                    
                    // A repeated effect id fails the whole load rather than overwriting the first
                    // outcome.
                    if (!YesResultEffects.ContainsKey(yesEffects[i]))
                    {
                        YesResultEffects.Add(yesEffects[i], outcomeData);
                    }
                    else
                    {
                        return false;
                    }
                }

                //No result decision outcome
                NoResultEffects.Clear();
                List<int> noEffects = (dataObj[NoResultEffectIdsKey] as List<object>).Select(x => Int32.Parse(x.ToString())).ToList();
                List<string> noDatas = (dataObj[NoResultEffectDatasKey] as List<object>).Select(x => x.ToString()).ToList();
                for (int i = 0; i < noEffects.Count && i < noDatas.Count; i++)
                {
                    DecisionOutcomeData outcomeData = new DecisionOutcomeData();

                    if(!outcomeData.LoadJson(noDatas[i]))
                    {
                        return false;
                    }
                    
                    if (!NoResultEffects.ContainsKey(noEffects[i]))
                    {
                        NoResultEffects.Add(noEffects[i], outcomeData);
                    }
                    else
                    {
                        return false;
                    }
                }

                IsShowDecision  = bool.Parse(dataObj[IsShowDecisionKey].ToString());
                IsShowOutcome   = bool.Parse(dataObj[IsShowOutcomeKey].ToString());

                // Optional, because ToJson writes it only when IsShowOutcome was true.
                if (dataObj.ContainsKey(ChosenOutcomeTypeKey))
                {
                    ChosenOutcomeType = dataObj[ChosenOutcomeTypeKey].ToString();
                }

                IsBoughtTip     = bool.Parse(dataObj[IsBoughtTipKey].ToString());
            }

            return true;
        }
    }

    /// <summary>
    /// One effect of a decision answer. Both the float and the long amount are always written and
    /// read, whichever one the effect uses.
    /// </summary>
    public class DecisionOutcomeData
    {
        private const string EffectTypeKey              = "et";
        private const string EffectDirectionKey         = "ed";
        private const string AmountFloatKey             = "af";
        private const string AmountLongKey              = "al";
        private const string AffectedCharacterIdKey     = "acid";
        private const string EffectLevelKey             = "el";

        public DecisionOutcomeData()
        {

        }

        public string EffectType
        {
            get;
            set;
        }

        public string EffectDirection
        {
            get;
            set;
        }

        public float AmountFloat
        {
            get;
            set;
        }

        public long AmountLong
        {
            get;
            set;
        }

        public int AffectedCharacterId
        {
            get;
            set;
        }

        public int EffectLevel
        {
            get;
            set;
        }

        public string ToJson()
        {
            Dictionary<string, object> dataObj = new Dictionary<string, object>();
            dataObj.Add(EffectTypeKey, EffectType);
            dataObj.Add(EffectDirectionKey, EffectDirection);
            dataObj.Add(AmountFloatKey, AmountFloat);
            dataObj.Add(AmountLongKey, AmountLong);
            dataObj.Add(AffectedCharacterIdKey, AffectedCharacterId);
            dataObj.Add(EffectLevelKey, EffectLevel);

            string json = Json.Serialize(dataObj);
            return json;
        }

        /// <summary>
        /// Returns false only when the text is not a JSON object; all six keys must be present, or
        /// the indexer throws.
        /// </summary>
        public bool LoadJson(string json)
        {
            Dictionary<string, object> dataObj = Json.Deserialize(json) as Dictionary<string, object>;
            if (dataObj == null)
            {
                LogService.LogError("LoadMapJson deserialized fail, data is null");
                return false;
            }
            else
            {
                EffectType              = dataObj[EffectTypeKey].ToString();
                EffectDirection         = dataObj[EffectDirectionKey].ToString();
                AmountFloat             = float.Parse(dataObj[AmountFloatKey].ToString());
                AmountLong              = long.Parse(dataObj[AmountLongKey].ToString());
                AffectedCharacterId     = int.Parse(dataObj[AffectedCharacterIdKey].ToString());
                EffectLevel             = int.Parse(dataObj[EffectLevelKey].ToString());
            }
            return true;
        }
    }

    /// <summary>
    /// Outcome values, which ChosenOutcomeType can hold.
    /// </summary>
    public class OutcomeType
    {
        public const string OK          = "OK";
        public const string NO          = "NO";
    }

    /// <summary>
    /// YesNo and AB are decision kinds; the other members reuse EffectType values.
    /// </summary>
    public class DecisionType
    {
        public const string YesNo       = "YesNo";
        public const string AB          = "A/B";

        // Effect types as the decision result and tip views name them.
        public const string DecisionTypeCarbon      = EffectType.Carbon;
        public const string DecisionTypeGrowth      = EffectType.Growth;
        public const string DecisionTypeGrowth1     = EffectType.Growth1;
        public const string DecisionTypeTreasury    = EffectType.Treasury;
        public const string DecisionTypeCoin        = EffectType.Coin;
        public const string DecisionTypeCoin1       = EffectType.Coin1;
        public const string DecisionTypeCoin2       = EffectType.Coin2;
        public const string DecisionTypePopulation  = EffectType.Population;
    }

    // The decision views' names for OutcomeType and EffectDirection.
    public class DecisionOutcomeType : OutcomeType { }
    public class DecisionEffect : EffectDirection { }

    /// <summary>
    /// Same three strings as EffectDirection, so values from either class compare equal.
    /// </summary>
    public class Direction
    {
        public const string Positive    = "Positive";
        public const string Negative    = "Negative";
        public const string NoChange    = "NoChange";
    }

    public class EffectDirection    //Decision
    {
        public const string Positive    = "Positive";
        public const string Negative    = "Negative";
        public const string NoChange    = "NoChange";
    }

    /// <summary>
    /// Some of these strings match EffectType values, so the two can be compared directly.
    /// </summary>
    public class RequirementType
    {
        public const string Population  = "Population";
        public const string Carbon      = "Carbon";
        public const string Temperature = "Temperature";
        public const string Death       = "Death";
        public const string Birth       = "Birth";
    }
}
