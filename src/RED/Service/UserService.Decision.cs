/*
 * Builds and resolves the decisions (questions) that city characters pose. InitDecisions loads the
 * decision tables into lookups, and InitUserDecisions builds per-user answer counters from them,
 * grouped by decision group. GenerateDecision picks a weighted group that the city qualifies for,
 * then the least-answered decision in it. GenerateDecisionData rolls each outcome's effect level
 * and maps it to amounts. AnswerDecision applies the chosen side's effects to the city state,
 * records the decision and updates character states. InitUserDecisions reads the dictionary
 * InitDecisions fills, and GenerateDecision reads the groups InitUserDecisions builds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RED.Models;
using Melsatra.Data;

namespace RED.Service
{
    public partial class UserService
    {
        #region IDecisionManager

        #region UserDecision

        /// <summary>
        /// User에 대한 결정(질문) 정보를 초기화한다.
        /// </summary>
        public void InitUserDecisions()
        {
            // The first call creates one counter per loaded decision with zero answers. Later
            // calls only reset the existing counts, so the set of counters stays as first built.
            if (this._userDecisionDictionary == null)
            {
                this._userDecisionDictionary = this._decisionDictionary.Values
                .Select(x => new UserDecision()
                {
                    Decision = x,
                    DecisionId = x.DecisionId,
                    AnswerCount = 0,
                })
                .ToDictionary(x => x.DecisionId);
            }
            else
            {
                foreach (var userDecision in this._userDecisionDictionary.Values)
                {
                    userDecision.AnswerCount = 0;
                }
            }

            // Groups are built once and hold the same UserDecision objects, so resetting counts
            // above also resets what GenerateDecision sees through the group lists.
            if (this._userDecisionGroupDictionary == null)
            {
                this._userDecisionGroupDictionary = this._userDecisionDictionary.Values
                .GroupBy(x => x.Decision.GroupId)
                .ToDictionary(x => x.Key, x => x.ToList());
            }

        }
        #endregion

        #region Decision

        /// <summary>
        /// Loads the decision tables into the lookups that GenerateDecision and AnswerDecision read:
        /// outcomes by decision, variances by character type and variance, chances by character type.
        /// </summary>
        public void InitDecisions()
        {
            this._decisionDictionary = this.Connection.Table<Decision>().ToDictionary(x => x.DecisionId);
            this._decisionOutcomeDictionary = this.Connection.Table<DecisionOutcome>().GroupBy(x => x.DecisionId)
                .ToDictionary(x => x.Key, x => x.ToList());
            // This is keyed by id, but GenerateDecisionData scans its Values by effect fields
            // rather than looking up a key.
            this._decisionEffectLevelConfigDictionary = this.Connection.Table<DecisionEffectLevelConfig>()
                .ToDictionary(x => x.DecisionEffectLevelConfigId);
            // This is a nested lookup from character type to variance name to a list of weighted
            // rows, and GenerateDecisionEffectLevel reads it in that order.
            this._decisionVarianceConfigDictionary = this.Connection.Table<DecisionVarianceConfig>().GroupBy(x => x.CharacterTypeId)
                .ToDictionary(x => x.Key, x => x.GroupBy(y => y.Variance).ToDictionary(y => y.Key, y => y.ToList()));
            this._decisionChanceConfigDictionary = this.Connection.Table<DecisionChanceConfigNew>().GroupBy(x => x.CharacterTypeId)
                .ToDictionary(x => x.Key, x => x.ToList());
        }

        /// <summary>
        /// 입력된 결정에 대한 정보를 반환한다.
        /// </summary>
        public Decision GetDecision(int decisionId)
        {
            // Returns null for unknown ids; GenerateDecisionData and AnswerDecision both check for
            // it.
            if (this._decisionDictionary.ContainsKey(decisionId))
            {
                return this._decisionDictionary[decisionId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 입력된 결정과 연관된 DecisionOutcomes 정보를 반환한다.
        /// </summary>
        public List<DecisionOutcome> GetDecisionOutcome(int decisionId)
        {
            // Null when a decision has no outcome rows.
            if (this._decisionOutcomeDictionary.ContainsKey(decisionId))
            {
                return this._decisionOutcomeDictionary[decisionId];
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region DecisionData creation

        /// <summary>
        /// Variance와 BaseEffectLevel을 사용하여 선택지 범위 결과 레벨을 생성한다
        /// </summary>
        private int GenerateDecisionEffectLevel(int characterType, string variance, int baseEffectLevel)
        {
            // When the character type or variance is missing, the base level is used, clamped into
            // MIN_EFFECT_LEVEL..MAX_EFFECT_LEVEL.
            if (!this._decisionVarianceConfigDictionary.ContainsKey(characterType) ||
                !this._decisionVarianceConfigDictionary[characterType].ContainsKey(variance))
            {
                LogService.Log(string.Format("Decision variance not found, Variance: {0}", variance));
                return Mathf.Clamp(baseEffectLevel, MIN_EFFECT_LEVEL, MAX_EFFECT_LEVEL);
            }
            var varianceConfig = this._decisionVarianceConfigDictionary[characterType][variance];

            // This is a weighted pick. The roll falls in [0, sum of chances], and the loop walks
            // cumulative sums and takes the first row whose running total reaches the roll. For
            // chances 50, 30, 20 and a roll of 65, the totals are 50 then 80, so the second row's
            // Amount is added to the base level.
            float fullChance = varianceConfig.Sum(x => x.Chance);
            float roll = Random.Range(0f, fullChance);
            float chance = 0;
            int resultEffectLevel = baseEffectLevel;

            for (int i = 0; i < varianceConfig.Count(); i++)
            {
                chance += varianceConfig[i].Chance;
                if (roll <= chance)
                {
                    resultEffectLevel += varianceConfig[i].Amount;
                    break;
                }
            }

            return Mathf.Clamp(resultEffectLevel, MIN_EFFECT_LEVEL, MAX_EFFECT_LEVEL);
        }

        /// <summary>
        /// 결정 데이터 객체를 생성한다.
        /// </summary>
        public DecisionData GenerateDecision(int characterTypeId)
        {
            DecisionChanceConfigNew groupRequirement = null;

            // A character type with no chance rows yields no decision.
            if (!this._decisionChanceConfigDictionary.ContainsKey(characterTypeId) ||
                this._decisionChanceConfigDictionary[characterTypeId].Count == 0)
            {
                LogService.LogError("CharacterTypeID not found in DecisionChanceConfigDictionary");
                return null;
            }

            // Filter available groups that meet requirements
            var availableGroups = this._decisionChanceConfigDictionary[characterTypeId]
            .Where(x => x.RequirementTreasury <= UserCityState.Treasury &&
                        x.RequirementPopulationMin <= UserCityState.HighestPopulation &&
                        (x.RequirementPopulationMax == 0 || UserCityState.HighestPopulation < x.RequirementPopulationMax));


            // A group qualifies when the treasury covers RequirementTreasury and the highest
            // population ever reached lies in [Min, Max), where a Max of 0 means no upper bound.
            // HighestPopulation 5,000 passes Min 1,000 / Max 10,000 but fails Min 1,000 / Max
            // 5,000.
            if (availableGroups.Count() == 0)
            {
                LogService.LogError(string.Format(
                    "No Decision Group Requirements Met: CurrentHighestPopulation: {0:n0}, Treasury: {1:n0}, " +
                    "Checked Groups: ", this.UserCityState.Population, this.UserCityState.Treasury));

                foreach (var group in this._decisionChanceConfigDictionary[characterTypeId])
                {
                    LogService.LogError("Group Id: " + group.GroupId);
                }

                return null;
            }

            // This uses the same cumulative weighted pick as the effect level roll, over the
            // qualifying groups only.
            float fullChance = availableGroups.Sum(x => x.Chance);
            float roll = Random.Range(0f, fullChance);
            float chance = 0;

            for (int i = 0; i < availableGroups.Count(); i++)
            {
                chance += availableGroups.ElementAt(i).Chance;
                if (roll <= chance)
                {
                    groupRequirement = availableGroups.ElementAt(i);
                    break;
                }
            }

            int groupId = groupRequirement.GroupId;
            #region tutorial decision type
            // Until the Decision tutorial flag is set, group 1 is used regardless of the roll.
            if (!this.HasTutorialFlag(TutorialFlag.Decision))
            {
                groupId = 1;
            }
            #endregion
            // Get random decision by group id
            if (!this._userDecisionGroupDictionary.ContainsKey(groupId) ||
                this._userDecisionGroupDictionary[groupId].Count == 0)
            {
                LogService.LogError("GroupId not found in UserDecisionGroupDictionary");
                return null;
            }


            // Decisions with the fewest answers are preferred, ties are shuffled by random
            // ordering and one is taken. Its count goes up right away, so repeated calls work
            // through the group before repeating. With counts 2, 1, 1, one of the two 1s is chosen
            // and becomes 2.
            var userDecisions = this._userDecisionGroupDictionary[groupId];
            var minAnswerCount = userDecisions.Min(x => x.AnswerCount);
            var userDecision = userDecisions.Where(x => x.AnswerCount == minAnswerCount).OrderBy(x => Random.value).First();
            userDecision.AnswerCount++;


            // The result is kept as the current decision as well as returned.
            this._currentDecisionData = this.GenerateDecisionData(userDecision.DecisionId);

            return this._currentDecisionData;
        }

        /// <summary>
        /// Decision Id를 입력받아 DecisionOutcome 정보와 함게 결정 데이터 객체를 생성한다.
        /// </summary>
        public DecisionData GenerateDecisionData(int decisionId)
        {
            var decision = this.GetDecision(decisionId);

            if (decision == null) return null;

            var decisionData = new DecisionData();
            decisionData.DecisionId = decisionId;
            // The OK side's cost comes from the decision's RequirementTreasury, and AnswerDecision
            // deducts it.
            decisionData.YesTreasuryCost = decision.RequirementTreasury;
            decisionData.DecisionType = decision.Type;
            decisionData.CharacterTypeId = decision.CharacterTypeId;

            var outcomes = this.GetDecisionOutcome(decisionData.DecisionId);


            foreach (var outcome in outcomes)
            {
                // Outcomes with any direction other than Positive or Negative are skipped
                // entirely.
                if (outcome.EffectDirection != "Positive" && outcome.EffectDirection != "Negative") continue;

                var resultEffectLevel = this.GenerateDecisionEffectLevel(
                    outcome.CharacterTypeId, outcome.Variance, outcome.BaseEffectLevel);

                // The config row must match type, direction, rolled level and multiplier exactly,
                // and the first match is used.
                var effectLevelConfig = this._decisionEffectLevelConfigDictionary.Values
                    .Where(x => x.EffectType == outcome.EffectType &&
                                x.EffectDirection == outcome.EffectDirection &&
                                x.EffectLevel == resultEffectLevel &&
                                x.EffectMultiplier == outcome.EffectMultiplier)
                    .FirstOrDefault();

                // A single missing config fails the whole decision with null, not just this
                // outcome.
                if (effectLevelConfig == null)
                {
                    LogService.LogError(string.Format(
                        "Failed to get DecisionEffectLevelConfig for params EffectType: {0}, " +
                        "EffectDirection: {1}, EffectLevel: {2}",
                        outcome.EffectType, outcome.EffectDirection, resultEffectLevel));
                    return null;
                }

                DecisionOutcomeData decisionOutcomeData = CreateDecisionOutcomeData(outcome, effectLevelConfig, resultEffectLevel);

                // OK outcomes fill the yes side and NO outcomes the no side, keyed by affected
                // character; outcomes of any other type are built but not stored.
                if (outcome.OutcomeType == "OK")
                {
                    // 중복이 없도록 했으니 발생하면 안됨. 특별한 케이스가 발생하면 첫번째것만 쓰도록 합니다.
                    if (!decisionData.YesResultEffects.ContainsKey(decisionOutcomeData.AffectedCharacterId))
                    {
                        decisionData.YesResultEffects.Add(decisionOutcomeData.AffectedCharacterId,
                            decisionOutcomeData);
                    }
                    else
                    {
                        LogService.LogError("This decision has multiple effects on same character: " + decisionId);
                    }
                }
                else if (outcome.OutcomeType == "NO")
                {
                    // 중복이 없도록 했으니 발생하면 안됨. 특별한 케이스가 발생하면 첫번째것만 쓰도록 합니다.
                    if (!decisionData.NoResultEffects.ContainsKey(decisionOutcomeData.AffectedCharacterId))
                    {
                        decisionData.NoResultEffects.Add(decisionOutcomeData.AffectedCharacterId,
                            decisionOutcomeData);
                    }
                    else
                    {
                        LogService.LogError("This decision has multiple effects on same character: " + decisionId);
                    }
                }
            }
            return decisionData;
        }

        /// <summary>
        /// Copies type, target and direction from the outcome, then picks a float or long amount by
        /// effect type. Several types replace the affected character with a fixed one: Carbon goes
        /// to scientist, coin and Treasury to capitalist, Population and growth to citizen. Types
        /// not listed get no amount.
        /// </summary>
        private DecisionOutcomeData CreateDecisionOutcomeData(DecisionOutcome checkDecisionOutcome, DecisionEffectLevelConfig config, int effectLevel)
        {

            var data = new DecisionOutcomeData()
            {
                EffectType = checkDecisionOutcome.EffectType,
                AffectedCharacterId = checkDecisionOutcome.AffectedCharacterId,
                EffectDirection = checkDecisionOutcome.EffectDirection,
            };

            switch (checkDecisionOutcome.EffectType)
            {
                case "Death":
                case "Happy":
                case "Birth":
                   data.AmountFloat = config.EffectAmount;
                    break;
                case "Carbon":
                    data.AmountFloat = config.EffectAmount;
                    data.AffectedCharacterId = CharacterType.ScientistId;
                    break;
                case "Coin":
                case "Coin1":
                case "Coin2":
                    data.AmountLong = config.EffectAmountLong;
                    data.AffectedCharacterId = CharacterType.CapitalistId;
                    break;
                case "Population":
                    data.AmountLong = config.EffectAmountLong;
                    data.AffectedCharacterId = CharacterType.CitizenId;
                    break;
                case "Growth":
                case "Growth1":
                    data.AmountFloat = config.EffectAmount;
                    data.AffectedCharacterId = CharacterType.CitizenId;
                    break;
                case "Treasury":
                    data.AmountFloat = config.EffectAmount;
                    data.AffectedCharacterId = CharacterType.CapitalistId;
                    break;
            }

            data.EffectLevel = effectLevel;
            return data;
        }

        /// <summary>
        /// 문제 정보와 사용자가 선택한 결과를 입력받아 결과를 처리한다.
        /// </summary>
        public void AnswerDecision(DecisionData decisionData, string outcomeType, bool isFree)
        {
            // Nothing is applied for an unknown decision, but the post-decision build buffer time
            // is still added.
            var decision = this.GetDecision(decisionData.DecisionId);
            if (decision != null)
            {
                if (outcomeType == "OK")
                {
                    // The cost is charged only on OK, only when positive and only when not free.
                    if (decisionData.YesTreasuryCost > 0 &&
                        false == isFree)
                    {
                        this.UserCityState.Treasury -= decisionData.YesTreasuryCost;
                    }
                }

                var resultEffects = outcomeType == "OK" ? decisionData.YesResultEffects : decisionData.NoResultEffects;

                foreach (var resultEffect in resultEffects.Values)
                {
                    switch (resultEffect.EffectType)
                    {
                        // Carbon and Treasury keep a fraction in AmountFloat and resolve it
                        // against the current value at answer time, writing the absolute result
                        // back into AmountLong. CarbonEmission 2,000 × 0.25 adds 500 to
                        // accumulated carbon.
                        case "Carbon":
                            {
                                resultEffect.AmountLong = (long)(UserCityState.CarbonEmission * resultEffect.AmountFloat);

                                UserCityState.AccumulatedCarbonEmission += resultEffect.AmountLong;
                                OnTotalCarbonEmissionsChanged(UserCityState, UserCityState);

                                break;
                            }
                        case "Coin":
                        case "Coin1":
                        case "Coin2":
                            {
                                // Coin effects add their fixed AmountLong.
                                this.UserCityState.Treasury += resultEffect.AmountLong;

                                break;
                            }
                        case "Treasury":
                            {
                                // Treasury 10,000 with AmountFloat -0.1 changes the treasury by
                                // -1,000; the cast to long truncates toward zero.
                                resultEffect.AmountLong = (long)(UserCityState.Treasury * resultEffect.AmountFloat);

                                UserCityState.Treasury += resultEffect.AmountLong;

                                break;
                            }
                        case "Population":
                            {
                                // Population is floored at zero, and the news direction follows
                                // the sign of the amount, so zero counts as Negative.
                                UserCityState.Population += resultEffect.AmountLong;
                                if (UserCityState.Population < 0) UserCityState.Population = 0;
                                this.OnPopulationChanged((resultEffect.AmountLong > 0) ? "Positive" : "Negative");

                                this.OnTotalCarbonEmissionsChanged(UserCityState, UserCityState);
                                break;
                            }
                        case "Growth":
                        case "Growth1":
                            {
                                // Growth adds AmountFloat directly to the city's growth.
                                UserCityState.Growth += resultEffect.AmountFloat;
                                break;
                            }
                    }
                }

                #region RPG Decision logic

                // Records the decision id, bumps the count and raises the highest group id
                // answered so far.
                if (this.UserCityState != null)
                {
                    this.UserCityState.MadeDecisionsList.Add(decisionData.DecisionId);
                    this.UserCityState.MadeDecisionsCount++;

                    if (decision.GroupId > this.UserCityState.HighestDecisionGroupId)
                    {
                        this.UserCityState.HighestDecisionGroupId = decision.GroupId;
                    }
                }

                // Each living character of the asking type becomes Answered and all other living
                // characters go Idle, while dead ones are left unchanged.
                foreach (var character in this.UserMapCharacterDictionary.Values)
                {
                    if (character.State != CharacterState.Dead)
                    {
                        if (character.CharacterTypeId == decision.CharacterTypeId)
                        {
                            character.ChangeState(CharacterState.Answered);
                        }
                        else
                        {
                            character.ChangeState(CharacterState.Idle);
                        }
                    }

                }
                #endregion

                this.TriggerUpdateCityUI = true;
                // The news key depends on the side chosen.
                this.PushNews(outcomeType == "OK" ? "DecisionOk" : "DecisionNo", decisionData.DecisionId);
            }

            this.AddPostDecisionBuildBufferTime();
        }
        public bool CanDoDecision(int characterTypeId)
        {
            // Only treasury is compared here, with no population bounds, unlike GenerateDecision's
            // filter. An unknown character type throws from the indexer.
            return this._decisionChanceConfigDictionary[characterTypeId]
               .Any(x => x.RequirementTreasury <= UserCityState.Treasury);
        }
        #endregion
        #endregion

        public IDecisionManager GetDecisionManager()
        {
            return this;
        }

        public int GetDecisionsMadeCount()
        {
            return this.UserCityState.MadeDecisionsCount;
        }

        public int GetHighestDecisionGroupId()
        {
            return this.UserCityState.HighestDecisionGroupId;
        }
    }
}
