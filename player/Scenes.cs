// The scene builders: each builds in code what the Unity scene of that name would hold (objects the
// scripts find by name, inspector fields, templates, listeners the inspector wires). Public, so the
// tests build the same scenes.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Builds the scene whose name starts with a known prefix; false for an unknown one.</summary>
    public static bool Build(string name)
    {
        Action build =
            name.StartsWith("Launch") ? BuildLaunch :
            name.StartsWith("MainScene") ? BuildMain :
            name.StartsWith("EditorScene") ? BuildEditor :
            name.StartsWith("LegacyEditorScene") ? BuildLegacyEditor : null;
        if (build == null) return false;
        Console.WriteLine("Scene loaded: " + name);
        build();
        return true;
    }

    public static void BuildLaunch()
    {
        var helper = new GameObject("sceneDecideHelper").AddComponent<sceneDecideHelper>();
        helper.shareCaptionText = "My colouring";
        helper.shareMessageText = "Look at the picture I coloured";
        helper.rateLink = "market://details?id=com.example.colouring";
    }

    // ---- toolkit: rectangles measured from the parent's bottom-left corner, in canvas units ----

    /// <summary>A screen space overlay canvas: one canvas unit is one screen pixel.</summary>
    public static Canvas RootCanvas(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        return go.AddComponent<Canvas>();
    }

    public static RectTransform Rect(string name, Transform parent, float x, float y, float w, float h)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        rt.SetParent(parent, false);
        rt.anchorMin = rt.anchorMax = rt.pivot = Vector2.zero;
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }

    /// <summary>A rectangle stretched over its whole parent.</summary>
    public static RectTransform Fill(string name, Transform parent)
    {
        var rt = Rect(name, parent, 0, 0, 0, 0);
        rt.anchorMax = Vector2.one;
        return rt;
    }

    public static T With<T>(this RectTransform rt) where T : Component => rt.gameObject.AddComponent<T>();

    public static Image Image(string name, Transform parent, float x, float y, float w, float h, Color color) =>
        Image(Rect(name, parent, x, y, w, h), color);
    public static Image Image(RectTransform rt, Color color)
    {
        var image = rt.With<Image>();
        image.color = color;
        return image;
    }

    public static Button Button(string name, Transform parent, float x, float y, float w = 120, float h = 120, Action onClick = null)
    {
        var button = Image(name, parent, x, y, w, h, Color.white).gameObject.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }

    public static Toggle Toggle(string name, Transform parent, float x, float y, ToggleGroup group, bool isOn = false, float w = 120, float h = 120)
    {
        var toggle = Image(name, parent, x, y, w, h, Color.white).gameObject.AddComponent<Toggle>();
        toggle.group = group;
        toggle.isOn = isOn;
        return toggle;
    }

    public static ToggleGroup Group(Transform parent, string name = "ToggleGroup") => Rect(name, parent, 0, 0, 0, 0).With<ToggleGroup>();

    /// <summary>A blank placeholder texture (missing art is a blank placeholder).</summary>
    public static Texture2D Blank(string name, int w = 64, int h = 64) => new Texture2D(w, h) { name = name };
    public static Sprite BlankSprite(string name) { var t = Blank(name); return Sprite.Create(t, new UnityEngine.Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); }

    public static void Systems()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("LeanTouch").AddComponent<Lean.LeanTouch>();
    }
}
