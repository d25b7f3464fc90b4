/*
 * Makes a UI image draggable and shares drag state through static fields. When a drag begins, the
 * item records its cell and itself, shows the delete-stamp images and raises the start event so
 * every cell can react. During the drag it follows the mouse. When the drag ends, it raises the
 * end event before clearing the statics and hiding those images again. Each drag callback made
 * while more than one touch is down only logs the touches and returns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class DragAndDropItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// Its child Images are shown only during a drag; both drag start and drag end walk it.
    /// </summary>
    public GameObject deleteStampContainer;


    public delegate void DragEvent(DragAndDropItem item);
    public static event DragEvent OnItemDragStartEvent;
    public static event DragEvent OnItemDragEndEvent;

    /// <summary>
    /// Shared by all items; set in OnBeginDrag and cleared in OnEndDrag, and read by
    /// DragAndDropCell.OnDrop and its coroutine.
    /// </summary>
    public static DragAndDropItem draggedItem;
    public static DragAndDropCell sourceCell;


    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            foreach (Touch touch in Input.touches)
            {
                Debug.Log(touch.fingerId.ToString() + " , " + touch.type.ToString());
            }

            Debug.Log("touches: " + Input.touchCount.ToString());
            return;
        }

        foreach (Image img in deleteStampContainer.GetComponentsInChildren<Image>())
        {
            img.enabled = true;
        }

        // Set before the event fires, so handlers already see the source cell.
        sourceCell = transform.GetComponentInParent<DragAndDropCell>();
        draggedItem = this;
        if (OnItemDragStartEvent != null) OnItemDragStartEvent(this);
    }

    public void OnDrag(PointerEventData data)
    {
        if (Input.touchCount > 1)
        {
            foreach (Touch touch in Input.touches)
            {
                Debug.Log(touch.fingerId.ToString() + " , " + touch.type.ToString());
            }

            Debug.Log("touches: " + Input.touchCount.ToString());
            return;
        }

        if (draggedItem != null)
        {
            // Writes the screen-pixel mouse position straight into world position, which places
            // the item under the cursor on a Screen Space Overlay canvas.
            draggedItem.transform.position = Input.mousePosition;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            foreach (Touch touch in Input.touches)
            {
                Debug.Log(touch.fingerId.ToString() + " , " + touch.type.ToString());
            }

            Debug.Log("touches: " + Input.touchCount.ToString());
            return;
        }
        MakeVisible(true);
        // Raised before the statics are cleared; the drop coroutine waits for draggedItem to
        // become null.
        if (OnItemDragEndEvent != null) OnItemDragEndEvent(this);
        draggedItem = null;
        sourceCell = null;
        foreach (Image img in deleteStampContainer.GetComponentsInChildren<Image>())
        {
            img.enabled = false;
        }
    }

    public void MakeRaycast(bool condition)
    {
        Image img = GetComponent<Image>();

        if (img != null)
        {
            // With raycasting off, this image stops blocking pointer events from reaching the cell
            // underneath.
            img.raycastTarget = condition;
        }
    }

    public void MakeVisible(bool condition)
    {
        GetComponent<Image>().enabled = condition;
    }
}
