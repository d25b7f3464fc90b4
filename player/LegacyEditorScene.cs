// The LegacyEditorScene builder (not written yet).
public static partial class Scenes
{
    public static void BuildLegacyEditor() => UnityEngine.Debug.LogError("Scene LegacyEditorScene has no builder in this host yet");
}
