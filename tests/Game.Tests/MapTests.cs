using System.Collections.Generic;
using System.Linq;
using Melsatra.ISOMap;
using RED.Models;
using RED.Service;
using UnityEngine;
using Xunit;

public class MapTests
{
    static MapManager Map(string name)
    {
        return GameObject.Find(name).GetComponent<MapManager>();
    }

    // The objects placed on the map, by name: "x_y" for structures, "x_y_prop" for props.
    static Dictionary<string, REDISOTileMapObject> Placed(MapManager map)
    {
        var container = map.REDISOMap.ISOTileContainer.transform;
        var placed = new Dictionary<string, REDISOTileMapObject>();
        for (int i = 0; i < container.childCount; i++)
        {
            var tmo = container.GetChild(i).GetComponents<REDISOTileMapObject>().FirstOrDefault();
            if (tmo != null)
            {
                placed.Add(tmo.name, tmo);
            }
        }
        return placed;
    }

    static UserMapObject Structure(Dictionary<int, UserMapObject> grid)
    {
        return grid.Values.Single(o => o.ObjectType == MapObjectType.Structure);
    }

    [Fact]
    public void NewGameLaysTheLayoutProps()
    {
        using var game = new TestGame();
        var user = game.UserService;
        var map = Map("MapManager");
        game.ViewManager.StartNewGame();

        var layout = user.GetMapPropLayout(user.MapPropLayoutId);
        Assert.NotEmpty(layout);
        var placed = Placed(map);
        Assert.Equal(layout.Select(p => $"{p.X}_{p.Y}_prop").OrderBy(n => n), placed.Keys.OrderBy(n => n));
        foreach (var p in layout)
        {
            var prop = placed[$"{p.X}_{p.Y}_prop"];
            Assert.IsType<REDISOPropMapObject>(prop);
            Assert.Equal(map.REDISOMap.GetTileCenter(p.X, p.Y).x, prop.transform.localPosition.x);
            Assert.Equal(map.REDISOMap.GetTileCenter(p.X, p.Y).y, prop.transform.localPosition.y);
            // Each season has its sprite from the map's art folder.
            Assert.Equal(Season.SeasonSpriteNames.Select(season => string.Format(user.GetProp(p.PropId).SpriteName, season)),
                ((REDISOPropMapObject)prop).SeasonSprites.Select(sprite => sprite?.name));
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuildingStandsOnTheChosenTileAndFollowsItsLevelAndRemoval()
    {
        using var game = new TestGame();
        var user = game.UserService;
        var map = Map("MapManager");
        game.ViewManager.StartNewGame();
        // A non-eco building releases carbon when built, which its map object shows as an effect.
        user.BuildStructure(false);

        var cell = Structure(user.UserMapGridObjects);
        var building = Assert.IsType<REDISOBuildingMapObject>(Placed(map)[$"{cell.X}_{cell.Y}"]);
        Assert.Equal(map.REDISOMap.GetTileCenter(cell.X, cell.Y).x, building.transform.localPosition.x);
        var structure = user.GetStructure(cell.ObjectId);
        Assert.Equal(structure.TopImage, building.TopSprite?.name);
        Assert.Equal(structure.PatternType, building.PatternType);
        Engine.RunSeconds(1f);
        // Shadow, bottom, one floor per level, top.
        Assert.Equal(cell.ObjectLevel + 3, building.SpriteRenderers.Length);

        // A million citizens' carbon would offer the emergency video, which holds the game until answered.
        user.CanPlayVideoInCarbon = false;
        user.GetDebugManager().ChangePopulation(1000000);
        int raised = cell.ObjectLevel;
        Assert.True(raised > 1);
        Engine.RunSeconds(1f);
        Assert.Equal(raised + 3, building.SpriteRenderers.Length);

        // The city shrinks, staying above the 1,000 citizens its building came with: lost floors go back to the block pool.
        user.SetTutorialFlag(TutorialFlag.Finish);
        Assert.True(Engine.RunUntil(() =>
        {
            user.UserCityState.Growth = -0.3f;
            return cell.ObjectLevel < raised;
        }));
        Engine.RunSeconds(1f);
        Assert.Equal(cell.ObjectLevel + 3, building.SpriteRenderers.Length);
        Assert.Equal(raised - cell.ObjectLevel, map.BlockCache.transform.childCount);

        user.RemoveAllStructures();
        Assert.DoesNotContain($"{cell.X}_{cell.Y}", Placed(map).Keys);
        Engine.RunSeconds(1f);
        Assert.Same(map.StructureCache.transform, building.transform.parent);
        Assert.Equal(raised + 3, map.BlockCache.transform.childCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PropsWithNoPlaceOnTheMapOrItsRingAreSkipped()
    {
        using var game = new TestGame(false);
        game.Launch();
        // The scenery ring has a prop at (6, 1) and none at (6, 0).
        var ring = GameObject.Find("MapManagerScenery").GetComponent<SceneryManager>().OuterGridPropArray[0];
        ring.TileIndexX = MapManager.GRID_SIZE;
        ring.TileIndexY = 1;
        game.WaitUntilLoaded();
        var map = Map("MapManager");
        game.ViewManager.StartNewGame();
        var placed = Placed(map).Keys.ToList();

        map.AddProp(MapManager.GRID_SIZE, 0, 1);
        // Past the map's edge the prop finds no tile and goes back to the pool.
        map.AddProp(MapManager.GRID_SIZE + 1, MapManager.GRID_SIZE + 1, 1);
        Assert.Equal(placed, Placed(map).Keys);
        Assert.Equal(1, map.PropCache.transform.childCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuildingLoggedAfterARemovalOfItsTileStands()
    {
        using var game = new TestGame();
        var user = game.UserService;
        var map = Map("MapManager");
        game.ViewManager.StartNewGame();
        user.BuildStructure(true);
        var cell = Structure(user.UserMapGridObjects);

        // The map reads both entries in one pass: the tile's building is removed, then one is built there.
        user.UserMapChangeLog.Add(new UserMapChangeLog(UserMapChangeType.Remove, cell));
        user.UserMapChangeLog.Add(new UserMapChangeLog(UserMapChangeType.Add, cell));
        user.TriggerMapChange = true;
        Assert.Contains($"{cell.X}_{cell.Y}", Placed(map).Keys);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SeasonChangeSwapsTheSeasonalSprites()
    {
        using var game = new TestGame();
        var user = game.UserService;
        var map = Map("MapManager");
        game.ViewManager.StartNewGame();
        var scenery = map.SceneryManager.SeasonalObjects[0];

        user.SetTutorialFlag(TutorialFlag.Finish);
        Assert.True(Engine.RunUntil(() => user.ClimateStatus.CurrentSeason != Season.SeasonEnum.Spring));
        Engine.RunSeconds(1f);
        Assert.Same(scenery.SeasonSprites[(int)user.ClimateStatus.CurrentSeason], scenery.SpriteRenderer.sprite);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HighScoreMapShowsTheSavedBestCity()
    {
        using var game = new TestGame();
        var user = game.UserService;
        var map = Map("MapManager");
        game.ViewManager.StartNewGame();
        user.BuildStructure(true);
        var cell = Structure(user.UserMapGridObjects);
        var tile = $"{cell.X}_{cell.Y}";

        // At the end of a game the result screen shows the city on the high-score map and keeps
        // it as the best city.
        user.SaveCurrentGameSnapshot();
        user.LoadMapSnapshot();
        user.SaveHighScoreSnapshot();
        Assert.Contains(tile, Placed(Map("HighScoreMapManager")).Keys);

        // A new game clears the map and pools the building as a structure.
        var building = Placed(map)[tile];
        game.ViewManager.StartNewGame();
        Assert.DoesNotContain(tile, Placed(map).Keys);
        Assert.Same(map.StructureCache.transform, building.transform.parent);

        // The next start opens the menu, with the best city on the map behind it.
        game.Restart();
        Assert.True(game.IsOpen<StartMenuView>());
        Assert.Contains(tile, Placed(Map("MapManager")).Keys);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CharacterPreviewQueuesItsAnimationsAndIsReusedFromTheCache()
    {
        using var game = new TestGame();
        var selected = new CharacterSelected();
        var container = new GameObject("CharacterContainer").AddComponent<CharacterContainer>();
        container.Init(selected, game.ViewManager.CacheManager);
        selected.SetCharacterId(101);
        var animator = container.GetComponentInChildren<CharacterAnimator>();
        Assert.Equal("idle", animator.CurrentAnimation);

        // Thinking plays once from idle, then idle loops again; a callback runs when its
        // animation completes.
        selected.PlayAnimation(CharacterAnimationIndex.Thinking, false);
        Assert.Equal("thinking", animator.CurrentAnimation);
        Engine.RunSeconds(1.5f);
        Assert.Equal("idle", animator.CurrentAnimation);
        bool done = false;
        selected.PlayAnimation(CharacterAnimationIndex.Pitching, false, () => done = true);
        Engine.RunSeconds(1.5f);
        Assert.True(done);

        // Another character replaces it; coming back takes the first one from the cache.
        selected.SetCharacterId(201);
        Assert.NotSame(animator, container.GetComponentInChildren<CharacterAnimator>());
        selected.SetCharacterId(101);
        Assert.Same(animator, container.GetComponentInChildren<CharacterAnimator>());
        Assert.Equal("idle", animator.CurrentAnimation);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpriteAnimationPlaysOnceToItsEndOrUntilStopped()
    {
        using var game = new TestGame();
        var animator = new GameObject("Animator").AddComponent<Melsatra.Animation.SpriteAnimator>();
        var once = new Melsatra.Animation.AnimationInfo { Name = "once", Frames = new Sprite[3] };
        animator.Animations = new[] { once };
        animator.Init();

        animator.Play("once", false);
        Assert.True(animator.IsPlaying);
        Engine.RunSeconds(0.5f);
        Assert.True(once.IsAnimationEnd());
        Assert.False(animator.IsPlaying);

        // Played again it starts over; a loop plays until it is stopped.
        animator.Play("once", true);
        Assert.False(once.IsAnimationEnd());
        Engine.RunSeconds(0.5f);
        Assert.True(animator.IsPlaying);
        animator.Stop();
        Assert.False(animator.IsPlaying);
    }

    // The map follows UserService's trigger properties, whose getters return a constant: a
    // subscription must fire on every notification of its property, and no more once disposed.
    [Fact]
    public void SubscriptionFiresOnEveryNotificationUntilDisposed()
    {
        var user = new UserService();
        int calls = 0;
        var subscription = Melsatra.PropertyWeakSubscription.Subscribe(user, () => user.TriggerMapChange, () => calls++);
        user.TriggerMapChange = true;
        user.TriggerMapChange = true;
        user.TriggerHighScoreMapChange = true;
        Assert.Equal(2, calls);
        subscription.Dispose();
        user.TriggerMapChange = true;
        Assert.Equal(2, calls);
    }
}
