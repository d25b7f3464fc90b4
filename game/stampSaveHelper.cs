/*
 * Saved stamp records; galleryStampLoader loads a stampSaveHelper file and clones one stamp per
 * list entry.
 */
using System.Collections.Generic;
using UnityEngine;

public struct stampSaveData
{
    public int stampSpriteIndex;

    public int siblingIndex;

    public Vector2 localPosition;
    public Vector3 localScale;
    public Vector2 localSize;
}

public class stampSaveHelper
{
    public List<stampSaveData> stampSaveList = new List<stampSaveData>();
}
