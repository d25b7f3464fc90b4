/*
 * Implements begin-drag, drag and end-drag handlers with empty bodies, so drags are received
 * without any effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragDropItemManager : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData data)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
