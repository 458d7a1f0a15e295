/*
 * Covers the player's high-score rank and scores, achievement progress, analytics events sent
 * through the Tapjoy service, structure ownership and placement on the map, tier configs and the
 * UI language. InitStructures must run before InitUserStructure, InitUserMapStructurePools and
 * GetEcoFriendlyStructure, because they read _structureDictionary, and InitTierConfigs must run
 * before NextStructureCost. Achievement rows are grouped into containers by InitAchievement and
 * then advanced by CheckAchievement, which reports progress through the shared
 * SubmitAchievementRecord and a property-change pulse. Building is a two-step flow:
 * GetNextCandidate picks and caches what to build next, and BuildStructure places it and clears
 * the cache so that the next read recomputes it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using SQLite4Unity3d;
using Melsatra.Data;
using RED.Models;
using Melsatra.TapjoyService;

namespace RED.Service
{
    public partial class UserService : INotifyPropertyChanged,
                                IDebugManager,
                                ICarbonService,
                                ICharacterService,
                                ICheatService,
                                IClimateService,
                                IDateTimeService,
                                IDecisionManager,
                                IDecorationService,
                                IGachaService,
                                IGameStateService,
                                IIapService,
                                IIapDataService,
                                IMapService,
                                INewsService,
                                IPopulationService,
                                IRewardService,
                                ISaveService,
                                ISocialService,
                                IStatService,
                                IStructureService,
                                ITranslationService,
                                ITutorialService,
                                IUserDataService
    {
        /// <summary>
        /// Returns 0 until UserData is loaded.
        /// </summary>
        public int GetRank() {
            if (UserData != null)
                return UserData.HighScoreRank;
            return 0;
        }
        public void SetRank(int rank) {
            // Nothing is saved and TriggerNewRank is not raised when the rank is unchanged or
            // UserData is missing.
            if (UserData != null && UserData.HighScoreRank != rank) {
                UserData.HighScoreRank = rank;
                // The row is saved first, and then CommitSave runs, so the new rank is part of the
                // committed state before listeners react to TriggerNewRank.
                UserData.Save();
                CommitSave();
                TriggerNewRank = true;
            }
        }
        /// <summary>
        /// Scales best months by MAP_LOG_LIMIT per 12 months in float and truncates toward zero.
        /// For example, 18 months gives 1.5 times MAP_LOG_LIMIT, cut to a whole number.
        /// </summary>
        public long GetHighestScore() {
            if (UserData != null) {
                return (long)(UserData.HighScoreMonths * MAP_LOG_LIMIT / 12f);
            }
            return 0;
        }
        /// <summary>
        /// Uses the same months-to-score formula as GetHighestScore, applied to the current game's
        /// elapsed months, and is 0 outside a game.
        /// </summary>
        public long GetInGameScore() {
            if (_isGameStarted) {
                return (long)(DateTimeStatus.ElapsedMonths * MAP_LOG_LIMIT / 12f);
            }
            return 0;
        }
        public ISocialService GetSocialService() {
            return this;
        }

        /// <summary>
        /// Works as a pulse rather than a stored flag: the getter is always false, and any
        /// assignment, true or false, only raises PropertyChanged.
        /// </summary>
        public bool TriggerSubmitAchievement {
            get {
                return false;
            }
            set { this.RaisePropertyChanged("TriggerSubmitAchievement", PropertyChanged); }
        }
        /// <summary>
        /// Created lazily and shared, so SubmitAchievement overwrites its fields on each
        /// submission.
        /// </summary>
        public SubmitAchievementRecord SubmitAchievementRecord {
            get {
                if (_submitAchievementRecord == null)
                    _submitAchievementRecord = new SubmitAchievementRecord();

                return _submitAchievementRecord;
            }
        }

        /// <summary>
        /// Keyed by AchievementId; one container collects every UserAchievement whose Achievement
        /// row has that id.
        /// </summary>
        private Dictionary<int, AchievementContainer> AchievementDictionary {
            get {
                if (_achievementDictionary == null)
                    _achievementDictionary = new Dictionary<int, AchievementContainer>();

                return _achievementDictionary;
            }
        }

        /// <summary>
        /// Gets one entry per Achievement row, appended by InitAchievement in table order.
        /// </summary>
        private List<string> SocialAchievementIdList {
            get {
                if (_socialAchievementIdList == null)
                    _socialAchievementIdList = new List<string>();

                return _socialAchievementIdList;
            }
        }

        /// <summary>
        /// Returns null for ids that InitAchievement did not register, which CheckAchievement
        /// treats as nothing to do.
        /// </summary>
        private AchievementContainer GetAchievementContainer(int achievementId) {
            return AchievementDictionary.ContainsKey(achievementId) ? AchievementDictionary[achievementId] : null;
        }

        public List<string> GetAllSocialAchievementIds() {
            return SocialAchievementIdList;
        }

        /// <summary>
        /// Matches saved progress rows to definitions by AchievementDetailId, but groups the
        /// definitions into containers by AchievementId, so one container can hold several detail
        /// rows.
        /// </summary>
        public void InitAchievement() {
            // Create dictionary of existing user achievements
            var userAchievementDictionary = new Dictionary<int, UserAchievement>();
            var userAchievements = Connection.Table<UserAchievement>();
            foreach (var ua in userAchievements) {
                // If two saved rows share a detail id, the later one wins.
                userAchievementDictionary[ua.AchievementDetailId] = ua;
            }

            var achievements = Connection.Table<Achievement>();
            foreach (var a in achievements) {
                SocialAchievementIdList.Add(a.SocialId);

                // Check if user achievement not exist yet, if not create one
                UserAchievement ua;
                // A definition with no saved progress gets a fresh row with zero amount,
                // unfinished and unclaimed, persisted immediately by Create.
                if (!userAchievementDictionary.ContainsKey(a.AchievementDetailId)) {
                    ua = new UserAchievement();
                    ua.AchievementDetailId = a.AchievementDetailId;
                    ua.Amount = 0;
                    ua.Finish = false;
                    ua.Claimed = false;
                    ua.Create();
                    userAchievementDictionary[ua.AchievementDetailId] = ua;
                } else {
                    ua = userAchievementDictionary[a.AchievementDetailId];
                }
                // Links the definition so that later reads of SocialId and Percent go through it.
                ua.Achievement = a;

                var ac = GetAchievementContainer(a.AchievementId);
                if (ac == null) {
                    ac = new AchievementContainer(a.AchievementId);
                    AchievementDictionary[a.AchievementId] = ac;
                }
                ac.AddUserAchievement(ua);
            }
        }

        /// <summary>
        /// Flattens all containers into SocialId to percent; if several rows share a SocialId, the
        /// last one iterated wins.
        /// </summary>
        public Dictionary<string, float> GetSocialAchievementProgress() {
            var dictionary = new Dictionary<string, float>();
            foreach (var ac in AchievementDictionary.Values) {
                foreach (var ua in ac.UserAchievementDictionary.Values) {
                    dictionary[ua.Achievement.SocialId] = ua.Percent;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Has three modes. CollectStructures adds amount as a count, submits every time, and
        /// advances only once the current rank is finished. The two target-structure achievements
        /// receive a structure id in amount, which is checked with the true mode of
        /// FullFillRequirement. Every other index is checked with the false mode. An index without
        /// a container is ignored.
        /// </summary>
        public void CheckAchievement(AchievementIndex index, long amount) {
            var ac = GetAchievementContainer((int)index);
            if (ac != null) {
                if (index == AchievementIndex.CollectStructures) {
                    ac.AddAmount(amount);
                    SubmitAchievement(ac);
                    // Progress is submitted before the rank advances, so the reported percent
                    // belongs to the rank that was just filled.
                    if (ac.IsCurrentRankFinish()) {
                        ac.NextRank(true);
                    }
                } else if (index == AchievementIndex.CollectTargetStructure1 || index == AchievementIndex.CollectTargetStructure2) {
                    // Here amount is a structure id, as passed by SetStructureOwned, not a
                    // quantity.
                    if (ac.FullFillRequirement(amount, true)) {
                        ac.SetAchievementFinish();
                        SubmitAchievement(ac);
                        ac.NextRank(false);
                    }
                } else if (ac.FullFillRequirement(amount, false)) {
                    ac.SetAchievementFinish();
                    SubmitAchievement(ac);
                    ac.NextRank(false);
                }
            }
        }

        private void SubmitAchievement(AchievementContainer ac) {
            // The id and percent are written before the trigger fires, so listeners that read
            // SubmitAchievementRecord on the notification see the new values.
            if (ac.NeedSubmitToSocial()) {
                this.SubmitAchievementRecord.SocialAchievementId = ac.GetSocialAchievementId();
                this.SubmitAchievementRecord.Percent = ac.GetPercent();
                TriggerSubmitAchievement = true;
            }
        }

        /// <summary>
        /// Caches the first UserStat row. It stays null when the table is empty and is queried
        /// again on each access until a row exists, so NeedCreateUserStat/CreateUserStat must run
        /// before any member that dereferences it.
        /// </summary>
        private UserStat UserStat {
            get {
                if (_userStat == null) {
                    var userStats = Connection.Table<UserStat>();
                    foreach (var us in userStats) {
                        _userStat = us;
                        break;
                    }
                }
                return _userStat;
            }
        }

        /// <summary>
        /// Stored as an int on the row; the setter changes memory only and does not save.
        /// </summary>
        public StatFlag StatFlags {
            get {
                return (StatFlag)UserStat.StatFlags;
            }
            set {
                UserStat.StatFlags = (int)value;
            }
        }

        /// <summary>
        /// Written when decision_set_reach_n is logged and read back when decision_set_retain_n is
        /// logged.
        /// </summary>
        public int LastGameReachSetId {
            get;set;
        }

        public void SetTapjoyService(ITapjoyService tapjoyService) {
            _tapjoyService = tapjoyService;
        }

        public bool NeedCreateUserStat() {
            return UserStat == null;
        }

        public void CreateUserStat() {
            _userStat = new UserStat();
            _userStat.Create();
        }

        public void SetStatFlag(StatFlag flag) {
            // SetStatFlag persists at once, whereas UnsetStatFlag below stays in memory until
            // SaveStatFlags is called.
            StatFlags |= flag;
            UserStat.Save();
        }

        public void UnsetStatFlag(StatFlag flag) {
            StatFlags &= ~flag;
        }

        /// <summary>
        /// Requires every bit of flag to be set, so a combined flag passes only if all of its parts
        /// are set, and a value with no bits always passes.
        /// </summary>
        public bool HasStatFlag(StatFlag flag) {
            return (StatFlags & flag) == flag;
        }

        public void SaveStatFlags() {
            UserStat.Save();
        }

        /// <summary>
        /// Buckets in steps of 46: 0 or less gives 0, 1–46 gives 1, 47–92 gives 2, 93–138 gives 3,
        /// and anything higher gives 4. For example, 100 gives 3.
        /// </summary>
        private int GetDecisionSetId(long highestDecisionGroupId) {
            if (highestDecisionGroupId <= 0)
                return 0;
            if (highestDecisionGroupId <= 46)
                return 1;
            if (highestDecisionGroupId <= 92)
                return 2;
            if (highestDecisionGroupId <= 138)
                return 3;
            // This can be more if more sets added
            return 4;
        }

        /// <summary>
        /// Rounds up to a power of ten between 100,000 and 100,000,000,000, with both ends
        /// included. For example, 250,000 gives 1,000,000, and exactly 1,000,000 stays 1,000,000.
        /// </summary>
        private long GetPopulationRange(long population) {
            if (population <= 100000)
                return 100000;
            if (population <= 1000000)
                return 1000000;
            if (population <= 10000000)
                return 10000000;
            if (population <= 100000000)
                return 100000000;
            if (population <= 1000000000)
                return 1000000000;
            if (population <= 10000000000)
                return 10000000000;

            return 100000000000;
        }

        /// <summary>
        /// Sends the enum member's name as the event name; cheated users send nothing.
        /// </summary>
        public void LogStat(StatType type) {
            if (UserStat.IsCheated)
                return;
            _tapjoyService.TrackEvent(type.ToString());
        }

        public void LogStat(StatType type, long param) {
            if (UserStat.IsCheated)
                return;
            // Each case builds a zero-padded name. For example, population 250,000 becomes
            // "nux_end_population_1000000", reach with param 100 becomes set 3 and
            // "decision_set_reach_03", and month 7 becomes "game_reach_month_007". Types not
            // listed send nothing.
            if (_tapjoyService != null) {
                string eventName = null;
                switch (type) {
                    case StatType.nux_end_population_n:
                        eventName = string.Format("nux_end_population_{0}", GetPopulationRange(param));
                        break;
                    case StatType.decision_set_retain_n:
                        // param is ignored here; the set id comes from the most recent
                        // decision_set_reach_n call.
                        eventName = string.Format("decision_set_retain_{0:00}", LastGameReachSetId);
                        break;
                    case StatType.decision_set_reach_n:
                        // Records the set id so that a later retain event can report the same set.
                        LastGameReachSetId = GetDecisionSetId(param);
                        eventName = string.Format("decision_set_reach_{0:00}", LastGameReachSetId);
                        break;
                    case StatType.game_reach_month_n:
                        eventName = string.Format("game_reach_month_{0:000}", param);
                        break;
                    case StatType.game_decisions_made_n:
                        eventName = string.Format("game_decisions_made_{0:000}", param);
                        break;
                }
                if (eventName != null) {
                    _tapjoyService.TrackEvent(eventName);
                }
            }
        }

        public void LogStatDetail(StatType type, string param) {
            if (UserStat.IsCheated)
                return;
            string eventName = null;
            // Only first_gem_item maps to an event, and a null param also suppresses sending.
            switch (type) {
                case StatType.first_gem_item:
                    eventName = "first_gem_item";
                    break;
            }
            if (eventName != null && param != null) {
                _tapjoyService.TrackEventDetail(eventName, param);
            }
        }

        public void SetCheatUser() {
            // Saved at once, so from then on every LogStat variant returns early, across sessions
            // too.
            UserStat.IsCheated = true;
            UserStat.Save();
        }

        public void SetPayUser() {
            UserStat.HasBoughtGem = true;
            UserStat.Save();
        }

        public bool IsPayUser() {
            return UserStat.HasBoughtGem;
        }

        public IStatService GetStatService() {
            return this;
        }

        public IStructureService StructureService {
            get { return this; }
        }

        /// <summary>
        /// Computed lazily and cached. Assigning null forces a recompute on the next read, and for
        /// eco that recompute removes the front of NextStructureRarityList.
        /// </summary>
        public UserBuildCandidate NextEcoCandidate {
            get {
                if (_nextEcoCandidate == null)
                    _nextEcoCandidate = GetNextCandidate(true);
                return _nextEcoCandidate;
            }
            set { _nextEcoCandidate = value; }
        }

        public UserBuildCandidate NextNonEcoCandidate {
            get {
                if (_nextNonEcoCandidate == null)
                    _nextNonEcoCandidate = GetNextCandidate(false);
                return _nextNonEcoCandidate;
            }
            set { _nextNonEcoCandidate = value; }
        }

        /// <summary>
        /// Holds pending rarities. RemoveStructure appends Epic or Legendary rarities of removed
        /// structures, and GetNextBuildableStructure takes from the front.
        /// </summary>
        public List<string> NextStructureRarityList {
            get {
                if (_nextStructureRarityList == null)
                    _nextStructureRarityList = new List<string>();
                return _nextStructureRarityList;
            }
            set { _nextStructureRarityList = value; }
        }      

        /// <summary>
        /// Requires _structureDictionary from InitStructures. Saved rows for unknown structures are
        /// dropped, and each known structure without a row gets one whose ownership comes from the
        /// structure's Default.
        /// </summary>
        void InitUserStructure() {
            // ToDictionary throws if two saved rows share a StructureId.
            _userStructureDictionary = Connection.Table<UserStructure>().ToList().Where(x => _structureDictionary.ContainsKey(x.StructureId)).ToDictionary(x => x.StructureId);
            foreach (var pair in _structureDictionary) {
                // find matching client structure
                var us = GetUserStructure(pair.Key);

                // create new user structure if it does not exist
                if (us == null) {
                    us = new UserStructure();
                    us.StructureId = pair.Key;
                    us.IsOwned = pair.Value.Default;
                    us.IsSelected = false;
                    us.Create();
                    _userStructureDictionary[us.StructureId] = us;
                }
                // Runs for new and existing rows alike, so every user structure is linked to its
                // definition.
                us.Structure = pair.Value;
            }
        }

        void InitUserMapStructurePools() {
            // Rebuilds the pool with every BuildCount at 0, which discards previous counts.
            _userMapStructureList = _structureDictionary.Values.Select(x => new UserMapStructure() { Structure = x, BuildCount = 0 }).ToList();
        }

        public UserStructure GetUserStructure(int structureId) {
            if (_userStructureDictionary.ContainsKey(structureId))
                return _userStructureDictionary[structureId];
            return null;
        }

        public void InitStructures() {
            // Keeps structures with no platform or "Android"; duplicate StructureIds make
            // ToDictionary throw.
            _structureDictionary = Connection.Table<Structure>().Where(x => x.Platform == string.Empty || x.Platform == null || x.Platform == "Android").ToDictionary(x => x.StructureId);
        }

        public Structure GetStructure(int structureId) {
            if (_structureDictionary.ContainsKey(structureId))
                return _structureDictionary[structureId];
            return null;
        }

        public IStructureSpriteInfo GetStructureSprites(int structureId) {
            return GetStructure(structureId);
        }

        private bool IsStructureCountCapMet(Structure s) {
            // Counts placed grid cells holding this structure. For example, with a cap of 3 and 3
            // placed, the cap is met.
            return s.StructureCountCap <= UserMapGridObjects.Values.Count(x => x.ObjectType == MapObjectType.Structure && x.ObjectId == s.StructureId);
        }

        private void DecreaseStructureLevel(UserMapObject mapObject, int amount = 1) {
            // Clamps the level at 1. For example, level 3 minus 5 lowers amount to 2 and ends at
            // level 1, and level 1 minus 1 logs a change of 0. The logged amount is always the
            // real decrease.
            if (mapObject.ObjectLevel - amount >= 1)
                mapObject.ObjectLevel -= amount;
            else {
                amount = mapObject.ObjectLevel - 1;
                mapObject.ObjectLevel -= amount;
            }
            LogMapChange(UserMapChangeType.ChangeStructureLevel, mapObject, amount, true);
			// Send a news for destroying actual structure only once a game
			if (!UserCityState.SentRemoveStructureNews) {
				PushNews("PlayerDestruction");
				UserCityState.SentRemoveStructureNews = true;
			}
        }

        private void RemoveStructure(UserMapObject mapObject) {
            var s = GetStructure(mapObject.ObjectId);
            if (s != null) {
                // Removed Epic and Legendary rarities are queued so the next builds reuse them.
                // This is skipped when the structure definition is unknown.
                if (mapObject.Rarity == "Epic" || mapObject.Rarity == "Legendary") {
                    NextStructureRarityList.Add(mapObject.Rarity);
                }
            }
            // Clears the cell back to an empty slot; BuildStructure can pick it again if its Tier
            // is above 0.
            mapObject.ObjectType = MapObjectType.None;
            mapObject.ObjectId = 0;
            mapObject.ObjectLevel = 0;
            mapObject.ReleaseCarbonRemainTime = 0;
            
            _structureCount--;
            LogMapChange(UserMapChangeType.Remove, mapObject, 0, true);
        }

        /// <summary>
        /// No upper bound is applied here.
        /// </summary>
        private void IncreaseStructureLevel(UserMapObject mapObject, int amount = 1) {
            mapObject.ObjectLevel += amount;
            LogMapChange(UserMapChangeType.ChangeStructureLevel, mapObject, amount, true);
        }

        /// <summary>
        /// Runs one tick over the passed grid. Each structure's carbon and treasury timers count
        /// down, and on expiry they pay out per-level amounts and reset to their periods. For
        /// example, AdditionalCarbon 5 at level 3 emits 15.
        /// </summary>
        public void UpdateStructureCooldowns(ICarbonStatus carbonParams, Dictionary<int, UserMapObject> userMapGridObjects) {
            long accumulated = 0;
            int structureCount = 0;
            foreach (var obj in userMapGridObjects.Values) {
                if (obj.ObjectType == MapObjectType.Structure) {
                    obj.ReleaseCarbonRemainTime--;
                    if (obj.ReleaseCarbonRemainTime <= 0) {
                        var s = GetStructure(obj.ObjectId);
                        if (s != null) {
                            long value = s.AdditionalCarbon * obj.ObjectLevel;
                            accumulated += value;
                            obj.TriggerCarbonEffect = value;
                            obj.ReleaseCarbonRemainTime = s.CarbonReleasePeriod;
                        }
                        // Counts expired carbon timers, even for unknown structures, and decides
                        // whether the total is applied and logged.
                        structureCount++;
                    }
                    obj.EarnTreasuryRemainTime--;
                    if (obj.EarnTreasuryRemainTime <= 0) {
                        var s = GetStructure(obj.ObjectId);
                        if (s != null) {
                            obj.TriggerTreasuryEffect = s.EarnTreasuryAmount * obj.ObjectLevel;
                            // Treasury is paid directly each time, unlike carbon, which is summed
                            // and added once after the loop.
                            UserCityState.Treasury += s.EarnTreasuryAmount * obj.ObjectLevel;
                            obj.EarnTreasuryRemainTime = s.EarnTreasuryPeriod;
                        }
                    }
                }
            }
            if (structureCount > 0) {
                carbonParams.AccumulatedCarbonEmission += accumulated;
                LogService.Log(string.Format("{0} carbon emitted from {1} structures", accumulated, structureCount));
            }
        }

        /// <summary>
        /// Non-eco builds cost 0. An eco build looks up the tier row for the count after this
        /// build, so with 4 built it reads key 5. A missing key returns long.MaxValue.
        /// </summary>
        public long NextStructureCost(bool isEco) {
            if (!isEco)
                return 0;
            if (_tierUnlockConfigDictionary.ContainsKey(_structureCount + 1)) {
                return _tierUnlockConfigDictionary[_structureCount + 1].TreasuryRequirement;
            } else {
                return long.MaxValue;
            }
        }

        public bool CanBuildStructure() {
            return _structureCount < MAX_STRUCTURE_COUNT;
        }

        public IStructureService GetStructureService() {
            return this;
        }

        /// <summary>
        /// Chooses rarity first, then the owned structure of that rarity and eco flag that has been
        /// built least, breaking ties at random.
        /// </summary>
        public UserMapStructure GetNextBuildableStructure(bool isEco, out string rarity) {
            string targetRarity = "Common";
            // Below MapCommonBuildingCount the rarity is always Common. After that, the queued
            // rarity takes priority, and eco builds consume it while non-eco builds only peek.
            if (_structureCount >= GeneralConfig.MapCommonBuildingCount) {
                // Check NextStructureRarityList, if not empty, we pop a rarity from this list, else we revert to old logic
                if (NextStructureRarityList.Count > 0) {
                    targetRarity = NextStructureRarityList[0];
                    if (isEco) {
                        // Only pop from the rarity array if we build a
                        // eco-friendly structure, otherwise, we only peek it.
                        NextStructureRarityList.RemoveAt(0);
                    }
                } else {
                    // Fallback thresholds: with Common 10 and Epic 5, a count of exactly 10 stays
                    // Common, 11–15 gives Epic, and 16 or more gives Legendary.
                    if (_structureCount > GeneralConfig.MapCommonBuildingCount + GeneralConfig.MapEpicBuildingCount) {
                        targetRarity = "Legendary";
                    } else if (_structureCount > GeneralConfig.MapCommonBuildingCount) {
                        targetRarity = "Epic";
                    }
                    LogService.LogError("NextStructureRarityList is empty, revert to old structure rarity logic");
                }
            }
            rarity = targetRarity;
            // Dereferences each UserStructure, so InitUserStructure must have created a row for
            // every structure in the pool.
            var candidates = _userMapStructureList.Where(x => x.Structure.IsEcoFriendly == isEco && targetRarity == x.Structure.Rarity && GetUserStructure(x.Structure.StructureId).IsOwned).ToList();
            if (candidates.Count == 0) {
                LogService.LogError("No structure found for " + "IsEco: " + isEco + ", Rarity: " + targetRarity);

                // The fallback ignores ownership, but rarity still reports targetRarity. First
                // throws if no Common structure exists with this eco flag.
                var defaultToBuild = _userMapStructureList.Where(x => x.Structure.IsEcoFriendly == isEco && x.Structure.Rarity == "Common").First();
                return defaultToBuild;
            }
            var minBuildCount = candidates.Min(x => x.BuildCount);
            // Ordering by a random key shuffles the tied least-built candidates.
            var structureToBuild = candidates.Where(x => x.BuildCount == minBuildCount).OrderBy(x => UnityEngine.Random.value).First();
            return structureToBuild;
        }

        /// <summary>
        /// Places the cached candidate on a random empty cell of the lowest positive tier. If no
        /// such cell exists it only logs, and the cached candidates are kept.
        /// </summary>
        public void BuildStructure(bool isEco) {
            var candidate = isEco ? NextEcoCandidate : NextNonEcoCandidate;

            var s = candidate.UserMapStructure.Structure;
            IEnumerable<UserMapObject> mayBuilds = _userMapGridObjects.Values.Where(x => x.Tier > 0 && x.ObjectType != MapObjectType.Structure);
            if (mayBuilds.Count() > 0) {
                int minTier = mayBuilds.Min(x => x.Tier);
                mayBuilds = mayBuilds.Where(x => x.Tier == minTier);
                var obj = mayBuilds.OrderBy(x => UnityEngine.Random.value).First();
                obj.ObjectType = MapObjectType.Structure;
                obj.ObjectId = s.StructureId;
                obj.ObjectLevel = 1;
                obj.PatternType = s.PatternType;
                obj.IsEco = s.IsEcoFriendly;
                // Range(int, int) excludes its maximum, so the +1 makes the variance inclusive.
                // For example, cap 4 with variance 2 gives 4 to 6.
                obj.BuildBlockCap = s.BuildBlockCap + UnityEngine.Random.Range(0, s.BuildBlockVariance + 1);
                obj.Rarity = candidate.Rarity;
                _structureCount++;

                // Every successful build, eco or not, moves the city to the next population range.
                UserCityState.CurrentPopulationRange = NextPopulationRange(UserCityState.CurrentPopulationRange);
                LogMapChange(UserMapChangeType.Add, obj, 0, true);

                candidate.UserMapStructure.BuildCount++;
                if (isEco) {
                    NextEcoCandidate = null;
                    if (_structureCount < MAX_STRUCTURE_COUNT) {
                        // Reading NextEcoCandidate right after clearing it recomputes the
                        // candidate at once, which also pops the rarity queue for the next eco
                        // build.
                        UpdateUserHeadlineAmount("BuildingCost", NextEcoCandidate.TreasuryCost);
                    }
                }
                // The non-eco candidate is cleared after every build, because both the count and
                // the rarity queue may have changed.
                NextNonEcoCandidate = null;
                if (_structureCount < MAX_STRUCTURE_COUNT) {
                    UpdateUserHeadlineAmount("Population", GetNextBuildingTargetPopulation());
                }
                AddStructureBaseCarbon(s);
                obj.TriggerCarbonEffect = s.BaseCarbon;
                if (!s.IsEcoFriendly) {
                    // Non-eco picks only peeked the queue, so the built rarity is removed here.
                    // IndexOf removes its first match, which is not necessarily the front.
                    if (candidate.Rarity == "Epic" || candidate.Rarity == "Legendary") {
                        if (NextStructureRarityList.Count > 0) {
                            int index = NextStructureRarityList.IndexOf(candidate.Rarity);
                            if (index != -1) {
                                NextStructureRarityList.RemoveAt(index);
                            } else {
                                LogService.LogError("Error: built structure with rarity not exist in pool");
                            }
                        }
                    }
                }
            } else {
                LogService.LogError("Failed to build building, no spots");
            }
            // Cleared whether or not a spot was found.
            _triggerBuildPanel = false;
        }
        
        public IStructureData GetStructureData(int structureId) {
            return GetUserStructure(structureId);
        }
        
        public List<int> GetEcoFriendlyStructure(bool eco) {
            // Builds the lists once for both flags, ordered by Sequence, and returns the cached
            // list instance itself, so callers share it.
            if(_ecoStructureIdsDictionary == null) {
                _ecoStructureIdsDictionary = new Dictionary<bool, List<int>>();
                for(int i = 0;i < 2;i++) {
                    var isEco = (i == 0);
                    _ecoStructureIdsDictionary[isEco] = new List<int>(_structureDictionary.Values.Where(x => x.IsEcoFriendly == isEco).OrderBy(x => x.Sequence).Select(x => x.StructureId));
                }
            }
            return _ecoStructureIdsDictionary[eco];
        }
        
        public bool UnlockStructure(int structureId) {
            var us = GetUserStructure(structureId);
            // Returns false for unknown or already owned structures and when gems are short; gems
            // are only spent after both checks pass.
            if (us == null || us.IsOwned)
                return false;
            if (!CanSpend(Currency.Gem, us.GemDirectBuy))
                return false;
            Spend(Currency.Gem, us.GemDirectBuy, true);
            SetStructureOwned(us);
            CommitSave();
            return true;
        }
        
        void SetStructureOwned(UserStructure us) {
            // Marks the structure as new, saves it, and feeds three achievements: one more
            // collected, plus this structure id for both target achievements.
            if (us != null && !us.IsOwned) {
                us.IsOwned = true;
                us.SetNew(true);
                us.Save();
                CheckAchievement(AchievementIndex.CollectStructures, 1);
                CheckAchievement(AchievementIndex.CollectTargetStructure1, us.StructureId);
                CheckAchievement(AchievementIndex.CollectTargetStructure2, us.StructureId);
            }
        }

        UserBuildCandidate GetNextCandidate(bool isEco) {
            // The initial "Common" is always overwritten through the out parameter.
            var rarity = "Common";
            var mapStructure = GetNextBuildableStructure(isEco, out rarity);
            return new UserBuildCandidate() {
                UserMapStructure = mapStructure,
                TreasuryCost = NextStructureCost(isEco),
                Rarity = rarity
            };
        }

        public void InitTierConfigs() {
            _tierConfigList = Connection.Table<TierConfig>().ToList();
            // Keyed by the structure count that a build reaches, which NextStructureCost uses;
            // duplicate counts make ToDictionary throw.
            _tierUnlockConfigDictionary = Connection.Table<TierUnlockConfig>().ToDictionary(x => x.StructureCount);
        }

        public string Language {
            get { return _language; }
            set {
                // Only a real change writes the "language" PlayerPrefs key and notifies listeners.
                if (_language != value) {
                    _language = value;
                    PlayerPrefs.SetString("language", _language);
                    this.RaisePropertyChanged("Language", PropertyChanged);
                }
            }
        }
    }
}
