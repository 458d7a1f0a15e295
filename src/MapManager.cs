/*
 * Keeps a 6 by 6 isometric tile map on screen in step with the user's map data. Init must run
 * first: it loads the sprite lookup, sets up the grid and creates the tile and pending-change
 * dictionaries. InitMap then stores the change log and the grid objects and subscribes to the map
 * service's change trigger. Each trigger replays the log entries not yet handled, adding
 * structures and props at once but collecting removals and level changes per tile to apply after
 * the pass. Tile objects come from child-object caches and go back to them when removed without
 * animation, while props on row or column GRID_SIZE go to SceneryManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.ISOMap;
using RED.Models;
using static RED.Models.Season;
using RED.Service;
using UnityEngine;
using Object = UnityEngine.Object;

public class MapManager : DisposableMono, IMapManager
{
    public IEffectManager EffectManager { get; protected set; }
    public ISoundManager SoundManager { get; protected set; }
    public ITranslationService TranslationService { get; protected set; }
    /// <summary>
    /// Must be set before InitMap, which subscribes to it, and before any add or load, which read
    /// structure, prop and layout data from it.
    /// </summary>
    public IMapService UserMapService { get; protected set; }

    public void SetUserService(IMapService userMapService)
    {
        UserMapService = userMapService;
    }

    public void SetEffectManager(IEffectManager effectManager)
    {
        EffectManager = effectManager;
    }

    public void SetSoundManager(ISoundManager soundManager)
    {
        SoundManager = soundManager;
    }

    public void SetTranslationService(ITranslationService translationService)
    {
        TranslationService = translationService;
    }

    /// <summary>
    /// Shared change log that OnMapChangeTriggered walks; entries already flagged IsUIUpdated are
    /// skipped, so each one is applied at most once.
    /// </summary>
    protected List<UserMapChangeLog> _userMapChangeLogList;
    /// <summary>
    /// User grid objects that LoadMap rebuilds the map from.
    /// </summary>
    protected Dictionary<int, UserMapObject> _userMapGridObjects;
    /// <summary>
    /// Live tile objects keyed by GetMapObjectKey, so there is at most one per tile; a new object
    /// on an occupied tile first removes the old one.
    /// </summary>
    protected Dictionary<int, REDISOTileMapObject> _mapObjectDictionary;
    /// <summary>
    /// Pending per-tile result for one change pass: -1 means remove the structure, any other value
    /// is the level to animate to; it is emptied at the end of each pass.
    /// </summary>
    private Dictionary<Vector2, int> _buildingLevelChangeDictionary;
    public REDISOMap REDISOMap;
    private const string _StructurePrefabPath = "Prefabs/Tile/StructurePrefab";
    private const string _PropPrefabPath = "Prefabs/Tile/PropPrefab";
    private const string _BlockPrefabPath = "Prefabs/Tile/BlockPrefab";
    private const string _DustEffectPrefabPath = "Prefabs/Tile/DustEffectPrefab";
    public SceneryManager SceneryManager;
    /// <summary>
    /// Tiles per side of the main grid; row or column index GRID_SIZE itself is the outer scenery
    /// ring, handled by SceneryManager.
    /// </summary>
    public const int GRID_SIZE = 6;
    public const int TILE_WIDTH = 90;
    public const int TILE_HEIGHT = 40;
    /// <summary>
    /// These four objects act as pools: each child is an inactive-use instance ready to be handed
    /// out by the matching Get method.
    /// </summary>
    public GameObject StructureCache;
    public GameObject PropCache;
    public GameObject BlockCache;
    public GameObject DustEffectCache;
    
    /// <summary>
    /// Season applied to new props; set only by ChangeSeason.
    /// </summary>
    private SeasonEnum _currentSeason;
    /// <summary>
    /// Map atlas sprites keyed by sprite name, loaded once and shared with SceneryManager and every
    /// prop.
    /// </summary>
    private Dictionary<string, Sprite> SpriteDictionary;

    public virtual void InitMap(List<UserMapChangeLog> userMapChangeLogList, Dictionary<int, UserMapObject> userMapGridObject)
    {
        // Dropping earlier subscriptions first keeps a repeated InitMap from firing
        // OnMapChangeTriggered more than once per trigger.
        ClearDisposables();
        _userMapChangeLogList = userMapChangeLogList;
        _userMapGridObjects = userMapGridObject;
        AddDisposable(PropertyWeakSubscription.Subscribe(UserMapService, () => UserMapService.TriggerMapChange,
            OnMapChangeTriggered));
    }

    public void ClearMap(bool animate = false)
    {
        var mapObjectList = _mapObjectDictionary.Values.ToList();
        foreach (var tmo in mapObjectList)
        {
            RemoveMapObject(tmo.TileIndexX, tmo.TileIndexY, animate);
        }
        
        SceneryManager.ClearMap();
    }

    /// <summary>
    /// Removals and level changes are deferred so that several entries for one tile reduce to a
    /// single action. For tile (2,3), a level change to 4 then a Remove leaves -1 and the structure
    /// is removed; Remove then a level change also leaves -1, since a pending removal is never
    /// overwritten; an Add after either drops the pending entry and builds fresh.
    /// </summary>
    protected void OnMapChangeTriggered()
    {
        foreach (var changeLog in _userMapChangeLogList)
        {
            // Entries flagged in an earlier pass are skipped; every entry handled here, even the
            // no-op Replace, is flagged below.
            if (!changeLog.IsUIUpdated)
            {
                var pos = new Vector2(changeLog.X, changeLog.Y);
                switch (changeLog.ChangeType)
                {
                    case UserMapChangeType.InitProps:
                        InitProps(changeLog.Amount);
                        break;
                    case UserMapChangeType.FirstStructure:
                    case UserMapChangeType.Add:
                        // The new building replaces whatever the tile held, so a removal or level
                        // change logged before it in this pass no longer applies.
                        _buildingLevelChangeDictionary.Remove(pos);
                        AddStructure(changeLog.X, changeLog.Y, changeLog.ObjectId, changeLog.ObjectLevel);
                        break;
                    case UserMapChangeType.Remove:
                        if (!_buildingLevelChangeDictionary.ContainsKey(pos))
                        {
                            // The placeholder 0 is overwritten at once; it only makes the entry
                            // exist before the indexed write.
                            _buildingLevelChangeDictionary.Add(pos, 0);
                        }
                        
                        _buildingLevelChangeDictionary[pos] = -1;
                        break;
                    
                    case UserMapChangeType.ChangeStructureLevel:
                        if (!_buildingLevelChangeDictionary.ContainsKey(pos))
                        {
                            _buildingLevelChangeDictionary.Add(pos, 0);
                        }

                        // A removal logged earlier in this pass wins over any later level change
                        // for the same tile.
                        if (_buildingLevelChangeDictionary[pos] != -1)
                        {
                            _buildingLevelChangeDictionary[pos] = changeLog.ObjectLevel;
                        }
                        break;
                    case UserMapChangeType.Replace:
                        break;
                    case UserMapChangeType.ClearMap:
                        ClearMap();
                        break;
                    case UserMapChangeType.ChangeSeason:
                        ChangeSeason((SeasonEnum) changeLog.Amount);
                        break;
                    case UserMapChangeType.InitSeason:
                        ChangeSeason((SeasonEnum) changeLog.Amount, false);
                        break;
                    case UserMapChangeType.LoadMap:
                        LoadMap();
                        break;
                    case UserMapChangeType.RemoveAllStructures:
                        ClearMap(true);
                        break;
                }
                changeLog.IsUIUpdated = true;
            }
        }
        
        // Applied after the whole log is read, so each tile gets only its final pending state.
        // RemoveMapObject changes _mapObjectDictionary, not the dictionary being walked.
        foreach (var key in _buildingLevelChangeDictionary.Keys)
        {
            var level = _buildingLevelChangeDictionary[key];
            if (level != -1)
            {
                ChangeStructureLevel((int) key.x, (int) key.y, _buildingLevelChangeDictionary[key]);
            }
            else
            {
                RemoveMapObject((int) key.x, (int) key.y);
            }
        }
        
        // Emptied so pending changes from this pass never leak into the next trigger.
        _buildingLevelChangeDictionary.Clear();
    }

    public void Init()
    {
        // The atlas is loaded only on the first Init; later calls reuse it. Sprites with the same
        // name keep the last one loaded.
        if (SpriteDictionary == null)
        {
            SpriteDictionary = new Dictionary<string, Sprite>();
            var sprites = Resources.LoadAll<Sprite>("Atlas/map");

            foreach (var sprite in sprites)
            {
                SpriteDictionary[sprite.name] = sprite;
            }
        }

        // Gives SceneryManager the same sprite lookup, which it uses for outer-ring props.
        SceneryManager.Init(SpriteDictionary);
        REDISOMap.Init(new MapInfo
        {
            TileLine = GRID_SIZE,
            TileWidth = TILE_WIDTH,
            TileHeight = TILE_HEIGHT,
            BackgroundArr = new int[GRID_SIZE,GRID_SIZE],
            PlaceableArr = new int[GRID_SIZE,GRID_SIZE],
            WalkableArr = new int[GRID_SIZE,GRID_SIZE],
        });
        
        // Fresh dictionaries here mean a repeated Init forgets any tile objects already tracked.
        _mapObjectDictionary = new Dictionary<int, REDISOTileMapObject>();
        _buildingLevelChangeDictionary = new Dictionary<Vector2, int>();
    }

    /// <summary>
    /// Reuses the first cached structure when one exists, moving it under the grid container and
    /// re-binding map, manager and sound manager; otherwise instantiates a new one from the prefab.
    /// </summary>
    public REDISOBuildingMapObject GetStructureObject()
    {
        if (StructureCache.transform.childCount > 0)
        {
            var child = StructureCache.transform.GetChild(0);
            child.SetParent(REDISOMap.ISOGridContainer.transform);
            var tmo = child.GetComponent<REDISOBuildingMapObject>();
            tmo.SetISOMap(REDISOMap);
            tmo.SetMapManager(this);
            tmo.SetSoundManager(SoundManager);
            return tmo;
        }
        return CreateStructureMapObject(_StructurePrefabPath);
    }
    
    public REDISOPropMapObject GetPropObject()
    {
        if (PropCache.transform.childCount > 0)
        {
            var child = PropCache.transform.GetChild(0);
            child.SetParent(REDISOMap.ISOGridContainer.transform);
            var pmo = child.GetComponent<REDISOPropMapObject>();
            pmo.SetISOMap(REDISOMap);
            pmo.SetMapManager(this);
            pmo.SetSoundManager(SoundManager);
            return pmo;
        }
        return CreatePropMapObject(_PropPrefabPath);
    }

    /// <summary>
    /// Same pooling as structures, but blocks need no binding and come back only as their
    /// SpriteRenderer.
    /// </summary>
    public SpriteRenderer GetBlockObject()
    {
        if (BlockCache.transform.childCount > 0)
        {
            var child = BlockCache.transform.GetChild(0);
            child.SetParent(REDISOMap.ISOGridContainer.transform);
            return child.GetComponent<SpriteRenderer>();
        }
        return CreateBlockObject(_BlockPrefabPath);
    }
    
    public DustEffect GetDustEffectObject()
    {
        if (DustEffectCache.transform.childCount > 0)
        {
            var child = DustEffectCache.transform.GetChild(0);
            child.SetParent(REDISOMap.ISOGridContainer.transform);
            return child.GetComponent<DustEffect>();
        }
        return CreateDustEffectObject(_DustEffectPrefabPath);
    }

    /// <summary>
    /// Parking an object under its cache returns it to the pool for the matching Get method; the
    /// local position is reset so reused objects start at the cache origin.
    /// </summary>
    public void CacheStructure(GameObject obj)
    {
        obj.transform.SetParent(StructureCache.transform);
        obj.transform.localPosition = Vector3.zero;
    }
    
    public void CacheProp(GameObject obj)
    {
        obj.transform.SetParent(PropCache.transform);
        obj.transform.localPosition = Vector3.zero;
    }
    
    public void CacheBlock(GameObject obj)
    {
        obj.transform.SetParent(BlockCache.transform);
        obj.transform.localPosition = Vector3.zero;
    }
    
    public void CacheDustEffect(GameObject obj)
    {
        obj.transform.SetParent(DustEffectCache.transform);
        obj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Builds a structure on tile (x, y): any existing object there is removed first, a pooled
    /// structure is checked for placement, bound to the user's map object, named "x_y", given
    /// sprites and a level, placed on the grid and recorded. If placement fails, the object goes
    /// straight back to the structure cache and nothing is recorded.
    /// </summary>
    public virtual void AddStructure(int x, int y, int structureId, int level = 1, bool isAnimate = true)
    {
        var key = GetMapObjectKey(x, y);
        if (_mapObjectDictionary.ContainsKey(key))
        {
            RemoveMapObject(x, y, isAnimate);
        }

        var tmo = GetStructureObject();
        if (REDISOMap.CanPlaceTileObjectInMap(tmo, x, y, false))
        {
            var userMapObject = UserMapService.GetMapObject(x, y);
            // Ties the user map object's disposables to this tile object, so RemoveMapObject's
            // ClearDisposables releases them when the structure goes.
            tmo.AddDisposables(userMapObject);
            tmo.gameObject.name = string.Format("{0}_{1}", x, y);
            AssignStructureSprites(UserMapService.GetStructureSprites(structureId), tmo);
            if (isAnimate)
            {
                // Animated builds go through AnimateBuildStructure; load and replay without
                // animation set the level directly.
                tmo.AnimateBuildStructure(level);
            }
            else
            {
                tmo.SetStructureLevel(level);
            }

            if (!REDISOMap.AssignTileObject(tmo, x, y, 1f, false))
            {
                LogService.LogError("failed to assign structure to grid");
            }
            // Recorded even when grid assignment fails; only a failed placement check keeps the
            // tile out of the dictionary.
            _mapObjectDictionary.Add(key,tmo);
        }
        else
        {
            CacheStructure(tmo.gameObject);
            LogService.LogError("Failed to build structure");
        }
    }
    
    /// <summary>
    /// Detaches the tile object from the map and from the dictionary, then either plays its removal
    /// animation or, without animation, returns it to the structure or prop cache by its TileType.
    /// </summary>
    public virtual void RemoveMapObject(int x, int y, bool isAnimate = true)
    {
        var tmo = _mapObjectDictionary[GetMapObjectKey(x, y)];
        if (tmo != null)
        {
            tmo.ClearDisposables();
            REDISOMap.RemoveTileObject(tmo);
            _mapObjectDictionary.Remove(GetMapObjectKey(x, y));
            if (isAnimate)
            {
                tmo.AnimateRemove();
            }
            else
            {
                if (tmo.TileType == TileMapObjectType.Structure)
                {
                    CacheStructure(tmo.gameObject);
                }
                else
                {
                    CacheProp(tmo.gameObject);
                }
            }
        }
        else
        {
            LogService.Log("error, failed to remove object", LogLevel.Warning);
        }
    }

    public void ChangeStructureLevel(int x, int y, int newLevel)
    {
        // The tile must hold a structure for this cast; the pending-level pass calls this only for
        // tiles it has seen in the log.
        var tmo = (REDISOBuildingMapObject) _mapObjectDictionary[GetMapObjectKey(x, y)];
        if (tmo != null)
        {
            tmo.AnimateChangeStructureLevel(newLevel);
        }
    }
    
    /// <summary>
    /// Props with an unknown id are ignored. A prop on row or column GRID_SIZE is handed to
    /// SceneryManager, for example (6, 2) or (3, 6); any other tile works like AddStructure,
    /// replacing the current occupant and falling back to the prop cache when placement fails.
    /// </summary>
    public void AddProp(int x, int y, int propId, bool isAnimate = true)
    {
        var prop = UserMapService.GetProp(propId);
        if (prop == null)
        {
            return;
        }

        if (x == GRID_SIZE || y == GRID_SIZE)
        {
            SceneryManager.AddProp(x ,y , prop.SpriteName, _currentSeason, isAnimate);
            return;
        }
        
        if (_mapObjectDictionary.ContainsKey(GetMapObjectKey(x, y)))
        {
            RemoveMapObject(x, y, isAnimate);
        }

        var pmo = GetPropObject();
        if (REDISOMap.CanPlaceTileObjectInMap(pmo, x, y, false))
        {
            pmo.gameObject.name = string.Format("{0}_{1}_prop", x, y);
            pmo.AssignSeasonalSprites(SpriteDictionary, prop.SpriteName);
            // New props start in the current season with no delay, as scenery props do.
            pmo.SetSeason(_currentSeason, 0f, true);
            
            if (!REDISOMap.AssignTileObject(pmo, x, y, 1f, false))
            {
                LogService.LogError("Error adding prop");
            }
            _mapObjectDictionary.Add(GetMapObjectKey(x, y), pmo);
        }
        else
        {
            CacheProp(pmo.gameObject);
        }
    }

    /// <summary>
    /// New objects are parented to the tile container; pooled ones returned by the Get methods go
    /// to the grid container instead.
    /// </summary>
    public REDISOBuildingMapObject CreateStructureMapObject(string prefabPath)
    {
        var obj = Instantiate(Resources.Load(prefabPath)) as GameObject;
        obj.transform.SetParent(REDISOMap.ISOTileContainer.transform);
        var tmo = obj.GetComponent<REDISOBuildingMapObject>();
        tmo.SetISOMap(REDISOMap);
        tmo.SetMapManager(this);
        tmo.SetSoundManager(SoundManager);
        return tmo;
    }

    public REDISOPropMapObject CreatePropMapObject(string prefabPath)
    {
        var obj = Instantiate(Resources.Load(prefabPath)) as GameObject;
        obj.transform.SetParent(REDISOMap.ISOTileContainer.transform);
        var pmo = obj.GetComponent<REDISOPropMapObject>();
        pmo.SetISOMap(REDISOMap);
        pmo.SetMapManager(this);
        pmo.SetSoundManager(SoundManager);
        return pmo;
    }

    public SpriteRenderer CreateBlockObject(string prefabPath)
    {
        var obj = Instantiate(Resources.Load(prefabPath)) as GameObject;
        obj.transform.SetParent(REDISOMap.ISOTileContainer.transform);
        return obj.GetComponent<SpriteRenderer>();
    }
    
    public DustEffect CreateDustEffectObject(string prefabPath)
    {
        var obj = Instantiate(Resources.Load(prefabPath)) as GameObject;
        obj.transform.SetParent(REDISOMap.ISOTileContainer.transform);
        var dustEffect = obj.GetComponent<DustEffect>();
        // The effect gets CacheDustEffect as its return path, so it can put itself back into the
        // dust pool.
        dustEffect.CacheEffectCallback = CacheDustEffect;
        return dustEffect;
    }

    /// <summary>
    /// Row-major index into the 6 by 6 grid: tile (2, 3) gives 3 * 6 + 2 = 20, so grid tiles map to
    /// keys 0 through 35.
    /// </summary>
    protected int GetMapObjectKey(int x, int y)
    {
        return y * GRID_SIZE + x;
    }
    
    /// <summary>
    /// A missing top image aborts with an error and leaves the object's sprites unchanged. A
    /// missing second mid image falls back to the first, the white images are optional, and the
    /// mid, bottom and shadow images are looked up directly.
    /// </summary>
    protected void AssignStructureSprites(IStructureSpriteInfo structureSprites, REDISOBuildingMapObject tmo)
    {
        if (!SpriteDictionary.ContainsKey(structureSprites.TopImage))
        {
            LogService.LogError(string.Format("Failed to assign structureSprites for structure id : {0}", structureSprites.StructureId));
            return;
        }
        
        tmo.TopSprite = SpriteDictionary[structureSprites.TopImage];
        tmo.MidSprite1 = SpriteDictionary[structureSprites.MidImage1];
        if (SpriteDictionary.ContainsKey(structureSprites.MidImage2))
        {
            tmo.MidSprite2 = SpriteDictionary[structureSprites.MidImage2];
        }
        else
        {
            tmo.MidSprite2 = SpriteDictionary[structureSprites.MidImage1];
        }

        if (SpriteDictionary.ContainsKey(structureSprites.MidWhiteImage1))
        {
            tmo.MidWhiteSprite1 = SpriteDictionary[structureSprites.MidWhiteImage1];
        }

        if (SpriteDictionary.ContainsKey(structureSprites.MidWhiteImage2))
        {
            tmo.MidWhiteSprite2 = SpriteDictionary[structureSprites.MidWhiteImage2];
        }
        
        tmo.BottomSprite = SpriteDictionary[structureSprites.BottomImage];
        tmo.ShadowSprite = SpriteDictionary[structureSprites.ShadowImage];
        tmo.PatternType = structureSprites.PatternType;
    }

    /// <summary>
    /// Places every prop of the given layout; ids that GetProp does not know are skipped by
    /// AddProp.
    /// </summary>
    public void InitProps(int mapPropLayoutId, bool isAnimate = true)
    {
        var propLayoutList = UserMapService.GetMapPropLayout(mapPropLayoutId);
        foreach (var mpl in propLayoutList)
        {
            AddProp(mpl.X, mpl.Y, mpl.PropId, isAnimate);
        }
    }
    
    public Vector3 MapRootPosition
    {
        get
        {
            return transform.position;
        }
    }

    /// <summary>
    /// Prop tiles switch in dictionary order, each starting 0.02 seconds after the one before, and
    /// the scenery continues from the accumulated delay: with 5 props the scenery starts at 0.1.
    /// Only animated changes play a sound, the winter one for Winter and WinterCarbon.
    /// </summary>
    private void ChangeSeason(SeasonEnum season, bool isAnimate = true)
    {
        _currentSeason = season;
        var delay = 0f;
        foreach (var tmo in _mapObjectDictionary.Values)
        {
            if (tmo.TileType == TileMapObjectType.Prop)
            {
                var pmo = (REDISOPropMapObject) tmo;
                if (pmo != null)
                {
                    pmo.SetSeason(season, delay, isAnimate);
                }

                delay += 0.02f;
            }
        }

        SceneryManager.SetSeason(season, delay, isAnimate);

        if (isAnimate)
        {
            if (season == SeasonEnum.Winter || season == SeasonEnum.WinterCarbon)
            {
                SoundManager.PlayWinterSeasonChange();
            }
            else
            {
                SoundManager.PlaySeasonChange();
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole map from data: clears it, lays out the service's default props without
    /// animation, then places the user's grid objects, which replace any layout prop on the same
    /// tile, and ends in Spring with no animation.
    /// </summary>
    private void LoadMap()
    {
        ClearMap();

        InitProps(UserMapService.MapPropLayoutId, false);
        
        foreach (var userMapObject in _userMapGridObjects.Values)
        {
            switch (userMapObject.ObjectType)
            {
                case MapObjectType.Structure:
                    AddStructure(userMapObject.X, userMapObject.Y, userMapObject.ObjectId, userMapObject.ObjectLevel, false);
                    break;
                case MapObjectType.Prop:
                    AddProp(userMapObject.X, userMapObject.Y, userMapObject.ObjectId, false);
                    break;
            }
        }
        
        ChangeSeason(SeasonEnum.Spring, false);
    }
}
