/*
 * Builds the Loading scene, whose Play and Test buttons call LoadingController, and builds the
 * scene-change panel that other scenes also use.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// Loading scene: Play and Test buttons, the scene-change panel, StatisticsController.
public static class LoadingScene
{
    public static void Build()
    {
        Cam();
        Obj("StatisticsController", null, typeof(StatisticsController));
        var canvas = Canvas();
        Img("Background", canvas, 0, 0, 1080, 1920);
        var lc = canvas.gameObject.AddComponent<LoadingController>();
        Btn("Play", canvas, lc.OnClickBut, 0, -300, 400, 150, "PLAY");
        Btn("Test", canvas, lc.OnClicTestBut, 0, -500, 400, 150, "TEST");
        // The loading scene's panel starts open and inactive.
        Set(lc, ("sceneChangePanel", SceneChangePanel(canvas, false)));
    }

    // Child 0 scales (1 covers, 30 open), child 1 slides in x (0 covers, -1080 open).
    public static Transform SceneChangePanel(Transform canvas, bool covering)
    {
        var p = Stretch("SceneChange", canvas);
        var circle = Img("Circle", p).transform;
        circle.localScale = Vector3.one * (covering ? 1 : 30);
        Stretch("Slide", p, covering ? 0 : -1080, typeof(Image));
        // Only a covering panel starts active, so it is drawn over the scene from its first frame.
        p.gameObject.SetActive(covering);
        return p;
    }
}
