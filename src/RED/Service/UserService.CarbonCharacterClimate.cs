/*
 * Loads the carbon, climate and character tables from the SQLite connection into dictionaries and
 * sorted threshold arrays, then uses them to turn emission changes into growth changes, seasons,
 * climate intensity and emergency state. It also drives the per-type map characters' setup,
 * penalties, animations and JSON save state. When emission changes, OnTotalCarbonEmissionsChanged
 * measures the change since the last call and asks OnCarbonEmissionChanged which thresholds were
 * crossed from the stored range. PreloadAsync fixes the start-up order: the config Init methods
 * run before the user-data ones that read their dictionaries. State is shared through
 * UserCityState, GeneralConfig and the Trigger* values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Melsatra.Data;
using Melsatra.ISOMap.MiniJSON;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.Purchasing.Security;

namespace RED.Service
{
	// manages features that are linked to game saves/user-specific info/user data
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
		ISaveService, ISocialService,
		IStatService,
		IStructureService,
		ITranslationService,
		ITutorialService,
		IUserDataService
	{
		#region carbon-service

		/// <summary>
		/// Splits the death-rate carbon configs by direction into dictionaries keyed by
		/// EmissionTriggerValue. ToDictionary throws if two rows in one direction share a trigger
		/// value. With no connection, Connection is null and the Table call throws.
		/// </summary>
		public void InitCarbonConfigs()
		{
			//preprocess lists of emission indexes for growth/expense indexes based on emission direction
			_deathRateCarbonPosConfigDictionary = Connection.Table<CarbonConfig>()
				.Where(x => x.ChangeType == "Death" && x.TriggerEffectType == "Carbon" &&
							x.TriggerEffectDirection == "Positive").ToDictionary(x => x.EmissionTriggerValue);
			// Ascending order is required: both InitCarbonEmissionRange and
			// OnCarbonEmissionChanged walk these arrays as increasing thresholds and stop at the
			// first one that fails.
			_deathRateCarbonPosRangeList = _deathRateCarbonPosConfigDictionary.Keys.OrderBy(x => x).ToArray();

			_deathRateCarbonNegConfigDictionary = Connection.Table<CarbonConfig>()
				.Where(x => x.ChangeType == "Death" && x.TriggerEffectType == "Carbon" &&
							x.TriggerEffectDirection == "Negative").ToDictionary(x => x.EmissionTriggerValue);
			_deathRateCarbonNegRangeList = _deathRateCarbonNegConfigDictionary.Keys.OrderBy(x => x).ToArray();
		}

		/// <summary>
		/// Returns the highest negative-direction threshold not above currentEmission, or the
		/// lowest threshold when the emission is below all of them. With thresholds [0, 100, 250],
		/// an emission of 180 takes 0, then 100, and breaks at 250, giving 100. An emission of -5
		/// gives 0. An empty array throws at the first index.
		/// </summary>
		public long InitCarbonEmissionRange(long currentEmission)
		{
			long result = _deathRateCarbonNegRangeList[0];
			for (int i = 0; i < _deathRateCarbonNegRangeList.Length; ++i)
			{
				if (currentEmission >= _deathRateCarbonNegRangeList[i])
					result = _deathRateCarbonNegRangeList[i];
				else
					break;
			}

			return result;
		}

		/// <summary>
		/// Only accumulates. Thresholds are checked later, when the emission change is handled by
		/// OnTotalCarbonEmissionsChanged.
		/// </summary>
		private void AddStructureBaseCarbon(Structure structure)
		{
			UserCityState.AccumulatedCarbonEmission += structure.BaseCarbon;
		}

		/// <summary>
		/// Combines the effects of every threshold crossed since currentCarbonRange into one
		/// result, or returns null when none was crossed or the direction is neither "Negative" nor
		/// "Positive". "Negative" is the rising-emission case, as chosen by
		/// OnTotalCarbonEmissionsChanged.
		/// </summary>
		public CityParameterChangeResult OnCarbonEmissionChanged(string direction, long carbonEmission,
			long currentCarbonRange)
		{
			//potential list of configurations to apply
			List<CarbonConfig> newEffects = new List<CarbonConfig>();
			if (direction == "Negative")
			{
				var latestCarbonRange = currentCarbonRange;
				// The search starts just above the current range. If currentCarbonRange is not in
				// the array, IndexOf gives -1, so scanning starts from the lowest threshold.
				for (int i = Array.IndexOf(_deathRateCarbonNegRangeList, currentCarbonRange) + 1;
					 i < _deathRateCarbonNegRangeList.Length;
					 ++i)
				{
					if (carbonEmission >= _deathRateCarbonNegRangeList[i])
					{
						latestCarbonRange = _deathRateCarbonNegRangeList[i];
						if (_deathRateCarbonNegConfigDictionary.ContainsKey(latestCarbonRange) &&
							latestCarbonRange != currentCarbonRange)
						{
							newEffects.Add( _deathRateCarbonNegConfigDictionary[latestCarbonRange]);
						}
					}
					else
						break;
				}

				if (newEffects.Count > 0)
				{
					// With thresholds [0, 100, 250, 400], current range 100 and emission 420, the
					// thresholds 250 and 400 are reached. ChangeAmount is the sum of both configs,
					// Range is 400, and ChangeType comes from the last config reached.
					var result = new CityParameterChangeResult
					{
						ChangeType = _deathRateCarbonNegConfigDictionary[latestCarbonRange].ChangeType
					};
					foreach (CarbonConfig carbonConfig in newEffects)
					{
						result.ChangeAmount += carbonConfig.ChangeAmount;
					}
					result.Range = latestCarbonRange;
					
					return result;
				}
			}
			else if (direction == "Positive")
			{
				var latestCarbonRange = currentCarbonRange;
				// This walks downward from the threshold just below the current range. It needs
				// currentCarbonRange to be present in the positive list. Otherwise IndexOf gives
				// -1, i starts at -2, the loop never runs and null is returned.
				for (int i = Array.IndexOf(_deathRateCarbonPosRangeList, currentCarbonRange) - 1;
					 i >= 0;
					 --i)
				{
					// With positive thresholds [0, 100, 250, 400], current range 400 and emission
					// 90: 90 < 250 adds that config, 90 < 100 adds that one, and 90 < 0 fails and
					// stops the loop. Range ends at 100.
					if (carbonEmission < _deathRateCarbonPosRangeList[i])
					{
						latestCarbonRange = _deathRateCarbonPosRangeList[i];
						if (_deathRateCarbonPosConfigDictionary.ContainsKey(latestCarbonRange) &&
							latestCarbonRange != currentCarbonRange)
						{
							newEffects.Add(_deathRateCarbonPosConfigDictionary[latestCarbonRange]);
						}
					}
					else
						break;
				}

				if (newEffects.Count > 0)
				{
					var result = new CityParameterChangeResult
					{
						ChangeType = _deathRateCarbonPosConfigDictionary[latestCarbonRange].ChangeType
					};
					foreach (CarbonConfig carbonConfig in newEffects)
					{
						result.ChangeAmount += carbonConfig.ChangeAmount;
					}
					result.Range = latestCarbonRange;

					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Stores the current emission as previous before evaluating, so the next call measures
		/// only later change. A rise maps to "Negative", a fall to "Positive", and zero to
		/// "NoChange", for which OnCarbonEmissionChanged returns null.
		/// </summary>
		public void OnTotalCarbonEmissionsChanged(ICarbonStatus carbonParams, IPopulationStatus populationParams)
		{
			var totalChangeAmount = carbonParams.CarbonEmission - carbonParams.PrevCarbonEmission;
			carbonParams.PrevCarbonEmission = carbonParams.CarbonEmission;
			var direction = totalChangeAmount > 0 ? "Negative" : totalChangeAmount < 0 ? "Positive" : "NoChange";
			LogService.Log($"Carbon Change: {totalChangeAmount} Direction: {direction} CurrentRange: {carbonParams.CurrentCarbonEmissionRange} Current Carbon Emission: {carbonParams.CarbonEmission}");
			var changeResult = OnCarbonEmissionChanged(direction, (int)carbonParams.CarbonEmission, carbonParams.CurrentCarbonEmissionRange);
			if (changeResult != null)
			{
				// The range is advanced even when the summed ChangeAmount is zero.
				carbonParams.CurrentCarbonEmissionRange = changeResult.Range;
				if (changeResult.ChangeAmount != 0)
				{
					populationParams.Growth += changeResult.ChangeAmount;
					// The effect value is the negated change in hundredths: a ChangeAmount of
					// -0.05 gives RoundToInt(5.0) = 5.
					TriggerCarbonGrowthDeductionEffect = Mathf.RoundToInt(-changeResult.ChangeAmount * 100f);
				}
				// News is pushed only when the range read from UserCityState exceeds the highest
				// recorded one. Its value is the range's 1-based position in the negative list,
				// which is 0 if the range is absent.
				if (carbonParams.HighestCarbonEmissionRange < UserCityState.CurrentCarbonEmissionRange)
				{
					carbonParams.HighestCarbonEmissionRange = UserCityState.CurrentCarbonEmissionRange;
					PushNews(NewsType.CarbonIndicator, Array.IndexOf(_deathRateCarbonNegRangeList, UserCityState.CurrentCarbonEmissionRange) + 1); //1 based index
				}
			}
		}
		#endregion

		#region CharacterService

		private ICharacterService CharacterService => this;

		public void InitCharacters()
		{
			// Both lookups are keyed by id, and duplicate ids throw in ToDictionary.
			// InitUserCharacter and GetCharacterIdsByCharacterType depend on _characterDictionary
			// being filled here.
			_characterTypeDictionary = Connection.Table<CharacterType>().ToDictionary(x => x.CharacterTypeId);
			_characterDictionary = Connection.Table<Character>().ToDictionary(x => x.CharacterId);
		}

		/// <summary>
		/// Logs and returns null for an unknown id. InitUserMapCharacters dereferences the result,
		/// so an unknown starting id throws there.
		/// </summary>
		public Character GetCharacter(int characterId)
		{
			if (!_characterDictionary.ContainsKey(characterId))
			{
				LogService.LogError($"Character not found for id {characterId}");
				return null;
			}
			return _characterDictionary[characterId];
		}

		public string GetCharacterTypeName(int characterTypeId)
		{
			if (!_characterTypeDictionary.ContainsKey(characterTypeId))
			{
				LogService.LogError($"Character Type not found for id {characterTypeId}");
				return null;
			}

			return _characterTypeDictionary[characterTypeId].Name;
		}

		/// <summary>
		/// The type id is checked against the config table, but the name is built from the
		/// map-character entry of that type. Character id 7 gives "character_7_parts". If
		/// InitUserMapCharacters has not created that entry, the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public string GetCharacterSpriteName(int characterTypeId)
		{
			if (!_characterTypeDictionary.ContainsKey(characterTypeId))
			{
				LogService.LogError($"Character Type not found for id {characterTypeId}");
				return null;
			}

			return $"character_{UserMapCharacterDictionary[characterTypeId].CharacterId}_parts";
		}

		/// <summary>
		/// Created on first access, so reads before InitUserMapCharacters see an empty dictionary
		/// instead of null. Keys are character type ids.
		/// </summary>
		private Dictionary<int, UserMapCharacter> UserMapCharacterDictionary
		{
			get
			{
				if(_userMapCharacterDictionary == null)
					_userMapCharacterDictionary = new Dictionary<int, UserMapCharacter>();
				return _userMapCharacterDictionary;
			}
		}

		/// <summary>
		/// There is one CharacterSelected per character type. Each is created on first use and
		/// reused on every later initialisation.
		/// </summary>
		private CharacterSelected CitizenSelectedSource
		{
			get
			{
				if(_citizenSelectedSource == null)
					_citizenSelectedSource = new CharacterSelected();
				return _citizenSelectedSource;
			}
		}
		public ICharacterSelected CitizenSelected => CitizenSelectedSource;

		private CharacterSelected ScientistSelectedSource
		{
			get
			{
				if(_scientistSelectedSource == null)
					_scientistSelectedSource = new CharacterSelected();
				return _scientistSelectedSource;
			}
		}
		public ICharacterSelected ScientistSelected => ScientistSelectedSource;

		private CharacterSelected CapitalistSelectedSource
		{
			get
			{
				if(_capitalistSelectedSource == null)
					_capitalistSelectedSource = new CharacterSelected();
				return _capitalistSelectedSource;
			}
		}
		public ICharacterSelected CapitalistSelected => CapitalistSelectedSource;

		/// <summary>
		/// Creates or reuses one entry per character type, then resets all its fields to the
		/// starting values from GeneralConfig. Two starting ids of the same type share one entry,
		/// and the later one wins. For a type other than the three handled, a new entry has no
		/// animation control, and SetCharacterId then throws.
		/// </summary>
		private void InitUserMapCharacters(UserCityState userCityState)
		{
			foreach (var characterId in StartingCharacterIds)
			{
				var config = GetCharacter(characterId);

				UserMapCharacter userCharacterState = null;
				if (!UserMapCharacterDictionary.ContainsKey(config.CharacterTypeId))
				{
					userCharacterState = new UserMapCharacter();
					UserMapCharacterDictionary.Add(config.CharacterTypeId, userCharacterState);
				}

				userCharacterState = UserMapCharacterDictionary[config.CharacterTypeId];
				userCharacterState.CharacterId = config.CharacterId;
				userCharacterState.CharacterTypeId = config.CharacterTypeId;
				userCharacterState.Happiness = GeneralConfig.BaseHappiness;
				userCharacterState.PrevHappiness = GeneralConfig.BaseHappiness;
				userCharacterState.State = CharacterState.Idle;
				userCharacterState.RemainCountdown = GeneralConfig.StartGameIdleCooldown;
				userCharacterState.Character = GetCharacter(config.CharacterId);
				// The level starts at 1 and is raised after each impatience penalty in
				// OnImpatientPenaltyApplied.
				userCharacterState.PenaltyLevel = 1;


				if (userCharacterState.CharacterTypeId == (int)CharacterType.Type.Citizen)
				{
					userCharacterState.CharacterAnimationControl = CitizenSelectedSource;
				}
				else if (userCharacterState.CharacterTypeId == (int)CharacterType.Type.Capitalist)
				{
					userCharacterState.CharacterAnimationControl = CapitalistSelectedSource;
				}
				else if(userCharacterState.CharacterTypeId == (int)CharacterType.Type.Scientist)
				{
					userCharacterState.CharacterAnimationControl = ScientistSelectedSource;
				}

				userCharacterState.CharacterAnimationControl.SetCharacterId(userCharacterState.CharacterId);
				userCharacterState.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Idle, true, null);

				// Init runs last, after every field and the animation control are set.
				userCharacterState.Init(this);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for a type with no entry. It does not log and return null
		/// like GetCharacter.
		/// </summary>
		public UserMapCharacter GetUserMapCharacter(int characterTypeId)
		{
			return UserMapCharacterDictionary[characterTypeId];
		}
		public ICharacterStatus GetCharacterStatus(int characterTypeId)
		{
			return GetUserMapCharacter(characterTypeId);
		}

		public int GetDecisionRefreshTime()
		{
			return GeneralConfig.DecisionRefreshTime;
		}

		public void UpdateCharacterCooldowns()
		{
			foreach (UserMapCharacter user in UserMapCharacterDictionary.Values)
			{
				user.Countdown();
			}
		}

		/// <summary>
		/// The penalty is scaled by PenaltyLevel, which is raised afterwards, so repeated penalties
		/// grow linearly. With CitizenPenaltyAmount 0.02 at level 3, Growth drops by 0.06 and
		/// TriggerCitizenPenalty is -6. For an unlisted type the level still rises, with no effect
		/// applied.
		/// </summary>
		public void OnImpatientPenaltyApplied(UserMapCharacter userCharacterState)
		{
			
			switch (userCharacterState.CharacterTypeId)
			{
				case (int)CharacterType.Type.Citizen:
				{
					var amount = GeneralConfig.CitizenPenaltyAmount * userCharacterState.PenaltyLevel;
					UserCityState.Growth -= amount;
					TriggerCitizenPenalty = -Mathf.RoundToInt(amount * 100f);
					break;
				}
				case (int)CharacterType.Type.Scientist:
				{
					// The added carbon is a fraction of the current emission, truncated toward
					// zero. An emission of 1000 with amount 0.1 at level 2 adds 200.
					var carbonAmount = (long) (UserCityState.CarbonEmission *
						GeneralConfig.ScientistPenaltyAmount * userCharacterState.PenaltyLevel);
					UserCityState.AccumulatedCarbonEmission += carbonAmount;
					TriggerScientistPenalty = carbonAmount;
					break;
				}
				case (int) CharacterType.Type.Capitalist:
				{
					// With a treasury of 5000, amount 0.05 and level 1, 250 is removed and the
					// trigger is -250.
					var treasuryAmount = (long) (UserCityState.Treasury * 
					GeneralConfig.CapitalistPenaltyAmount * userCharacterState.PenaltyLevel);
					UserCityState.Treasury -= treasuryAmount;
					TriggerCapitalistPenalty = -treasuryAmount;
					break;
				}
			}

			userCharacterState.PenaltyLevel++;
			
		}

		/// <summary>
		/// Produces one JSON object keyed by type id as text, holding each entry's ToJson result.
		/// LoadCharacterStateJson reads the same layout.
		/// </summary>
		private string GenerateCharacterStateJson()
		{
			var dict = new Dictionary<string, object>();
			foreach (var characterTypeId in UserMapCharacterDictionary.Keys)
			{
				dict.Add(characterTypeId.ToString(), UserMapCharacterDictionary[characterTypeId].ToJson());
			}

			return Json.Serialize(dict);
		}

		/// <summary>
		/// Walks the existing entries, not the JSON keys, so InitUserMapCharacters must have run
		/// first. Extra JSON keys are ignored, a missing key throws KeyNotFoundException, and
		/// non-object JSON leaves dict null and throws. On the first failed LoadJson it returns
		/// false, and entries already loaded stay loaded.
		/// </summary>
		private bool LoadCharacterStateJson(string json)
		{
			var dict = Json.Deserialize(json) as Dictionary<string, object>;
			foreach (var characterTypeId in UserMapCharacterDictionary.Keys)
			{
				var userMapCharacter = UserMapCharacterDictionary[characterTypeId];
				if (!userMapCharacter.LoadJson(dict[characterTypeId.ToString()].ToString()))
				{
					return false;
				}
				// The config reference is resolved again from CharacterId after each successful
				// load.
				userMapCharacter.Character = GetCharacter(userMapCharacter.CharacterId);
			}
			return true;
		}

		/// <summary>
		/// Needs InitCharacters first. Every configured character without a saved row gets a new
		/// one, owned and selected when its config is Default, and Create is called on it. Every
		/// configured entry then gets its config attached. Saved rows for ids missing from the
		/// config keep Character unset.
		/// </summary>
		private void InitUserCharacter()
		{
			_userCharacterDictionary = Connection.Table<UserCharacter>().ToDictionary(x => x.CharacterId);

			foreach(var characterConfig in _characterDictionary)
			{
				if (!_userCharacterDictionary.ContainsKey(characterConfig.Key))
				{
					var userCharacter = new UserCharacter();
					userCharacter.CharacterId = characterConfig.Key;
					userCharacter.IsSelected = userCharacter.IsOwned = characterConfig.Value.Default;
					userCharacter.Create();

					_userCharacterDictionary[characterConfig.Key] = userCharacter;
				}
				_userCharacterDictionary[characterConfig.Key].Character = characterConfig.Value;
			}
		}

		public UserCharacter GetUserCharacter(int characterId)
		{
			if(_userCharacterDictionary.ContainsKey(characterId))
			{
				return _userCharacterDictionary[characterId];
			}
			return null;
		}

        public ICharacterService GetCharacterService()
        {
	        return this;
        }

        public ICharacterData GetCharacterData(int characterId)
        {
	        return GetUserCharacter(characterId);
        }

		/// <summary>
		/// Built once, for type ids 1 to 3 only, and never rebuilt. Other ids throw
		/// KeyNotFoundException. Each list is materialised inside its iteration, so the captured i
		/// still holds that iteration's value when the filter runs.
		/// </summary>
		public List<int> GetCharacterIdsByCharacterType(int characterType)
		{
			if (_characterTypeToCharacterIdList == null)
			{
				_characterTypeToCharacterIdList = new Dictionary<int, List<int>>();
				for (int i = 1; i <= 3; ++i)
				{
					_characterTypeToCharacterIdList[i] = new List<int>(_characterDictionary.Values
						.Where(x => x.CharacterTypeId == i).OrderBy(x => x.Sequence).Select(x => x.CharacterId));
				}
			}

			return _characterTypeToCharacterIdList[characterType];
		}
		
		/// <summary>
		/// The given type loops Pitching and every other living character loops Idle. Dead
		/// characters are left untouched.
		/// </summary>
		public void CharacterDecisionShowing(int characterType)
		{
			foreach (var characterTypeId in UserMapCharacterDictionary.Keys)
			{
				var userMapCharacter = UserMapCharacterDictionary[characterTypeId];
				if (userMapCharacter.State != CharacterState.Dead)
				{
					if (characterTypeId != characterType)
					{
						userMapCharacter.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Idle, true, null);
					}
					else
					{
						userMapCharacter.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Pitching, true, null);
					}
				}
			}
		}

		/// <summary>
		/// Requests Happy once and then looping Idle, in that order. Unknown types are ignored.
		/// </summary>
		public void CharacterPlayHappyAnimation(int characterType)
		{
			if (UserMapCharacterDictionary.ContainsKey(characterType))
			{
				UserMapCharacterDictionary[characterType].CharacterAnimationControl.PlayAnimation(
					CharacterAnimationIndex.Happy, false, null);
				UserMapCharacterDictionary[characterType].CharacterAnimationControl.PlayAnimation(
					CharacterAnimationIndex.Idle, true, null);
			}
		}

		public void CharacterPlaySadAnimation(int characterType)
		{
			if (UserMapCharacterDictionary.ContainsKey(characterType))
			{
				UserMapCharacterDictionary[characterType].CharacterAnimationControl.PlayAnimation(
					CharacterAnimationIndex.Sad, false, null);
				UserMapCharacterDictionary[characterType].CharacterAnimationControl.PlayAnimation(
					CharacterAnimationIndex.Idle, true, null);
			}
		}

		public void CharacterPlayTooSadToTalkAnimation(int characterType)
		{
			if (UserMapCharacterDictionary.ContainsKey(characterType))
			{
				UserMapCharacterDictionary[characterType].CharacterAnimationControl.PlayAnimation(
					CharacterAnimationIndex.TooSadToTalk, true, null);
			}
		}

		/// <summary>
		/// Adds the buffer to every entry, dead characters included.
		/// </summary>
		public void AddPostBuildCooldown()
		{
			foreach (var userMapCharacter in UserMapCharacterDictionary.Values)
			{
				userMapCharacter.RemainCountdown += GeneralConfig.PostBuildCharacterBufferTime;
			}
		}

		/// <summary>
		/// Thinking is requested only from the Idle or Answered states.
		/// </summary>
		public void CharacterPlayThinkingAnimation(int characterType)
		{
			if (UserMapCharacterDictionary.ContainsKey(characterType) &&
				(UserMapCharacterDictionary[characterType].State == CharacterState.Idle ||
				 UserMapCharacterDictionary[characterType].State == CharacterState.Answered))
			{
				UserMapCharacterDictionary[characterType].CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Thinking, false, null);
			}
		}

		/// <summary>
		/// Stops at the first entry whose CanStartDecision is true. It returns false when there are
		/// no entries.
		/// </summary>
		public bool AnyCharactersNearDecisionState()
		{
			foreach (var userMapCharacter in UserMapCharacterDictionary.Values)
			{
				if (userMapCharacter.CanStartDecision())
					return true;
			}

			return false;
		}

		public void RevertCharactersToIdle()
		{
			foreach (var userMapCharacter in UserMapCharacterDictionary.Values)
			{
				userMapCharacter.ChangeState(CharacterState.Idle);
			}
		}

		/// <summary>
		/// Disconnects before deleting, so the file is not deleted while the connection is open.
		/// Nothing happens if Init was never called.
		/// </summary>
		public void RemoveUserDB()
		{
			if (_isqliteDBService != null)
			{
				_isqliteDBService.Disconnect();
				var dest = Common.GetFilePath("user.gamedata");
				File.Delete(dest);
			}
		}

		#endregion

		#region CheatService
		
		public ICheatService GetCheatService()
		{
			return this;
		}
		#endregion
		#region ClimateService

		public IClimateService ClimateService => this;
		
		/// <summary>
		/// PropertyChanged is raised only when the stored season actually changes.
		/// </summary>
		public Season.SeasonEnum CurrentSeason {
			get => UserCityState.CurrentSeason;
			protected set {
				if (UserCityState.CurrentSeason != value) {
					UserCityState.CurrentSeason = value;
					this.RaisePropertyChanged("CurrentSeason", PropertyChanged);
				}
			}
		}

		/// <summary>
		/// Groups rows by their CarbonEmission threshold. The sorted keys drive the threshold
		/// search in GetClimateDisplay.
		/// </summary>
		public void InitClimateConfigs()
		{
			_climateDisplayDictionary = Connection.Table<ClimateDisplay>()
				.GroupBy(x => x.CarbonEmission)
				.ToDictionary(x => x.Key, x => x.ToList());

			_climateDisplayKeys = _climateDisplayDictionary.Keys.OrderBy(x => x).ToArray();
		}

		/// <summary>
		/// Rejects negative months and months above 12. It then picks the highest threshold not
		/// above the emission, or the lowest one when the emission is below all. With keys [0, 500,
		/// 1000], emission 700 and month 3, it picks the month-3 row of group 500. An empty table
		/// makes First throw.
		/// </summary>
		public ClimateDisplay GetClimateDisplay(long carbonEmission, int month)
		{
			if (month < 0 || month > 12)
			{
				LogService.LogError($"Error in month input for GetClimateDisplay, input: {month}, should be 1 - 12");
				return null;
			}
			var resultCarbonRange = _climateDisplayKeys.First();
			foreach (var key in _climateDisplayKeys)
			{
				if (carbonEmission >= key)
				{
					resultCarbonRange = key;
				}
				else
				{
					break;
				}
			}

			var stateConfigs = _climateDisplayDictionary[resultCarbonRange];

			var climateDisplay = stateConfigs.Where(x => x.CarbonEmission == resultCarbonRange && x.Month == month)
				.FirstOrDefault();
			if (climateDisplay == null)
			{
				LogService.LogError("Climate Display not found.");
				return null;
			}
			return climateDisplay;
		}

		/// <summary>
		/// Emergency state is checked first, so the season offset uses the current state. It is
		/// checked again at the end with the same UserCityState.
		/// </summary>
		public void UpdateClimateDisplay(IClimateStatus climateState, IDateTimeStatus timeState, ICarbonStatus carbonState, bool isInit = false)
		{
			CheckEmergencyState(UserCityState);
			_currentClimateDisplay = GetClimateDisplay(carbonState.CarbonEmission, timeState.Month);
			if (_currentClimateDisplay != null)
			{
				// While the emergency is active, 4 is added to the configured Season, so Season 2
				// becomes 6.
				var newSeason = (Season.SeasonEnum) (_currentClimateDisplay.Season + (TriggerEmergencyState ? 4 : 0));

				// On init the season is always logged as InitSeason. Otherwise ChangeSeason is
				// logged only on an actual change.
				if (CurrentSeason != newSeason || isInit)
				{
					if (isInit)
					{
						LogMapChange(UserMapChangeType.InitSeason, null, (int) newSeason);
					}
					else
					{
						LogMapChange(UserMapChangeType.ChangeSeason, null, (int) newSeason);
					}

					CurrentSeason = newSeason;
				}


				// Intensity only ratchets upward here. News is pushed only outside init.
				if (_currentClimateDisplay.Intensity > climateState.CurrentClimateIntensity)
				{
					climateState.CurrentClimateIntensity = _currentClimateDisplay.Intensity;
					if(!isInit)
						PushNews(NewsType.Climate,climateState.CurrentClimateIntensity);
				}
			}
			CheckEmergencyState(UserCityState);
		}

		/// <summary>
		/// Reads the last display found. This throws NullReferenceException before any successful
		/// UpdateClimateDisplay.
		/// </summary>
		public string GetCurrentSeason()
		{
			return _currentClimateDisplay.SeasonDisplay;
		}

		public int GetCurrentSeasonIntensity()
		{
			return _currentClimateDisplay.Intensity;
		}

		/// <summary>
		/// Turns the emergency on at EmergencyActivateValue. It turns off only when emission falls
		/// below CarbonMax × CarbonYellowPercentage and growth is positive. With CarbonMax 1000 and
		/// a percentage of 0.6, emission must drop below 600. Both transitions log the value 1.
		/// </summary>
		public void CheckEmergencyState(ICarbonStatus carbonParams)
		{
			if (!TriggerEmergencyState && carbonParams.CarbonEmission >= GeneralConfig.EmergencyActivateValue)
			{
				TriggerEmergencyState = true;
				LogMapChange(UserMapChangeType.EmergencyState, null, 1);
			}
			else if (TriggerEmergencyState &&
					 carbonParams.CarbonEmission < GeneralConfig.CarbonMax * GeneralConfig.CarbonYellowPercentage &&
					 UserCityState.Growth > 0f)
			{
				TriggerEmergencyState = false;
				LogMapChange(UserMapChangeType.EmergencyState, null, 1);
			}
		}
		
		#endregion

		#region Event

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region DataAccessService 
		
		/// <summary>
		/// Must be called before PreloadAsync, because every Init method reads Connection.
		/// </summary>
		public void Init(ISQLiteDatabaseService sqlService)
		{
			_isqliteDBService = sqlService;
		}

		/// <summary>
		/// Null when no service is set or it is not connected.
		/// </summary>
		public SQLite4Unity3d.SQLiteConnection Connection => _isqliteDBService != null && _isqliteDBService.IsConnected ? _isqliteDBService.Connection : null;

		public void CommitSave()
		{
			if (_isqliteDBService != null)
			{
				_isqliteDBService.Commit();
			}
		}

		#endregion

		/// <summary>
		/// As an iterator, nothing runs until it is enumerated, for example as a Unity coroutine.
		/// Config tables load first, then user data that depends on them, such as InitUserCharacter
		/// reading _characterDictionary. After that comes ResumeUpdate, and finally one
		/// end-of-frame yield.
		/// </summary>
		public IEnumerator PreloadAsync()
		{
			InitTranslationText();
			InitTierConfigs();
			InitReward();
			InitGeneralConfig();
			InitStructures();
			InitCarbonConfigs();
			InitCityDisplayConfig();
			InitClimateConfigs();
			InitCharacters();
			InitDecisions();
			InitNews();
			InitMapPropLayout();
			InitDecorations();
			InitIap();
			InitGachaConfig();

			InitUserCharacter();
			InitUserDecoration();
			InitUserStructure();
			InitAchievement();

			ResumeUpdate(false);

			//pause on frame after init
			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// Returns before touching IAP or saves when no user is loaded. Otherwise it passes the UTC
		/// seconds since SignOutTime to the IAP and user-data resumes, then commits.
		/// </summary>
		public void ResumeUpdate(bool fromPause)
		{
			// don't need to do anything else if player hasn't logged in
			if (UserData == null)
			{
				return;
			}
			TimeSpan timeSincePause = DateTime.UtcNow - UserData.SignOutTime;
			var timeSinceLastUpdateInSeconds = (float) timeSincePause.TotalSeconds;
			
			ResumeIap(timeSinceLastUpdateInSeconds);
			ResumeUserData(timeSinceLastUpdateInSeconds);
			CommitSave();
		}
	}
}
