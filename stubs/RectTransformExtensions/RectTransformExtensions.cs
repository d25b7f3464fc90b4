// Stand-in for the asset-store RectTransform extension methods. With IgnoreAnchorsAndPivot a position is
// the child's rectangle (scale included) as it stands in its parent: its bottom-left corner measured from
// the parent's bottom-left corner, whatever the anchors and pivot. Setting a size keeps that corner.
using UnityEngine;

public enum CoordinateSystem { IgnoreAnchorsAndPivot }

public enum AnchorsCoordinateSystem { Default }

public static class RectTransformExtensions
{
    static Vector2 ParentMin(RectTransform t) => t.parent is RectTransform p ? p.rect.min : Vector2.zero;
    static Vector2 Scale(RectTransform t) => new Vector2(t.localScale.x, t.localScale.y);

    public static Vector2 GetSize(this RectTransform t, CoordinateSystem system = CoordinateSystem.IgnoreAnchorsAndPivot) => t.rect.size * Scale(t);

    public static void SetSize(this RectTransform t, Vector2 size, CoordinateSystem system = CoordinateSystem.IgnoreAnchorsAndPivot, bool rtl = false)
    {
        Vector2 corner = t.GetPosition(system);
        Vector2 rectSize = size / Scale(t);
        t.sizeDelta += rectSize - t.rect.size;
        t.SetPosition(corner, system);
    }
    public static void SetWidth(this RectTransform t, float width, CoordinateSystem system = CoordinateSystem.IgnoreAnchorsAndPivot, bool rtl = false) =>
        t.SetSize(new Vector2(width, t.GetSize(system).y), system);
    public static void SetHeight(this RectTransform t, float height, CoordinateSystem system = CoordinateSystem.IgnoreAnchorsAndPivot, bool rtl = false) =>
        t.SetSize(new Vector2(t.GetSize(system).x, height), system);

    public static Vector2 GetPosition(this RectTransform t, CoordinateSystem system = CoordinateSystem.IgnoreAnchorsAndPivot, bool rtl = false) =>
        (Vector2)t.localPosition + t.rect.min * Scale(t) - ParentMin(t);
    public static void SetPosition(this RectTransform t, Vector2 position, CoordinateSystem system = CoordinateSystem.IgnoreAnchorsAndPivot, bool rtl = false)
    {
        Vector2 p = position + ParentMin(t) - t.rect.min * Scale(t);
        t.localPosition = new Vector3(p.x, p.y, t.localPosition.z);
    }

    public static Vector2 GetAnchorsPosition(this RectTransform t, AnchorsCoordinateSystem system = AnchorsCoordinateSystem.Default) => t.anchorMin;
    public static void SetAnchorsPosition(this RectTransform t, Vector2 position, AnchorsCoordinateSystem system = AnchorsCoordinateSystem.Default, bool rtl = false, bool keepPosition = false)
    {
        Vector2 size = t.anchorMax - t.anchorMin;
        t.anchorMin = position;
        t.anchorMax = position + size;
    }
    public static Vector2 GetAnchorsSize(this RectTransform t, AnchorsCoordinateSystem system = AnchorsCoordinateSystem.Default) => t.anchorMax - t.anchorMin;
    public static void SetAnchorsSize(this RectTransform t, Vector2 size, AnchorsCoordinateSystem system = AnchorsCoordinateSystem.Default, bool rtl = false, bool keepPosition = false) =>
        t.anchorMax = t.anchorMin + size;
}
