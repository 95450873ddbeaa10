using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Compact helpers for the scene builders.
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, params Type[] comps)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in comps) go.AddComponent(t);
        return go;
    }

    // UI object centred on its parent: anchoredPosition (x, y), size (w, h).
    public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, params Type[] comps)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = go.GetComponent<RectTransform>();
        if (parent != null) rt.SetParent(parent, false);
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        foreach (var t in comps) go.AddComponent(t);
        return rt;
    }

    // UI object stretched over its parent, shifted by dx (e.g. -1080: off-screen to the left).
    public static RectTransform Stretch(string name, Transform parent, float dx = 0, params Type[] comps)
    {
        var rt = UI(name, parent, 0, 0, 0, 0, comps);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = new Vector2(dx, 0);
        rt.offsetMax = new Vector2(dx, 0);
        return rt;
    }

    public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0, float w = 200, float h = 60)
    {
        var t = UI(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100) =>
        UI(name, parent, x, y, w, h).gameObject.AddComponent<Image>();

    // Button with an Image (and an optional Text child "Text").
    public static Button Btn(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0, float w = 200, float h = 100, string label = null)
    {
        var rt = UI(name, parent, x, y, w, h, typeof(Image));
        var b = rt.gameObject.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        if (label != null) Label("Text", rt, label);
        return b;
    }

    public static Sprite Sprite(string path) => Resources.Load<Sprite>(path);

    public static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var f in fields) Player.Set(target, f.field, f.value);
    }

    // Main camera: orthographic at (0, 0, -10), tagged MainCamera.
    public static Camera Cam(float size = 9.6f)
    {
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        go.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    // Root canvas (RectTransform) with CanvasScaler and AspectRatioFitter, 1080x1920.
    public static RectTransform Canvas(string name = "Canvas") => UI(name, null, 0, 0, 1080, 1920, typeof(CanvasScaler), typeof(AspectRatioFitter));

    public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    public static GameObject Prefab(GameObject go) { Player.MakePrefab(go); return go; }

    // A window object holding one panel, off-screen to the left.
    public static Transform Panel(Transform wins, string name, string panel = "Panel") => Stretch(panel, Stretch(name, wins), -1080);

    // The store window, the same in both scenes.
    public static void Store(Transform wins, UnityAction close)
    {
        var p = Panel(wins, WindowName.STORE);
        int k = 0;
        foreach (var c in new[] { 5, 10, 25, 100 })
            Btn("Buy" + c, p, () => IAPManager.instance.PurchaseProduct("get" + c + "items"), 0, 300 - 200 * k++, 400, 150, "+" + c);
        Btn("Close", p, close, 400, 600);
    }

    // The window showing the items bought, the same in both scenes.
    public static void Purchased(Transform wins, UnityAction<string> hide)
    {
        var p = Panel(wins, "GetItemWindowAfterPurchase");
        Btn("Close", p, () => hide("GetItemWindowAfterPurchase"), 400, 600);
        Label("Num", UI("Laser", p, -200, 0, 200, 200));
        Label("Num", UI("Resurrection", p, 200, 0, 200, 200));
    }
}
