/*
 * Runs the news feed, the scrolling headlines, population growth, map prop lookups, population
 * rewards, server mail rewards and a resumable game snapshot for the user service. News and
 * headlines move through queues: a cooldown tick pushes a record, then clears and reassigns the
 * current one, while headline entries share one object per type so amount updates reach entries
 * already queued. Population ticks apply fractional growth, carrying the leftover between ticks.
 * Rewards use a threshold array sorted once by InitReward, which must run before any reward
 * lookup. The snapshot writes several JSON strings to PlayerPrefs plus a validity flag, and
 * loading rebuilds state part by part, clearing the backup on the first failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Melsatra.ISOMap;
using Melsatra.Data;
using Melsatra.ISOMap.MiniJSON;
using RED.Models;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DG.Tweening;

namespace RED.Service
{
    public partial class UserService : INotifyPropertyChanged, IDebugManager, ICarbonService, ICharacterService, ICheatService, IClimateService, IDateTimeService, IDecisionManager, IDecorationService, IGachaService, IGameStateService, IIapService, IIapDataService, IMapService, INewsService, IPopulationService, IRewardService, ISaveService, ISocialService, IStatService, IStructureService, ITranslationService, ITutorialService, IUserDataService
    {

        #region News

        /// <summary>
        /// Only "Population" and "Overpopulation" get past the guards. A slot is chosen and filled
        /// from _newsDictionary, then stamped and either queued or made current. A reused slot is
        /// overwritten in place, so its earlier content is lost.
        /// </summary>
        public void PushNews(string triggerType, int triggerId = 0, bool forced = false)
        {
            // Before the game starts, nothing is pushed, not even forced news.
            if (!_isGameStarted)
            {
                return;
            }
            if (triggerType != "Population" && triggerType != "Overpopulation")
            {
                return;
            }

            // A record whose NewsId is 0 counts as a free slot.
            var newsRecord = UserNewsList.FirstOrDefault(x => x.NewsId == 0);
            if (newsRecord == null)
            {
                // With no free slot, the record with the lowest ElapsedMonth is recycled. First
                // throws on an empty sequence, so UserNewsList must hold at least one record.
                newsRecord = UserNewsList.OrderBy(x => x.ElapsedMonth).First();
            }

            triggerType = triggerType ?? "General";

            if (_newsDictionary.ContainsKey(triggerType))
            {
                switch (triggerType)
                {
                    case "Structure":
                        // Random.Range with int bounds excludes the maximum, so the index runs
                        // from 0 to Count - 1. The list for the trigger type must not be empty.
                        newsRecord.News = _newsDictionary[triggerType][UnityEngine.Random.Range(0, _newsDictionary[triggerType].Count)];
                        break;
                    case "Climate":
                    case "CharacterTooAngry":
                    case "CarbonIndicator":
                    case "PlayerDestruction":
                    case "DecisionOk":
                    case "DecisionNo":
                        // FirstOrDefault yields null when no entry has this triggerId, and the
                        // null check below then skips queueing.
                        newsRecord.News = _newsDictionary[triggerType].Where(x => x.TriggerId == triggerId).FirstOrDefault();
                        break;

                    case "Initiate":
                    case "Finish":
                    case "General":
                    case "Population":
                    case "Overpopulation":
                    case "BuildingCost":
                    case "CarbonLevel":
                        newsRecord.News = _newsDictionary[triggerType][UnityEngine.Random.Range(0, _newsDictionary[triggerType].Count)];
                        break;
                }
            }

            // The slot is stamped only when a news entry was found, so a free slot that stays
            // empty keeps NewsId 0.
            if (newsRecord.News != null)
            {
                newsRecord.TriggerId = triggerId;
                newsRecord.NewsId = newsRecord.News.NewsId;
                newsRecord.ElapsedMonth = UserCityState.ElapsedMonths;
                // Forced news bypasses the queue and is placed as the current record at once.
                if (!forced)
                {
                    EnqueueNews(newsRecord);
                }
                else
                {
                    ForceAssignCurrentNewsRecord(newsRecord);
                }
            }

        }

        /// <summary>
        /// Counts down once per call. When the count reaches zero or below, it refills an empty
        /// queue and rotates the current record. For example, a start value of 3 fires on the third
        /// call. Because the reset value is 1, every later call fires again.
        /// </summary>
        public void UpdateNewsCooldown(INewsStatus newsParams)
        {
            if ((--newsParams.RemainingNewsCooldown) <= 0 )
            {
                // New population news is generated only when nothing is waiting and the structure
                // cap is not yet reached.
                if (NewsRecordQueue.Count == 0 && _structureCount < MAX_STRUCTURE_COUNT )
                {
                    PushNews("Population");
                }
                
                // The current news is cleared so that each firing takes the next queued record. This
                // runs after PushNews so that a record queued just above can become current in the
                // same tick.
                ClearCurrentNewsRecord();
                AssignCurrentNewsRecord();

                // Reset to 1, which the pre-decrement turns into 0 on the next call, so each
                // following tick fires.
                newsParams.RemainingNewsCooldown = 1;
            }
        }

        /// <summary>
        /// Keeps an existing current record. A new one is taken from the queue only after
        /// ClearCurrentNewsRecord has emptied the slot.
        /// </summary>
        public void AssignCurrentNewsRecord()
        {
            if (CurrentNewsRecord != null)
            {
                return;
            }

            CurrentNewsRecord = DequeueNews();
        }

        /// <summary>
        /// Clears out current news, forcing new news to appear
        /// </summary>
        public void ClearCurrentNewsRecord()
        {
            CurrentNewsRecord = null;
        }

        public int GetElapsedMonths()
        {
            return UserCityState.ElapsedMonths;
        }

        public int NewsTextSpeed
        {
            get { return GeneralConfig.NewsTextSpeed; }
        }

        /// <summary>
        /// Built lazily on first access, with one entry per headline type and an amount of 0.
        /// </summary>
        public Dictionary<string, UserNewsHeadline> UserNewsHeadlineDictionary
        {
            get
            {
                if (_userNewsHeadlineDictionary == null)
                {
                    _userNewsHeadlineDictionary = new Dictionary<string, UserNewsHeadline>();

                    //Create _userNewsHeadlineDictionary from AllNewsHeadlineTypes
                    foreach ( var type in AllNewsHeadlineTypes)
                    {
                        // This goes through the property, but the field was already assigned just
                        // above, so it returns the same dictionary without rebuilding it. A
                        // duplicate type name in AllNewsHeadlineTypes would make Add throw.
                        UserNewsHeadlineDictionary.Add(type, new UserNewsHeadline()
                        {
                            Type = type,
                            Amount = 0
                        });
                    }
                }
                return _userNewsHeadlineDictionary;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even one with the same type name,
        /// so listeners hear about each amount update.
        /// </summary>
        public string TriggerNewsHeadlineUpdate
        {
            get { return _triggerNewsHeadlineUpdate; }
            set {
                _triggerNewsHeadlineUpdate = value;
                this.RaisePropertyChanged("TriggerNewsHeadlineUpdate", PropertyChanged);

            }
        }

        /// <summary>
        /// Must run before AddNewsToQueue or GetNextUserNewsHeadline, which both use this queue.
        /// </summary>
        public void InitUserNewsHeadline()
        {
            _userNewsHeadlineQueue = new Queue<UserNewsHeadline>();
        }

        /// <summary>
        /// Unknown types are ignored. The shared headline object for the type is queued, so every
        /// queued copy shows its latest Amount.
        /// </summary>
        public void AddNewsToQueue(string newsType,  long amount = 0)
        {
            if ( UserNewsHeadlineDictionary.ContainsKey(newsType))
            {
                var headline = UserNewsHeadlineDictionary[newsType];

                // An amount of 0 means leave the amount unchanged, so this method cannot reset an
                // amount to zero.
                if (amount != 0)
                {
                    UpdateUserHeadlineAmount(newsType, amount);
                }

                //Limit how many headlines of this type are queued
                var countOfType = _userNewsHeadlineQueue.Count(x => x.Type == newsType);

                // Caps queued entries per type at NEWS_RECORD_COUNT. For example, with a cap of 2,
                // a third "Population" entry is dropped while two are still waiting.
                if (countOfType < NEWS_RECORD_COUNT)
                {
                    _userNewsHeadlineQueue.Enqueue(headline);
                }

            }
        }

        /// <summary>
        /// Refills an empty queue before taking an entry. Types missing from the dictionary add
        /// nothing, and Dequeue throws on an empty Queue, so at least one refill type must exist.
        /// </summary>
        public UserNewsHeadline GetNextUserNewsHeadline()
        {
            if (_userNewsHeadlineQueue.Count == 0)
            {

                // Below the structure cap, the refill shows population and building cost
                // headlines; at the cap, it shows the generic one.
                if (_structureCount < MAX_STRUCTURE_COUNT)
                {
                    AddNewsToQueue("Population");
                    AddNewsToQueue("BuildingCost");
                }
                else
                {
                    AddNewsToQueue("Generic");
                }
            }

            return _userNewsHeadlineQueue.Dequeue();
        }

        /// <summary>
        /// Writes the amount on the shared headline object and then announces the type through
        /// TriggerNewsHeadlineUpdate.
        /// </summary>
        public void UpdateUserHeadlineAmount(string newsType, long amount)
        {
            if (UserNewsHeadlineDictionary.ContainsKey(newsType))
            {
                var headline = UserNewsHeadlineDictionary[newsType];
                headline.Amount = amount;

                TriggerNewsHeadlineUpdate = newsType;
            }
        }
        #endregion

        #region Population

        public IPopulationService PopulationService
        {
            get { return this; }
        }

        /// <summary>
        /// Each call takes one tick off the refresh countdown. When it expires and growth is
        /// non-negligible, the whole part of Population * growth is applied now and the fraction is
        /// banked in PopulationDecimal. Then the next countdown is chosen and the change type is
        /// reported.
        /// </summary>
        public void UpdatePopulationCooldowns(IPopulationStatus populationState, IDateTimeStatus dateTimeState)
        {
            populationState.RemainPopulationRefreshTime--;

            //Check cooldown refresh
            if (populationState.RemainPopulationRefreshTime <= 0)
            {
                var growth = populationState.Growth;
                // Equivalent to an absolute growth of at least 0.001. Below that, the countdown is
                // not reset, so the check repeats on every call until growth rises.
                var hasGrowth = (growth > 0 && growth >= 0.001f) || (growth < 0 && growth <= -0.001f);
                string populationChangeType = null;
                if (hasGrowth)
                {
                    // The cast truncates toward zero. For example, 1000 * 0.0025 = 2.5 gives a
                    // change of 2 and a remainder of 0.5. On the next tick, 1002 * 0.0025 = 2.505
                    // adds 0.505, the bank reaches 1.005, and the change becomes 3.
                    long populationChange = (long)(populationState.Population * growth);

                    float remainder = (populationState.Population * growth) - populationChange;

                    populationState.PopulationDecimal += remainder;


                    //If the remainder is positive, add an extra population
                    if (populationState.PopulationDecimal > 0 && populationState.PopulationDecimal >= 1)
                    {
                        populationChange++;
                        populationState.PopulationDecimal--;
                    }
                    //If the remainder is negative, remove an extra population
                    else if (populationState.PopulationDecimal < 0 && populationState.PopulationDecimal <= -1)
                    {
                        populationChange--;
                        populationState.PopulationDecimal++;
                    }

                    // A zero change reports "NoChange" and falls into RemovePopulation(0), which
                    // subtracts nothing.
                    populationChangeType = populationChange > 0 ? "Positive" : (populationChange < 0 ? "Negative" : "NoChange");
                    if (populationChange > 0)
                    {
                        AddPopulation(populationChange);
                    }
                    else
                    {
                        RemovePopulation(-populationChange);
                    }

                    // The next countdown has three cases. In late years, a small population gets
                    // LatePopulationRefreshTime. Before the late year, a small population gets
                    // EarlyPopulationRefreshTime. A larger population gets PopulationRefreshTime
                    // in either period.
                    if (dateTimeState.ElapsedYears >= GeneralConfig.LatePopulationYear)
                    {
                        if (populationState.Population <= GeneralConfig.LatePopulationAmount)
                        {
                            populationState.RemainPopulationRefreshTime = GeneralConfig.LatePopulationRefreshTime;
                        }
                        else
                        {
                            populationState.RemainPopulationRefreshTime = GeneralConfig.PopulationRefreshTime;
                        }
                    }
                    else if (populationState.Population <= GeneralConfig.EarlyPopulationAmount)
                    {
                        populationState.RemainPopulationRefreshTime = GeneralConfig.EarlyPopulationRefreshTime;
                    }
                    else
                    {
                        populationState.RemainPopulationRefreshTime = GeneralConfig.PopulationRefreshTime;
                    }
                    // Recorded after the change, so PrevPopulation matches the post-tick
                    // population.
                    populationState.PrevPopulation = populationState.Population;

                    OnPopulationChanged(populationChangeType);
                }
            }
        }

        /// <summary>
        /// Negative amounts are rejected with a log entry instead of being applied.
        /// </summary>
        public void AddPopulation(long amount)
        {
            if (amount >= 0)
            {
                UserCityState.Population += amount;
            }
            else
            {
                LogService.LogError("Tried to add negative population", 1);
            }
        }

        /// <summary>
        /// The result is clamped at zero, so removing more than the city holds leaves 0 rather than
        /// a negative count.
        /// </summary>
        public void RemovePopulation(long amount)
        {
            if (amount >= 0)
            {

                UserCityState.Population -= amount;
                if (UserCityState.Population < 0)
                {
                    UserCityState.Population = 0;
                }
            }
            else
            {
                LogService.LogError("Tried to deduct negative population", 1);
            }
        }
        #endregion

        #region Map Prop

        public void InitMapPropLayout()
        {

            // ToDictionary throws if two props share a PropId.
            _propDictionary = Connection.Table<Prop>().ToDictionary(x => x.PropId, x => x);

            //Cache the patternConfig
            _mapPropLayoutDictionary = Connection.Table<MapPropLayout>().GroupBy(x => x.GroupId)
                .ToDictionary(x => x.Key, y => y.ToList());

            //Cache the key as an array for randomized access later
            _mapPropLayoutDictionaryKeys = _mapPropLayoutDictionary.Keys.ToArray();

        }

        /// <summary>
        /// An unknown pattern returns a fresh empty list. A known one returns the cached list
        /// itself, so changes by the caller alter the cache.
        /// </summary>
        public List<MapPropLayout> GetMapPropLayout(int patternType)
        {
            if (!_mapPropLayoutDictionary.ContainsKey(patternType))
            {

                return new List<MapPropLayout>();
            }

            return _mapPropLayoutDictionary[patternType];
        }

        private int GetRandomPropLayoutGroup()
        {
            // Needs at least one layout group: Range(0, 0) returns 0, and indexing an empty array
            // throws.
            return _mapPropLayoutDictionaryKeys[UnityEngine.Random.Range(0, _mapPropLayoutDictionaryKeys.Length)];
        }

        public Prop GetProp(int propId)
        {
            // Returns null for unknown ids rather than throwing.
            if (_propDictionary.ContainsKey(propId))
            {
                return _propDictionary[propId];
            }
            return null;
        }
        #endregion  

        #region Reward

        /// <summary>
        /// Setting the value raises PropertyChanged, so bound views follow the next reward target.
        /// </summary>
        public long NextRewardTargetPopulation {
            get { return _nextRewardTargetPopulation; }
            set
            {
                _nextRewardTargetPopulation = value;
                this.RaisePropertyChanged("NextRewardTargetPopulation", PropertyChanged);
            }
        }

        public void InitReward()
        {

            // Keyed by PopulationValue, so each threshold must be unique or ToDictionary throws.
            _rewardDictionary = Connection.Table<Reward>().ToDictionary( x => x.PopulationValue, x => x);

            //Cache the list of keys in the _rewardDictionary so we can quickly get the ranges
            _rewardRangeList =  _rewardDictionary.Keys.OrderBy( x => x).ToArray();
        }

        /// <summary>
        /// Picks the largest threshold not above the population, falling back to the smallest. For
        /// example, with thresholds 100, 500 and 1000, a population of 700 gets the 500 reward and
        /// 50 gets the 100 reward. The reward list must not be empty.
        /// </summary>
        public RewardData GetPopulationReward(long population)
        {
            //Get the highest or equal range value
            var rewardRange = _rewardRangeList[0];
            for (int i = 0; i < _rewardRangeList.Length; i++)
            {
                if (population >= _rewardRangeList[i])
                {
                    rewardRange = _rewardRangeList[i];
                }
                else
                {
                    break;
                }
            }

            var reward = _rewardDictionary[rewardRange];

            // Reflects the current HighestPopulation, not the argument. In GainEndGameRewards this
            // runs before UpdateHighScores, so it compares against the previous stored record.
            var isHighScore = PopulationStatus.HighestPopulation > UserData.HighScorePopulation;

            //Populate a reward data object
            return new RewardData()
            {
                RewardAmount = reward.RewardAmount,
                RewardType = reward.RewardType,
                IsHighScore = isHighScore
            };
        }

        public int GetTargetYears()
        {
            return GeneralConfig.GameTargetYears;
        }

        /// <summary>
        /// End-of-game order: population gem reward, yearly gems, high scores, achievement checks
        /// and finally one CommitSave that persists all of it.
        /// </summary>
        public void GainEndGameRewards()
        {
            //Gem reward based on pop
            var rewardData = GetPopulationReward(GameStateService.PopulationStatus.HighestPopulation);

            // Only gem rewards are credited here; other reward types pass through without effect.
            if (rewardData.RewardType == "Gem" && rewardData.RewardAmount > 0)
            {
                UserData.AddGem(rewardData.RewardAmount);
            }

            //Gem bonus per year (progression)
            int yearGems = GetCivilizationGemRewrd();
            // Zero or negative yearly totals are skipped.
            if (yearGems >= 1)
            {
                UserData.AddGem(yearGems);
            }

            UpdateHighScores();

            CheckAchievement(AchievementIndex.RichyRich, _userCityState.Treasury);

            int eco = GetEcoBuildingCount();
            int industrial = GetIndustrialBuildingCount();
            CheckAchievement(AchievementIndex.EcofriendlyBuildingCount, eco);
            CheckAchievement(AchievementIndex.IndustrialBuildingCount, industrial);
            // The combined achievement uses the smaller of the two counts. For example, 5 eco and
            // 3 industrial buildings check with 3.
            int min = eco > industrial ? industrial : eco;
            CheckAchievement(AchievementIndex.EcofriendlyIndustrialBuildingCount, min);
            CommitSave();
        }

        /// <summary>
        /// Raises the stored population record only when it is strictly beaten and checks the
        /// citizen achievements only then.
        /// </summary>
        private void UpdateHighScores()
        {
            //Update highscore if appropriate
            if (UserData.HighScorePopulation < UserCityState.HighestPopulation)
            {
                UserData.HighScorePopulation = UserCityState.HighestPopulation;
                UserData.Save();

                CheckAchievement(AchievementIndex.ReachCitizens1, _userCityState.HighestPopulation);
                CheckAchievement(AchievementIndex.ReachCitizens2, _userCityState.HighestPopulation);
            }

            if (IsGameWin()) //Not a win if you lose... duh :s
            {
                // Overwrites the stored months on every win without comparing them to the earlier
                // value.
                UserData.HighScoreMonths = UserCityState.ElapsedMonths;
                UserData.Save();

                CheckAchievement(AchievementIndex.ReachYears, _userCityState.ElapsedYears);
            }
        }

        /// <summary>
        /// Once the highest population passes the current target, this moves the target to the next
        /// threshold not yet reached. For example, with thresholds 100, 500 and 1000, a target of
        /// 100 and a highest population of 600, 500 is passed and the target becomes 1000. Past the
        /// last threshold, the target stays unchanged.
        /// </summary>
        private void CheckNextPopulationRewardMet()
        {
            if (UserCityState.HighestPopulation > NextRewardTargetPopulation)
            {
                // A target missing from the list gives -1 here, so the search starts at index 0.
                var rangeIndex = Array.IndexOf(_rewardRangeList, NextRewardTargetPopulation);
                if (rangeIndex < _rewardRangeList.Length - 1)
                {
                    var targetPopulation = NextRewardTargetPopulation;
                    for (int i = rangeIndex + 1; i < _rewardRangeList.Length; i++)
                    {
                        if (_rewardRangeList[i] > targetPopulation &&
                            UserCityState.HighestPopulation < _rewardRangeList[i])
                        {
                            targetPopulation = _rewardRangeList[i];
                            break;
                        }
                    }
                    if (targetPopulation > NextRewardTargetPopulation)
                    {
                        NextRewardTargetPopulation = targetPopulation;
                    }
                }
            }
        }

        public int GetCivilizationGemRewrd()
        {
            // For example, 12 elapsed years with a YearGemReward of 2 gives 24 gems.
            return DateTimeStatus.ElapsedYears * GeneralConfig.YearGemReward;
        }

        public List<Reward> GetRewardList()
        {
            // Returns a new list each call in the dictionary's value order, not sorted by
            // threshold.
            return _rewardDictionary.Values.ToList();
        }

        public IRewardService GetRewardService()
        {
            return this;
        }
        #endregion

        #region Social

        // Server mail email reward claim script
        // rewardType: gem, char, deco, struc ... refer to server
        // value: amount, or id
        //
        // dup: will be true if structure/deco is dup
        // dupReward: the amount of dup reward
        // dupCurency: the currency type of dup reward
        //
        public void ServerMailReward(string rewardType, long value, out bool dup, out int dupReward, out Currency dupCurrency)
        {
            // The out values are set first so every path, including an unknown rewardType, returns
            // defaults and still reaches CommitSave.
            dup = false;
            dupReward = 0;
            dupCurrency = Currency.None;

            // for dup checking
            string statusType = null;
            int statusStar = 0;

            if (rewardType == "gem")
            {
                UserData.AddGem(value);
            }
            else if (rewardType == "char")
            {
                // Ownership is granted only when the character is not already owned. An owned one
                // is flagged as a duplicate instead.
                UserCharacter character = GetUserCharacter((int)value);
                if (character != null)
                {
                    if (character.IsOwned)
                    {
                        dup = true;
                    }
                    else
                    {
                        character.IsOwned = true;
                        character.SetNew(true);
                        character.Save();
                    }
                    // The star count and type are kept so the duplicate lookup below can choose
                    // the matching compensation.
                    statusStar = character.NumOfStar;
                    statusType = "Character";
                }
            }
            else if (rewardType == "deco")
            {
                UserDecoration decoration = GetUserDecoration((int)value);
                if(decoration != null)
                {
                    if (decoration.IsOwned) // just check now, so that dup get correct star
                    {
                        dup = true;
                    }
                    else
                    {
                        SetDecortaionOwned(decoration);
                    }
                    statusStar = decoration.NumOfStar;
                    statusType = "Decoration";
                }
            } else if(rewardType == "struc")
            {
                UserStructure structure = GetUserStructure((int)value);
                if(structure != null)
                {
                    if (structure.IsOwned) // just check now, so that dup get correct star
                    {
                        dup = true;
                    }
                    else
                    {
                        SetStructureOwned(structure);
                    }
                    statusStar = structure.NumOfStar;
                    statusType = "Structure";
                }
            }

            // A "gem" reward never sets dup, so compensation applies only to owned characters,
            // decorations and structures. An id that resolves to null grants nothing.
            if(dup)
            {
                // dup, reward gem
                GachaConfig gachaConfig = GetDupGachaConfig(statusType, statusStar);
                // Only gem compensation is credited here. Other currencies are returned through
                // the out values for the caller to handle.
                dupReward = gachaConfig.DuplicateRewardAmount;
                dupCurrency = Common.GetCurrencyByString(gachaConfig.DuplicateRewardType);
                if(dupCurrency == Currency.Gem)
                {
                    UserData.AddGem(dupReward);
                }
            }

            // Saved whether or not anything was granted.
            CommitSave();
        }
        #endregion

        #region Game State

        /// <summary>
        /// Every assignment notifies listeners. The resume flow watches for true.
        /// </summary>
        public bool TriggerResume
        {
            get { return _triggerResume; }
            set
            {
                _triggerResume = value;
                this.RaisePropertyChanged("TriggerResume", PropertyChanged);
            }
        }

        /// <summary>
        /// A missing key reads as 0, so no stored flag means no backup.
        /// </summary>
        public bool HasGameBackup
        {
            get
            {
                return PlayerPrefs.GetInt(HasGameBackupKey) > 0;
            }
        }

        public DecisionData CurrentDecisionData
        {
            get {return _currentDecisionData; }
        }

        public void OnResumeGameFinished()
        {
            // Resets the field directly, without a PropertyChanged event, so listeners are not
            // told of the reset.
            _triggerResume = false;
        }

        /// <summary>
        /// Writes only after a game has started or been resumed, when _canSaveBackup is set. The
        /// validity flag is written after all parts, followed by a single PlayerPrefs.Save.
        /// </summary>
        public void SaveSnapshot()
        {
            if (_canSaveBackup)
            {
                //Just save everything regardless of states

                //Game version
                PlayerPrefs.SetString(GameBackupVersionKey, REDApplicationDetails.CurrentDetails.ApplicationVersion);

                //Map
                PlayerPrefs.SetString(BackupMapJsonKey, GenerateMapJson());
                // Keeps the stored high-score map alongside the live one so a resume restores
                // both.
                PlayerPrefs.SetString(BackupHighScoreMapJsonKey, UserData.MapJson);

                //City State
                PlayerPrefs.SetString(CityStateJsonKey, GenerateCityStateJson());

                //Character State
                PlayerPrefs.SetString(CharacterStateJsonKey, GenerateCharacterStateJson());

                //Game State
                PlayerPrefs.SetString(GameStateJsonKey, GenerateGameStateJson());

                //Mark backup as valid
                PlayerPrefs.SetInt(HasGameBackupKey, 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Deletes only the version and the flag. The JSON data stays, but LoadSnapshot refuses it
        /// without both keys.
        /// </summary>
        public void ClearSnapshot()
        {
            //Just remove the flags
            PlayerPrefs.DeleteKey(GameBackupVersionKey);
            PlayerPrefs.DeleteKey(HasGameBackupKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Loads in this order: flag and version check, rebuild of base state, map, high-score map,
        /// characters, game state and city state. The first failure clears the snapshot and returns
        /// false, so a broken backup is not retried. A Parse failure inside the loaders throws
        /// instead of returning false.
        /// </summary>
        public bool LoadSnapshot()
        {
            //Return false if not flag
            if (!PlayerPrefs.HasKey(HasGameBackupKey))
            {
                return false;
            }

            if (!PlayerPrefs.HasKey(GameBackupVersionKey))
            {
                return false;
            }

            //Clear and return false if externam version changed
            if (PlayerPrefs.GetString(GameBackupVersionKey) != REDApplicationDetails.CurrentDetails.ApplicationVersion)
            {
                ClearSnapshot();
                return false;
            }

            // After a restart nothing of what StartNewGame builds exists yet. It is rebuilt here
            // without the random parts: props and the rarity pool come from the backup, and the
            // tiers from the config with no blocks disabled.
            InitUserNews();
            InitUserNewsHeadline();
            InitUserDecisions();
            InitUserMapCharacters(UserCityState);
            InitTiers(false);
            InitUserMapStructurePools();
            InitMapDecorations();

            //Load map
            if (!PlayerPrefs.HasKey(BackupMapJsonKey) || !LoadMapJson(PlayerPrefs.GetString(BackupMapJsonKey),UserMapGridObjects, true))
            {
                ClearSnapshot();
                LogService.LogError("Failed to load snapshot, BackupMapJson load fail", 1);
                return false;
            }


            if (!PlayerPrefs.HasKey(BackupHighScoreMapJsonKey))
            {
                ClearSnapshot();
                LogService.LogError("Failed to load snapshot, BackupHighScoreMapJson load fail", 1);
                return false;
            }

            // Restored as a raw string with no parsing.
            UserData.MapJson = PlayerPrefs.GetString(BackupHighScoreMapJsonKey);


            //Load Character
            if (!PlayerPrefs.HasKey(CharacterStateJsonKey) || !LoadCharacterStateJson(PlayerPrefs.GetString(CharacterStateJsonKey)))
            {
                ClearSnapshot();
                LogService.LogError("Failed to load snapshot, CharacterStateJson load fail", 1);
                return false;
            }

            //Load GameState
            if (!PlayerPrefs.HasKey(GameStateJsonKey) || !LoadGameStateJson(PlayerPrefs.GetString(GameStateJsonKey)))
            {
                ClearSnapshot();
                LogService.LogError("Failed to load snapshot, GameStateJson load fail", 1);
                return false;
            }

            //Load CityState
            if (!PlayerPrefs.HasKey(CityStateJsonKey) || !UserCityState.LoadJson(PlayerPrefs.GetString(CityStateJsonKey)))
            {
                ClearSnapshot();
                LogService.LogError("Failed to load snapshot, CityStateJson load fail", 1);
                return false;
            }

            //Log Change
            LogMapChange(UserMapChangeType.LoadMap, null, 0, true);

            // Refreshes the climate display from the loaded city state before play resumes.
            UpdateClimateDisplay(UserCityState, UserCityState, UserCityState, true);
            // Like the news refill, headline amounts are refreshed only below the structure cap.
            if (_structureCount < MAX_STRUCTURE_COUNT)
            {
                UpdateUserHeadlineAmount("Population", GetNextBuildingTargetPopulation());
                UpdateUserHeadlineAmount("BuildingCost", NextEcoCandidate.TreasuryCost);
            }
            // Enabling both flags lets news flow and lets SaveSnapshot write again.
            _isGameStarted = _canSaveBackup = true;

            //Fire the Resume event last
            TriggerResume = true;

            return true;//Successfully loaded all
        }

        /// <summary>
        /// Stores only used entries. Decisions with answers and structures with builds go in as
        /// parallel id and count lists, missing candidates as 0, and the decision data only when
        /// one is active.
        /// </summary>
        private string GenerateGameStateJson()
        {


            var dict = new Dictionary<string, object>();

            dict.Add(CanPlayVideoInTipKey, CanPlayVideoInTip);
            dict.Add(CanPlayVideoInBuildKey, CanPlayVideoInBuild);
            dict.Add(CanPlayVideoInDecisionKey, CanPlayVideoInDecision);
            dict.Add(CanPlayVideoInCarbonKey, CanPlayVideoInCarbon);
            dict.Add(CanPlayVideoInLoseKey, CanPlayVideoInLose);

            // Id and answer lists come from the same filtered list, so their positions line up
            // pair by pair.
            var usedUserDecisions = _userDecisionDictionary.Values.Where(x => x.AnswerCount > 0).ToList();
            dict.Add(UserDecisionIdsListKey, usedUserDecisions.Select(x => x.DecisionId).ToList());
            dict.Add(UserDecisionAnswersListKey, usedUserDecisions.Select(x => x.AnswerCount).ToList());

            dict.Add(IsEmergencyStateKey, TriggerEmergencyState);

            dict.Add(NextRewardTargetPopulationKey, NextRewardTargetPopulation);

            dict.Add(NextStructureRarityListKey, NextStructureRarityList);

            var usedUserMapStructures = _userMapStructureList.Where(x => x.BuildCount > 0).ToList();
            dict.Add(UserMapStructureIdsListKey, usedUserMapStructures.Select(x => x.StructureId).ToList());
            dict.Add(UserMapStructureBuildCountListKey, usedUserMapStructures.Select(x => x.BuildCount).ToList());

            // 0 stands for no candidate. LoadGameStateJson treats any id of 0 or less as none.
            dict.Add(NextEcoCandidateIdKey, _nextEcoCandidate == null ? 0 : _nextEcoCandidate.StructureId);
            dict.Add(NextNonEcoCandidateIdKey, _nextNonEcoCandidate == null ? 0 : _nextNonEcoCandidate.StructureId);

            dict.Add(NextEcoCandidateCostKey, _nextEcoCandidate == null ? 0L : _nextEcoCandidate.TreasuryCost);

            dict.Add(StructureCountKey, _structureCount);
            dict.Add(BuildingSurplusKey, _buildSurplus);

            dict.Add(TriggerBuildPanelKey, _triggerBuildPanel);

            if (_currentDecisionData != null)
            {
                dict.Add(DecisionDataKey, _currentDecisionData.ToJson());
            }

            return Json.Serialize(dict);
        }

        /// <summary>
        /// Rejects non-object JSON and any missing required key, then parses each value through
        /// ToString. The parse therefore accepts whichever number or boolean type the deserializer
        /// produced, but throws on malformed text.
        /// </summary>
        private bool LoadGameStateJson(string json)
        {
            var dict = Json.Deserialize(json) as Dictionary<string, object>;

            if (dict == null)
            {
                return false;
            }

            //Missing key check
            foreach (var key in AllGameStateJsonKeys)
            {
                if (!dict.ContainsKey(key))
                {
                    LogService.LogError(string.Format("GameStateJson key missing: {0}", key), 1);
                    return false;
                }

            }

            CanPlayVideoInTip = Boolean.Parse(dict[CanPlayVideoInTipKey].ToString());
            CanPlayVideoInBuild = Boolean.Parse(dict[CanPlayVideoInBuildKey].ToString());
            CanPlayVideoInDecision = Boolean.Parse(dict[CanPlayVideoInDecisionKey].ToString());
            CanPlayVideoInCarbon = Boolean.Parse(dict[CanPlayVideoInCarbonKey].ToString());
            CanPlayVideoInLose = Boolean.Parse(dict[CanPlayVideoInLoseKey].ToString());

            //User Decisions
            var uDecisionIds = (dict[UserDecisionIdsListKey] as List<object>).Select(x => int.Parse(x.ToString())).ToList();
            var uDecisionAnswers = (dict[UserDecisionAnswersListKey] as List<object>).Select(x => int.Parse(x.ToString())).ToList();
            // Pairs entries up to the shorter list. Ids absent from the dictionary are skipped,
            // and decisions not in the save keep the counts left by InitUserDecisions.
            for (int i = 0; i < uDecisionIds.Count && i < uDecisionAnswers.Count; i++)
            {
                if (_userDecisionDictionary.ContainsKey(uDecisionIds[i]))
                {
                    _userDecisionDictionary[uDecisionIds[i]].AnswerCount = uDecisionAnswers[i];
                }
            }

            TriggerEmergencyState = Boolean.Parse(dict[IsEmergencyStateKey].ToString());

            NextRewardTargetPopulation = long.Parse(dict[NextRewardTargetPopulationKey].ToString());

            NextStructureRarityList = (dict[NextStructureRarityListKey] as List<object>).Select(x => x.ToString()).ToList();


            //Structures
            var umsIds = (dict[UserMapStructureIdsListKey] as List<object>).Select(x => int.Parse(x.ToString())).ToList();
            var umsBuildCounts = (dict[UserMapStructureBuildCountListKey] as List<object>).Select(x => int.Parse(x.ToString())).ToList();
            //Double check number of entries
            if (umsIds.Count != umsBuildCounts.Count)
            {
                LogService.LogError("UserMapStructure lists dont match", 1);
                return false;
            }

            foreach (var ums in _userMapStructureList)
            {
                // IndexOf takes the first match, so a repeated id uses its first build count.
                var listIndex = umsIds.IndexOf(ums.StructureId);
                if (listIndex != -1)
                {
                    ums.BuildCount = umsBuildCounts[listIndex];
                }
            }
            //Candidates
            var nextEcoCandidateId = int.Parse(dict[NextEcoCandidateIdKey].ToString());
            var nextEcoCandidateCost = long.Parse(dict[NextEcoCandidateCostKey].ToString());
            // An id of 0 leaves any existing candidate object as it is. A stored id with no
            // matching structure fails the load.
            if (nextEcoCandidateId > 0)
            {
                if (_nextEcoCandidate == null)
                {
                    _nextEcoCandidate = new UserBuildCandidate();
                }

                _nextEcoCandidate.UserMapStructure = _userMapStructureList.Where(x => x.StructureId == nextEcoCandidateId)
                    .FirstOrDefault();

                if (_nextEcoCandidate.UserMapStructure == null)
                {
                    LogService.LogError(string.Format("Recover save failed. Failed to get UserMapStructure, id: {0}, cost:{1}",
                        nextEcoCandidateId, nextEcoCandidateCost), 1);
                    return false;
                }

                // Only the eco candidate has a stored cost. The non-eco candidate gets just its
                // structure.
                _nextEcoCandidate.TreasuryCost = nextEcoCandidateCost;
            }

            var nextNonEcoCandidateId = int.Parse(dict[NextNonEcoCandidateIdKey].ToString());
            if (nextNonEcoCandidateId > 0)
            {
                if (_nextNonEcoCandidate == null)
                {
                    _nextNonEcoCandidate = new UserBuildCandidate();
                }

                _nextNonEcoCandidate.UserMapStructure = _userMapStructureList.Where(x => x.StructureId == nextNonEcoCandidateId)
                    .FirstOrDefault();

                if (_nextNonEcoCandidate.UserMapStructure == null)
                {
                    LogService.LogError(string.Format("Recover save failed. Failed to get UserMapStructure for noneco candidate, id: {0}",
                        nextNonEcoCandidateId), 1);
                    return false;
                }
            }

            _buildSurplus = int.Parse(dict[BuildingSurplusKey].ToString());
            _structureCount = int.Parse(dict[StructureCountKey].ToString());

            _triggerBuildPanel = Boolean.Parse(dict[TriggerBuildPanelKey].ToString());

            // Decision data is optional: an absent key leaves _currentDecisionData as it was, and
            // bad data fails the load.
            if (dict.ContainsKey(DecisionDataKey))
            {
                _currentDecisionData = new DecisionData();
                if (!_currentDecisionData.LoadJson(dict[DecisionDataKey].ToString()))
                {
                    return false;
                }
            }

            return true;
        }

        public ISaveService GetSaveService()
        {
            return this;
        }

        #endregion

        #region Leaderboard

        /// <summary>
        /// The getter always returns false, and the setter ignores the value and only raises the
        /// notification.
        /// </summary>
        public bool TriggerNewScore
        {
            get
            {
                return false;
            }
            set
            {
                this.RaisePropertyChanged("TriggerNewScore", PropertyChanged);
            }
        }


        /// <summary>
        /// Same pattern: the getter is always false and assigning only notifies listeners.
        /// </summary>
        public bool TriggerNewRank
        {
            get
            {
                return false;
            }
            set
            {
                this.RaisePropertyChanged("TriggerNewRank", PropertyChanged);
            }
        }
        #endregion
    }
}
