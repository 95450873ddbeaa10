using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh from the host's scenes: no saved data, simulated time from
/// zero and fixed random draws. Commands are the host's typed commands.
/// </summary>
public abstract class HostTest : IDisposable
{
    static HostTest() { Scenes.RegisterAll(); }

    protected HostTest()
    {
        Player.PrefsFile = Path.Combine(Path.GetTempPath(), "bubble-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        Player.Reset();
        UnityEngine.Random.InitState(1);
        ApplicationModel.levels = null;
        ApplicationModel.currentLevel = null;
        ApplicationModel.debug = false;
        ApplicationModel.remindUserCannotNext = false;
        ApplicationModel.GetStarNumOfLevels();
        ApplicationModel.GetItemCount();
        ApplicationModel.GetChallengeTimesOfLevels();
        ApplicationModel.GetSettingData();
        Player.LoadScene("Loading");
    }

    public void Dispose()
    {
        Player.Reset();
        File.Delete(Player.PrefsFile);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Commands.Run(command);
    }

    /// <summary>Plays a level as the map's button does, and waits until shooting is unlocked.</summary>
    protected static void StartLevel(int levelId)
    {
        ApplicationModel.currentLevel = ApplicationModel.levels[levelId - 1];
        Player.LoadScene("Game");
        Run("wait 6");
    }

    protected static bool Logged(string text) => Player.Log.Exists(line => line.Contains(text));

    protected static GameObject Find(string path) => Player.Find(path);
    protected static string Text(string path) => Find(path).GetComponent<Text>().text;
    protected static bool Active(string path) => Find(path).activeInHierarchy;
    protected static float PanelX(string path) => Find(path).GetComponent<RectTransform>().offsetMin.x;

    /// <summary>A saved star list (threes, then the rest) that adds up to the total.</summary>
    protected static string Stars(int total) =>
        "[" + string.Join(",", Enumerable.Repeat(3, total / 3).Concat(total % 3 > 0 ? new[] { total % 3 } : new int[0])) + "]";
}
