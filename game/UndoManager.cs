/*
 * Keeps a list of undo records and reverts the most recent one per call. Callers append UndoType
 * entries to undoTypeList; undoOnce reads the last entry, restores the object according to its
 * undoMode, and removes the entry, so the list works as a stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum UndoMode
{
    ADD_GAMEOBJECT,

    MODIFY_FILLOBJECT,

    MOVE_STAMP,

    DELETE_STAMP,
}

/// <summary>
/// One undo record; which fields matter depends on undoMode, and the transform values default to
/// one.
/// </summary>
public class UndoType
{
    public GameObject theObject;
    public UndoMode undoMode;

    public int siblingIndex;
    public Color previousColor;

    public RectTransform previousRectTransform;
    public Transform previousParent;

    public Vector2 localPosition;
    public Vector3 localScale;
    public Vector2 localSize;

    public UndoType()
    {
        localPosition = Vector2.one;
        localScale = Vector3.one;
        localSize = Vector2.one;
    }
}

public class UndoManager : MonoBehaviour
{
    public List<UndoType> undoTypeList = new List<UndoType>();

    /// <summary>
    /// Returns false on an empty list; otherwise undoes and removes one entry and returns true, so
    /// three calls undo the last three actions, newest first.
    /// </summary>
    public bool undoOnce()
    {
        if (undoTypeList.Count == 0)
            return false;

        var priorUndo = undoTypeList[undoTypeList.Count - 1];

        var go = priorUndo.theObject;
        var localPos = priorUndo.localPosition;
        var scale = priorUndo.localScale;

        switch (priorUndo.undoMode)
        {
            case UndoMode.MOVE_STAMP:
                {
                    go.GetComponent<RectTransform>().SetPosition(localPos, CoordinateSystem.IgnoreAnchorsAndPivot);
                    go.GetComponent<RectTransform>().localScale = scale;
                    go.GetComponent<RectTransform>().SetSize(priorUndo.localSize, CoordinateSystem.IgnoreAnchorsAndPivot);

                    undoTypeList.RemoveAt(undoTypeList.Count - 1);
                }
                break;

            case UndoMode.DELETE_STAMP:
                {
                    // Deletion is undone by reparenting, restoring the saved layout and
                    // re-enabling the Image and the object, so this case needs the deleted stamp
                    // to have been hidden, not destroyed.
                    go.transform.SetParent(priorUndo.previousParent); 
                    go.GetComponent<RectTransform>().SetPosition(localPos, CoordinateSystem.IgnoreAnchorsAndPivot);
                    go.GetComponent<RectTransform>().localScale = scale;
                    go.GetComponent<RectTransform>().SetSize(priorUndo.localSize, CoordinateSystem.IgnoreAnchorsAndPivot);
                    go.GetComponent<Image>().enabled = true;
                    go.SetActive(true);
                    undoTypeList.RemoveAt(undoTypeList.Count - 1);
                }
                break;

            case UndoMode.ADD_GAMEOBJECT:
                {
                    Destroy(go);
                    undoTypeList.RemoveAt(undoTypeList.Count - 1);
                }
                break;

            case UndoMode.MODIFY_FILLOBJECT:
                {
                    // Restores the object's draw order and the colour it had before the fill.
                    go.transform.SetSiblingIndex(priorUndo.siblingIndex);
                    go.transform.GetComponent<Image>().color = priorUndo.previousColor;
                    undoTypeList.RemoveAt(undoTypeList.Count - 1);
                }
                break;
        }
        return true;
    }
}
