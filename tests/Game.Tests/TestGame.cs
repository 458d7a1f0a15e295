using System;
using System.IO;
using System.Linq;
using RED.Service;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The game started as host/ starts it, on a fresh data folder of its own (the cloud stand-in's
/// folder sits beside it, so it is fresh too). Restart quits and starts again on the same folder.
/// </summary>
public sealed class TestGame : IDisposable
{
    readonly string _root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public string DataPath { get { return Path.Combine(_root, "data"); } }

    public TestGame(bool start = true)
    {
        Directory.CreateDirectory(DataPath);
        if (start)
        {
            Start();
        }
    }

    /// <summary>Builds the scene without running a frame.</summary>
    public void Launch()
    {
        Engine.Reset();
        Application.persistentDataPath = DataPath;
        MainScene.Build();
    }

    /// <summary>Runs frames until the loading view has closed.</summary>
    public void WaitUntilLoaded()
    {
        if (!Engine.RunUntil(() => ViewManager.UserDataService != null && !IsOpen<LoadingView>(), 3000))
        {
            throw new Exception("The game did not finish loading:\n" + string.Join("\n", Engine.Errors));
        }
    }

    public void Start()
    {
        Launch();
        WaitUntilLoaded();
    }

    public void Restart()
    {
        Engine.Quit();
        Start();
    }

    /// <summary>The game on its second start, in the menu (What's New on top of it).</summary>
    public static TestGame InMenu()
    {
        var game = new TestGame();
        game.Restart();
        return game;
    }

    /// <summary>A game started from the menu with these tutorial steps done (all by default; Finish starts the clock).</summary>
    public static TestGame InCity(TutorialFlag? done = null)
    {
        var game = new TestGame();
        game.UserService.SetTutorialFlag(done ?? Enum.GetValues<TutorialFlag>().Aggregate((all, flag) => all | flag));
        game.Restart();
        game.View<MenuPanelView>().OnStartNewGameClicked();
        Assert.True(game.IsOpen<MainGameView>());
        return game;
    }

    /// <summary>Opens the settings from the menu and waits until they are shown.</summary>
    public SettingView OpenSettings()
    {
        View<StartMenuView>().OnSettingsCLicked();
        var settings = View<SettingView>();
        WaitShown(settings.UIAnimation);
        return settings;
    }

    public static void WaitShown(UIAnimation animation)
    {
        Assert.True(Engine.RunUntil(() => !animation.IsPlaying, 300));
    }

    /// <summary>What the game prints while action runs (the platform stand-ins print what they would show).</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    public long Gems { get { return UserService.GetUserData().GetGem(); } }

    /// <summary>Buys a product as the store views do, answered paid; returns whether it was granted.</summary>
    public bool BuyPaid(int iapStoreId)
    {
        bool? granted = null;
        StandInStore.NextPurchasePaid = true;
        ViewManager.IapManager.Purchase(iapStoreId, (id, ok) => granted = ok);
        Assert.True(Engine.RunUntil(() => granted != null, 30));
        return granted.Value;
    }

    public ViewManager ViewManager { get { return GameObject.Find("ViewManager").GetComponent<ViewManager>(); } }

    public UserService UserService { get { return (UserService)ViewManager.UserDataService; } }

    /// <summary>The scene's view or popup of exactly this class (the first, if the ViewManager holds two).</summary>
    public T View<T>() where T : DefaultView
    {
        return UnityEngine.Object.FindObjectsOfType<T>(true).First(v => v.GetType() == typeof(T));
    }

    public bool IsOpen<T>() where T : DefaultView
    {
        return View<T>().gameObject.activeSelf;
    }

    public void PressKey(KeyCode key)
    {
        Input.PressKey(key);
        Engine.RunFrames(2);
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }
}
