/*
 * Puts the size, color, stamp sprite and mask sprite tables under one inspector group;
 * galleryStampLoader picks each saved stamp's sprite from _stampSpriteList.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

/// <summary>
/// Inspector-edited lookup tables shared by other scripts.
/// </summary>
[AdvancedInspector.AdvancedInspector]
public class commonListsHelper : MonoBehaviour
{
    [Inspect, Group("Script Arrays")] public int[] BrushLineSizeData;        // Brush Line Width for Editing

    [Inspect, Group("Script Arrays")] public float[] _stampSizeData;

    [Inspect, Group("Script Arrays")] public List<Color> _colorList = new List<Color>();

    [Inspect, Group("Script Arrays")] public List<Color> _colorList2 = new List<Color>();

    /// <summary>
    /// Saved stamps store an index into this list, so reordering or removing entries changes or
    /// breaks the sprite each saved stamp loads.
    /// </summary>
    [Inspect, Group("Script Arrays")] public List<Sprite> _stampSpriteList = new List<Sprite>();

    [Inspect, Group("Script Arrays")] public List<List<Sprite>> _masksSpriteList = new List<List<Sprite>>();
}
