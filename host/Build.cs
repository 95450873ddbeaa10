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

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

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

    public static T C<T>(Component c) where T : Component => c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();

    public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0, float w = 200, float h = 60)
    {
        var t = UI(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, string sprite = null, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var i = UI(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        if (sprite != null) i.sprite = Sprite(sprite);
        return i;
    }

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

    public static void Set(object target, string field, object value) => Player.Set(target, field, value);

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
    public static RectTransform Canvas(string name = "Canvas")
    {
        var rt = UI(name, null, 0, 0, 1080, 1920, typeof(CanvasScaler), typeof(AspectRatioFitter));
        return rt;
    }

    public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    public static GameObject Prefab(GameObject go) { Player.MakePrefab(go); return go; }
}
