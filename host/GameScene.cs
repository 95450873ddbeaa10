using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

// Game scene: play field (core, balls, walls, shooter), GameController, UIController with banners and windows, IAPManager, Effects.
public static class GameScene
{
    // The camera shows x in [-8.71, 8.71], y in [-15.48, 15.48]; the banners cover the top 228 px and the bottom 247 px.
    // Walls (inner faces): the screen sides, the top banner's lower edge, the bottom banner's upper edge. Core at (0, 0).
    public const float WallX = 8.71f, WallTop = 11.8f, WallBottom = -11.5f, ShootY = -10.5f;

    public static void Build()
    {
        var cam = Cam(15.48f);
        var bg = Obj("BG").AddComponent<SpriteRenderer>();
        bg.sortingOrder = -10;

        // Ball prefab: 101 px sprite (diameter 1.01), no gravity, collider off until it joins the core.
        var ball = Obj("Ball");
        ball.AddComponent<SpriteRenderer>().sprite = Sprite("Image/Ball/1");
        ball.AddComponent<BallController>();
        ball.AddComponent<Rigidbody2D>().gravityScale = 0;
        var bc = ball.AddComponent<CircleCollider2D>();
        bc.radius = 0.505f;
        bc.enabled = false;
        Inactive(Obj("ice", ball.transform)).AddComponent<SpriteRenderer>().sprite = Sprite("Image/Ball/ice");
        Inactive(Obj("warning", ball.transform)).AddComponent<SpriteRenderer>().sprite = Sprite("Image/Ball/warning");
        Prefab(ball);
        var trail = Prefab(Obj("Trail", null, typeof(SpriteRenderer)));

        // Core: "Core/Center" is the diamond (layer 9, tag diamond, dynamic body frozen in place), grows from 0.2 at the start.
        var core = Obj("Core").transform;
        var center = Obj("Center", core, typeof(SpriteRenderer));
        center.tag = "diamond";
        center.layer = 9;
        var crb = center.AddComponent<Rigidbody2D>();
        crb.constraints = RigidbodyConstraints2D.FreezePosition;
        crb.angularDrag = 1.6f;
        center.AddComponent<CircleCollider2D>().radius = 1.5f;
        center.transform.localScale = Vector3.one * 0.2f;
        Inactive(Obj("Whirl", center.transform, typeof(SpriteRenderer)));
        var eff = Obj("eff", core).transform;
        Obj("ps", eff, typeof(ParticleSystem));
        Obj("StarAndDotOnGlassBrocken", eff, typeof(ParticleSystem));

        // Progress bar in the top banner's area: "Blue" fills from the left; still stars at half and at the end.
        var bar = Obj("ProgressBar", null, typeof(SpriteRenderer)).transform;
        bar.position = new Vector3(0, 13.6f, 0);
        Obj("Blue", bar, typeof(SpriteRenderer)).transform.localScale = new Vector3(0, 1, 1);
        var still = Obj("StillStars", bar).transform;
        var still1 = Obj("StillStar1", still, typeof(SpriteRenderer)).transform;
        var still2 = Obj("StillStar2", still, typeof(SpriteRenderer)).transform;
        still2.localPosition = new Vector3(3, 0, 0);

        // Stars on the core: Star grows with it; Star1/Star2 wait under the still stars and fly to the core.
        var stars = Obj("Stars").transform;
        Obj("Star", stars, typeof(SpriteRenderer)).transform.localScale = Vector3.one * 0.5f;
        Obj("Star1", stars, typeof(SpriteRenderer)).transform.position = still1.position;
        Obj("Star2", stars, typeof(SpriteRenderer)).transform.position = still2.position;
        Obj("StarAndDotOnStarFall", stars, typeof(ParticleSystem));

        // Shooter: starts below the screen and rises to ShootY; child 0 is the laser ring; queued balls become its children.
        var shoot = Obj("ShootPoint").transform;
        shoot.position = new Vector3(0, -17, 0);
        Inactive(Obj("LaserRing", shoot, typeof(SpriteRenderer)));
        var point = Obj("Point");

        var walls = Obj("Walls").transform;
        Wall(walls, "Left", new Vector2(-WallX - 1, 0), new Vector2(2, 40));
        Wall(walls, "Right", new Vector2(WallX + 1, 0), new Vector2(2, 40));
        Wall(walls, "Top", new Vector2(0, WallTop + 1), new Vector2(24, 2));
        Wall(walls, "Bottom", new Vector2(0, WallBottom - 1), new Vector2(24, 2));

        var fx = Obj("Effects").AddComponent<Effects>();
        fx.StarFallEffect = Prefab(Obj("StarFallEffect", null, typeof(ParticleSystem), typeof(BubblePopEffect)));
        fx.BubblePopEffect = Prefab(Obj("BubblePopEffect", null, typeof(ParticleSystem), typeof(BubblePopEffect)));
        fx.hitWallEffect = Prefab(Obj("HitWallEffect", null, typeof(ParticleSystem)));
        fx.starAndDotOnWinEffect = Prefab(Obj("StarAndDotOnWinEffect", null, typeof(ParticleSystem)));
        fx.StarToBiggerAndFadeOnWin = Inactive(Obj("StarToBiggerAndFade", fx.transform, typeof(SpriteRenderer)));

        var gc = Obj("GameController").AddComponent<GameController>();
        Obj("IAPManager", null, typeof(IAPManager));

        // Canvas/GameObject: the UI root with UIController (and the safe-area fit). Like a Screen Space - Camera canvas,
        // it is scaled to world units (1920 canvas units = the camera's 30.97 high view), as ShowLaser's conversions expect.
        var canvas = Canvas();
        canvas.localScale = Vector3.one * (2 * WallX / 1080);
        var root = Stretch("GameObject", canvas);
        var ui = root.gameObject.AddComponent<UIController>();
        root.gameObject.AddComponent<SetCanvasBounds>();

        // The laser background covers the screen, under the bars, whose buttons stay in reach.
        var laserBG = Stretch("LaserBG", root, 0, typeof(Image)).gameObject;

        // Banners start hidden (top: offsets (0,0)/(0,228); bottom: (0,-247)/(0,0)); BannerAnima slides them in.
        var top = UI("Top", root, 0, 114, 0, 228, typeof(Image));
        top.anchorMin = new Vector2(0, 1);
        top.anchorMax = Vector2.one;
        Btn("Pause", top, ui.OnClickPauseBut, 440, 0, 150, 150);
        var level = Label("Level", top, "", -380, 0);
        var bottom = UI("Bottom", root, 0, -123.5f, 0, 247, typeof(Image));
        bottom.anchorMin = Vector2.zero;
        bottom.anchorMax = new Vector2(1, 0);
        var laserCount = Label("Count", Btn("Laser", bottom, ui.OnClickLaserBut, 300, 0, 180, 180).transform, "", 60, -60, 80, 50);
        var resCount = Label("Count", Btn("Resurrection", bottom, ui.OnClickResurrectionBut, 440, 0, 180, 180).transform, "", 60, -60, 80, 50);

        var encourage = Label("Encourage", root, "", 0, 300, 600, 120);
        encourage.gameObject.AddComponent<Animation>();

        // Aiming arrow and laser pieces at the shooter's canvas point.
        var arraw = UI("ArrawOrigin", root, 0, ShootY * 1080 / (2 * WallX), 0, 0);
        var laser = Inactive(UI("Laser", arraw, 0, 0, 0, 0).gameObject).transform;
        for (int i = 1; i <= 4; i++) Inactive(Piece("Laser" + i, laser));
        Piece("DirectionArraw", Inactive(UI("Arraw", arraw, 0, 0, 0, 0).gameObject).transform);

        // Tuning sliders and editor debug buttons.
        var dbg = UI("Debug", root, 0, 500, 1080, 400);
        var inertia = Slider("CenterInertia", dbg, 150, "中心惯量：", _ => gc.OnCenterInertiaChanged());
        var shooter = Slider("ShooterScale", dbg, 100, "子弹质量：", _ => gc.OnShooterMChanged());
        var drag = Slider("AngularDrag", dbg, 50, "阻尼：", _ => gc.OnAngelDragChanged());
        Btn("Supplement", dbg, gc.SupplementBallOnEditor, 200, 150, 200, 40);
        Btn("Win2Stars", dbg, gc.WinGame2StarsOnEditor, 200, 100, 200, 40);
        Btn("GetStars", dbg, gc.GetStarsOnEditor, 200, 50, 200, 40);
        Btn("GetStars2", dbg, gc.GetStarsOnEditor2, 200, 0, 200, 40);
        Btn("Win3Stars", dbg, gc.WinGame3StarsOnEditor, 200, -50, 200, 40);

        // Win stars: six pivots (one for 1 star, two for 2, three for 3), each spinning a "Star" out to local y 600.
        var starsOnWin = UI("StarsOnWin", root, 0, -100, 0, 0);
        for (int i = 0; i < 6; i++)
        {
            var s = Img("Star", Inactive(UI("Pivot" + i, starsOnWin, 0, 0, 0, 0).gameObject).transform);
            s.transform.localScale = Vector3.one * 0.25f;
            s.gameObject.AddComponent<Animator>().enabled = false;
        }

        var mask = Inactive(Stretch("Mask", root, 0, typeof(Image)).gameObject);
        mask.GetComponent<Image>().color = new Color(0, 0, 0, 0);

        // Windows: each child panel starts 1080 to the left and slides in; their buttons stay off until shown.
        var wins = Stretch("Windows", root);
        var p = Panel(wins, "Pause");
        Btn("Continue", p, () => ui.HideWins("Pause"), 0, 200, 400, 150);
        Btn("Home", p, ui.OnClickHomeButInPause, 0, 0, 400, 150);
        Btn("Restart", p, ui.OnClickRestartInPause, 0, -200, 400, 150);

        Store(wins, ui.OnClickStoreCloseBut);

        p = Panel(wins, "WinWindow");
        var passed = Label("Level", p, "", 0, 300, 600, 100);
        var icon = Img("Icon", Inactive(UI("Reward", p, 0, 100, 300, 150).gameObject).transform);
        Btn("Next", p, gc.NextLevel, 0, -100, 400, 150);
        Btn("Replay", p, gc.RePlay, -250, -300, 200, 150);
        Btn("Home", p, gc.BackToSelectPage, 250, -300, 200, 150);

        // ResurrectionWin: 0 title, 1 countdown (child 0 animated; TimeUp, with no graphic, is the countdown's end), 2 store button.
        var res = Stretch("ResurrectionWin", wins);
        Label("Text", Stretch("Title", res, -1080), "CONTINUE?", 0, 600, 600, 100);
        var cd = Stretch("CountDown", res, -1080);
        UI("Clock", cd, 0, 200, 300, 300, typeof(Image), typeof(Animator));
        var left = Label("Left", cd, "", 0, 0, 300, 80);
        Btn("Resurrect", cd, ui.OnClickResurretionButWhenFail, 0, -150, 400, 150);
        UI("TimeUp", cd, 400, 600).gameObject.AddComponent<Button>().onClick.AddListener(() => ui.HideWins("ResurrectionWin"));
        Btn("Store", Stretch("Shop", res, -1080), () => ui.ShowWins(WindowName.STORE), 0, -400, 400, 150);

        p = Panel(wins, WindowName.FAIL);
        Btn("Replay", p, () => { gc.LogEventOnFail(); gc.RePlay(); }, 0, 0, 400, 150);
        Btn("Home", p, () => { gc.LogEventOnFail(); gc.BackToSelectPage(); }, 0, -200, 400, 150);
        Btn("Store", p, () => ui.ShowWins(WindowName.STORE), 0, -400, 400, 150);

        Purchased(wins, ui.HideWins);
        foreach (var b in wins.GetComponentsInChildren<Button>(true)) b.enabled = false;

        var sceneChange = LoadingScene.SceneChangePanel(root, true);

        Set(ui, ("laserCountButtom", laserCount), ("resurrectionCountButtom", resCount), ("levelTextOnWin", passed),
            ("resurrectionTextOnFailPage", left), ("topBanner", top), ("bottomBanner", bottom), ("currentLevelId", level),
            ("windows", wins), ("mask", mask), ("iconOnWinReward", icon), ("sceneChangePanel", sceneChange));
        Set(gc, ("laserBG", laserBG), ("point", point), ("progressBar", bar.gameObject), ("progressBarPos", still),
            ("levelPassedText", passed), ("shootBallTrail", trail), ("myUIController", ui), ("encourageText", encourage),
            ("ball", ball), ("center", center), ("shootPoint", shoot), ("arrawOrigin", arraw.gameObject), ("mask", mask),
            ("mainCamera", cam), ("warningAngle", 10f), ("effects", fx), ("Stars", stars.gameObject), ("BG", bg),
            ("canvasAspect", canvas.gameObject), ("starsOnWin", starsOnWin), ("centerInertia", inertia),
            ("shooterScale", shooter), ("angularDrag", drag),
            ("_wallDistance", new GameController.WallDistance { top = WallTop, Buttom = -WallBottom, left = WallX, rightl = WallX }));
    }

    static void Wall(Transform parent, string name, Vector2 pos, Vector2 size)
    {
        var w = Obj(name, parent);
        w.tag = "wall";
        w.transform.position = pos;
        w.AddComponent<BoxCollider2D>().size = size;
    }

    // A laser piece or the arrow body: grows to the right from the origin.
    static GameObject Piece(string name, Transform parent)
    {
        var rt = (RectTransform)Img(name, parent, 0, 0, 300, 60).transform;
        rt.pivot = new Vector2(0, 0.5f);
        return rt.gameObject;
    }

    // Scrollbar at 0.5: child 0 the handle, child 1 the label that the handler rewrites.
    static Scrollbar Slider(string name, Transform parent, float y, string label, UnityAction<float> changed)
    {
        var rt = UI(name, parent, -250, y, 400, 40, typeof(Image));
        var sb = rt.gameObject.AddComponent<Scrollbar>();
        Img("Handle", rt, 0, 0, 80, 40);
        Label("Text", rt, label + 0.5f, 0, 0, 400, 40);
        sb.value = 0.5f;
        sb.onValueChanged.AddListener(changed);
        return sb;
    }
}
