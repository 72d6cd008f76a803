using System;
using System.IO;
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the example's scene on a fresh data folder and plays it through the example's commands.
/// A script exception during a test fails it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "truck-" + Guid.NewGuid());
    protected Host host;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Engine.errors.Clear();
        host = new Host();
    }

    protected static GameMaster Game { get { return GameMaster.instance; } }
    protected static DataContainer Data { get { return DataContainer.instance; } }
    protected static RCCCarControllerV2 Car { get { return Game.playerCarGO.GetComponent<RCCCarControllerV2>(); } }

    protected string Do(params string[] commands)
    {
        string screen = null;
        foreach (string c in commands)
            screen = host.Do(c);
        return screen;
    }

    // Play, Career, Go, wheel steering, the ad's timeout, every tutorial message and the countdown.
    protected string StartCareer(int level = 0)
    {
        Do("click Play", "click Career");
        Data.currentLevel = level;
        Do("click Buy");
        Do(host.Screen().Contains("[Wheel]") ? "click Wheel" : "wait 0", "wait 6");
        while (host.Screen().Contains("[Close]"))
            Do("click Close");
        return Do("wait 3");
    }

    protected string StartFreeRide()
    {
        return Do("click Play", "click FreeRide", "click Buy", "wait 1");
    }

    protected void RestartGame()
    {
        Do("quit");
        host = new Host();
    }

    public void Dispose()
    {
        Engine.Quit();
        Assert.Empty(Engine.errors);
    }
}
