/*
 * Implements drop and pointer enter and exit handlers with empty bodies, so these UI events are
 * received but cause nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragDropCellManager : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public void OnDrop(PointerEventData data)
    {
    }

    public void OnPointerEnter(PointerEventData data)
    {
    }

    public void OnPointerExit(PointerEventData data)
    {
    }

    void Start()
    {

    }
}
