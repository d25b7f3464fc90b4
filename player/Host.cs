// The console host's command loop: relays a user's taps, drags, pinches, clicks and keys to the engine
// stand-in, runs the frame loop and prints what the scene holds.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// 30 frames per second, so Wait(0.5f) runs about 15 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    public TextWriter Output = Console.Out;

    /// <summary>Sets the screen and folders, hands scene loads to the scene builders and opens the first scene.</summary>
    public Host(string scene, int width, int height, string dataPath, string assetsPath)
    {
        Screen.SetResolution(width, height, false);
        Application.persistentDataPath = Path.GetFullPath(dataPath);
        Application.dataPath = Path.GetFullPath(assetsPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        Engine.Clear();
        Engine.SceneBuilder = Scenes.Build;
        SceneManager.Start(scene);
        Wait(0.5f);
    }

    public void Wait(float seconds)
    {
        // The small tolerance absorbs float drift in t. Wait(0.1f) runs 3 frames instead of a
        // fourth when t lands just under 0.1, and Wait(0) runs none.
        for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Engine.Frame(FrameTime);
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same whatever the machine's locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command line; false for quit.</summary>
    public bool Run(string line)
    {
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without advancing any frames.
        if (a.Length == 0 || a[0].StartsWith("#")) return true;
        switch (a[0])
        {
            case "tap": Tap(F(a[1]), F(a[2])); break;
            case "drag": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
            case "pinch": Pinch(F(a[1]), F(a[2]), F(a[3])); break;
            case "click": Click(a[1], a.Length > 2 ? int.Parse(a[2]) : 1); break;
            case "key":
                // Parsing ignores case, so "escape" matches KeyCode.Escape. The key is held for
                // exactly one frame.
                var key = Enum.Parse<KeyCode>(a[1], true);
                Input.SetKey(key, true);
                Engine.Frame(FrameTime);
                Input.SetKey(key, false);
                break;
            // wait, dump and prefs return early and skip the settle wait at the end.
            case "wait": Wait(F(a[1])); return true;
            case "new":
                // mode and maskName are written before the load so the new scene can read them. An
                // optional second argument replaces the editor scene name.
                PlayerPrefs.SetString("mode", "fromNew");
                PlayerPrefs.SetString("maskName", a[1]);
                Load(a.Length > 2 ? a[2] : EditorScene());
                break;
            case "open":
                PlayerPrefs.SetString("mode", "fromGallery");
                PlayerPrefs.SetString("drawingName", a[1]);
                int mask = a[1].IndexOf("__");
                // For "pic__flower.png" the text after "__" loses ".png", giving mask "flower". A
                // name without "__" stores an empty mask.
                PlayerPrefs.SetString("maskName", mask < 0 ? "" : a[1].Substring(mask + 2).Replace(".png", ""));
                Load(EditorScene());
                break;
            case "dump": Dump(a.Length > 1 ? a[1] : null); return true;
            case "prefs":
                foreach (var p in PlayerPrefs.All()) Output.WriteLine(p.Key + " = " + p.Value);
                return true;
            case "quit": return false;
            default: Output.WriteLine("Unknown command: " + a[0]); return true;
        }
        // Every input or load command is followed by a 15-frame settle.
        Wait(0.5f);
        return true;
    }

    static string EditorScene()
    {
        string name = PlayerPrefs.GetString("EditorSceneName");
        // An unset or empty EditorSceneName falls back to the high-res editor scene.
        return name == "" ? "EditorScene_9x16_HighRes" : name;
    }

    void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // One frame runs right after the load request, before Run's settle wait.
        Engine.Frame(FrameTime);
    }

    public void Tap(float x, float y)
    {
        // The touch is held for one frame, then a frame with no touches lets the release be seen.
        Input.SetTouches(new Vector2(x, y));
        Engine.Frame(FrameTime);
        Input.SetTouches();
        Engine.Frame(FrameTime);
    }

    public void Drag(float x1, float y1, float x2, float y2)
    {
        const int steps = 8;
        // The loop includes both ends, giving 9 samples. A drag from (0,0) to (80,0) moves 10 px
        // per frame.
        for (int i = 0; i <= steps; i++)
        {
            Input.SetTouches(new Vector2(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps));
            Engine.Frame(FrameTime);
        }
        Input.SetTouches();
        Engine.Frame(FrameTime);
    }

    /// <summary>Two fingers either side of (x, y), spreading from 100 px apart to factor times that.</summary>
    public void Pinch(float x, float y, float factor)
    {
        const int steps = 8;
        for (int i = 0; i <= steps; i++)
        {
            // d is half the finger gap. At i = 0 it is 50, 100 px apart; with factor 2, at i = 8
            // it is 100, 200 px apart. A factor below 1 pinches inward.
            float d = 50 * (1 + (factor - 1) * i / steps);
            Input.SetTouches(new Vector2(x - d, y), new Vector2(x + d, y));
            Engine.Frame(FrameTime);
        }
        Input.SetTouches();
        Engine.Frame(FrameTime);
    }

    /// <summary>Clicks the n-th (from 1) active object of that name, in hierarchy order.</summary>
    public void Click(string name, int n = 1)
    {
        // Names can repeat, so n picks among matches; n = 2 takes the second. Skip with n of 0 or
        // less skips nothing, so it takes the first.
        var target = Engine.HierarchyOrder().Where(g => g.activeInHierarchy && g.name == name).Skip(n - 1).FirstOrDefault();
        // Reports both when nothing matches and when EventSystem.Click returns false for the
        // match.
        if (target == null || !EventSystem.Click(target)) Output.WriteLine("No active button or toggle named " + name);
    }

    /// <summary>Prints the hierarchy (or the named object's): name, active, screen rect, colour, sprite or texture, line points.</summary>
    public void Dump(string name)
    {
        // With a name, every object of that name becomes a root of its own printout.
        var roots = name == null ? Engine.Roots
            : Engine.HierarchyOrder().Where(g => g.name == name).ToList();
        if (roots.Count == 0) Output.WriteLine("Nothing named " + name);
        foreach (var g in roots) Dump(g, 0);
    }

    void Dump(GameObject g, int depth)
    {
        var s = new StringBuilder(new string(' ', depth * 2) + g.name);
        if (!g.activeSelf) s.Append(" [inactive]");
        if (g.transform is RectTransform rt)
        {
            // Both rect corners go to world space, so the printed size includes any scaling from
            // zoom.
            Vector3 min = rt.TransformPoint(rt.rect.min), max = rt.TransformPoint(rt.rect.max);
            s.AppendFormat(CultureInfo.InvariantCulture, " rect=({0:F0},{1:F0} {2:F0}x{3:F0})", min.x, min.y, max.x - min.x, max.y - min.y);
        }
        var graphic = g.GetComponent<Graphic>();
        if (graphic != null)
        {
            s.Append(" color=" + graphic.color);
            if (!graphic.enabled) s.Append(" [disabled]");
        }
        if (g.GetComponent<Image>() is Image image && image.sprite != null) s.Append(" sprite=" + image.sprite.name + " " + image.sprite.texture.width + "x" + image.sprite.texture.height);
        if (g.GetComponent<RawImage>() is RawImage raw && raw.texture != null) s.Append(" texture=" + raw.texture.name + " " + raw.texture.width + "x" + raw.texture.height);
        if (g.GetComponent<Toggle>() is Toggle toggle) s.Append(" isOn=" + toggle.isOn);
        if (g.GetComponent<Vectrosity.VectorObject2D>() is Vectrosity.VectorObject2D line && line.vectorLine != null)
            s.Append(" width=" + line.vectorLine.lineWidth + " line color=" + line.vectorLine.color + " points=" + string.Join(" ", line.vectorLine.points2));
        Output.WriteLine(s.ToString());
        // Each level of recursion indents by two more spaces.
        foreach (Transform child in g.transform) Dump(child.gameObject, depth + 1);
    }
}
