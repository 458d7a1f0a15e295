// The engine's part of the game: builds the main scene and runs the frame loop.
// Usage: dotnet run --project host -- [dataDir] [seconds]
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Melsatra;
using UnityEngine;

public static class MainScene
{
    /// <summary>
    /// The main scene as the editor holds it: the managers GameManager finds by name, each view and
    /// popup of the ViewManager on its own object under the canvas (hidden until it is opened), and
    /// the GameManager with the details of this build.
    /// </summary>
    public static void Build()
    {
        Engine.LoadScene(() =>
        {
            GameObject canvas = new GameObject("Canvas");
            GameObject viewManagerObject = new GameObject("ViewManager");
            ViewManager viewManager = viewManagerObject.AddComponent<ViewManager>();
            viewManagerObject.AddComponent<SoundManager>();
            viewManagerObject.AddComponent<EffectManager>();
            viewManagerObject.AddComponent<CacheManager>();
            PoolManager pool = new GameObject("PoolManager").AddComponent<PoolManager>();
            pool.CacheDataInfoArr = new[] { EffectManager.TextAnimationEffect, EffectManager.PausableTextAnimationEffect, EffectManager.CoinEffect, EffectManager.GemEffect }
                .Select(name => new PoolManager.CacheDataInfo { Name = name, Prefab = Resources.Load<GameObject>("Effects/" + name), MaxCache = 5 }).ToArray();
            foreach (FieldInfo field in typeof(ViewManager).GetFields())
            {
                if (typeof(DefaultView).IsAssignableFrom(field.FieldType))
                {
                    GameObject viewObject = new GameObject(field.Name);
                    viewObject.transform.SetParent(canvas.transform, false);
                    viewObject.SetActive(false);
                    field.SetValue(viewManager, viewObject.AddComponent(field.FieldType));
                }
            }
            // The settings list: one row per setting, music and sound with an on/off switch.
            var settingRows = new System.Collections.Generic.List<SettingElementView>();
            foreach (SettingElementView.SettingIndex index in Enum.GetValues(typeof(SettingElementView.SettingIndex)))
            {
                GameObject row = new GameObject(index.ToString());
                row.transform.SetParent(viewManager.SettingView.transform, false);
                SettingElementView element = index <= SettingElementView.SettingIndex.Sound ? row.AddComponent<SettingOnOffElement>() : row.AddComponent<SettingElementView>();
                element.Index = index;
                settingRows.Add(element);
            }
            viewManager.SettingView.SettingElementViews = settingRows.ToArray();
            // The builder's eco button is the eco card's build button.
            viewManager.BuildStructureView.BtnEcoBuild = viewManager.BuildStructureView.EcoStructureCardView.BtnBuild;
            // The collection detail page and the gained-item popup have a look for each collection type.
            viewManager.CollectionDetailsView.UIConfig = ((CollectionType[])Enum.GetValues(typeof(CollectionType)))
                .Select(type => new CollectionDetailsUIConfig { Name = type.ToString(), Type = type }).ToArray();
            viewManager.GainItemPopup.UIConfig = ((CollectionType[])Enum.GetValues(typeof(CollectionType)))
                .Select(type => new GainItemPopup.GachaUIConfig { Name = type.ToString(), Type = type }).ToArray();
            // Each collection page has a header for its category.
            viewManager.CollectionSubcategoryView.CollectionSubcategoryHeaderInfo = ((Category[])Enum.GetValues(typeof(Category)))
                .Select(category => new CollectionSubcategoryHeaderInfo { Name = category.ToString(), Category = category }).ToArray();
            // Each news ticker headline carries its text on its own object, which the ticker moves.
            foreach (NewsHeadlineElementView headline in viewManager.MainGameView.NewsHeadlineContainer.TextList)
            {
                headline.Text = headline.GetComponent<UnityEngine.UI.Text>();
            }

            // The map's prop prefab holds the prop tile type.
            ((GameObject)Resources.Load("Prefabs/Tile/PropPrefab")).GetComponent<Melsatra.ISOMap.REDISOPropMapObject>().TileType = Melsatra.ISOMap.TileMapObjectType.Prop;
            // Each map has its own scenery (the outer ring of props).
            foreach (MapManager map in new MapManager[] { new GameObject("MapManager").AddComponent<MapManager>(), new GameObject("HighScoreMapManager").AddComponent<HighScoreMapManager>() })
            {
                map.SceneryManager = new GameObject(map.name + "Scenery").AddComponent<SceneryManager>();
            }

            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            gameManager.ApplicationSkin = ApplicationSkin.Default;
            gameManager.ApplicationDetailsSettings = Details();
        });
    }

    /// <summary>The details of this build, as the GameManager of the scene holds them.</summary>
    public static REDApplicationDetails[] Details()
    {
        return new REDApplicationDetails[] {
            new REDApplicationDetails {
                ApplicationVersion = "1.0.0",
                SkinName = "Default",
                EnableCheat = false,
                LogLevel = 2,
                AndroidInfo = new AndroidInfo { LeaderboardId = "leaderboard_population" },
                AndroidIapKey = "store-public-key",
                AndroidPluginInfo = new PluginInfo {
                    IronSourceInfo = new IronSourceInfo {
                        AppId = "ironsource-app",
                        ZoneInfo = new IronSourceZoneInfo[] {
                            new IronSourceZoneInfo { Name = "InGame", ZoneID = "InGame" },
                            new IronSourceZoneInfo { Name = "FreeSpin", ZoneID = "FreeSpin" }
                        }
                    }
                }
            }
        };
    }
}

public static class Program
{
    /// <summary>
    /// Runs the game in real time on the data folder args[0] (default ./data) until it quits, or
    /// for args[1] seconds, then quits it as the platform would (OnApplicationQuit).
    /// </summary>
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : float.PositiveInfinity;

        MainScene.Build();
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; !Engine.QuitRequested && (frame - 1) * Engine.FrameDeltaTime < seconds; frame++)
        {
            Engine.RunFrames(1);
            int wait = (int)(frame * Engine.FrameDeltaTime * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
        Engine.Quit();
    }
}
