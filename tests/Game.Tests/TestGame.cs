using System;
using System.IO;
using System.Linq;
using RED.Service;
using UnityEngine;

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
