/*
 * Plays the Game scene through typed commands and checks what each action leaves behind: ball
 * counts and sprites under the core and the shoot point, lines in Player.Log, PlayerPrefs strings,
 * ApplicationModel statics and the x position of sliding panels. Each test first starts a level,
 * then drives touches, taps, scrolls and waits, and asserts between steps. The constructor clears
 * cached tuning, and PlayerPrefs start fresh for each test. Shared helpers build common starting
 * states: Chain hangs a long chain off the ring, and FailOnTheRightWall builds on it to reach game
 * over. Log checks take a mark first, so only lines written by the following action are counted.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Game scene played by typed commands on level 1
/// (fixed layout: 12 balls in a ring round the diamond, queue 1,2,3,1,2,3, core at rest turned 140 degrees).</summary>
public class GameTests : HostTest
{
    /// <summary>
    /// UI and W are path prefixes for the canvas and its windows; Up is the touch pixel that fires
    /// a shot straight up, as Chain and Shoot(Up) use it.
    /// </summary>
    const string UI = "Canvas/GameObject/", W = UI + "Windows/", Up = "540 1500";

    // The tuning values are cached statics; each test starts from the (fresh) PlayerPrefs.
    public GameTests() => ForgetTuning();

    /// <summary>
    /// A null target is how reflection sets a static field. If the field is renamed, GetField
    /// returns null and SetValue throws, so every test in the class fails in its constructor.
    /// </summary>
    static void ForgetTuning() =>
        typeof(ApplicationModel).GetField("_mycenterInertia", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    /// <summary>
    /// The path is the assert message, so a miss names the button. The frame lets the tap's effects
    /// show before the caller's next assertion.
    /// </summary>
    static void Tap(string path)
    {
        Assert.True(Player.Tap(path), path);
        Player.Frame();
    }

    // Each shot: a touch released at the pixel, then time for the ball to land and the core to settle.
    static void Shoot(params string[] pixels)
    {
        // Each pixel gets its own touch and wait, so shots land one after another and never
        // overlap.
        foreach (var p in pixels) Run("touch " + p, "wait 2.5");
    }

    /// <summary>
    /// Enumerating a Transform gives only its direct children, in child order. The queue order
    /// checked later comes from this order.
    /// </summary>
    static Transform[] Balls(string parent = "Core/Center") =>
        Find(parent).transform.Cast<Transform>().Where(t => t.name == "Ball(Clone)").ToArray();

    /// <summary>
    /// Orders by distance from the parent's origin in its own frame and takes the largest. Last
    /// throws on an empty set.
    /// </summary>
    static Transform Farthest() => Balls().OrderBy(t => t.localPosition.magnitude).Last();
    static string Sprite(Transform t) => t.GetComponent<SpriteRenderer>().sprite.name;
    /// <summary>
    /// The blue bar's x scale is read as the progress fraction. For example, 11 balls left of 12
    /// gives 1 - 11/12 ≈ 0.083.
    /// </summary>
    static float Bar() => Find("ProgressBar/Blue").transform.localScale.x;
    static int Mark() => Player.Log.Count;
    /// <summary>
    /// Matching is by substring and starts after the mark, so only lines logged since Mark() are
    /// counted.
    /// </summary>
    static int Count(int mark, string text) => Player.Log.Skip(mark).Count(l => l.Contains(text));

    // Seven shots straight up build a chain hanging from the ring; the last ball sits 8.3 out, past the
    // side walls' distance. (The sixth empties the queue: five new balls and two supplement balls.)
    static void Chain()
    {
        StartLevel(1);
        // Waits 1.5 rather than Shoot's 2.5; the chain's counts and distances depend on this
        // timing.
        for (int i = 0; i < 7; i++) Run("touch " + Up, "wait 1.5");
    }

    // After the chain, a shot bounced off the left wall hits it low on its side and spins the core.
    static void FailOnTheRightWall()
    {
        Chain();
        Run("touch 40 440", "wait 2");
        // Both checks confirm the game-over state that the callers build on.
        Assert.True(Logged("Sound: gameover2"));
        Assert.True(GameController.Instance.gameOver);
    }

    [Fact]
    public void LevelLayoutQueueAndStageStart()
    {
        StartLevel(1);
        var balls = Balls();
        Assert.Equal(12, balls.Length);
        Assert.All(balls, b => Assert.InRange(b.localPosition.magnitude, 1.7f, 2.05f));
        // Single throws when no ball, or more than one, lies within 0.05 of the point, so a
        // shifted layout fails here.
        string At(float x, float y) => Sprite(balls.Single(b => Vector2.Distance(b.localPosition, new Vector2(x, y)) < 0.05f));
        Assert.Equal("1", At(-2.02f, 0));
        Assert.Equal("2", At(0, -1.75f));
        Assert.Equal("3", At(1.01f, -1.75f));
        Assert.Equal("3", At(-1.515f, 0.875f));
        Assert.Equal(1f, Find("Core/Center").transform.localScale.x, 3);
        Assert.Equal(140f, Find("Core/Center").transform.eulerAngles.z, 1);
        var queue = Balls("ShootPoint");
        Assert.Equal("1,2,3,1,2,3", string.Join(",", queue.Select(Sprite)));
        // The loaded ball sits at this world point; the following one is shrunk and set to its
        // left.
        Assert.Equal(new Vector3(0, -10.5f, 0), queue[0].position);
        Assert.True(queue[1].localScale.x < 1 && queue[1].localPosition.x < 0);
        Assert.Equal("Lv 1", Text(UI + "Top/Level"));
        Assert.True(Logged("Analytics: start_stage stage=1 count=1"));
        // The JSON array holds starts per level; level 1 has been started once.
        Assert.StartsWith("[1,0,", PlayerPrefs.GetString("challengeTimesOfLevels"));
        // Reloading the scene counts a second start of the same level.
        Player.LoadScene("Game");
        Player.Frame();
        Assert.True(Logged("Analytics: start_stage stage=1 count=2"));
        Assert.Equal(2, ApplicationModel.challengeTimesOfLevels[0]);
    }

    [Fact]
    public void ShotsBounceOffWallsAndTheFifthHitDropsTheBall()
    {
        StartLevel(1);
        int mark = Mark();
        Run("touch 140 709", "wait 3");  // 45 degrees left: three walls, then the ring
        var log = Player.Log.Skip(mark).ToList();
        // TakeWhile stops at the first insert line, so only wall thumps before the ball joins the
        // ring are counted, and each must match the whole line.
        Assert.Equal(3, log.TakeWhile(l => !l.Contains("insert ball")).Count(l => l == "Sound: thump2"));
        Assert.Equal(13, Balls().Length);

        // Captured before the shot, because firing changes the queue.
        var shot = Balls("ShootPoint")[0].gameObject;  // colour 2
        mark = Mark();
        Run("touch 1040 353", "wait 3");  // 5 degrees right: wall to wall, low under the ring
        Assert.Equal(5, Count(mark, "Sound: thump2"));
        Assert.Equal(0, Count(mark, "insert ball"));
        // A gravity scale of 10 marks the missed shot as dropping; cut-off balls later get 2.
        Assert.Equal(10f, shot.GetComponent<Rigidbody2D>().gravityScale);
        Run("wait 1");
        // Uses the engine's null comparison, which is true once the object is destroyed.
        Assert.True(shot == null);
        var queue = Balls("ShootPoint");
        // The ball at local zero is the loaded one, and it keeps colour 2 after the miss.
        Assert.Equal("2", Sprite(queue.Single(b => b.localPosition == Vector3.zero)));
        Assert.Equal(5, queue.Length);
        Shoot(Up);  // shooting is unlocked again
        Assert.Equal(14, Balls().Length);
    }

    [Fact]
    public void MatchOfThreeCutOffBallsFallCountProgressAndStar()
    {
        StartLevel(1);
        Shoot(Up);  // colour 1 under a pair of 3s, outside the ring
        var hanging = Farthest();
        Assert.Equal(13, Balls().Length);
        Assert.Equal(0f, Bar());
        int mark = Mark();
        Shoot("340 1500");  // colour 2 next to a pair of 2s
        Assert.Equal(3, Count(mark, "Sound: bubblepop"));
        Assert.Equal(11, Balls().Length);
        // The shot made 13 and three popped, leaving 10 of the 12 ring balls plus the hanging one:
        // 11, and bar 1 - 11/12.
        Assert.Equal(1 - 11 / 12f, Bar(), 3);
        Assert.Equal(5, Balls("ShootPoint").Length);  // four left, one fetched after the match

        mark = Mark();
        Run("touch 140 640", "wait 1");  // colour 3 off the left wall into the pair of 3s
        // Still falling a second after the shot: it is non-kinematic with gravity 2.
        Assert.False(hanging.GetComponent<Rigidbody2D>().isKinematic);  // cut off: falling
        Assert.Equal(2f, hanging.GetComponent<Rigidbody2D>().gravityScale);
        Run("wait 2");
        Assert.True(hanging == null);
        Assert.Equal(4, Count(mark, "Sound: bubblepop"));
        // 11 + the shot - 3 matched - 1 cut off = 8, so the bar is 1 - 8/12 ≈ 0.333.
        Assert.Equal(8, Balls().Length);
        Assert.Equal(1 - 8 / 12f, Bar(), 3);
        Assert.True(Active("ProgressBar/StillStars/StillStar1"));

        Shoot("700 1500");  // colour 1: a third match leaves half the balls: the first star
        // 8 + the shot - 3 = 6, half of the 12 starting balls, so the bar reads 0.5.
        Assert.Equal(6, Balls().Length);
        Assert.Equal(0.5f, Bar(), 3);
        Assert.True(Logged("Sound: powerup2"));
        Assert.False(Active("ProgressBar/StillStars/StillStar1"));
        Assert.True(Active("ProgressBar/StillStars/StillStar2"));
    }

    [Fact]
    public void EmptyQueueRefillsAndSendsSupplementBalls()
    {
        StartLevel(1);
        for (int i = 0; i < 5; i++) Run("touch " + Up, "wait 1.5");
        Assert.Single(Balls("ShootPoint"));
        // 12 ring balls + 5 shots = 17, with one ball left in the queue.
        Assert.Equal(17, Balls().Length);
        Assert.False(Logged("supplementBall"));
        Run("touch " + Up, "wait 1.5");
        Assert.Equal(5, Balls("ShootPoint").Length);  // the start count less one
        // The sixth shot makes 18, and two supplement balls make 20.
        Assert.Equal(12 + 6 + 2, Balls().Length);     // level 1 sends two supplement balls
        Assert.True(Logged("Sound: shootogg"));
    }

    [Fact]
    public void DangerWarningWhenTheCoreTurnsAFarBallToAWall()
    {
        Chain();
        var far = Farthest();
        Assert.True(Logged("Warning: Add a dangerous ball!!"));
        // The chain's last ball lies between 8.21 and 8.7 from the core, hanging straight down.
        Assert.InRange(far.localPosition.magnitude, 8.21f, 8.7f);
        Assert.InRange(far.position.y, -9, -8);  // straight down: no wall near
        Assert.False(far.Find("warning").gameObject.activeSelf);
        // The core's turn swings that ball to x 7.5–8.2, where it is flagged and its warning child
        // is shown without ending the game.
        Run("touch 40 480", "wait 3");  // turns the core 74 degrees counterclockwise
        Assert.InRange(far.position.x, 7.5f, 8.2f);
        Assert.True(far.GetComponent<BallController>().Dangerous);
        Assert.True(far.Find("warning").gameObject.activeSelf);
        Assert.False(GameController.Instance.gameOver);
    }

    [Fact]
    public void WinOnTheDiamondSavesStarsRewardsAndGoesNext()
    {
        PlayerPrefs.SetString("starNumOfLevels", "[1]");  // cleared before with one star
        // Reloads the static star list from the string just stored, so the test starts from one
        // star.
        ApplicationModel.GetStarNumOfLevels();
        StartLevel(1);
        Tap(UI + "Debug/Win2Stars");  // the first star
        Shoot(Up, "340 1500");
        int mark = Mark();
        Run("touch 140 700", "wait 3");  // off three walls, through the gap into the diamond
        // The trailing space keeps stage=1 from matching stage=10 and higher.
        Assert.Equal(1, Count(mark, "Analytics: finish_stage stage=1 "));
        Assert.Empty(Balls());
        // The improved count is stored both in memory and in PlayerPrefs.
        Assert.Equal(new[] { 2 }, ApplicationModel.starNumOfLevels);
        Assert.Equal("[2]", PlayerPrefs.GetString("starNumOfLevels"));
        Assert.True(Active(UI + "StarsOnWin/Pivot1") && Active(UI + "StarsOnWin/Pivot2"));
        Assert.Equal("RotateSmall", Find(W + "WinWindow/Panel/Reward/Icon").GetComponent<Image>().sprite.name);
        Run("wait 5");
        // As these assertions use it, 0 is a panel's on-screen x and -1080 its parked one.
        Assert.Equal(0f, PanelX(W + "WinWindow/Panel"));
        Assert.Equal("LEVEL 1 PASSED!", Text(W + "WinWindow/Panel/Level"));
        Tap(W + "WinWindow/Panel/Next");
        Run("wait 1");
        Assert.Equal(2, ApplicationModel.currentLevel.levelId);
        Assert.Equal("Lv 2", Text(UI + "Top/Level"));
        Assert.True(Logged("Analytics: start_stage stage=2 count=1"));
    }

    [Fact]
    public void FailOnAWallThenReviveWithAnItem()
    {
        // One revive item, so the fail window offers a revive instead of the store.
        ApplicationModel.itemCount.resurectionCount = 1;
        FailOnTheRightWall();
        Run("wait 1");
        Assert.Equal(0f, PanelX(W + "ResurrectionWin/Title"));
        Assert.Equal("1 LEFT", Text(W + "ResurrectionWin/CountDown/Left"));
        // Before the revive, at least one ball lies past 7.1 from the core; the revive clears
        // every such ball.
        Assert.Contains(Balls(), b => b.localPosition.magnitude > 7.1f);
        Tap(W + "ResurrectionWin/CountDown/Resurrect");
        Run("wait 2");
        Assert.True(Logged("Resurection..."));
        Assert.Equal(0, ApplicationModel.itemCount.resurectionCount);
        Assert.Equal("0", Text(UI + "Bottom/Resurrection/Count"));
        Assert.Equal(-1080f, PanelX(W + "ResurrectionWin/Title"));
        Assert.Equal(-1080f, PanelX(W + "ResurrectionWin/Shop"));  // tapped before it slid in: back where it starts
        Assert.DoesNotContain(Balls(), b => b.localPosition.magnitude > 7.1f);  // past the danger radius
        Assert.False(GameController.Instance.gameOver);
        Run("wait 4");
        // Counts are taken after the wait, so the next shot is checked to join the ring as a
        // single new ball.
        int balls = Balls().Length, mark = Mark();
        Shoot(Up);
        Assert.Equal(1, Count(mark, "insert ball"));
        Assert.Equal(balls + 1, Balls().Length);
    }

    [Fact]
    public void FailWithoutItemsStoreAndTimeUpToTheFailWindow()
    {
        FailOnTheRightWall();
        Run("wait 3");
        Assert.Equal("0 LEFT", Text(W + "ResurrectionWin/CountDown/Left"));
        Tap(W + "ResurrectionWin/CountDown/Resurrect");
        Run("wait 1");
        Assert.Equal(0f, PanelX(W + "Store/Panel"));
        // The store replaces the countdown on screen; the countdown slides out.
        Assert.Equal(-1080f, PanelX(W + "ResurrectionWin/CountDown"));
        Tap(W + "Store/Panel/Buy5");
        Run("wait 1");
        Tap(W + "Store/Panel/Close");
        Run("wait 1");
        Assert.Equal(-1080f, PanelX(W + "Store/Panel"));
        Tap(W + "ResurrectionWin/CountDown/TimeUp");  // the countdown's end, though off the screen
        Run("wait 1");
        Assert.Equal(0f, PanelX(W + "FailWindow/Panel"));
        Tap(W + "FailWindow/Panel/Replay");
        Assert.True(Logged("Analytics: finish_stage stage=1 "));
        // The finish line written on replay must carry start_count=0.
        Assert.Contains(Player.Log, l => l.Contains("finish_stage") && l.Contains("start_count=0"));
        Run("wait 1");
        Assert.True(Logged("Analytics: start_stage stage=1 count=2"));
        Assert.False(GameController.Instance.gameOver);
    }

    [Fact]
    public void LaserShowsItsPathWhileHeldAndShootsOnRelease()
    {
        ApplicationModel.itemCount.laserCount = 1;
        StartLevel(1);
        Tap(UI + "Bottom/Laser");
        // Activating the laser spends the item at once, before any shot.
        Assert.Equal("0", Text(UI + "Bottom/Laser/Count"));
        Assert.True(Active(UI + "LaserBG") && Active(UI + "ArrawOrigin/Laser") && Active("ShootPoint/LaserRing"));
        Assert.True(Logged("Sound: laser_activate1"));
        Tap(UI + "Top/Pause");  // the laser's background lies under the bars
        Run("wait 1");
        Assert.Equal(0f, PanelX(W + "Pause/Panel"));
        Tap(W + "Pause/Panel/Continue");
        Run("wait 1");
        int mark = Mark();
        Run("touch 140 709 1", "wait 2");  // 45 degrees left, held a second
        Assert.Equal(1, Count(mark, "laserhum on"));
        var l1 = Find(UI + "ArrawOrigin/Laser/Laser1").transform;
        // A shot 45 degrees left heads at 90 + 45 = 135 degrees; the wall mirrors it to about 45
        // for the second piece.
        Assert.InRange(l1.eulerAngles.z, 130, 140);  // the first piece ran to the left wall
        Assert.InRange(Find(UI + "ArrawOrigin/Laser/Laser2").transform.eulerAngles.z, 40, 50);
        Assert.False(l1.gameObject.activeSelf);  // hidden on release
        Assert.Equal(1, Count(mark, "Sound: laser_shoot"));
        // 12 ring balls + the laser shot = 13.
        Assert.Equal(13, Balls().Length);
    }

    [Fact]
    public void InGameResurrectionButton()
    {
        ApplicationModel.itemCount.resurectionCount = 1;
        StartLevel(1);
        Tap(UI + "Bottom/Resurrection");
        Assert.True(Logged("Resurection..."));
        // Using the item shows the whirl on the core and drops the count to 0.
        Assert.True(Active("Core/Center/Whirl"));
        Assert.Equal("0", Text(UI + "Bottom/Resurrection/Count"));
        Assert.True(Logged("Analytics: game_resurrection_click stage=1 status=ready"));
        Run("wait 3");
        Assert.Equal(-1080f, PanelX(W + "Store/Panel"));
        // With no items left, the same button opens the store and logs status=unready.
        Tap(UI + "Bottom/Resurrection");
        Run("wait 1");
        Assert.Equal(0f, PanelX(W + "Store/Panel"));
        Assert.True(Logged("Analytics: game_resurrection_click stage=1 status=unready"));
    }

    [Fact]
    public void PauseContinueRestartAndHome()
    {
        StartLevel(1);
        Tap(UI + "Top/Pause");
        Run("wait 1");
        Assert.Equal(0f, PanelX(W + "Pause/Panel"));
        // Pausing sets gameOver, which these tests read as play being stopped.
        Assert.True(GameController.Instance.gameOver);
        // Run's tap is used rather than Tap, which asserts that the tap landed; the store must
        // stay parked.
        Run("tap " + UI + "Bottom/Laser", "wait 1");  // under the mask: no store
        Assert.Equal(-1080f, PanelX(W + "Store/Panel"));
        Tap(W + "Pause/Panel/Continue");
        Run("wait 1");
        Assert.Equal(-1080f, PanelX(W + "Pause/Panel"));
        Assert.False(GameController.Instance.gameOver);
        Tap(UI + "Top/Pause");
        Run("wait 1");
        Tap(W + "Pause/Panel/Restart");
        Assert.True(Logged("Analytics: pause_stage stage=1 "));
        Assert.True(Logged("Analytics: pause_replay_click"));
        Run("wait 1");
        // Restart starts the level again and counts a second start.
        Assert.True(Logged("Analytics: start_stage stage=1 count=2"));
        Run("wait 6");
        Tap(UI + "Top/Pause");
        Run("wait 1");
        Tap(W + "Pause/Panel/Home");
        Run("wait 1");
        // Home removes the game canvas and shows the map.
        Assert.Null(Find("Canvas/GameObject"));
        Assert.NotNull(Find("Canvas/Map"));
    }

    [Fact]
    public void TuningSlidersAreSavedAndShownOnTheNextLoad()
    {
        StartLevel(1);
        Run("scroll " + UI + "Debug/CenterInertia 0.2", "scroll " + UI + "Debug/ShooterScale 0.2",
            "scroll " + UI + "Debug/AngularDrag -0.25");
        // Each slider's label and stored value are checked here, then again after a reload from
        // PlayerPrefs with the cache cleared.
        Assert.Equal("中心惯量：0.7", Text(UI + "Debug/CenterInertia/Text"));
        Assert.Equal("子弹质量：0.7", Text(UI + "Debug/ShooterScale/Text"));
        Assert.Equal("阻尼：0.25", Text(UI + "Debug/AngularDrag/Text"));
        Assert.Equal(0.8f, Find("Core/Center").GetComponent<Rigidbody2D>().angularDrag, 3);
        Assert.Equal(105f, ApplicationModel.mycenterInertia._centerInertia, 2);
        Assert.Equal(25.2f, ApplicationModel.mycenterInertia._shooterScale, 2);
        ForgetTuning();  // as on the next start: read back from PlayerPrefs
        Player.LoadScene("Game");
        Player.Frame();
        // The reloaded scrollbars show the saved positions.
        Assert.Equal(0.7f, Find(UI + "Debug/CenterInertia").GetComponent<Scrollbar>().value, 3);
        Assert.Equal(0.7f, Find(UI + "Debug/ShooterScale").GetComponent<Scrollbar>().value, 3);
        Assert.Equal(0.25f, Find(UI + "Debug/AngularDrag").GetComponent<Scrollbar>().value, 3);
        Assert.Equal("阻尼：0.25", Text(UI + "Debug/AngularDrag/Text"));
        Assert.Equal(0.8f, Find("Core/Center").GetComponent<Rigidbody2D>().angularDrag, 3);
        ForgetTuning();
    }

    [Fact]
    public void EditorDebugButtons()
    {
        StartLevel(2);  // 30 balls
        // 30 - 18 = 12 balls left, 40 percent, so the bar shows 1 - 12/30 = 0.6 and the first star
        // is taken.
        Tap(UI + "Debug/Win2Stars");  // count to 40%: 18 fewer at once
        Assert.Equal(0.6f, Bar(), 3);
        Assert.False(Active("ProgressBar/StillStars/StillStar1"));
        Assert.Contains(Text(UI + "Encourage"), new EncourageWord().word2);
        Assert.True(Logged("Sound: compliment"));
        Tap(UI + "Debug/GetStars2");
        Assert.False(Active("ProgressBar/StillStars/StillStar2"));
        Tap(UI + "Debug/Supplement");
        Run("wait 2");
        // 30 + 2 supplement balls = 32; their hits turn the core away from its resting 140
        // degrees.
        Assert.Equal(32, Balls().Length);
        Assert.NotEqual(140f, Find("Core/Center").transform.eulerAngles.z, 0);
        Tap(UI + "Debug/GetStars");
        Run("wait 4");
        Assert.True(Logged("star0 anima on win finished!!"));
        Assert.Equal(0f, PanelX(W + "WinWindow/Panel"));
        // A fresh start clears the win window, whose mask would otherwise block the next debug
        // tap.
        StartLevel(2);  // the win window's mask covers the debug buttons
        Tap(UI + "Debug/Win3Stars");
        Run("wait 1");
        // Win3Stars opens the resurrection window here.
        Assert.Equal(0f, PanelX(W + "ResurrectionWin/Title"));
    }
}
