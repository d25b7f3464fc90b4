// Plain stand-in for Android Native's share sheet: sharing logs one line and writes the image to
// <persistentDataPath>/Shared/last_share.png instead of opening the device's share dialog.
using System.IO;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, CLOSED }

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "")
    {
        string size = texture == null ? "no image" : texture.width + "x" + texture.height;
        Debug.Log("Share: caption \"" + caption + "\", message \"" + message + "\", medium \"" + packageNamePattern + "\", image " + size);
        if (texture == null) return;
        string dir = Path.Combine(Application.persistentDataPath, "Shared");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "last_share.png"), texture.EncodeToPNG());
    }
}
