/*
 * Builds the SelectLevel scene and hands its parts to SelectLevelManager and
 * UIControllerOnSeletPage by field name. The map is a ScrollRect whose bottom-anchored content
 * holds one button per entry in ApplicationModel.levels, zig-zagging upward, plus the divider at
 * the first gate. The bottom buttons call SelectLevelManager, except Vip, which calls the page's
 * UI controller. Window panels are built off-screen with their buttons disabled, and a covering
 * scene-change panel is added last.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// SelectLevel scene: level map, bottom buttons, windows (Setting, Store, prize wheel...), IAP.
public static class SelectLevelScene
{
    /// <summary>
    /// Height of the map content in canvas units, measured up from its bottom edge.
    /// </summary>
    public const float ContentHeight = 6222;

    public static void Build()
    {
        Cam(5);
        var slm = Obj("SelectLevelManager", null, typeof(SelectLevelManager)).GetComponent<SelectLevelManager>();
        Obj("IAPManager", null, typeof(IAPManager));
        var canvas = Canvas();

        // Level map: ScrollRect "Map" > "Content" (bottom anchored, scrolls down to see higher levels) > "Levels";
        // level 1 sits above the bottom bar.
        var map = UI("Map", canvas, 0, 0, 1080, 1920, typeof(Image));
        var scroll = map.gameObject.AddComponent<ScrollRect>();
        var content = UI("Content", map);
        // Anchored across the map's bottom edge with a bottom pivot, so the content stretches
        // horizontally and grows upward by ContentHeight.
        content.anchorMin = Vector2.zero; content.anchorMax = new Vector2(1, 0); content.pivot = new Vector2(0.5f, 0);
        content.offsetMin = Vector2.zero; content.offsetMax = new Vector2(0, ContentHeight);
        scroll.content = content;
        scroll.viewport = map;
        var levels = Stretch("Levels", content);
        var ui = levels.gameObject.AddComponent<UIControllerOnSeletPage>();
        // Reading levels here loads the level list from Resources on first use, so the button
        // count follows that file.
        for (int i = 0; i < ApplicationModel.levels.Count; i++)
        {
            var b = Btn("Level" + (i + 1), levels, null, 0, 0, 150, 150);
            var rt = (RectTransform)b.transform;
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0);
            // Buttons alternate sides and climb 170 per level: level 1 at (-200, 230), level 2 at
            // (200, 400), level 11 at (-200, 1930), level 12 at (200, 2100).
            rt.anchoredPosition = new Vector2(i % 2 == 0 ? -200 : 200, 230 + i * 170);
            Label("Text", rt, (i + 1).ToString()).gameObject.AddComponent<Outline>();
            var fills = UI("fills", UI("stars", rt, 0, -90, 150, 50));
            // Three star slots at x -50, 0 and 50, all hidden until stars are shown.
            for (int j = 0; j < 3; j++) Inactive(Img("Fill" + (j + 1), fills, (j - 1) * 50, 0, 45, 45).gameObject);
        }
        // The divider at the first gate, on the content's bottom edge: between level 11 and 12, above the bottom bar.
        var div = UI("Dividing", content, 0, 2034, 1080, 60, typeof(Image));
        // Anchored at the content's bottom centre, so y 2034 lies between the level 11 and level
        // 12 buttons.
        div.anchorMin = div.anchorMax = new Vector2(0.5f, 0);
        Label("Text", UI("Locked", div));
        Inactive(UI("Unlocked", div).gameObject);
        scroll.onValueChanged.AddListener(ui.OnScrollViewValueChanged);
        var totalStars = Label("Num", UI("TotalStars", map, -512, -42, 200, 80));

        // Top bar: item counts and star hints.
        var top = UI("Top", canvas, 0, 860, 1080, 200);
        var laser = Label("Num", UI("Laser", top, -300, 0, 200, 100));
        var res = Label("Num", UI("Resurrection", top, 300, 0, 200, 100));
        var needMore = Label("NeedMore", top, "", 0, -80, 400, 60);
        var remindBox = UI("Remind", canvas, 0, 0, 600, 120, typeof(Animation));
        var remind = Label("Text", remindBox);
        var meteor = Prefab(Img("Meteor", null).gameObject);
        Set(ui, ("btnDeActive", UnityEngine.Sprite.Create("btnDeActive", 150, 150)), ("totalStarNum", totalStars), ("laserNum", laser),
            ("resurrectionNum", res), ("needMoreStarToUnlockLevels", needMore), ("dividingPanel", div.gameObject),
            ("meteorPrefab", meteor), ("remindUserStarNotEnough", remind));

        // Bottom buttons.
        var bottom = UI("Bottom", canvas, 0, -860, 1080, 200);
        Btn("Setting", bottom, slm.OnClickSettingBut, -450, 0, 150, 150);
        Btn("Store", bottom, slm.OnClickStoreBut, -270, 0, 150, 150);
        var table = Btn("NextGetItem", bottom, slm.OnClickTableIcon, -90, 0, 150, 150);
        table.gameObject.AddComponent<Animator>();
        var nextTime = Label("Text", table.transform);
        Btn("Lottery", bottom, slm.OnClickLotteryBut, 90, 0, 150, 150);
        Btn("Update", bottom, slm.OnClickUpdateBut, 270, 0, 150, 150);
        Btn("Vip", bottom, ui.VipSwitch, 450, 0, 150, 150);

        // Windows: each window's children are panels that start 1080 to the left and slide in.
        var mask = Inactive(Stretch("Mask", canvas, 0, typeof(Image)).gameObject);
        var wins = Stretch("Windows", canvas);

        var p = Panel(wins, "Setting");
        Btn("Close", p, slm.OnClickSettingCloseBut, 400, 600);
        // The Sound button's Image is handed to the manager as musicSwitch.
        var music = Btn("Sound", p, slm.SoundSwitch, 0, 200).GetComponent<Image>();
        Btn("Rate", p, slm.OnClickRateBut, 0, 0);
        Btn("Contact", p, slm.OnClickContactBut, 0, -200);

        Store(wins, slm.OnClickStoreCloseBut);

        p = Panel(wins, "TurnTablePanel");
        var turnTable = Img("Turntable", p, 0, 100, 800, 800).transform;
        Btn("GetButton", p, slm.OnClickTurnTable, 0, -500);
        Btn("CloseButton", p, () => slm.HideWins("TurnTablePanel"), 400, 600);

        // Placed as a sibling between TurnTablePanel and GetItemWin, so in UI draw order it covers
        // the earlier windows and sits under the later ones.
        var secMask = Inactive(Stretch("SecMask", wins, 0, typeof(Image)).gameObject);

        p = Panel(wins, "GetItemWin");
        var icon = Img("win_icon", p, 0, 100, 300, 300);
        Btn("CloseButton", p, slm.OnClickCloseTable, 0, -300);

        // This window's panel is named "win", not "Panel".
        p = Panel(wins, "ItemCountDown", "win");
        var nextTime2 = Label("Text", UI("NextGetItem2", p, 0, 100, 400, 100));
        Btn("GetNow", p, slm.ChangeWinFromCountDownToStore, 0, -200);
        Btn("CloseButton", p, slm.OnClickCloseOnItemCountDown, 400, 600);
        Btn("WaitingClose", p, slm.OnClickLotteryWaitingCloseBut, -400, 600);

        Purchased(wins, slm.HideWins);
        // The true flag also reaches buttons on inactive objects, so no window button responds
        // until it is enabled again.
        foreach (var b in wins.GetComponentsInChildren<Button>(true)) b.enabled = false;

        // Starts active and covering the canvas, since it is added after the windows.
        var sceneChange = LoadingScene.SceneChangePanel(canvas, true);
        Set(slm, ("canvas", canvas.gameObject), ("windows", wins), ("mask", mask), ("secMask", secMask), ("musicSwitch", music),
            ("turnTable", turnTable), ("GetItemWinIcon", icon), ("nextGetItemTime", nextTime), ("nextGetItemTime2", nextTime2),
            ("SceneChangedAnima", sceneChange));
    }
}
