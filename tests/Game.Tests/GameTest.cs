using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets its own save folder and the scene that the start builds, driven by the start's commands.
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir;

    protected GameTest()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Engine.Reset();
    }

    // A launch on the saved progress; the first launch of a fresh save plays the tutorial, any other opens the menu.
    protected void Launch(bool firstLaunch = false)
    {
        if (!firstLaunch && !PlayerPrefs.HasKey("FIRST_APP_LAUNCH")) PlayerPrefs.SetInt("FIRST_APP_LAUNCH", 0);
        PlayerPrefs.Save();
        Scene.Build();
    }

    // Runs the start's commands in order and returns what they printed.
    protected static string Do(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) output += Host.Execute(command);
        return output;
    }

    protected static string Screen() { return Host.Screenshot(); }

    protected static T Get<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
