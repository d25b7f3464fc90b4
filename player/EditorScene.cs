// The EditorScene builder (not written yet).
public static partial class Scenes
{
    public static void BuildEditor() => UnityEngine.Debug.LogError("Scene EditorScene has no builder in this host yet");
}
