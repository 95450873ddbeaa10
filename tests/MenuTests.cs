/*
 * These tests drive the menu scenes with the host's typed commands and then read the result from
 * hierarchy paths, component state and the Player log. MenuTest writes saved progress to
 * PlayerPrefs before it loads SelectLevel, so the map builds from those values. Each test starts
 * from the fresh state that HostTest sets up. A test that needs an environment variable
 * (http_proxy, SAFE_AREA) clears it in a finally block so later tests run without it. Logged
 * searches the whole log, while LoggedSince counts only lines after a mark taken from
 * Player.Log.Count.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EasyMobile;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Helpers for the menu side: the level map loaded from saved progress, texts, sprites, log lines.</summary>
public abstract class MenuTest : HostTest
{
    /// <summary>
    /// Lv is a prefix that takes a level number, so Lv + "12" names level 12's button and Lv +
    /// "12/Text" names its label. W ends in a slash so a window name can be appended directly.
    /// </summary>
    protected const string Lv = "Canvas/Map/Content/Levels/Level", W = "Canvas/Windows/";

    // Saved progress (JSON as ApplicationModel keeps it), then the level map once its scene-change cover is gone.
    protected static void Map(string stars = null, string items = null)
    {
        // Each key is written only when its argument is given, so a plain Map() reloads with
        // whatever the earlier steps saved; the VIP and sound tests depend on that.
        if (stars != null) PlayerPrefs.SetString("starNumOfLevels", stars);
        if (items != null) PlayerPrefs.SetString("itemCount", items);
        Player.LoadScene("SelectLevel");
        Run("wait 1.5");
    }

    /// <summary>
    /// The null-conditional gives null when the Image has no sprite, so a name check fails its
    /// assertion instead of throwing.
    /// </summary>
    protected static string SpriteOf(string path) => Find(path).GetComponent<Image>().sprite?.name;
    protected static bool Interactable(string path) => Find(path).GetComponent<Button>().interactable;
    /// <summary>
    /// Skip(mark) drops the first mark lines. With mark taken as Player.Log.Count, only lines
    /// logged after that point are searched; for example, mark 20 checks from the 21st line on.
    /// </summary>
    protected static bool LoggedSince(int mark, string text) => Player.Log.Skip(mark).Any(l => l.Contains(text));
}

/// <summary>The menu scenes and the safe-area fit, played through the host's scenes.</summary>
public class MenuTests : MenuTest
{
    [Fact]
    public void PlayOpensTheLevelMap()
    {
        // The short first wait lets the Loading scene start before Play is tapped, and the
        // two-second wait covers the change to the map.
        Run("wait 0.1", "tap Canvas/Play", "wait 2");
        Assert.Null(Find("Canvas/Play"));
        Assert.Equal("1", Text(Lv + "1/Text"));
        Assert.True(Interactable(Lv + "1"));
        Assert.False(Active("Canvas/SceneChange"));
        Assert.True(Logged("Analytics: level_page"));
        Player.LoadScene("Loading");  // a second copy of the analytics object goes, and logs in no more
        Run("wait 0.1");
        // Exactly one login and one ActivateApp line across both loads of Loading shows that the
        // second load adds neither.
        Assert.Single(Player.Log, l => l.Contains("Analytics: login"));
        Assert.Single(Player.Log, l => l.Contains("Facebook: ActivateApp"));
    }

    [Fact]
    public void TestSceneMovesAndClicks()
    {
        // The tap on Test and the one-second wait reach the test scene before Move is tapped.
        Run("tap Canvas/Test", "wait 1", "tap Canvas/Move");
        var go = Find("Canvas/Go").GetComponent<RectTransform>();
        Assert.Equal(Vector2.zero, go.offsetMin);
        Assert.Equal(Vector2.one, go.offsetMax);
        // Checking that nothing was logged before the click rules out the Move tap as the source
        // of "Clicked!".
        Assert.False(Logged("Clicked!"));
        // The point 540,960 is half of the 1080 by 1920 screen that the safe-area test divides by.
        Run("click 540 960");
        Assert.True(Logged("Clicked!"));
    }

    [Fact]
    public void MapShowsSavedProgress()
    {
        // The item JSON keys must match ItemCount's field names as spelled, including
        // resurectionCount.
        Map("[3,2,1]", "{\"laserCount\":4,\"resurectionCount\":7}");
        Assert.True(Active(Lv + "1/stars/fills/Fill3"));
        Assert.True(Active(Lv + "2/stars/fills/Fill2"));
        Assert.False(Active(Lv + "2/stars/fills/Fill3"));
        Assert.True(Active(Lv + "3/stars/fills/Fill1"));
        Assert.False(Active(Lv + "3/stars/fills/Fill2"));
        // Level 4 is next to play: open, no stars; level 5 on is deactivated: white text, no outline, no stars.
        Assert.True(Interactable(Lv + "4"));
        Assert.False(Active(Lv + "4/stars/fills/Fill1"));
        Assert.False(Interactable(Lv + "5"));
        Assert.False(Active(Lv + "5/stars"));
        Assert.Equal(Color.white, Find(Lv + "5/Text").GetComponent<Text>().color);
        Assert.False(Find(Lv + "5/Text").GetComponent<Outline>().enabled);
        // Under 23 stars level 12 on is locked.
        Assert.True(Active(Lv + "11/Text"));
        Assert.False(Active(Lv + "12/Text"));
        Assert.Equal("btnDeActive", SpriteOf(Lv + "12"));
        // The total 6 is 3+2+1, and the divider asks for 23 - 6 = 17 more stars to reach the
        // level-12 gate.
        Assert.Equal("6", Text("Canvas/Map/TotalStars/Num"));
        Assert.Equal("COLLECT 17 MORE", Text("Canvas/Map/Content/Dividing/Locked/Text"));
        Assert.Equal("4", Text("Canvas/Top/Laser/Num"));
        Assert.Equal("7", Text("Canvas/Top/Resurrection/Num"));
    }

    [Fact]
    public void PickALevelIntoGame()
    {
        // Two levels with three stars each are saved, so level 2 is open for replay; the tap plus
        // 1.5 seconds reaches the Game scene.
        Map("[3,3]");
        Run("tap " + Lv + "2", "wait 1.5");
        Assert.Equal(2, ApplicationModel.currentLevel.levelId);
        Assert.Null(Find("Canvas/Map"));
        Assert.Equal("Lv 2", Text("Canvas/GameObject/Top/Level"));
        Assert.True(Logged("Sound: click"));
    }

    [Fact]
    public void VipSwitchOpensLockedLevelsOnNextLoad()
    {
        Map();
        // The VIP switch does not take effect on the current map: the tap on level 30 opens
        // nothing, which is why the map is still present.
        Run("tap Canvas/Bottom/Vip", "tap " + Lv + "30");
        Assert.NotNull(Find("Canvas/Map"));
        Map();
        // After the reload, level 30 opens even though no stars are saved.
        Assert.True(Interactable(Lv + "30"));
        Run("scroll Canvas/Map -4000", "tap " + Lv + "30", "wait 0.1");  // the map keeps its full height
        Assert.Equal(30, ApplicationModel.currentLevel.levelId);
        Assert.Equal("Lv 30", Text("Canvas/GameObject/Top/Level"));
    }

    [Fact]
    public void ScrollStopsAtTheDividerMovesTheStarBadgeAndBringsTheMeteor()
    {
        Map();
        var badge = Find("Canvas/Map/TotalStars").transform;
        var content = Find("Canvas/Map/Content").GetComponent<RectTransform>();
        float y = badge.localPosition.y;
        // A short drag moves the content by exactly its length, with a tolerance of 2 decimals,
        // and leaves the badge where it was.
        Run("scroll Canvas/Map -100");
        Assert.Equal(-100, content.offsetMin.y, 2);
        Assert.Equal(y, badge.localPosition.y);
        // Under 23 stars the content is 2034 high (view 1920): a long pull past the top is damped, the badge
        // follows it, and the content springs back to the divider; the badge stays at the last pulled place.
        Run("scroll Canvas/Map -3800");
        // The divider position -114 comes from 1920 - 2034. The damped pull must land somewhere
        // between 500 and one view height past that point.
        Assert.InRange(content.offsetMin.y, -114 - 1920, -114 - 500);
        Assert.True(badge.localPosition.y < -500);
        Assert.Equal(-512, badge.localPosition.x, 2);
        Run("wait 1");
        Assert.Equal(-114, content.offsetMin.y, 2);
        Assert.InRange(badge.localPosition.y, -43, -42);  // offset within a pixel past -114, plus 114 - 42
        // No meteor appears here, because the content never settles past -3700.
        Assert.Null(Find("Canvas/Map/Content/Meteor(Clone)"));
        // The full map (50 stars) scrolls 4302 up: past -3700 the meteor comes, once.
        Map(Stars(50));
        // With 50 stars the content is 6222 high, so it can scroll 6222 - 1920 = 4302. Both drags
        // end past -3700, and the Single check below shows only one meteor was made.
        Run("scroll Canvas/Map -4000", "wait 1", "scroll Canvas/Map -1000");
        var meteor = Find("Canvas/Map/Content/Meteor(Clone)").transform;
        float x = meteor.localPosition.x;
        Run("wait 1");
        // Over one second the meteor moves left by more than 4 units.
        Assert.True(meteor.localPosition.x < x - 4);
        Assert.Single(Find("Canvas/Map/Content").transform.Cast<Transform>(), t => t.name == "Meteor(Clone)");
    }

    [Fact]
    public void SoundSwitchSilencesAndIsSaved()
    {
        Map();
        Run("tap Canvas/Bottom/Setting", "wait 1");
        Assert.Equal("MusicOn", SpriteOf(W + "Setting/Panel/Sound"));
        Assert.True(Logged("Sound: click"));
        Run("tap " + W + "Setting/Panel/Sound");
        Assert.Equal("MusicOff", SpriteOf(W + "Setting/Panel/Sound"));
        Assert.True(Logged("Analytics: setting_sound_click status=off"));
        // The mark comes after the sound is switched off, so only later lines are checked for
        // sound output.
        int mark = Player.Log.Count;
        Run("tap " + W + "Setting/Panel/Rate", "tap " + W + "Setting/Panel/Close", "wait 1", "tap Canvas/Bottom/Store");
        Assert.False(LoggedSince(mark, "Sound: "));
        // The reload shows MusicOff, which the map can only get from the saved setting.
        Map();
        Assert.Equal("MusicOff", SpriteOf(W + "Setting/Panel/Sound"));
        // This time the switch turns sound on, and the Rate tap after it must play the click.
        // Because the same mark is used, the "status=on" line must be new.
        Run("tap Canvas/Bottom/Setting", "wait 1", "tap " + W + "Setting/Panel/Sound", "tap " + W + "Setting/Panel/Rate");
        Assert.Equal("MusicOn", SpriteOf(W + "Setting/Panel/Sound"));
        Assert.True(LoggedSince(mark, "Analytics: setting_sound_click status=on"));
        Assert.True(LoggedSince(mark, "Sound: click"));
    }

    [Fact]
    public void SettingAndStoreWindowsOpenAndClose()
    {
        Map();
        // A hidden panel sits one screen width to the left at -1080, and a shown one sits at 0.
        // The checks allow a 1 unit tolerance after the slide.
        Assert.Equal(-1080, PanelX(W + "Setting/Panel"));
        Run("tap Canvas/Bottom/Setting");
        Assert.False(Player.Tap(W + "Setting/Panel/Close")); // buttons wait for the slide
        Run("wait 1");
        Assert.Equal(0, PanelX(W + "Setting/Panel"), 1);
        Assert.True(Active("Canvas/Mask"));
        Run("tap Canvas/Bottom/Store", "wait 1");  // under the mask: no store
        Assert.Equal(-1080, PanelX(W + "Store/Panel"), 1);
        // While the setting window is open, Rate and Contact only log their analytics lines.
        Run("tap " + W + "Setting/Panel/Rate", "tap " + W + "Setting/Panel/Contact", "tap " + W + "Setting/Panel/Close", "wait 1");
        Assert.Equal(-1080, PanelX(W + "Setting/Panel"), 1);
        Assert.False(Active("Canvas/Mask"));
        Run("tap Canvas/Bottom/Store", "wait 1");
        Assert.Equal(0, PanelX(W + "Store/Panel"), 1);
        // Lottery is tapped after Store closes so that level_lottery_click is logged with no mask
        // in the way.
        Run("tap " + W + "Store/Panel/Close", "wait 1", "tap Canvas/Bottom/Lottery");
        Assert.Equal(-1080, PanelX(W + "Store/Panel"), 1);
        Assert.False(Active("Canvas/Mask"));
        foreach (var line in new[] { "level_setting_click", "setting_rate_click", "setting_contact_click", "setting_close_click",
                     "level_store_click", "store_purchase_close_click status=selectpage", "level_lottery_click" })
            Assert.True(Logged("Analytics: " + line), line);
    }

    [Fact]
    public void PrizeWheelSpinGivesAnItem()
    {
        Map();
        // The countdown text is hidden while the wheel is ready; with no saved items it starts out
        // ready.
        Assert.False(Active("Canvas/Bottom/NextGetItem/Text"));
        Run("tap Canvas/Bottom/NextGetItem", "wait 1");
        Assert.True(Logged("Analytics: level_lottery_click status=ready"));
        Assert.Equal(0, PanelX(W + "TurnTablePanel/Panel"), 1);
        // Five seconds covers the whole spin.
        Run("tap " + W + "TurnTablePanel/Panel/GetButton", "wait 5");
        var count = ApplicationModel.itemCount;
        // The spin adds exactly one item in total. The test branches on which item came, so it
        // holds for either outcome of the draw.
        Assert.Equal(1, count.laserCount + count.resurectionCount);
        bool laser = count.laserCount == 1;
        Assert.Equal(laser ? "LaserIcon" : "SpinIcon", SpriteOf(W + "GetItemWin/Panel/win_icon"));
        Assert.Equal(0, PanelX(W + "GetItemWin/Panel"), 1);
        Assert.True(Active(W + "SecMask"));
        Assert.True(Logged("Analytics: obtain_prop stage=turntable name=" + (laser ? "Laser" : "Resurrection") + " quantity=1"));
        Assert.True(Logged("Analytics: lottery_click"));
        Assert.True(Logged("Sound: get_item_after_wheel"));
        Run("tap " + W + "TurnTablePanel/Panel/GetButton", "wait 5");  // under the second mask: no second spin
        Assert.Equal(1, count.laserCount + count.resurectionCount);
        Run("tap " + W + "GetItemWin/Panel/CloseButton", "wait 1");
        Assert.False(Active(W + "SecMask"));
        Assert.Equal(-1080, PanelX(W + "TurnTablePanel/Panel"), 1);
        // Closing the result window turns the wheel back to zero rotation.
        Assert.Equal(0, Find(W + "TurnTablePanel/Panel/Turntable").transform.localEulerAngles.z, 1);
        Assert.True(Active("Canvas/Bottom/NextGetItem/Text"));
        Assert.True(Logged("Analytics: lottery_close"));
    }

    [Fact]
    public void PrizeWheelNotReadyShowsCountdownThenStore()
    {
        // lastGetItemTime is stored as DateTime.Now ticks, which makes the last claim "now" and
        // leaves the wheel not ready.
        Map(items: "{\"lastGetItemTime\":" + DateTime.Now.Ticks + "}");
        Assert.True(Active("Canvas/Bottom/NextGetItem/Text"));
        Run("tap Canvas/Bottom/NextGetItem", "wait 1");
        Assert.True(Logged("Analytics: level_lottery_click status=unready"));
        Assert.Equal(0, PanelX(W + "ItemCountDown/win"), 1);
        Assert.Equal(-1080, PanelX(W + "TurnTablePanel/Panel"), 1);
        // GetNow closes the countdown window and opens the store in its place.
        Run("tap " + W + "ItemCountDown/win/GetNow", "wait 1");
        Assert.Equal(-1080, PanelX(W + "ItemCountDown/win"), 1);
        Assert.Equal(0, PanelX(W + "Store/Panel"), 1);
        Assert.True(Logged("Analytics: lottery_waiting_store_click"));
        Run("tap " + W + "Store/Panel/Buy5");
        Assert.True(Logged("Analytics: store_purchase_click from=selectpage name=get5items"));
    }

    [Fact]
    public void StorePurchaseOnTheMap()
    {
        Map();
        // A tap on Buy5 only logs a failed purchase and leaves both counts at zero.
        // CompletePurchaseForTest then delivers a completed get10items purchase.
        Run("tap Canvas/Bottom/Store", "wait 1", "tap " + W + "Store/Panel/Buy5");
        Assert.True(Logged("Analytics: store_purchase_click from=selectpage name=get5items"));
        Assert.True(Logged("Analytics: store_purchase_result from=selectpage status=fail"));
        Assert.Equal(0, ApplicationModel.itemCount.laserCount + ApplicationModel.itemCount.resurectionCount);
        InAppPurchasing.CompletePurchaseForTest(new IAPProduct { Name = "get10items" });
        Run("wait 1");
        Assert.Equal(10, ApplicationModel.itemCount.laserCount);
        Assert.Equal(10, ApplicationModel.itemCount.resurectionCount);
        Assert.Equal("+ 10", Text(W + "GetItemWindowAfterPurchase/Panel/Laser/Num"));
        Assert.Equal("+ 10", Text(W + "GetItemWindowAfterPurchase/Panel/Resurrection/Num"));
        Assert.Equal(0, PanelX(W + "GetItemWindowAfterPurchase/Panel"), 1);
        Assert.Equal(-1080, PanelX(W + "Store/Panel"), 1);
        Assert.True(Logged("Analytics: store_purchase_result from=selectpage status=success"));
        // The reload reads the counts back from the save, so the top bar shows 10.
        Map();
        Assert.Equal("10", Text("Canvas/Top/Laser/Num"));
    }

    [Fact]
    public void StorePurchaseInTheGame()
    {
        const string G = "Canvas/GameObject/";
        Map();
        // With no lasers, tapping the laser button logs unready and opens the in-game store.
        Run("tap " + Lv + "1", "wait 2", "tap " + G + "Bottom/Laser", "wait 1");
        Assert.True(Logged("Analytics: game_laser_click stage=1 status=unready"));
        Assert.Equal(0, PanelX(G + "Windows/Store/Panel"), 1);
        Run("tap " + G + "Windows/Store/Panel/Buy25");
        Assert.True(Logged("Analytics: store_purchase_result from=gamepage status=fail"));
        Assert.Equal("0", Text(G + "Bottom/Laser/Count"));
        InAppPurchasing.CompletePurchaseForTest(new IAPProduct { Name = "get25items" });
        Run("wait 1");
        Assert.Equal("25", Text(G + "Bottom/Laser/Count"));
        Assert.Equal("25", Text(G + "Bottom/Resurrection/Count"));
        Assert.Equal("+ 25", Text(G + "Windows/GetItemWindowAfterPurchase/Panel/Laser/Num"));
        Assert.Equal(0, PanelX(G + "Windows/GetItemWindowAfterPurchase/Panel"), 1);
        Assert.True(Logged("Analytics: store_purchase_result from=gamepage status=success"));
    }

    [Fact]
    public void LevelUpdateFromTheServer()
    {
        // The served list is the first 36 built-in levels, with startCnt set to 9 so that levels
        // taken from the download can be told apart. Setting levels to null makes the map reload
        // the list.
        var served = ApplicationModel.levels.Take(36).ToList();
        foreach (var level in served) level.startCnt = 9;
        string file = Path.GetTempFileName();
        File.WriteAllText(file, JsonConvert.SerializeObject(served));
        ApplicationModel.levels = null;
        // Binding to port 0 gets a free port from the system. The listener is stopped so that
        // LevelServer can bind the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new LevelServer(port, file);
        server.Start();
        try
        {
            // http_proxy routes the level request to the local server, and the logged URL shows
            // which address was asked for.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            Map();
            // Before the update, level 40 is present from the built-in list.
            Assert.NotNull(Find(Lv + "40"));
            Run("tap Canvas/Bottom/Update", "wait 1");
            Assert.Equal(36, ApplicationModel.levels.Count);
            Assert.All(ApplicationModel.levels, l => Assert.Equal(9, l.startCnt));
            Assert.True(Logged("http://levels.example/api/bubble.json"));
            // After the wait the map is rebuilt from the 36 downloaded levels, so level 37 is
            // gone.
            Run("wait 3");
            Assert.Null(Find(Lv + "37"));
            Assert.Equal("36", Text(Lv + "36/Text"));
        }
        finally
        {
            server.Stop();
            Environment.SetEnvironmentVariable("http_proxy", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void SafeAreaFitsTheGameUi()
    {
        // The safe area is "0 80 1080 1760". Its bottom anchor is 80/1920, and its top anchor is
        // (80 + 1760)/1920 = 1840/1920. The variable is cleared before the asserts, even if
        // StartLevel throws.
        Environment.SetEnvironmentVariable("SAFE_AREA", "0 80 1080 1760");
        try { StartLevel(1); }
        finally { Environment.SetEnvironmentVariable("SAFE_AREA", null); }
        var rt = Find("Canvas/GameObject").GetComponent<RectTransform>();
        Assert.Equal(new Vector2(0, 80f / 1920), rt.anchorMin);
        Assert.Equal(new Vector2(1, 1840f / 1920), rt.anchorMax);
    }

    [Fact]
    public void SafeAreaCustomOffsets()
    {
        // This test uses a bare 500 by 500 rect under a built canvas rather than a scene. One
        // Player.Frame lets SetCanvasBounds apply the custom values, and the checks pin the
        // anchors and offsets that result.
        var rt = Build.UI("Safe", Build.Canvas("Root"), 0, 0, 500, 500);
        var b = rt.gameObject.AddComponent<SetCanvasBounds>();
        b.changemodel = SetCanvasBounds.ChangeModel.CUSTOM;
        b.SetPostionPos = new SetCanvasBounds.PostionPos { X = 10, Y = 20 };
        b.SetWidthAndHeight = new SetCanvasBounds.WidthAndHeight { Width = 30, Height = 40 };
        b.SetRectangleRect = new SetCanvasBounds.RectangleRect { Left = 1, Top = 2, Right = 3, Bottom = 4 };
        Player.Frame();
        Assert.True(Logged("CustomMaker...."));
        Assert.Equal(new Vector2(0.5f, 0.5f), rt.anchorMin);
        Assert.Equal(new Vector2(-254, -246), rt.offsetMin);
        Assert.Equal(new Vector2(278, 292), rt.offsetMax);
    }
}
