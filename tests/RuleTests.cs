using System;
using System.Collections.Generic;
using System.Linq;
using EasyMobile;
using UnityEngine;
using Xunit;

/// <summary>Rules the menus rest on: star gates and locks, item counts,
/// challenge padding, analytics id splitting, number parsing and first-happen time.</summary>
public class RuleTests : MenuTest
{
    // Under 23 stars level 12 on is locked, under 50 level 23 on, always level 34 on; the divider counts the
    // stars to the next gate (the reminder shows the same count, 0 past the last gate) and the map ends at it.
    [Theory]
    [InlineData(22, 12, 1, 2034)]
    [InlineData(23, 23, 27, 3912)]
    [InlineData(49, 23, 1, 3912)]
    [InlineData(50, 34, 0, 6222)]
    public void StarGatesLockLevelsOnTheMap(int total, int firstLocked, int more, float height)
    {
        ApplicationModel.remindUserCannotNext = true;
        Map(Stars(total));
        Assert.Equal(total.ToString(), Text("Canvas/Map/TotalStars/Num"));
        Assert.True(Active(Lv + (firstLocked - 1) + "/Text"));
        Assert.NotEqual("btnDeActive", SpriteOf(Lv + (firstLocked - 1)));
        foreach (int level in new[] { firstLocked, 34, 40 })
        {
            Assert.False(Active(Lv + level + "/Text"));
            Assert.Equal("btnDeActive", SpriteOf(Lv + level));
            Assert.False(Interactable(Lv + level));
        }
        Assert.Equal(total < 50, Active("Canvas/Map/Content/Dividing/Locked"));
        Assert.Equal(total >= 50, Active("Canvas/Map/Content/Dividing/Unlocked"));
        if (total < 50) Assert.Equal("COLLECT " + more + " MORE", Text("Canvas/Map/Content/Dividing/Locked/Text"));
        Assert.Equal("COLLECT " + more + " MORE", Text("Canvas/Remind/Text"));
        Assert.False(ApplicationModel.remindUserCannotNext);
        Assert.Equal(height, Find("Canvas/Map/Content").GetComponent<RectTransform>().sizeDelta.y);
    }

    static (int laser, int resurrection) Saved()
    {
        ApplicationModel.GetItemCount();
        return (ApplicationModel.itemCount.laserCount, ApplicationModel.itemCount.resurectionCount);
    }

    // Each product adds its count of each item and shows it; an unknown product adds nothing.
    [Theory]
    [InlineData("get5items", 5)]
    [InlineData("get100items", 100)]
    [InlineData("get7items", 0)]
    public void PaidProductAddsItsCount(string product, int count)
    {
        Map();
        InAppPurchasing.CompletePurchaseForTest(new IAPProduct { Name = product });
        Assert.Equal((count, count), Saved());
        Assert.Equal(count > 0 ? "+ " + count : "", Text(W + "GetItemWindowAfterPurchase/Panel/Resurrection/Num"));
        Assert.Equal(count == 0, Logged(" is missing!"));
    }

    [Fact]
    public void ChallengeCountsArePaddedPerLevel()
    {
        PlayerPrefs.SetString("challengeTimesOfLevels", "[4,2]");
        ApplicationModel.GetChallengeTimesOfLevels();
        var counts = ApplicationModel.challengeTimesOfLevels;
        Assert.Equal(ApplicationModel.levels.Count, counts.Count);
        Assert.Equal(new[] { 4, 2 }, counts.Take(2));
        Assert.All(counts.Skip(2), c => Assert.Equal(0, c));
        ApplicationModel.levels = ApplicationModel.levels.Concat(ApplicationModel.levels).ToList();
        ApplicationModel.GetChallengeTimesOfLevels();
        Assert.Equal(ApplicationModel.levels.Count, ApplicationModel.challengeTimesOfLevels.Count);
    }

    // Ids of laps/rings/cubes with three parts or more are split into gametype, gamemode and the rest.
    [Theory]
    [InlineData("rings_easy_level_win", "level_win gametype=rings gamemode=easy")]
    [InlineData("cubes_x_a_b_c", "a_b_c gametype=cubes gamemode=x")]
    [InlineData("rings_easy", "rings_easy")]
    [InlineData("level_win_now", "level_win_now")]
    public void AnalyticsIdsOfGameTypesAreSplit(string id, string expected)
    {
        string name = expected.Split(' ')[0], split = expected.Substring(name.Length);
        StatisticsController.Instance.LogEventCalculate(id, 3);
        Assert.Equal("Analytics: " + name + " event_aggregate_type=calculation value=3" + split, Player.Log.Last());
        StatisticsController.Instance.LogEventWithFirebaseRetention(id);
        Assert.Matches("^Analytics: " + name + " event_aggregate_type=count first_happen_time=\\d+000000" + split + "$", Player.Log.Last());
    }

    // Numeric strings (invariant, exponent, decimal point) go as numbers; anything else as text.
    [Fact]
    public void NumericParameterStringsAreSentAsNumbers()
    {
        var values = new Dictionary<string, string> { ["a"] = "1e3", ["b"] = "2.50", ["d"] = "1,5", ["e"] = "0x10" };
        StatisticsController.Instance.LogEventWithParamCount("evt", values);
        Assert.Equal("Analytics: evt a=1000 b=2.5 d=1,5 e=0x10 event_aggregate_type=count", Player.Log.Last());
    }

    static string FirstHappen(string id)
    {
        StatisticsController.Instance.LogEventWithFirebaseRetention(id);
        var line = Player.Log.Last();
        int at = line.IndexOf("first_happen_time=") + 18;
        return line.Substring(at).Split(' ')[0];
    }

    // A stored time is kept; a new id is stamped with the current Unix seconds once, saved, and kept after a restart.
    [Fact]
    public void FirstHappenTimeIsStampedOnceAndKept()
    {
        PlayerPrefs.SetString("first_happen_time", "{\"open\":1000}");
        Player.Reset();
        Player.LoadScene("Loading");
        Assert.Equal("1000000000", FirstHappen("open"));
        long before = (long)StatisticsController.GetUTCCurrentTimeStamp(false);
        string first = FirstHappen("level_start");
        long after = (long)StatisticsController.GetUTCCurrentTimeStamp(false);
        Assert.InRange(long.Parse(first) / 1000000, before, after);
        Assert.Equal(first, FirstHappen("level_start"));
        Assert.Contains("\"level_start\":" + long.Parse(first) / 1000000, PlayerPrefs.GetString("first_happen_time"));
        Player.Reset();
        Player.LoadScene("Loading");
        Assert.Equal(first, FirstHappen("level_start"));
        Assert.Equal("1000000000", FirstHappen("open"));
    }
}
