using System;
using System.Collections.Generic;
using System.Linq;
using EasyMobile;
using UnityEngine;
using Xunit;

/// <summary>Rules the menu-side jobs rest on: star gates and locks, next playable level, item counts,
/// challenge padding, analytics id splitting, number parsing and first-happen time, safe area.</summary>
public class RuleTests : MenuTest
{
    static string Stars(int total) =>
        "[" + string.Join(",", Enumerable.Repeat(3, total / 3).Concat(total % 3 > 0 ? new[] { total % 3 } : new int[0])) + "]";

    // Under 23 stars level 12 on is locked, under 50 level 23 on, always level 34 on; the divider counts the
    // stars to the next gate (the reminder shows the same count, 0 past the last gate) and the map ends at it.
    [Theory]
    [InlineData(0, 12, 23, 2034)]
    [InlineData(22, 12, 1, 2034)]
    [InlineData(23, 23, 27, 3912)]
    [InlineData(49, 23, 1, 3912)]
    [InlineData(50, 34, 0, 6222)]
    [InlineData(99, 34, 0, 6222)]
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

    // The level after the last cleared one is playable (also after a 0-star clear); the one after it is not.
    [Fact]
    public void OnlyTheNextLevelPastTheClearedOnesIsPlayable()
    {
        Map("[3,0]");
        Assert.False(Active(Lv + "2/stars/fills/Fill1"));
        Assert.True(Active(Lv + "3/stars"));
        Run("tap " + Lv + "4", "wait 1");
        Assert.True(Logged("Tap " + Lv + "4: not interactable"));
        Assert.NotNull(Find("Canvas/Map"));
        Run("tap " + Lv + "3", "wait 1");
        Assert.Null(Find("Canvas/Map"));
        Assert.Equal(3, ApplicationModel.currentLevel.levelId);
    }

    sealed class Events : IDisposable
    {
        public int Laser, Resurrection;
        readonly Action l, r;
        public Events()
        {
            l = () => Laser++;
            r = () => Resurrection++;
            ApplicationModel.LaserCountChangedEvent += l;
            ApplicationModel.ResurrectionCountChangedEvent += r;
        }
        public void Dispose()
        {
            ApplicationModel.LaserCountChangedEvent -= l;
            ApplicationModel.ResurrectionCountChangedEvent -= r;
        }
    }

    static (int laser, int resurrection) Saved()
    {
        ApplicationModel.GetItemCount();
        return (ApplicationModel.itemCount.laserCount, ApplicationModel.itemCount.resurectionCount);
    }

    // GetItem returns 1 for a laser and 2 for a resurrection: the count, its event and the saved value follow.
    [Fact]
    public void GetItemAddsTheItemItReturns()
    {
        int lasers = 0, resurrections = 0;
        using var events = new Events();
        for (int i = 0; i < 20; i++)
        {
            int item = ApplicationModel.GetItem("turntable");
            Assert.InRange(item, 1, 2);
            if (item == 1) lasers++; else resurrections++;
            Assert.EndsWith("name=" + (item == 1 ? "Laser" : "Resurrection") + " quantity=1", Player.Log.Last());
        }
        Assert.True(lasers > 0 && resurrections > 0);
        Assert.Equal((lasers, resurrections), Saved());
        Assert.Equal(lasers, events.Laser);
        Assert.Equal(resurrections, events.Resurrection);
    }

    [Fact]
    public void UseItemAndPurchaseChangeCountsAndRaiseEvents()
    {
        ApplicationModel.currentLevel = ApplicationModel.levels[6];
        using var events = new Events();
        ApplicationModel.GetItemsThroughPurchase("purchase", 5);
        Assert.Equal((5, 5), Saved());
        Assert.Equal((1, 1), (events.Laser, events.Resurrection));
        Assert.True(Logged("Analytics: obtain_prop stage=purchase name=Laser quantity=5"));
        Assert.True(Logged("Analytics: obtain_prop stage=purchase name=Resurrection quantity=5"));
        ApplicationModel.UseItem(ApplicationModel.ItemName.Resurrection);
        Assert.Equal((5, 4), Saved());
        Assert.Equal((1, 2), (events.Laser, events.Resurrection));
        Assert.True(Logged("Analytics: use_prop stage=7 name=Resurrection quantity=1"));
        ApplicationModel.UseItem(ApplicationModel.ItemName.Laser);
        Assert.Equal((4, 4), Saved());
        Assert.Equal((2, 2), (events.Laser, events.Resurrection));
    }

    // Each product adds its count of each item and shows it; an unknown product adds nothing.
    [Theory]
    [InlineData("get5items", 5)]
    [InlineData("get10items", 10)]
    [InlineData("get25items", 25)]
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

    // Job 21: ids of laps/rings/cubes with three parts or more are split into gametype, gamemode and the rest.
    [Theory]
    [InlineData("rings_easy_level_win", "level_win gametype=rings gamemode=easy")]
    [InlineData("laps_hard_go", "go gametype=laps gamemode=hard")]
    [InlineData("cubes_x_a_b_c", "a_b_c gametype=cubes gamemode=x")]
    [InlineData("rings_easy", "rings_easy")]
    [InlineData("level_win_now", "level_win_now")]
    [InlineData("Rings_easy_win", "Rings_easy_win")]
    public void AnalyticsIdsOfGameTypesAreSplit(string id, string expected)
    {
        string name = expected.Split(' ')[0], split = expected.Substring(name.Length);
        StatisticsController.Instance.LogEventCalculate(id, 3);
        Assert.Equal("Analytics: " + name + " event_aggregate_type=calculation value=3" + split, Player.Log.Last());
        StatisticsController.Instance.LogEventWithFirebaseRetention(id);
        Assert.Matches("^Analytics: " + name + " event_aggregate_type=count first_happen_time=\\d+000000" + split + "$", Player.Log.Last());
    }

    // Numeric strings (invariant, exponent, sign, decimal point) go as numbers; anything else as text.
    [Fact]
    public void NumericParameterStringsAreSentAsNumbers()
    {
        var values = new Dictionary<string, string> { ["a"] = "1e3", ["b"] = "2.50", ["c"] = "-7", ["d"] = "1,5", ["e"] = "0x10", ["f"] = "win" };
        StatisticsController.Instance.LogEventWithParamCount("evt", values);
        Assert.Equal("Analytics: evt a=1000 b=2.5 c=-7 d=1,5 e=0x10 f=win event_aggregate_type=count", Player.Log.Last());
        StatisticsController.Instance.LogEventWithParamListCalculation("calc", new Dictionary<string, string> { ["v"] = "3.0", ["event_aggregate_type"] = "x" });
        Assert.Equal("Analytics: calc v=3 event_aggregate_type=calculation", Player.Log.Last());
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

    // Job 24 rule: the anchors are the safe area over the screen (a notch of 100 px at the top, 20 at the bottom).
    [Fact]
    public void SafeAreaAnchorsFollowANotch()
    {
        var rt = Build.UI("Safe", Build.Canvas("Root"), 0, 0, 500, 500);
        var bounds = rt.gameObject.AddComponent<SetCanvasBounds>();
        typeof(SetCanvasBounds).GetMethod("ApplySafeArea", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(bounds, new object[] { new Rect(0, 20, 1080, 1800) });
        Assert.Equal(new Vector2(0, 20f / 1920), rt.anchorMin);
        Assert.Equal(new Vector2(1, 1820f / 1920), rt.anchorMax);
    }
}
