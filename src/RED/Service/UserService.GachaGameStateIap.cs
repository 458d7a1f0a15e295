/*
 * Runs three parts of the user service. Gacha draws grant characters, decorations or structures. A
 * once-per-second city simulation drives property-change triggers. In-app store records carry
 * bundle countdowns. Gacha configs are grouped by their Requirement string at init. A draw takes a
 * config from the "Video" group when free or the "Gem" group otherwise, then picks a random item
 * of that star count. Duplicates feed a PlayerPrefs counter that can swap the result for an
 * unowned decoration or structure. StartNewGame must run before ProcessCityStateTime does
 * anything, and each second of elapsed game time then runs UpdateGameState.
 */
using UnityEngine;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using RED.Models;
using System.Linq;
using DG.Tweening;
using Melsatra.Data;

namespace RED.Service
{
  #region IGachaService

  public partial class UserService : INotifyPropertyChanged, IDebugManager, IGachaService
  {
    /// <summary>
    /// Buys a decoration outright at its GemDirectBuy price. Returns false without spending when
    /// the id has no record, the decoration is already owned, or the gem balance can't cover it.
    /// The affordability check comes before Spend, so a refused purchase leaves the balance
    /// untouched.
    /// </summary>
    public bool UnlockDecortaion(int decorationId)
    {
      UserDecoration ud = GetUserDecoration(decorationId);
      if (ud is null || ud.IsOwned)
        return false;
      if (!CanSpend(Currency.Gem, ud.GemDirectBuy))
        return false;
      Spend(Currency.Gem, ud.GemDirectBuy);
      SetDecortaionOwned(ud);
      return true;
    }

    /// <summary>
    /// Ownership step shared by direct buys and gacha wins. It marks the record owned, flags it new
    /// and saves it. Null or already-owned records are left as they are, so a second call does not
    /// set the new flag again.
    /// </summary>
    private void SetDecortaionOwned(UserDecoration ud)
    {
      if (ud != null && !ud.IsOwned)
      {
        ud.IsOwned = true;
        ud.SetNew(true);
        ud.Save();
      }
    }

    /// <summary>
    /// For example, FloorSelected 12 gives "decorations_12".
    /// </summary>
    public string GetSelectedFloorSpriteName()
    {
      return string.Format("decorations_{0}", FloorSelected);
    }

    public int FloorSelected
    {
      get
      {
        return _selectedFloorDecoId;
      }

      // Notifies on every assignment, even when the value is unchanged.
      set
      {
        _selectedFloorDecoId = value;
        this.RaisePropertyChanged("FloorSelected", PropertyChanged);
      }
    }

    // 类型为 string ("Gem", "Video") 以及属性
    private Dictionary<string, GachaConfigContainer> GachaConfigContainerDictionary
    {
      // Created on first access, so InitGachaConfig and the draws never see a null map.
      get
      {
        if (_gachaConfigContainerDictionary is null)
          _gachaConfigContainerDictionary = new Dictionary<string, GachaConfigContainer>();
        return _gachaConfigContainerDictionary;
      }
    }

    private List<GachaSequnce> GachaSequenceList
    {
      get
      {
        if (_gachaSequenceList is null)
          _gachaSequenceList = new List<GachaSequnce>();
        return _gachaSequenceList;
      }
    }

    /// <summary>
    /// Groups each GachaConfig row under its Requirement string, creating a container the first
    /// time a string appears. Nothing here clears the containers first, so a second call adds the
    /// rows again.
    /// </summary>
    public void InitGachaConfig()
    {
      IEnumerable<GachaConfig> gachaConfigs = Connection.Table<GachaConfig>();
      foreach (GachaConfig gachaConfig in gachaConfigs)
      {
        if (!GachaConfigContainerDictionary.ContainsKey(gachaConfig.Requirement))
          GachaConfigContainerDictionary[gachaConfig.Requirement] = new GachaConfigContainer();
        GachaConfigContainerDictionary[gachaConfig.Requirement].AddGachaConfig(gachaConfig);
      }
    }

    /// <summary>
    /// The service implements IGachaService itself, so callers receive this same instance.
    /// </summary>
    public IGachaService GetGachaService()
    {
      return this;
    }

    private GachaConfig GetDupGachaConfig(string type, int numOfStar)
    {
      GachaConfig gachaConfig = GachaConfigContainerDictionary["Gem"].GetRandomGachaConfig();
      return gachaConfig;
    }

    /// <summary>
    /// Performs one draw and reports the result through the out values. These are set first so
    /// every exit leaves them defined. It returns false before any timer, ownership or currency
    /// change when a paid draw can't be afforded or the chosen group yields no config. Otherwise
    /// the gem cost is charged only after the item is resolved, and the call ends with one
    /// CommitSave.
    /// </summary>
    public bool Gacha(bool free, out Category type, out int id, out bool dup, out int dupReward, out Currency dupCurrency)
    {
      type = Category.Character;
      id = 0;
      dup = false;
      dupReward = 0;
      dupCurrency = Currency.None;

      // A free draw skips the cost check; a paid one needs GachaTicketRequirement gems.
      if (!free && !CanSpend(Currency.Gem, GeneralConfig.GachaTicketRequirement))
        return false;


      // Both "Video" and "Gem" must have been loaded by InitGachaConfig, or the dictionary indexer
      // throws KeyNotFoundException.
      GachaConfig gc = free ?
          GachaConfigContainerDictionary["Video"].GetRandomGachaConfig() :
          GachaConfigContainerDictionary["Gem"].GetRandomGachaConfig();
      if (gc == null)
        return false;

      // 抽到免费奖品则重置计时
      if (free)
        ResetFreeSpinTimer();



      // The config fixes only the category and star count. The item is then picked uniformly among
      // all catalogue entries with that star count, owned or not, which is how duplicates arise.
      // For example, with three 4-star characters, Random.Range(0, 3) returns 0, 1 or 2, and that
      // index chooses the id.
      if (gc.IsCharacter())
      {
        List<int> idList = new List<int>(_characterDictionary.Values.Where(x => x.NumOfStar == gc.NumOfStar).Select(x => x.CharacterId));
        int index = Random.Range(0, idList.Count);
        int characterId = idList[index];
        UserCharacter uc = GetUserCharacter(characterId);
        // An owned character is only marked as a duplicate. The new flag and save happen only on a
        // first unlock.
        if (uc.IsOwned)
        {
          dup = true;
        }
        else
        {
          uc.IsOwned = true;
          uc.SetNew(true);
          uc.Save();
        }
        type = Category.Character;
        id = characterId;
      }
      else if (gc.IsDecoration())
      {
        // Decorations and structures must also carry the catalogue Gacha flag, so entries without
        // it are never drawn, even at a matching star count.
        List<int> idList = new List<int>(_decorationDictionary.Values.Where(x => x.NumOfStar == gc.NumOfStar && x.Gacha).Select(x => x.DecorationId));
        int index = Random.Range(0, idList.Count);
        id = idList[index];
        UserDecoration ud = GetUserDecoration(id);
        if (ud.IsOwned)
        {
          dup = true;
        }
        else
        {
          SetDecortaionOwned(ud);
        }
        type = Category.Decoration;
      }
      else if (gc.IsStructure())
      {
        List<int> idList = new List<int>(_structureDictionary.Values.Where(x => x.NumOfStar == gc.NumOfStar && x.Gacha).Select(x => x.StructureId));
        int index = Random.Range(0, idList.Count);
        id = idList[index];
        UserStructure us = GetUserStructure(id);
        if (us.IsOwned)
        {
          dup = true;
        }
        else
        {
          SetStructureOwned(us);
        }
        type = Category.Structure;
      }
      // Charging this late means the early false returns above never cost gems.
      if (!free)
        Spend(Currency.Gem, GeneralConfig.GachaTicketRequirement);

      // The consecutive-duplicate counter lives in PlayerPrefs. With GachaDupCount 3, the third
      // duplicate in a row (counter reaching 3) triggers a replacement attempt. So does any
      // duplicate before the first_gacha key exists.
      if (dup)
      {
        int dupPlayerPrefCount = PlayerPrefs.GetInt("gacha_dup_count", 0);
        dupPlayerPrefCount++;
        if (dupPlayerPrefCount >= GeneralConfig.GachaDupCount || !PlayerPrefs.HasKey("first_gacha"))
        {
          // 找到建筑或者无重复的装修
          int r = Random.Range(0, 2);
          for (int i = 0; i < 2; i++)
          {
            List<int> idList = null;
            if (i == r)
            {
              idList = new List<int>(
                  _userDecorationDictionary.Values.Where(
                      x => !x.IsOwned && x.Decoration.Gacha
                      ).Select(x => x.DecorationId));
            }
            else
            {
              idList = new List<int>(
                  _userStructureDictionary.Values.Where(
                      x => !x.IsOwned && x.Structure.Gacha
                      ).Select(x => x.StructureId));
            }

            // The first non-empty pool supplies a random unowned item. It replaces the reported
            // type and id, even when the original draw was a character, and clears dup. If both
            // pools are empty, the draw stays a duplicate.
            if (idList.Count > 0)
            {
              int index = Random.Range(0, idList.Count);
              id = idList[index];
              if (i == r)
              {
                UserDecoration ud = GetUserDecoration(id);
                SetDecortaionOwned(ud);
                type = Category.Decoration;
              }
              else
              {
                UserStructure us = GetUserStructure(id);
                SetStructureOwned(us);
                type = Category.Structure;
              }
              dup = false;
              break;
            }
          }
          // The counter returns to zero after an attempt whether or not a replacement was found.
          PlayerPrefs.SetInt("gacha_dup_count", 0);
        }
        else
        {
          PlayerPrefs.SetInt("gacha_dup_count", dupPlayerPrefCount);
        }


        // 如果仍然重复，则发放重复奖励
        if (dup)
        {
          // Amount and currency come from the drawn config. Only a Gem reward is credited here;
          // other currencies are only reported through dupReward and dupCurrency.
          dupReward = gc.DuplicateRewardAmount;
          dupCurrency = Common.GetCurrencyByString(gc.DuplicateRewardType);
          if (dupCurrency == Currency.Gem)
            UserData.AddGem(dupReward);

        }
      }
      else
      {
        // A new item ends the duplicate streak.
        PlayerPrefs.SetInt("gacha_dup_count", 0);
      }

      // Set after every successful draw, which ends the first-draw duplicate replacement for later
      // draws.
      PlayerPrefs.SetInt("first_gacha", 1);
      CommitSave();
      return true;
    }

    /// <summary>
    /// Serves queued scripted results, and falls back to Gacha while the queue is empty. The head
    /// entry is removed before the gem check, so an unaffordable paid call still consumes that
    /// entry and returns false. A scripted result always reports dup as false and leaves the
    /// duplicate counter alone.
    /// </summary>
    public bool CheatGachaWithSequence(bool free, out Category type, out int id, out bool dup, out int dupReward, out Currency dupCurrency)
    {
      if (GachaSequenceList.Count == 0)
        return Gacha(free, out type, out id, out dup, out dupReward, out dupCurrency);

      GachaSequnce gs = GachaSequenceList.ElementAt(0);
      GachaSequenceList.RemoveAt(0);
      type = gs.Type;
      id = gs.Id;
      dup = false;
      dupReward = 0;
      dupCurrency = Currency.None;

      if (!free && !CanSpend(Currency.Gem, GeneralConfig.GachaTicketRequirement))
        return false;

      // 抽到免费奖品则重置计时
      if (free)
        ResetFreeSpinTimer();


      // A character entry is written as owned and new even if already owned. A missing user
      // record, here or in the branches below, logs an error and hands the whole draw to Gacha.
      // Gacha then overwrites the out values and does its own cost check and charge.
      if (type == Category.Character)
      {
        UserCharacter uc = GetUserCharacter(id);
        if (uc != null)
        {
          uc.IsOwned = true;
          uc.SetNew(true);
          uc.Save();
        }
        else
        {
          //Revert to normal gacha (will unlock anything by rarity)
          LogService.LogError(string.Format("Cheat gacha sequence contained null character {0}, reverting to normal gacha", id));
          return Gacha(free, out type, out id, out dup, out dupReward, out dupCurrency);
        }
      }
      else if (type == Category.Decoration)
      {
        UserDecoration ud = GetUserDecoration(id);
        if (ud != null)
          SetDecortaionOwned(ud);
        else
        {
          //Revert to normal gacha (will unlock anything by rarity)
          LogService.LogError(string.Format("Cheat gacha sequence contained null decoration {0}, reverting to normal gacha", id));
          return Gacha(free, out type, out id, out dup, out dupReward, out dupCurrency);
        }
      }
      else if (type == Category.Structure)
      {
        UserStructure us = GetUserStructure(id);
        if (us != null)
          SetStructureOwned(us);
        else
        {
          //Revert to normal gacha (will unlock anything by rarity)
          LogService.LogError(string.Format("Cheat gacha sequence contained null structure {0}, reverting to normal gacha", id));
          return Gacha(free, out type, out id, out dup, out dupReward, out dupCurrency);
        }
      }

      // Reached only when the scripted item had a record, so gems are charged once per call on
      // either path.
      if (!free)
        Spend(Currency.Gem, GeneralConfig.GachaTicketRequirement);

      PlayerPrefs.SetInt("first_gacha", 1);
      CommitSave();
      return true;
    }

    /// <summary>
    /// Replaces any pending queue with a fixed three-entry script. Each later
    /// CheatGachaWithSequence call consumes one entry, in order.
    /// </summary>
    public void CheatLoadGachaSequence()
    {
      if (GachaSequenceList.Count > 0)
        GachaSequenceList.Clear();

      GachaSequenceList.AddRange(new List<GachaSequnce>(){
        new GachaSequnce{Type = Category.Decoration, Id = 103},
        new GachaSequnce{Type = Category.Decoration, Id = 107},
        new GachaSequnce{Type = Category.Structure, Id = 210},
      });
    }
  }
  #endregion


  #region IGameStateService

  public partial class UserService : INotifyPropertyChanged, IGameStateService
  {

    public IGameStateService GameStateService
    {
      get { return this; }
    }

    // 一局游戏过程中的状态
    private bool _isGameStarted { get; set; }
    /// <summary>
    /// _isPaused backs IsPaused, and no elapsed time accrues while it is set. The game-started flag
    /// above gates all ticking. StartNewGame and RevertGameOver set it; TriggerGameFinish and
    /// LeaveGame clear it.
    /// </summary>
    private bool _isPaused { get; set; }
    /// <summary>
    /// ElapsedTime at the last one-second update. ProcessCityStateTime compares against it to
    /// decide when the next update is due.
    /// </summary>
    private float _lastUpdateTime { get; set; }
    /// <summary>
    /// Set by StartNewGame and cleared by LeaveGame.
    /// </summary>
    private bool _canSaveBackup { get; set; }


    #region UserCityState
    private RED.Models.UserCityState _userCityState;
    /// <summary>
    /// Created lazily, so the status views below never return null.
    /// </summary>
    public RED.Models.UserCityState UserCityState
    {
      get
      {
        if (_userCityState is null)
          _userCityState = new UserCityState();
        return _userCityState;
      }
    }
    /// <summary>
    /// StartNewGame resets all of these to true. RevertGameOver clears CanPlayVideoInLose.
    /// </summary>
    public bool CanPlayVideoInTip { get; set; }
    public bool CanPlayVideoInBuild { get; set; }
    public bool CanPlayVideoInDecision { get; set; }
    public bool CanPlayVideoInCarbon { get; set; }
    public bool CanPlayVideoInLose { get; set; }


    /// <summary>
    /// Resets all per-game state. Ticking stays off until _isGameStarted is set near the end, so a
    /// half-built state is never simulated. The map and carbon totals are initialised before the
    /// emission range is computed from CarbonEmission. PrevCarbonEmission then copies that same
    /// value, so previous and current emissions start equal.
    /// </summary>
    public void StartNewGame()
    {
      CanPlayVideoInTip = true;
      CanPlayVideoInBuild = true;
      CanPlayVideoInDecision = true;
      CanPlayVideoInCarbon = true;
      CanPlayVideoInLose = true;

      Common.UpdateInGameSession();

      InitUserNews();
      InitUserNewsHeadline();
      InitUserDecisions();
      InitUserMapCharacters(UserCityState);

      UserCityState.CurrentCarbonEmissionRange = 0;
      UserCityState.HighestPopulation = 0;
      UserCityState.CurrentPopulationRange = 0;
      // Current and previous population both start at BasePopulation, so the game opens with no
      // population change.
      UserCityState.PrevPopulation = UserCityState.Population = GeneralConfig.BasePopulation;
      UserCityState.RemainMonthRefreshTime = GeneralConfig.MonthRefreshTime;

      UserCityState.CarbonRate = GeneralConfig.BaseCarbonRate;
      UserCityState.AccumulatedCarbonEmission = GeneralConfig.BaseCarbon;

      UserCityState.Month = 1;
      UserCityState.Year = 0;
      UserCityState.ElapsedMonths = 0;

      UserCityState.PopulationDecimal = 0;
      UserCityState.HighestCarbonEmissionRange = 0;
      UserCityState.CurrentClimateIntensity = 1;
      UserCityState.Growth = GeneralConfig.BaseGrowth;
      UserCityState.Treasury = GeneralConfig.BaseTreasury;

      UserCityState.HighestDecisionGroupId = 0;
      UserCityState.MadeDecisionsCount = 0;
      InitUserMap();
      CheckEmergencyState(UserCityState);
      OnTotalCarbonEmissionsChanged(UserCityState, UserCityState);
      UserCityState.CurrentCarbonEmissionRange = InitCarbonEmissionRange(UserCityState.CarbonEmission);
      UserCityState.PrevCarbonEmission = UserCityState.CarbonEmission;

      UserCityState.MadeDecisionsList = new List<int>();
      InitMapDecorations();

      TriggerEmergencyState = false;
      TriggerOverPopState = false;
      CheckOverPopulationState();

      NextEcoCandidate = NextNonEcoCandidate = null;

      UpdateClimateDisplay(UserCityState, UserCityState, UserCityState, true);
      // _rewardRangeList needs at least one entry. Its first threshold is the first reward target.
      _nextRewardTargetPopulation = _rewardRangeList[0];

      // The rarity queue holds MapEpicBuildingCount + 1 "Epic" entries and
      // MapLegendaryBuildingCount "Legendary" entries, then is shuffled. For example, counts 4 and
      // 2 give five Epic and two Legendary entries in random order.
      NextStructureRarityList = new List<string>();
      for (int i = 0; i < GeneralConfig.MapEpicBuildingCount + 1; i++)
      {
        NextStructureRarityList.Add("Epic");
      }
      for (int i = 0; i < GeneralConfig.MapLegendaryBuildingCount; i++)
      {
        NextStructureRarityList.Add("Legendary");
      }
      NextStructureRarityList.Shuffle();
      _isGameStarted = _canSaveBackup = true;
      TriggerGameStart = true;
      UpdateUserHeadlineAmount("Population", GetNextBuildingTargetPopulation());
      UpdateUserHeadlineAmount("BuildingCost", NextEcoCandidate.TreasuryCost);
      // Going through Pause raises the IsPaused notification, so listeners see the game running.
      Pause(false);

      PushNews("Population", 0, true);

      UserCityState.FirstEmergencyState = true;
      _currentDecisionData = null;
    }

    /// <summary>
    /// Adds frame time to ElapsedTime and runs UpdateGameState once at least one second has passed
    /// since the last update. The mark jumps to the current elapsed time rather than advancing by
    /// exactly one. With 0.4-second frames, updates fire at 1.2 s, 2.4 s, 3.6 s and so on.
    /// </summary>
    public void ProcessCityStateTime(float deltaTime)
    {
      if (!_isGameStarted)
        return;
      if (_isPaused)
        return;
      if (TriggerResume)
        return;

      UserCityState.ElapsedTime += deltaTime;
      if (UserCityState.ElapsedTime - _lastUpdateTime >= 1f)
      {
        _lastUpdateTime = UserCityState.ElapsedTime;
        UpdateGameState(UserCityState);
      }
    }

    /// <summary>
    /// One simulated second. CheckGameFinish runs first and may clear _isGameStarted, which skips
    /// the rest of the tick. Cooldowns and derived stats advance only once the Finish tutorial flag
    /// is set. The decision buffer and the UI refresh signal run every tick.
    /// </summary>
    void UpdateGameState(RED.Models.UserCityState userCityState)
    {
      CheckGameFinish();
      if (!_isGameStarted)
        return;

      if (HasTutorialFlag(TutorialFlag.Finish))
      {
        PopulationService.UpdatePopulationCooldowns(userCityState, userCityState);
        DateTimeService.UpdateDateTimeCooldowns(userCityState);
        ClimateService.UpdateClimateDisplay(userCityState, userCityState, userCityState, false);
        CharacterService.UpdateCharacterCooldowns();
        NewsService.UpdateNewsCooldown(userCityState);
        CarbonService.OnTotalCarbonEmissionsChanged(UserCityState, UserCityState);
        UpdateOverPopStateCountdown();
        CheckOverPopulationState();
        StructureService.UpdateStructureCooldowns(userCityState, UserMapGridObjects);
        UpdateDecorationCooldowns();
      }

      // Counts down one per tick while positive. AddPostDecisionBuildBufferTime refills it.
      if (UserCityState.PostBuildDecisionBufferRemainTime > 0)
        UserCityState.PostBuildDecisionBufferRemainTime--;

      TriggerUpdateCityUI = true;
      // The first emergency of a game raises the carbon-revert prompt once and clears
      // FirstEmergencyState. Otherwise the build panel opens only when a building is allowed, no
      // character is near a decision, and the buffer has run out. The two prompts never fire in
      // the same tick.
      if (TriggerEmergencyState && UserCityState.FirstEmergencyState)
      {
        UserCityState.FirstEmergencyState = false;
        TriggerRevertCarbon = true;
      }
      else if (GameStateService.CanBuildNextBuilding && !CharacterService.AnyCharactersNearDecisionState() && UserCityState.PostBuildDecisionBufferRemainTime <= 0)
      {
        TriggerBuildPanel = true;
      }
    }

    /// <summary>
    /// While over-populated, the countdown drops by one per tick. At zero it raises the level,
    /// subtracts OverPopDeductBasePercent from Growth, and restarts from OverPopDeductCooldown. The
    /// same value is reported as a whole percent, so 0.05 becomes 5.
    /// </summary>
    void UpdateOverPopStateCountdown()
    {
      if (UserCityState.IsOverPopState)
      {
        UserCityState.RemainOverPopCountdownTime--;
        if (UserCityState.RemainOverPopCountdownTime <= 0)
        {
          UserCityState.CurrentOverPopLevel++;
          float deductPercent = GeneralConfig.OverPopDeductBasePercent;
          PopulationStatus.Growth -= deductPercent;
          TriggerOverPopDeductionEffect = Mathf.RoundToInt(deductPercent * 100f);
          UserCityState.RemainOverPopCountdownTime = GeneralConfig.OverPopDeductCooldown;
          AddNewsToQueue("Overpopulation", TriggerOverPopDeductionEffect);
        }
      }
    }

    /// <summary>
    /// Over-population starts only when the cap is met and _structureCount equals
    /// MAX_STRUCTURE_COUNT; starting resets the level and the countdown. It ends when the cap is no
    /// longer met at that same structure count. With fewer structures, neither branch changes the
    /// state.
    /// </summary>
    void CheckOverPopulationState()
    {
      if (!IsPopulationCapMet && _structureCount == MAX_STRUCTURE_COUNT && UserCityState.IsOverPopState)
      {
        TriggerOverPopState = false;
      }
      else if (IsPopulationCapMet && _structureCount == MAX_STRUCTURE_COUNT && !UserCityState.IsOverPopState)
      {
        UserCityState.CurrentOverPopLevel = 0;
        UserCityState.RemainOverPopCountdownTime = GeneralConfig.OverPopDeductCooldown;
        TriggerOverPopState = true;
      }
    }

    void AddPostDecisionBuildBufferTime()
    {
      // Each tick of UpdateGameState removes one from this countdown.
      UserCityState.PostBuildDecisionBufferRemainTime = GeneralConfig.PostDecisionBuildBufferTime;
    }
    string GenerateCityStateJson()
    {
      return UserCityState.GenerateCityStateJson();
    }
    #endregion

    /// <summary>
    /// Every status interface is a view of the same UserCityState object, so a change through one
    /// is visible through all.
    /// </summary>
    public ICarbonStatus CarbonStatus
    {
      get { return UserCityState; }
    }
    public IPopulationStatus PopulationStatus
    {
      get { return UserCityState; }
    }
    public IClimateStatus ClimateStatus
    {
      get { return UserCityState; }
    }
    public IDateTimeStatus DateTimeStatus
    {
      get { return UserCityState; }
    }
    public ITreasuryStatus TreasuryStatus
    {
      get { return UserCityState; }
    }

    public void Pause(bool isPause)
    { IsPaused = isPause; }
    public bool IsPaused
    {
      get { return _isPaused; }
      set
      {
        _isPaused = value;
        this.RaisePropertyChanged("IsPaused", PropertyChanged);
      }
    }

    /// <summary>
    /// Signal-style trigger: reads false regardless of what was assigned, and assigning any value
    /// only raises the notification.
    /// </summary>
    public bool TriggerUpdateCityUI
    {
      get { return false; }
      set
      {
        this.RaisePropertyChanged("TriggerUpdateCityUI", PropertyChanged);
      }
    }
    /// <summary>
    /// Assigning either value ends the game. It clears _isGameStarted, pushes the Finish news and
    /// notifies listeners. CheckGameFinish assigns it twice in one tick when both treasury and
    /// population are gone.
    /// </summary>
    public bool TriggerGameFinish
    {
      get { return false; }
      set
      {
        _isGameStarted = false;
        PushNews("Finish", 0, false);
        this.RaisePropertyChanged("TriggerGameFinish", PropertyChanged);
      }
    }
    /// <summary>
    /// Signal-style like TriggerUpdateCityUI: the getter reads false and the setter only notifies.
    /// </summary>
    public bool TriggerGameStart
    {
      get { return false; }
      set
      {
        this.RaisePropertyChanged("TriggerGameStart", PropertyChanged);
      }
    }
    /// <summary>
    /// Backed by UserCityState.IsEmergencyState. It notifies only on an actual change, unlike the
    /// signal-style triggers.
    /// </summary>
    public bool TriggerEmergencyState
    {
      get { return UserCityState.IsEmergencyState; }
      set
      {
        if (UserCityState.IsEmergencyState != value)
        {
          UserCityState.IsEmergencyState = value;
          this.RaisePropertyChanged("TriggerEmergencyState", PropertyChanged);
        }
      }
    }
    /// <summary>
    /// Stored in UserCityState.IsOverPopState, with the same change-only notification as
    /// TriggerEmergencyState.
    /// </summary>
    public bool TriggerOverPopState
    {
      get { return UserCityState.IsOverPopState; }
      set
      {
        if (UserCityState.IsOverPopState != value)
        {
          UserCityState.IsOverPopState = value;
          this.RaisePropertyChanged("TriggerOverPopState", PropertyChanged);
        }
      }
    }
    /// <summary>
    /// Stored and notified on every assignment. UpdateOverPopStateCountdown writes the
    /// whole-percent deduction here before queueing the news item with it.
    /// </summary>
    public long TriggerOverPopDeductionEffect
    {
      get { return _triggerOverPopDeductionEffect; }
      set
      {
        _triggerOverPopDeductionEffect = value;
        this.RaisePropertyChanged("TriggerOverPopDeductionEffect", PropertyChanged);
      }
    }
    public long TriggerCarbonGrowthDeductionEffect
    {
      get { return _triggerCarbonGrowthDeductionEffect; }
      set
      {
        _triggerCarbonGrowthDeductionEffect = value;
        this.RaisePropertyChanged("TriggerCarbonGrowthDeductionEffect", PropertyChanged);
      }
    }
    public long TriggerPetFartCarbon
    {
      get { return _triggerPetFartCarbon; }
      set
      {
        _triggerPetFartCarbon = value;
        this.RaisePropertyChanged("TriggerPetFartCarbon", PropertyChanged);
      }
    }
    public long TriggerPetEmitTreasury
    {
      get { return _triggerPetEmitTreasury; }
      set
      {
        _triggerPetEmitTreasury = value;
        this.RaisePropertyChanged("TriggerPetEmitTreasury", PropertyChanged);
      }
    }
    public long TriggerDecoEmitTreasury
    {
      get { return _triggerDecoEmitTreasury; }
      set
      {
        _triggerDecoEmitTreasury = value;
        this.RaisePropertyChanged("TriggerDecoEmitTreasury", PropertyChanged);
      }
    }
    public long TriggerDecoEmitCarbon
    {
      get { return _triggerDecoEmitCarbon; }
      set
      {
        _triggerDecoEmitCarbon = value;
        this.RaisePropertyChanged("TriggerDecoEmitCarbon", PropertyChanged);
      }
    }

    /// <summary>
    /// Stored in a field and notified on every assignment, even when unchanged.
    /// </summary>
    public bool TriggerPopulationCap
    {
      get { return _triggerPopulationCap; }
      set
      {
        _triggerPopulationCap = value;
        this.RaisePropertyChanged("TriggerPopulationCap", PropertyChanged);
      }
    }

    /// <summary>
    /// Set by UpdateGameState when a build is allowed. Every assignment notifies, even a repeated
    /// true.
    /// </summary>
    public bool TriggerBuildPanel
    {
      get { return _triggerBuildPanel; }
      set
      {
        _triggerBuildPanel = value;
        this.RaisePropertyChanged("TriggerBuildPanel", PropertyChanged);
      }
    }
    public long TriggerScientistPenalty
    {
      get { return _triggerScientistPenalty; }
      set
      {
        _triggerScientistPenalty = value;
        this.RaisePropertyChanged("TriggerScientistPenalty", PropertyChanged);
      }
    }
    public long TriggerCitizenPenalty
    {
      get { return _triggerCitizenPenalty; }
      set
      {
        _triggerCitizenPenalty = value;
        this.RaisePropertyChanged("TriggerCitizenPenalty", PropertyChanged);
      }
    }
    public long TriggerCapitalistPenalty
    {
      get { return _triggerCapitalistPenalty; }
      set
      {
        _triggerCapitalistPenalty = value;
        this.RaisePropertyChanged("TriggerCapitalistPenalty", PropertyChanged);
      }
    }
    /// <summary>
    /// Reads true regardless of assignments; the setter only notifies.
    /// </summary>
    public bool TriggerHelpPanel
    {
      get
      {
        return true; // Default HelpPanelOn is true
      }
      set
      {
        this.RaisePropertyChanged("TriggerHelpPanel", PropertyChanged);
      }
    }
    /// <summary>
    /// Reads true regardless of assignments. UpdateGameState assigns it on the first emergency only
    /// to fire the notification.
    /// </summary>
    public bool TriggerRevertCarbon
    {
      get
      {
        return true;
      }
      set
      {
        this.RaisePropertyChanged("TriggerRevertCarbon", PropertyChanged);
      }
    }

    // Game End Check Only happen at Time Update
    public void CheckGameFinish()
    {
      // An ending counts as a new score when ElapsedMonths exceeds the stored HighScoreMonths.
      // That check runs before the finish notification is raised below.
      if (TreasuryStatus.Treasury <= 0 || PopulationStatus.Population <= 0)
      {
        if (IsGameWin())
        {
          TriggerNewScore = true;
        }
      }
      // when lost treasury game finish
      if (TreasuryStatus.Treasury <= 0)
      {
        LogService.Log("No Treasury, Game Over!", 3);
        TriggerGameFinish = true;
      }
      if (PopulationStatus.Population <= 0)
      {
        LogService.Log("No Population, Game Over!", 3);
        TriggerGameFinish = true;
      }
    }

    public bool IsGameWin()
    {
      // Strictly greater, so equalling the stored high score is not a win.
      return DateTimeStatus.ElapsedMonths > GetUserData().HighScoreMonths;
    }
    /// <summary>
    /// Restarts ticking after a finish without resetting city state, and uses up the lose-screen
    /// video option.
    /// </summary>
    public void RevertGameOver()
    {
      CanPlayVideoInLose = false;
      _isGameStarted = true;
    }
    /// <summary>
    /// Stops ticking and backups, clears the snapshot, and records the result; isWin defaults to
    /// false.
    /// </summary>
    public void LeaveGame(bool isWin = false)
    {
      _canSaveBackup = false;
      _isGameStarted = false;
      ClearSnapshot();
      Common.UpdateLastGameResult(isWin);
    }
  }
  #endregion


  #region IIapService
  public partial class UserService : INotifyPropertyChanged, IIapService
  {
    public GeneralConfig GeneralConfig { get; protected set; }
    /// <summary>
    /// Reads the first GeneralConfig row. Gacha costs, game start values and the tip cost all read
    /// this object, so it must be loaded before any of them run.
    /// </summary>
    public void InitGeneralConfig()
    {
      GeneralConfig = Connection.Table<GeneralConfig>().First();
    }

    public int GetTipGemCost()
    {
      return GeneralConfig.TipGemRequirement;
    }
  }
  #endregion



  #region IIapDataService
  public partial class UserService : INotifyPropertyChanged, IIapDataService
  {
    private Dictionary<int, IapStore> IapStoreDictionary
    {
      get
      {
        if (_iapStoreDictionary is null)
          _iapStoreDictionary = new Dictionary<int, IapStore>();
        return _iapStoreDictionary;
      }
    }

    private Dictionary<int, UserIapStore> UserIapStoreDictionary
    {
      get
      {
        if (_userIapStoreDictionary is null)
          _userIapStoreDictionary = new Dictionary<int, UserIapStore>();
        return _userIapStoreDictionary;
      }
    }

    /// <summary>
    /// Purchase records load first, so each bundle product can find its existing record. A bundle
    /// with no record gets a new one with the full BundleDuration and IsNew set, created in
    /// storage. Every bundle record is then linked to its product. Bundle contents are attached
    /// last, skipping rows whose product is unknown or has no BundleDetail.
    /// </summary>
    void InitIap()
    {
      // 用户购买记录数据
      IEnumerable<UserIapStore> uiss = Connection.Table<UserIapStore>();
      foreach (UserIapStore uis in uiss)
      {
        UserIapStoreDictionary[uis.IapStoreId] = uis;
      }
      // 商品数据表
      IEnumerable<IapStore> iss = Connection.Table<IapStore>();
      foreach (IapStore i_s in iss)
      {
        IapStoreDictionary[i_s.IapStoreId] = i_s;
        if (i_s.IsBundle())
        {
          UserIapStore uits = GetUserIapStore(i_s.IapStoreId);
          if (uits == null)
          {
            uits = new UserIapStore();
            uits.IapStoreId = i_s.IapStoreId;
            uits.Purchased = false;
            uits.RemainTime = i_s.BundleDuration;
            uits.IsNew = true;
            uits.Create();
            UserIapStoreDictionary[uits.IapStoreId] = uits;
          }
          uits.IapStore = i_s;
        }
      }

      IEnumerable<StoreProductBundle> spbs = Connection.Table<StoreProductBundle>();
      foreach (StoreProductBundle spb in spbs)
      {
        IapStore iapStore = GetIapStore(spb.IapStoreId);
        if (iapStore != null && iapStore.BundleDetail != null)
          iapStore.BundleDetail.AddStoreProductBundle(spb);
      }
    }

    /// <summary>
    /// Returns null for an unknown id rather than throwing.
    /// </summary>
    public UserIapStore GetUserIapStore(int iapStoreId)
    {
      if (UserIapStoreDictionary.ContainsKey(iapStoreId))
      {
        return UserIapStoreDictionary[iapStoreId];
      }
      return null;
    }

    /// <summary>
    /// Counts down every unpurchased record that still has time left. A record flagged IsNew skips
    /// its first decrement and only clears the flag, so a just-created bundle keeps its full
    /// duration for one update. The result is clamped at zero and saved; for example, 5 left minus
    /// 8 gives 0.
    /// </summary>
    public void UpdateIap(float during)
    {
      foreach (KeyValuePair<int, UserIapStore> kvp in UserIapStoreDictionary)
      {
        UserIapStore uits = kvp.Value;
        if (uits != null && !uits.Purchased && uits.RemainTime > 0)
        {
          if (uits.IsNew)
          {
            uits.IsNew = false;
          }
          else
          {
            uits.RemainTime -= during;
          }
          if (uits.RemainTime < 0)
            uits.RemainTime = 0;
          uits.Save();
        }
      }
    }

    /// <summary>
    /// Applies the whole away duration in one update, so a long absence can expire a bundle at
    /// once. An IsNew record still skips that decrement.
    /// </summary>
    public void ResumeIap(float during)
    {
      UpdateIap(during);
    }

    // 返回第一个满足条件的，如果没有，则返回 null
    public IapStore GetIapStore(int iapStoreId)
    {
      if (IapStoreDictionary.ContainsKey(iapStoreId))
      {
        return IapStoreDictionary[iapStoreId];
      }
      return null;
    }

    /// <summary>
    /// Built on the first call and cached, so ids added to IapStoreDictionary later do not appear.
    /// </summary>
    List<int> _allIapIdList;
    public List<int> GetAllIapDataId()
    {
      if (_allIapIdList is null)
      {
        _allIapIdList = new List<int>(IapStoreDictionary.Keys);
      }
      return _allIapIdList;
    }

    /// <summary>
    /// Non-bundle products ordered by Sequence, cached on the first call like the full id list.
    /// </summary>
    List<int> _storeIapList;
    public List<int> GetStoreIapList()
    {
      if (_storeIapList is null)
      {
        _storeIapList = new List<int>(IapStoreDictionary.Values.Where(x => !x.IsBundle()).OrderBy(x => x.Sequence).Select(x => x.IapStoreId));
      }
      return _storeIapList;
    }
  }
  #endregion
}
