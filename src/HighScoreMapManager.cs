/*
 * Drives the high score map as a MapManager variant that reuses the base class's tile map,
 * dictionary and caches but never animates. InitMap stores the high score change log and grid
 * objects, then subscribes to the high score change trigger. AddStructure and RemoveMapObject
 * force isAnimate to false, so objects come from and go back to the caches at once.
 */
using System.Collections.Generic;
using Melsatra;
using Melsatra.ISOMap;
using RED.Models;
using RED.Service;
using UnityEngine;

/// <summary>
/// High score map manager.
/// </summary>
public class HighScoreMapManager : MapManager {
	public override void InitMap(List<UserMapChangeLog> userMapChangeLogList, Dictionary<int, UserMapObject> userMapGridObject) {
		// Clearing first stops a repeat InitMap from keeping the old subscription alive next to
		// the new one.
		ClearDisposables();
		
		_userMapChangeLogList = userMapChangeLogList;
		_userMapGridObjects = userMapGridObject;
		AddDisposable(PropertyWeakSubscription.Subscribe(UserMapService, () => UserMapService.TriggerHighScoreMapChange, OnMapChangeTriggered));
	}

	public override void AddStructure(int x, int y, int structureId, int level = 1, bool isAnimate = true) {
		// no animation for high score map manager
		isAnimate = false;
		
		int key = GetMapObjectKey(x, y);
		// An occupied cell is emptied first, so adding onto an existing structure replaces it.
		if(_mapObjectDictionary.ContainsKey(key)) {
			RemoveMapObject(x, y, isAnimate);
		}
		
		REDISOBuildingMapObject structureMapObject = GetStructureObject();

		if (REDISOMap.CanPlaceTileObjectInMap(structureMapObject, x, y)) {
			
			structureMapObject.gameObject.name = string.Format("{0}_{1}", x, y);
			AssignStructureSprites(UserMapService.GetStructureSprites(structureId), structureMapObject);
			if(isAnimate) {
				structureMapObject.AnimateBuildStructure(level);
			} else {
				structureMapObject.SetStructureLevel(level);
			}
			
			if(!REDISOMap.AssignTileObject(structureMapObject, x, y)) {
				LogService.LogError("failed to assign structure to grid");
			}
			
			_mapObjectDictionary.Add(key, structureMapObject);
		}
		else {
			// A structure that cannot be placed goes back to the cache, and the dictionary is left
			// unchanged.
			CacheStructure(structureMapObject.gameObject);
			LogService.LogError("Failed to build structure");
		}
	}
	
	public override void RemoveMapObject(int x, int y, bool isAnimate = true) {
		
		// no animation for high score map manager
		isAnimate = false;
		
		// Callers must pass an occupied cell: the indexer throws KeyNotFoundException for a
		// missing key, so the null check only covers a stored null entry.
		REDISOTileMapObject tileObject = _mapObjectDictionary[GetMapObjectKey(x, y)];
		if(tileObject != null) {
			REDISOMap.RemoveTileObject(tileObject);
			_mapObjectDictionary.Remove(GetMapObjectKey(x, y));
			if(isAnimate) {
				tileObject.AnimateRemove();
			}
			else if(tileObject.TileType == TileMapObjectType.Structure) {
				CacheStructure(tileObject.gameObject);
			}
			else {
				CacheProp(tileObject.gameObject);
			}
		}
		else {
			LogService.Log("error, failed to remove object");
		}
	}
}
