/*
 * Manages the player's store purchases, the 6x6 city map and the news feed for one partial of the
 * user service. A successful purchase grants gems or marks decorations and structures as owned,
 * then saves. The map keeps a fixed grid of 36 objects that gain or lose structure levels as the
 * population crosses thresholds from the city display table, and it serialises to JSON snapshots
 * stored on the user data. Each map change is appended to a log and announced through
 * PropertyChanged. News records are queued, with structure news served first, and their text is
 * filled in from placeholders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Melsatra.Data;
using Melsatra.ISOMap;
using Melsatra.ISOMap.MiniJSON;
using RED.Models;
using SQLite4Unity3d;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace RED.Service
{
	public partial class UserService : INotifyPropertyChanged, IDebugManager,
	                           ICarbonService, ICharacterService, ICheatService, IClimateService, IDateTimeService,
	                           IDecisionManager, IDecorationService, IGachaService, IGameStateService,
	                           IIapService, IIapDataService, IMapService, INewsService,
	                           IPopulationService, IRewardService, ISaveService, ISocialService,
	                           IStatService, IStructureService, ITranslationService, ITutorialService, IUserDataService
	{
		#region IapService - IIapService, IIapDataService
		public void PurchaseSuccess(int iapStoreId)
		{
			// The user is flagged as paying before any reward is granted, so the flag is set even
			// if granting fails later on.
			SetPayUser();
			var iapStore = GetIapStore(iapStoreId);

			if(iapStore.IsBundle())
			{
				// START Starter Pack == PurchaseOnce

				var starterPack = GetUserIapStore(iapStoreId);
				// A bundle's one-time record is only updated while it is still unpurchased, so a
				// repeat purchase never resets it, though its contents are still granted below.
				if(starterPack              != null &&
				   starterPack.Purchased    == false)
				{
					starterPack.Purchased  = true;
					starterPack.RemainTime = 0;
					starterPack.Save();
				}
				// END Starter Pack == PurchaseOnce

				int count = iapStore.BundleDetail.StoreProductBundleCount;

				for(int i = 0; i < count; i++)
				{
					StoreProductBundle bundle = iapStore.BundleDetail.GetStoreProductBundle(i);

					if(bundle != null)
					{
						// Bundle entries are matched by their exact Type string, and entries of
						// any other type are skipped without error.
						if(bundle.Type == "Gem")
						{
							UserData.AddGem(bundle.Value);
						}
						else if(bundle.Type == "Decoration")
						{
							var userDeco = GetUserDecoration(bundle.Value);
							SetDecortaionOwned(userDeco);
						}
						else if(bundle.Type == "Structure")
						{
							var userStructure = GetUserStructure(bundle.Value);
							SetStructureOwned(userStructure);
						}
					}
				}

				UserData.Save();
			}
			else
			{
				if(iapStore.ProductType == "Gem")
				{
					UserData.AddGem(iapStore.Amount);
				}
				else if(iapStore.ProductType == "Energy") { }

				UserData.Save();
			}

			// Runs after UserData.Save on both branches, so the granted rewards and the bundle
			// flag are included in the commit.
			CommitSave();
		}

		public IStarterPack GetStartPack()
		{
			return GetUserIapStore(GeneralConfig.StarterPackId);
		}

		public bool IsBundlePurchased(int iapStoreId)
		{
			var userStore = GetUserIapStore(iapStoreId);
			// A record that exists and is marked purchased still counts as false if its store item
			// is not a bundle.
			return userStore != null && userStore.Purchased && userStore.IapStore.IsBundle();
		}

		public IIapDataService GetIapDataService()
		{
			return this;
		}

		#endregion

		#region MapService - IMapService

		public void InitCityDisplayConfig()
		{
			// Keys each city display row by its population threshold; ToDictionary throws if two
			// rows share a population.
			_cityDisplayDictionary =
					Connection.Table<CityDisplay>().ToDictionary(x => x.Population);
			_populationRangesArray = _cityDisplayDictionary.Keys.OrderBy(x => x).ToArray();
			_populationCapDictionary = new Dictionary<int, long>();

			for(int i = 0; i < _populationRangesArray.Length; i++)
			{
				int structureCount = _cityDisplayDictionary[_populationRangesArray[i]].StructureCount;
				// Each threshold's structure count maps to the next threshold, and the last maps
				// to long.MaxValue. With thresholds 0, 100 and 500 and structure counts 1, 2 and
				// 3, the result is {1:100, 2:500, 3:MaxValue}. Duplicate structure counts make Add
				// throw.
				long popCap = i + 1 < _populationRangesArray.Length
							  ? _populationRangesArray[i + 1]
							  : long.MaxValue;
				_populationCapDictionary.Add(structureCount, popCap);
			}
		}

		#region Live Data Objects

		public List<UserMapChangeLog> UserMapChangeLog
		{
			get
			{
				// ReSharper disable once ConvertIfStatementToNullCoalescingExpression
				if(_userMapChangeLog == null)
				{
					_userMapChangeLog = new List<UserMapChangeLog>();
				}
				return _userMapChangeLog;
			}

			protected set => _userMapChangeLog = value;
		}

		public List<UserMapChangeLog> HighScoreUserMapChangeLog
		{
			get
			{
				// ReSharper disable once ConvertIfStatementToNullCoalescingExpression
				if(_highScoreUserMapChangeLog == null)
				{
					_highScoreUserMapChangeLog = new List<UserMapChangeLog>();
				}
				return _highScoreUserMapChangeLog;
			}

			protected set => _highScoreUserMapChangeLog = value;
		}

		public Dictionary<int, UserMapObject> UserMapGridObjects
		{
			get
			{
				if(_userMapGridObjects == null)
				{
					_userMapGridObjects = new Dictionary<int, UserMapObject>();
					// The 36 grid objects are created the first time the dictionary is read, so
					// callers never see an empty map.
					InitUserMapObjectDictionary(_userMapGridObjects);
				}
				return _userMapGridObjects;
			}
		}

		public Dictionary<int, UserMapObject> HighScoreUserMapGridObjects
		{
			get
			{
				if(_highScoreUserMapGridObjects == null)
				{
					_highScoreUserMapGridObjects = new Dictionary<int, UserMapObject>();
					InitUserMapObjectDictionary(_highScoreUserMapGridObjects);
				}
				return _highScoreUserMapGridObjects;
			}
		}

		public int[,] UserMapGrid
		{
			get
			{
				if(_userMapGrid == null)
				{
					_userMapGrid = new int[6, 6];
					int index = 1;
					for(int y = 0; y < 6; ++y)
					{
						for(int x = 0; x < 6; ++x)
						{
							// Ids run row by row from 1 to 36, so the value at [y, x] is y*6 + x +
							// 1; for example [1, 2] holds 9.
							_userMapGrid[y, x] = index;
							++index;
						}
					}
				}

				return _userMapGrid;
			}
		}

		public int MapPropLayoutId => _mapPropLayoutId;

		#endregion

		#region Init Game Irregardless of Save Status
		void InitUserMap()
		{
			// Clearing first resets every object to empty and sets the structure count and build
			// surplus back to zero before any prop or tier is applied.
			ClearMapStructures();

			/*****  Generate Props  *****/

			_mapPropLayoutId = GetRandomPropLayoutGroup();

			List<MapPropLayout> mapPropLayoutList = GetMapPropLayout(_mapPropLayoutId);

			foreach(MapPropLayout mapProp in mapPropLayoutList)
			{
				// Props outside the 6x6 grid are skipped. The prop's X is used as the first grid
				// index.
				if(mapProp.X >= 6 || mapProp.Y >= 6)
				{
					continue;
				}

				int userMapObjectId =
						UserMapGrid[mapProp.X, mapProp.Y];
				UserMapGridObjects[userMapObjectId].ObjectId   = mapProp.PropId;
				UserMapGridObjects[userMapObjectId].ObjectType = MapObjectType.Prop;
			}

			LogMapChange(UserMapChangeType.InitProps, null, _mapPropLayoutId, true);

			/*****  Tier Blocks Config  *****/
			InitTiers();

			InitUserMapStructurePools();
			// Ends by writing the fresh map into UserData.MapJson, so a reload restores this
			// layout.
			SaveCurrentGameSnapshot();
		}

		public void ClearMapStructures()
		{
			InitUserMapObjectDictionary(UserMapGridObjects);
			UserMapChangeLog.Clear();
			// The log is cleared before the ClearMap entry is added, so listeners see that entry
			// as the start of a new history.
			LogMapChange(UserMapChangeType.ClearMap, null, 0, true);
			_structureCount = 0;
			_buildSurplus = 0;
		}

		void InitUserMapObjectDictionary(Dictionary<int, UserMapObject> userMapGridObjects)
		{
			int index = 1;
			for(int y = 0; y < 6; ++y)
			{
				for(int x = 0; x < 6; ++x)
				{
					if(!userMapGridObjects.ContainsKey(index))
					{
						var newUserMapObject = new UserMapObject();
						newUserMapObject.UserMapObjectId = index;
						newUserMapObject.X               = y;
						newUserMapObject.Y               = x;
						// Tier is only set when an object is first created. A later reset keeps
						// each object's tier and clears only its contents and level.
						newUserMapObject.Tier            = -1;

						userMapGridObjects.Add(index, newUserMapObject);
					}
					userMapGridObjects[index].ObjectId    = 0;
					userMapGridObjects[index].ObjectType  = MapObjectType.None;
					userMapGridObjects[index].ObjectLevel = 0;
					++index;
				}
			}
		}

		void InitTiers(bool disableBlocks = true)
		{
			List<TierConfig> tierConfigList = _tierConfigList;
			foreach(TierConfig config in tierConfigList)
			{
				if(config.X >= 0 && config.X < 6 && config.Y >= 0 && config.Y < 6)
				{
					// Unlike props, tier configs use Y as the first grid index. Entries off the
					// grid are logged as errors and skipped.
					UserMapGridObjects[UserMapGrid[config.Y, config.X]].Tier = config.Tier;
				}
				else
				{
					LogService.LogError($"Invalid tier config index: X={config.X}, Y={config.Y}, Tier={config.Tier}", 1);
				}
			}

			if(disableBlocks)
			{
				// Tiers must be assigned before blocks are disabled, because disabling picks
				// objects grouped by the tier values written just above.
				DisableBlocksInMapByTier(GeneralConfig.DisableBlocksByTierAmount);
			}
		}
		#endregion

		#region Structure Rebuilding After Population Change
		/// <summary>
		///     Compare the current population range with the new population to find out
		///     whether "BuildCount" need to be increased or decreased.
		/// </summary>
		/// <param name="currentPopulationRange"></param>
		/// <param name="newPopulation"></param>
		/// <param name="direction"></param>
		public MapBuildCountChange GetMapBuildCountChange(
			long currentPopulationRange, long newPopulation, string direction)
		{
			long newRange = currentPopulationRange;
			int  buildRangeChange = 0;
			int  buildTier = 0;

			// If the current range is not a key, the starting tier stays 0.
			if(_cityDisplayDictionary.ContainsKey(currentPopulationRange))
			{
				buildTier = _cityDisplayDictionary[currentPopulationRange].Tier;
			}

			// if positive - "+x": k== currentRange + 1 to KeyOfNewPopulationRange 
			if(direction == "Positive")
			{
				var populationRanges = _cityDisplayDictionary.Keys.OrderBy(x => x).ToList();
				// Starts at the range just above the current one. If the current range is not a
				// key, IndexOf gives -1 and the scan starts at the lowest range. Example with
				// ranges 0, 100, 500 and 1000, current 100 and new population 600: 500 is reached
				// and its BuildCount is added, then 1000 is not reached, so the result is range
				// 500.
				for(int i = populationRanges.IndexOf(currentPopulationRange) + 1;
					i < populationRanges.Count; i++)
				{
					if(newPopulation >= populationRanges[i])
					{
						buildRangeChange += _cityDisplayDictionary[populationRanges[i]].BuildCount;
						newRange = populationRanges[i];
						buildTier = _cityDisplayDictionary[populationRanges[i]].Tier;
					}
					else
					{
						break;
					}
				}
			}

			// if negative - "-x"
			else if(direction == "Negative")
			{
				// Any direction other than "Positive" or "Negative" leaves the change at 0 and the
				// range unchanged.
				var populationRanges = _cityDisplayDictionary.Keys.OrderBy(x => x).ToList();
				// If currentPopulationRange is not a key, the loop starts at -1 and never runs, so
				// the change is 0.
				for(int i = populationRanges.IndexOf(currentPopulationRange); i > 0; i--)
				{
					// Going down, a range is lost when the population falls below it: its builds go
					// and the range below becomes current. Landing exactly on a threshold keeps it.
					if(newPopulation < populationRanges[i])
					{
						buildRangeChange -= _cityDisplayDictionary[populationRanges[i]].BuildCount;
						// Example with ranges 0, 100 and 500, current 500 and new population 50:
						// both 500 and 100 are lost, their BuildCounts are subtracted, and the
						// range ends at 0. Index 0 is never examined, so the lowest range can't be
						// lost.
						newRange = populationRanges[i - 1];
						buildTier = _cityDisplayDictionary[populationRanges[i - 1]].Tier;
					}
					else
					{
						break;
					}
				}
			}
	
			LogService.Log($"Current Range: {currentPopulationRange} New Population Range: {newRange} Build Count Change: {buildRangeChange} BuildTier: {buildTier}", 3);

			return new MapBuildCountChange
					{
						NewPopulationRange = newRange, BuildCountChange = buildRangeChange,
						BuildTier          = buildTier
					};
		}

		void OnPopulationChanged(string direction)
		{
			MapBuildCountChange buildRangeChange = GetMapBuildCountChange(
					UserCityState.CurrentPopulationRange, UserCityState.Population, direction);
			// Only the count of the result is used. The city's current range is then moved one
			// step per level actually built or removed, not set to NewPopulationRange.
			int buildRangeChangeFinal = buildRangeChange.BuildCountChange;

			// Add / Remove buildings based from the Changes
			if(buildRangeChangeFinal > 0)
			{
				// Structures below their block cap are grown in Sequence order, and each one is
				// filled to its cap before the next is used.
				var availableMapPositions = _userMapGridObjects.Values.Where(x =>
							 x.ObjectType == MapObjectType.Structure &&
							 x.ObjectLevel < x.BuildBlockCap)
						.OrderBy(x => x.Sequence).ToList();

				for(int i = 0; i < buildRangeChangeFinal; i++)
				{
					if(availableMapPositions.Count() > 0)
					{
						var availableMap = availableMapPositions.First();
						IncreaseStructureLevel(availableMap, 1);

						// remove the object from available list if the object is fulled height
						if(availableMap.ObjectLevel >= availableMap.BuildBlockCap)
						{
							availableMapPositions.Remove(availableMap);
						}
						UserCityState.CurrentPopulationRange =
								NextPopulationRange(UserCityState.CurrentPopulationRange);
					}
					else
					{
						// When no structure can grow, the loop stops, and the current range stays
						// behind the population for the builds that were not placed.
						break;
					}
				}
			}
			else if(buildRangeChangeFinal < 0)
			{
				int buildCountChange = -buildRangeChangeFinal;
				var availableMapPositions = _userMapGridObjects.Values.Where(x =>
												x.ObjectType == MapObjectType.Structure &&
												x.ObjectLevel > 0)
										   .ToList();
				for(int i = 0; i < buildCountChange; i++)
				{
					if(availableMapPositions.Count() > 0)
					{
						int highestLevel = availableMapPositions.Max(x => x.ObjectLevel);
						// Shrinking always takes the first of the tallest structures. A structure
						// at level 1 is removed instead of being lowered to 0.
						var availableMap = availableMapPositions.Where(x => x.ObjectLevel == highestLevel).First();
						if(availableMap.ObjectLevel > 1)
						{
							DecreaseStructureLevel(availableMap, 1);
						}
						else
						{
							RemoveStructure(availableMap);
							availableMapPositions.Remove(availableMap);
						}
					}
					// The range steps back on each iteration even when no structure is left to
					// shrink, so the range keeps following the population.
					UserCityState.CurrentPopulationRange =
							PrevPopulationRange(UserCityState.CurrentPopulationRange);
				}
			}


			// The snapshot and the reward check run only when the population sets a new record.
			if(UserCityState.HighestPopulation < UserCityState.Population)
			{
				UserCityState.HighestPopulation = UserCityState.Population;
				SaveCurrentGameSnapshot();
				CheckNextPopulationRewardMet();
			}
		}

		void DegradeStructure()
		{
			// Each surplus build absorbs one degradation before any structure is touched.
			if(_buildSurplus > 0)
			{
				--_buildSurplus;
				return;
			}

			var availableMapPositions =
					UserMapGridObjects.Values.Where(x => x.ObjectLevel > 0 &&
					                                     x.ObjectType == MapObjectType.Structure);

			if(availableMapPositions.Count() > 0)
			{
				int  maxTier    = availableMapPositions.Max(x => x.Tier);
				int  minHeight  = availableMapPositions.Min(x => x.ObjectLevel);
				int  maxHeight  = availableMapPositions.Max(x => x.ObjectLevel);
				long totalCount = availableMapPositions.Count();

				if(totalCount > 0)
				{
					// If heights differ, the tallest structures are the candidates. If all have
					// the same height, the candidates are those in the highest tier. For example,
					// with levels 1, 3 and 3, one of the two level-3 structures is chosen.
					if(maxHeight - minHeight >= 1)
					{
						availableMapPositions = availableMapPositions.Where(x => x
								.ObjectLevel ==
								maxHeight);
					}
					else
					{
						availableMapPositions = availableMapPositions.Where(x => x.Tier ==
								maxTier);
					}
					// Unity's integer Random.Range excludes its upper bound, so the index stays
					// within the candidates.
					var availableMap =
							availableMapPositions.ElementAt(Random.Range(0,
									availableMapPositions.Count()));

					if(availableMap.ObjectLevel > 1)
					{
						DecreaseStructureLevel(availableMap, 1);
					}
					else
					{
						RemoveStructure(availableMap);
					}
				}
			}
		}

		public void RemoveAllStructures()
		{
			LogMapChange(UserMapChangeType.RemoveAllStructures, null, 0, true);
		}

		void DisableBlocksInMapByTier(int amount)
		{
			// Grid objects are grouped by tier. Tiers 0 and below are treated as already
			// unbuildable and are left out.
			var userObjectsByTier = _userMapGridObjects.Values.GroupBy(x => x.Tier)
					.ToDictionary(x => x.Key, x => x.ToList());

			foreach(int tierKey in userObjectsByTier.Keys)
			{
				if(tierKey > 0)
				{
					// A tier with fewer blocks than the configured amount is skipped whole rather
					// than partly disabled.
					if(userObjectsByTier[tierKey].Count < GeneralConfig.DisableBlocksByTierAmount)
					{
						LogService.LogError(
								$"Disable blocks in tier {tierKey} skipped. total blocks: {userObjectsByTier[tierKey].Count}, tried to disable {GeneralConfig.DisableBlocksByTierAmount}", 1);
						continue;
					}
					int index = 0;
					while(index < amount)
					{
						// Random picks that land on an already disabled block are retried, so
						// exactly `amount` blocks in the tier end up with Tier -1.
						int randomIndex = Random.Range(0, userObjectsByTier[tierKey].Count);
						if(userObjectsByTier[tierKey][randomIndex].Tier > 0)
						{
							userObjectsByTier[tierKey][randomIndex].Tier = -1;
							index++;
						}
					}
				}
			}
		}

		long NextPopulationRange(long currentRange)
		{
			int index = Array.IndexOf(_populationRangesArray, currentRange);
			if(index == -1 || index + 1 >= _populationRangesArray.Length)
			{
				// An unknown range or the top range returns itself, so at the top PopulationCap
				// equals the current range, and IsPopulationCapMet holds whenever the population
				// is at or above it.
				return currentRange; // No next range
			}
			return _populationRangesArray[index + 1];
		}

		long PrevPopulationRange(long currentRange)
		{
			int index = Array.IndexOf(_populationRangesArray, currentRange);

			if(index == -1 || index - 1 < 0)
			{
				return currentRange; //No previous range
			}
			return _populationRangesArray[index - 1];
		}

		public bool IsPopulationCapMet =>
				UserCityState.Population >= NextPopulationRange(UserCityState.CurrentPopulationRange);

		public long PopulationCap => NextPopulationRange(UserCityState.CurrentPopulationRange);

		public bool CanBuildNextBuilding => IsPopulationCapMet &&
		                                    _structureCount < MAX_STRUCTURE_COUNT;

		long GetNextBuildingTargetPopulation()
		{
			int availableBuildingsInCurrentTier =
					_userMapGridObjects.Values.Where(x =>
										   x.ObjectType == MapObjectType.Structure)
							.Sum(x => x.BuildBlockCap - x.ObjectLevel);

			int currentIndex = Array.IndexOf(_populationRangesArray, UserCityState.CurrentPopulationRange);
			// The target skips one range per free level plus one. For example, at index 2 with 3
			// free levels it reads index 6, clamped to the last range if the array is shorter.
			currentIndex += availableBuildingsInCurrentTier + 1;
			if(currentIndex >= _populationRangesArray.Length)
			{
				currentIndex = _populationRangesArray.Length - 1;
			}
			return _populationRangesArray[currentIndex];
		}

		#endregion

		#region Map Change Events

		void LogMapChange(UserMapChangeType type, UserMapObject mapObject = null, int amount = 0,
		                  bool   updateNow = true)
		{
			UserMapChangeLog.Add(new UserMapChangeLog(type, mapObject, amount));

			// At most one old entry is dropped per call, and only once the UI has consumed it, so
			// the log can grow past MAP_LOG_LIMIT while the UI lags behind.
			if(UserMapChangeLog.Count > MAP_LOG_LIMIT && UserMapChangeLog[0].IsUIUpdated)
			{
				UserMapChangeLog.RemoveAt(0);
			}

			if(updateNow)
			{
				// Assigning the trigger only raises PropertyChanged. The value is ignored and the
				// getter always returns true.
				TriggerMapChange = true;
			}
		}

		void LogHighScoreMapChange(UserMapChangeType type, UserMapObject mapObject = null, int amount = 0,
		                           bool   updateNow = true)
		{
			HighScoreUserMapChangeLog.Add(new UserMapChangeLog(type, mapObject, amount));

			if(HighScoreUserMapChangeLog.Count >
			   MAP_LOG_LIMIT && HighScoreUserMapChangeLog[0].IsUIUpdated)
			{
				HighScoreUserMapChangeLog.RemoveAt(0);
			}

			if(updateNow)
			{
				TriggerHighScoreMapChange = true;
			}
		}

		public bool TriggerMapChange
		{
			get => true;
			set => this.RaisePropertyChanged("TriggerMapChange", PropertyChanged);
		}

		public bool TriggerHighScoreMapChange
		{
			get => true;
			set => this.RaisePropertyChanged("TriggerHighScoreMapChange", PropertyChanged);
		}
		#endregion

		public UserMapObject GetMapObject(int x, int y)
		{
			// The first index is x, as with props.
			int userMaobObjectId = UserMapGrid[x, y];
			if(UserMapGridObjects.ContainsKey(userMaobObjectId))
			{
				return UserMapGridObjects[userMaobObjectId];
			}

			return null;
		}

		public IMapService GetUserMapService()
		{
			return this;
		}

		#region Map Save / Load
		/***** Save/Load *****/
		string GenerateMapJson()
		{
			var mapDictionary = new Dictionary<string, object>();

			foreach(int gridObjectKey in UserMapGridObjects.Keys)
			{
				// Each grid object is stored under its id as a string, beside the layout, surplus
				// and structure count keys. LoadMapJson looks objects up by the same string ids.
				mapDictionary.Add(gridObjectKey.ToString(),
						UserMapGridObjects[gridObjectKey].ToJson());
			}

			mapDictionary.Add(MapPropLayoutIdKey, _mapPropLayoutId);
			mapDictionary.Add(BuildingSurplusKey, _buildSurplus);
			mapDictionary.Add(StructureCountKey, _structureCount);

			return Json.Serialize(mapDictionary);
		}

		bool LoadMapJson(string json, Dictionary<int, UserMapObject> userMapGridObjects,
		                 bool   isResume = false)
		{
			var mapDictionary = Json.Deserialize(json) as Dictionary<string, object>;

			if(mapDictionary == null)
			{
				LogService.LogError("LoadMapJson deserialized fail, data is null", 1);
				return false;
			}
			// The layout id is read before anything else, and a missing key throws. This also
			// overwrites the shared _mapPropLayoutId, whichever dictionary is being loaded.
			_mapPropLayoutId = int.Parse(mapDictionary[MapPropLayoutIdKey].ToString());

			List<MapPropLayout> mapPropLayoutList = GetMapPropLayout(_mapPropLayoutId);

			// Props are rebuilt from the layout table rather than from the JSON, using the same
			// bounds check and index order as InitUserMap.
			foreach(MapPropLayout mapProp in mapPropLayoutList)
			{
				if(mapProp.X >= 6 || mapProp.Y >= 6)
				{
					continue;
				}

				int userMapObjectId =
						UserMapGrid[mapProp.X, mapProp.Y];
				userMapGridObjects[userMapObjectId].ObjectId   = mapProp.PropId;
				userMapGridObjects[userMapObjectId].ObjectType = MapObjectType.Prop;
			}

			foreach(int gridObjectKey in userMapGridObjects.Keys)
			{
				if(mapDictionary.ContainsKey(gridObjectKey.ToString()))
				{
					var userMapObject = userMapGridObjects[gridObjectKey];
					if(!userMapObject.LoadJson(
							   mapDictionary[gridObjectKey.ToString()].ToString(),
							   isResume))
					{
						// A failed object load returns false at once, and the objects loaded
						// before it keep their new state.
						return false;
					}

					if(userMapObject.ObjectType == MapObjectType.Structure)
					{
						var tempStructure = GetStructure(userMapObject.ObjectId);
						if(tempStructure == null)
						{
							// A structure id that is no longer in the table is replaced by the
							// first known structure, so its eco flag and pattern can still be
							// filled in.
							tempStructure = _structureDictionary.Values.First();
							userMapObject.ObjectId = tempStructure.StructureId;
						}
						userMapObject.IsEco = tempStructure.IsEcoFriendly;
						userMapObject.PatternType = tempStructure.PatternType;
					}
				}
			}

			return true;
		}
		#endregion
		/// <summary>
		/// True if any block in an enabled tier is empty, holds a prop, or holds a structure below
		/// its cap.
		/// </summary>
		bool HaveBuildableBlocks() =>
				UserMapGridObjects.Values.Any(x => x.Tier            > 0 &&
				                                   (x.ObjectType != MapObjectType.Structure ||
				                                    x.ObjectType == MapObjectType.Structure &&
				                                    x.ObjectLevel    < x.BuildBlockCap));

		public void SaveCurrentGameSnapshot()
		{
			UserData.MapJson = GenerateMapJson();
		}

		public void SaveHighScoreSnapshot()
		{
			// Copies the last saved snapshot string, not the live grid, so SaveCurrentGameSnapshot
			// must run first for the high score to include the latest changes.
			UserData.HighScoreMapJson = UserData.MapJson;
			UserData.Save();
		}

		public void LoadMapSnapshot()
		{
			if(UserData.MapJson != null)
			{
				// Loads the current-game JSON into the high-score grid and notifies the high-score
				// listeners. Nothing happens when no snapshot was saved.
				LoadMapJson(UserData.MapJson, HighScoreUserMapGridObjects);
				LogHighScoreMapChange(UserMapChangeType.LoadMap, null, 0, true);
			}
		}

		public void LoadHighScoreSnapshot()
		{
			if(UserData.HighScoreMapJson != null)
			{
				// Loads the high-score JSON into the live grid and logs a LoadMap entry on the
				// main log.
				LoadMapJson(UserData.HighScoreMapJson, UserMapGridObjects);
				LogMapChange(UserMapChangeType.LoadMap, null, 0, true);
			}
		}

		public void ClearHighScoreSnapshot()
		{
			LogHighScoreMapChange(UserMapChangeType.ClearMap, null, 0, true);
		}

		#region Building Count Getters
		public int GetEcoBuildingCount()
		{
			return UserMapGridObjects.Values.Where(x => x.ObjectType == MapObjectType.Structure)
					.Where(x => x.IsEco).Count();
		}

		public int GetIndustrialBuildingCount()
		{
			return UserMapGridObjects.Values.Where(x => x.ObjectType == MapObjectType.Structure)
					.Where(x => !x.IsEco).Count();
		}
		#endregion
		#endregion

		#region NewsService - INewsService

		public INewsService NewsService => this;

		public void InitNews()
		{
			_newsDictionary =
					Connection.Table<News>().GroupBy(x => x.TriggerType).ToDictionary(x => x.Key, x => x.ToList());
		}

		public string GetNewsText(UserNews userNews)
		{
			string newsText = userNews.News.Text;
			switch(userNews.News.TriggerType)
			{
				case "Structure":
					var curStructure = GetStructure(userNews.TriggerId);
					if(curStructure != null)
					{
						// Structure placeholders are left as they are when the triggering
						// structure is not found.
						newsText = newsText.Replace("[StructureEcoType]", curStructure.IsEcoFriendly ? "Eco" : "Non-Eco");
						newsText = newsText.Replace("[Structure_Name]", curStructure.StructureName);
					}
					break;
				case "Population":
					// n0 adds group separators with no decimals, so 12345 becomes "12,345" in an
					// English culture.
					newsText = newsText.Replace("[AMOUNT]", string.Format("{0:n0}", GetNextBuildingTargetPopulation()));
					break;
				case "Overpopulation":
					// A base percent of 0.25 gives "25%", and the whole line is wrapped in a red
					// rich-text colour tag.
					newsText = $"<color=\"red\">{newsText.Replace("[AMOUNT]", string.Format("{0}%", Mathf.RoundToInt(GeneralConfig.OverPopDeductBasePercent * 100f)))}</color>";
					break;
				default:
					break;
			}

			return newsText;
		}

		public List<UserNews> UserNewsList { get; protected set; }

		public UserNews CurrentNewsRecord
		{
			get => _currentNewsRecord;
			set
			{
				_currentNewsRecord = value;
				this.RaisePropertyChanged("CurrentNewsRecord", PropertyChanged);
			}
		}

		public void InitUserNews()
		{
			// Both queues are recreated, so any news still pending is discarded.
			NewsRecordQueue          = new Queue<UserNews>();
			StructureNewsRecordQueue = new Stack<UserNews>();

			// ReSharper disable once ConvertIfStatementToNullCoalescingExpression
			if(UserNewsList == null)
			{
				UserNewsList = new List<UserNews>();
			}

			UserNewsList.Clear();
			for(int i = 0; i < NEWS_RECORD_COUNT; ++i)
			{
				// Records get ids 1 to NEWS_RECORD_COUNT, and each one points back to this
				// service.
				var newUserNews = new UserNews { UserNewsId = i + 1 };
				newUserNews.NewsManager = this;
				UserNewsList.Add(newUserNews);
			}

			UserCityState.RemainingNewsCooldown = GeneralConfig.NewsCooldownTime;
			UserCityState.SentRemoveStructureNews = false;
		}

		void ForceAssignCurrentNewsRecord(UserNews userNewsRecord)
		{
			CurrentNewsRecord = userNewsRecord;
		}

		void EnqueueNews(UserNews userNews)
		{
			if(userNews.News != null && userNews.News.TriggerType == "Structure")
			{
				// Structure news goes on a stack, so the newest structure item is shown first.
				StructureNewsRecordQueue.Push(userNews);
			}
			else
			{
				NewsRecordQueue.Enqueue(userNews);
			}
		}

		UserNews DequeueNews()
		{
			// Structure news always comes before other news, whatever order the items arrived in.
			if(StructureNewsRecordQueue.Count > 0)
			{
				return StructureNewsRecordQueue.Pop();
			}
			else if(NewsRecordQueue.Count > 0)
			{
				return NewsRecordQueue.Dequeue();
			}
			else if(_structureCount < MAX_STRUCTURE_COUNT)
			{
				// With nothing queued and room for more structures, a Population news item is made
				// on demand. This assumes PushNews queues it on NewsRecordQueue; otherwise Dequeue
				// throws on the empty queue.
				PushNews("Population", 0, false);
				return NewsRecordQueue.Dequeue();
			}
			// At the structure limit with empty queues, the caller gets null.
			return null;
		}
		#endregion
	}
}
