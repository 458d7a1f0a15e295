using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A fresh, empty data folder for a test: the engine stand-in is reset and
/// Application.persistentDataPath (the player's database files and PlayerPrefs) points at a new
/// temporary folder.
/// </summary>
public static class TestData
{
    public static string NewDataFolder()
    {
        Engine.Reset();
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = path;
        return path;
    }
}
