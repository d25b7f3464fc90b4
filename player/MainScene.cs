// The MainScene builder (not written yet).
public static partial class Scenes
{
    public static void BuildMain() => UnityEngine.Debug.LogError("Scene MainScene has no builder in this host yet");
}
