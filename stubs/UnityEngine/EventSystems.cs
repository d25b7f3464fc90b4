// Stand-in for Unity's EventSystem with a graphic raycaster and a one-finger touch input module.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position, delta, pressPosition;
        public GameObject pointerPress, pointerDrag, pointerEnter;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        const float DragThreshold = 10;
        [NonSerialized] PointerEventData pointer;   // the held touch, null when none
        [NonSerialized] GameObject clickHandler;
        [NonSerialized] bool dragging;

        void Awake() => current = this;
        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }

        /// <summary>Every raycast-target Graphic under the point not behind a non-blocking CanvasGroup, front first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Hits are ordered by reversed hierarchy order, so later siblings and children come
            // first, with at most one hit per object; Unity sorts by canvas sorting order and
            // depth and also asks physics raycasters.
            foreach (var g in Engine.HierarchyOrder().Reverse())
                foreach (var gr in g.GetComponents<Graphic>())
                    if (gr.isActiveAndEnabled && gr.raycastTarget && BlocksRaycasts(g)
                        && RectTransformUtility.RectangleContainsScreenPoint(gr.rectTransform, eventData.position, null))
                    {
                        raycastResults.Add(new RaycastResult { gameObject = g });
                        break;
                    }
        }
        static bool BlocksRaycasts(GameObject g)
        {
            // Every CanvasGroup up to the root is checked; ignoreParentGroups, which stops this
            // walk in Unity, is not consulted.
            for (var t = g.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<CanvasGroup>().Any(c => !c.blocksRaycasts)) return false;
            return true;
        }
        GameObject FirstHit(PointerEventData data)
        {
            var hits = new List<RaycastResult>();
            RaycastAll(data, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        static IEnumerable<T> Handlers<T>(GameObject g) =>
            g.GetComponents<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled);
        /// <summary>The object or its nearest parent with an active component implementing T.</summary>
        static GameObject Handler<T>(GameObject g)
        {
            for (var t = g != null ? g.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }
        /// <summary>Calls every active T on g; an exception is logged and the rest go on.</summary>
        static void Execute<T>(GameObject g, Action<T> a)
        {
            if (g == null) return;
            foreach (var h in Handlers<T>(g).ToList())
            {
                try { a(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        static List<GameObject> Chain(GameObject g)
        {
            var list = new List<GameObject>();
            for (var t = g != null ? g.transform : null; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }
        void Hover(GameObject now)
        {
            var old = pointer.pointerEnter;
            if (old == now) return;
            List<GameObject> oldChain = Chain(old), newChain = Chain(now);
            pointer.pointerEnter = now;
            foreach (var g in oldChain.Where(g => !newChain.Contains(g))) Execute<IPointerExitHandler>(g, h => h.OnPointerExit(pointer));
            foreach (var g in newChain.Where(g => !oldChain.Contains(g))) Execute<IPointerEnterHandler>(g, h => h.OnPointerEnter(pointer));
        }

        void Update()
        {
            // Only the first touch is read; the mouse and any other fingers never drive events,
            // unlike Unity's input modules.
            if (Input.touchCount > 0)
            {
                Vector2 pos = Input.GetTouch(0).position;
                if (pointer == null)
                {
                    pointer = new PointerEventData(this) { position = pos, pressPosition = pos };
                    GameObject hit = FirstHit(pointer);
                    Hover(hit);
                    pointer.pointerPress = Handler<IPointerDownHandler>(hit);
                    clickHandler = Handler<IPointerClickHandler>(hit);
                    pointer.pointerDrag = Handler<IDragHandler>(hit);
                    Execute<IPointerDownHandler>(pointer.pointerPress, h => h.OnPointerDown(pointer));
                    return;
                }
                pointer.delta = pos - pointer.position;
                pointer.position = pos;
                Hover(FirstHit(pointer));
                if (!dragging && pointer.pointerDrag != null && (pos - pointer.pressPosition).magnitude > DragThreshold)
                {
                    dragging = true;
                    Execute<IBeginDragHandler>(pointer.pointerDrag, h => h.OnBeginDrag(pointer));
                }
                if (dragging && pointer.delta != Vector2.zero)
                    Execute<IDragHandler>(pointer.pointerDrag, h => h.OnDrag(pointer));
            }
            else if (pointer != null)
            {
                pointer.delta = Vector2.zero;
                GameObject hit = FirstHit(pointer);
                Execute<IPointerUpHandler>(pointer.pointerPress, h => h.OnPointerUp(pointer));
                if (dragging)
                {
                    Execute<IDropHandler>(Handler<IDropHandler>(hit), h => h.OnDrop(pointer));
                    Execute<IEndDragHandler>(pointer.pointerDrag, h => h.OnEndDrag(pointer));
                }
                else if (clickHandler != null && Handler<IPointerClickHandler>(hit) == clickHandler)
                    Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(pointer));
                Hover(null);
                pointer = null;
                clickHandler = null;
                dragging = false;
            }
        }

        /// <summary>Host: clicks the target's nearest click handler (Button, Toggle); false if it has none.</summary>
        public static bool Click(GameObject target)
        {
            GameObject h = Handler<IPointerClickHandler>(target);
            if (h == null) return false;
            var data = new PointerEventData(current);
            Execute<IPointerClickHandler>(h, c => c.OnPointerClick(data));
            return true;
        }
    }
}
