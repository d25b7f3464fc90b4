/*
 * Acts as a UI slot for draggable items. Each enabled cell listens to the static drag start and
 * end events that DragAndDropItem raises, and uses them to tint its background and to switch
 * raycasting on the item it holds. A drop moves the dragged item into this cell. A DragOnly cell
 * with a draw manager adds a move entry to the undo list when its item is picked up, and a drop
 * into another cell changes that entry to a delete. A coroutine then deactivates the dropped item
 * once the drag has ended.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class DragAndDropCell : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{

    /// <summary>
    /// Optional; when null, no undo entry is recorded at drag start or changed on drop.
    /// </summary>
    public DrawManager drawManager;

    /// <summary>
    /// Only DragOnly records undo entries, only DropOnly scales on hover, and DropOnly and
    /// UnlimitedSource keep their full tint while their item is dragged.
    /// </summary>
    public CellType cellType = CellType.DropOnly;
    /// <summary>
    /// Background tints applied by SetBackgroundState: full while the cell holds an item, empty
    /// otherwise.
    /// </summary>
    public Color empty = new Color();
    public Color full = new Color();

    public enum CellType
    {
        /// <summary>
        /// Swap is never tested by name here and takes the default branches.
        /// </summary>
        Swap = 0,
        DropOnly = 1,
        DragOnly = 2,
        UnlimitedSource = 3
    }

    /// <summary>
    /// Subscribing while enabled makes every active cell react to every item's drag, not only its
    /// own; OnDisable removes the handlers so disabled cells are not called.
    /// </summary>
    void OnEnable()
    {
        DragAndDropItem.OnItemDragStartEvent += OnAnyItemDragStart;
        DragAndDropItem.OnItemDragEndEvent += OnAnyItemDragEnd;
    }

    void OnDisable()
    {
        DragAndDropItem.OnItemDragStartEvent -= OnAnyItemDragStart;
        DragAndDropItem.OnItemDragEndEvent -= OnAnyItemDragEnd;
    }

    void Start()
    {
        // Initial tint is full if any item is found on this object or its children at start.
        SetBackgroundState(GetComponentInChildren<DragAndDropItem>() == null ? false : true);
    }

    /// <summary>
    /// Runs in every enabled cell for each drag start; the source cell is the one whose held item
    /// equals item.
    /// </summary>
    void OnAnyItemDragStart(DragAndDropItem item)
    {
        DragAndDropItem itemInCell = GetComponentInChildren<DragAndDropItem>();

        if (itemInCell != null)
        {
            // Snapshots parent, sibling index, size, position and scale before the drag moves
            // anything, so the move can be undone. Only the dragged item's own cell records it.
            if (cellType == CellType.DragOnly && drawManager != null && itemInCell == item)
            {
                // Gives a short scale shake on pickup. GetComponentInParent checks the item's own
                // object first, so this and the lines below use the item's own RectTransform.
                item.GetComponentInParent<RectTransform>().DOShakeScale(0.4f, new Vector3(0.2f,0.2f, 0 ),5,0);

                UndoType undoType = new UndoType();
                undoType.undoMode = UndoMode.MOVE_STAMP;
                undoType.previousParent = item.transform.parent;
                undoType.siblingIndex = item.transform.GetSiblingIndex();
                undoType.previousRectTransform = item.GetComponentInParent<RectTransform>();
                undoType.localSize = item.GetComponentInParent<RectTransform>().GetSize(CoordinateSystem.IgnoreAnchorsAndPivot);
                undoType.theObject = item.gameObject;
                undoType.localPosition = undoType.previousRectTransform.GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot, false);
                undoType.localScale = undoType.previousRectTransform.localScale;

                // OnDrop later reads this as the last element of the list, so any entry appended
                // between drag start and drop would be the one changed instead.
                drawManager.UndoManager.undoTypeList.Add(undoType);
            }

            // Every occupied cell stops its item from catching raycasts during the drag, so drop
            // and hover events reach the cell images underneath.
            itemInCell.MakeRaycast(false);
            if (itemInCell == item)
            {
                switch (cellType)
                {
                    case CellType.DropOnly:
                    case CellType.UnlimitedSource:
                        break;
                    default:
                        SetBackgroundState(false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Restores raycasting on held items and updates the tint; a cell whose item was dropped
    /// elsewhere is now empty and turns the empty colour.
    /// </summary>
    void OnAnyItemDragEnd(DragAndDropItem item)
    {
        DragAndDropItem itemInCell = GetComponentInChildren<DragAndDropItem>();
        if (itemInCell != null)
        {
            if (itemInCell == item) SetBackgroundState(true);
            itemInCell.MakeRaycast(true);
        }
        else
        {
            SetBackgroundState(false);
        }
    }

    /// <summary>
    /// The EventSystem calls this on the target before the item's OnEndDrag, so draggedItem and
    /// sourceCell are still set here.
    /// </summary>
    public void OnDrop(PointerEventData data)
    {
        if (DragAndDropItem.draggedItem != null)
        {
            DragAndDropItem item = DragAndDropItem.draggedItem;
            DragAndDropCell cell = DragAndDropItem.sourceCell;

            DropDescriptor desc = new DropDescriptor();
            // Dropping onto the cell the item came from is ignored.
            if (item != null && cell != this)
            {
                // The source cell added the last entry at drag start only when it is DragOnly with a
                // draw manager; a drop-only cell has none of its own.
                if (cell.cellType == CellType.DragOnly && cell.drawManager != null)
                {
                    // Reads the last entry, the one the source cell added at drag start, and sets
                    // its mode to DELETE_STAMP.
                    UndoType undoType = cell.drawManager.UndoManager.undoTypeList[cell.drawManager.UndoManager.undoTypeList.Count - 1];
                    undoType.undoMode = UndoMode.DELETE_STAMP;
                }

                // PlaceItem first destroys whatever this cell already holds, so the drop replaces
                // it.
                PlaceItem(item.gameObject);
                desc.item = item;
                desc.sourceCell = cell;
                desc.destinationCell = this;
                // Deferred because OnEndDrag has not yet run to clear draggedItem.
                StartCoroutine(NotifyOnDragEnd(desc));
                
            }
        }
    }

    void SetBackgroundState(bool condition)
    {
        GetComponent<Image>().color = condition ? full : empty;
    }

    public struct DropDescriptor
    {
        public DragAndDropCell sourceCell;
        public DragAndDropCell destinationCell;
        public DragAndDropItem item;
    }

    /// <summary>
    /// Destroys every child item, not just the first, then shows the empty tint.
    /// </summary>
    public void RemoveItem()
    {
        foreach(DragAndDropItem item in GetComponentsInChildren<DragAndDropItem>())
        {
            Destroy(item.gameObject);
        }
        SetBackgroundState(false);
    }

    /// <summary>
    /// A null itemObj only empties the cell. SetParent with false keeps the item's local values,
    /// and zeroing localPosition then puts it on the cell's pivot.
    /// </summary>
    public void PlaceItem(GameObject itemObj)
    {          
        RemoveItem();
        if (itemObj != null) {
            
            itemObj.transform.SetParent(this.transform,false);
            itemObj.transform.localPosition = Vector3.zero;
            DragAndDropItem item = itemObj.GetComponent<DragAndDropItem>();
            if (item != null)
            {
                item.MakeRaycast(true);
            }
            SetBackgroundState(true);
       }
    }

    public DragAndDropItem GetItem()
    {
        // First active item found on this object or its descendants, or null.
        return GetComponentInChildren<DragAndDropItem>();
    }

    IEnumerator NotifyOnDragEnd(DropDescriptor desc)
    {
        // Checks once per frame until the drag has ended, then deactivates the dropped item.
        while(DragAndDropItem.draggedItem != null)
        {
            yield return new WaitForEndOfFrame();
        }
        desc.item.gameObject.SetActive(false);
    }

    //when item pass over my cell
    public void OnPointerEnter(PointerEventData data)
    {
        if(cellType == CellType.DropOnly && DragAndDropItem.draggedItem == null)
            Debug.Log("item null");

        // Only DropOnly cells react, and only during a drag. GetComponentInParent finds this
        // cell's own RectTransform first, so the cell itself grows to 2.5 times on x and y.
        if (cellType == CellType.DropOnly && DragAndDropItem.draggedItem != null)
        {
            GetComponentInParent<RectTransform>().localScale = new Vector3(2.5f, 2.5f, 1);

        }

    }

    public void OnPointerExit(PointerEventData data)
    {
        // Resets the scale to 1 whether or not a drag is active.
        if (cellType == CellType.DropOnly)
        {
            GetComponentInParent<RectTransform>().localScale = new Vector3(1,1,1);
        }
    }
}
