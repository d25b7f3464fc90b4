using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the player's host on a fresh data folder and an assets folder holding the test mask
/// (Resources/_masks/test.png), and collects what the game logs.
/// The mask is 100 x 120 pixels, 10 units each on the 1000 x 1200 picture, which the scenes put at
/// screen (40, 300) on a 1080 x 1920 screen: black lines at x 0-1, 50-51, 70, 72, 98-99 and at y 0-1,
/// 118-119, so the open regions are A (x 2-49), B (x 52-69), C (x 71, one pixel wide), D (x 73-97).
/// </summary>
public sealed class Play : IDisposable
{
    public readonly Host Host;
    public readonly string Data = Temp(), Assets = Temp();
    public readonly List<string> Log = new List<string>();
    public readonly StringWriter Out = new StringWriter();

    /// <summary>Screen point at the centre of mask pixel (px, py).</summary>
    public static string At(int px, int py) => (45 + px * 10) + " " + (305 + py * 10);

    public Play(string scene = "Launch", int width = 1080, int height = 1920, Action<string> prepareData = null)
    {
        var mask = new Texture2D(100, 120);
        for (int y = 0; y < 120; y++)
            for (int x = 0; x < 100; x++)
            {
                bool line = x < 2 || x > 97 || y < 2 || y > 117 || x == 50 || x == 51 || x == 70 || x == 72;
                mask.SetPixel(x, y, line ? Color.black : Color.clear);
            }
        Directory.CreateDirectory(Path.Combine(Assets, "Resources", "_masks"));
        File.WriteAllBytes(Path.Combine(Assets, "Resources", "_masks", "test.png"), mask.EncodeToPNG());
        prepareData?.Invoke(Data);
        Application.logMessageReceived += OnLog;
        Host = new Host(scene, width, height, Data, Assets) { Output = Out };
    }

    static string Temp()
    {
        var dir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    void OnLog(string line, string stack, LogType type) => Log.Add(line);

    public Play Do(params string[] commands)
    {
        foreach (var c in commands) Host.Run(c);
        return this;
    }

    /// <summary>Any object of the scene by name, active or not.</summary>
    public static GameObject Find(string name) => Engine.HierarchyOrder().FirstOrDefault(g => g.name == name);
    public static T Find<T>(string name) where T : Component => Find(name).GetComponent<T>();

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Clear();
    }
}
