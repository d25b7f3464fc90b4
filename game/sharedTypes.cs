/*
 * Shared drawing mode values and parameterless delegate types for Escape key handlers.
 */
using UnityEngine;

public enum DrawMode
{
    NONE,

    FILL,

    BRUSH,

    ERASER,

    STAMP,
}

public delegate void OnEscKeyPressed();

public delegate void OnEscKeyPressedEditor();
