// Stand-in for Unity's UnityEvent, CanvasGroup and uGUI components (Graphic, Image, RawImage, Button, Toggle, ToggleGroup).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        /// <summary>True while this and every CanvasGroup on it and its parents is interactable.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<CanvasGroup>().Any(g => !g.interactable)) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button clicks here, while Unity's Button reacts
            // only to the left button.
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool _isOn;

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // As in Unity, the group acts only while it and this toggle are active; inactive toggles are not in it.
                // A group that may not switch off keeps its last toggle on, and that toggle reports true again.
                if (group != null && group.isActiveAndEnabled && isActiveAndEnabled && (value || (!group.allowSwitchOff && !group.Toggles().Any(o => o.isOn))))
                {
                    _isOn = true;
                    foreach (var other in group.Toggles().Where(o => o != this && o.isOn)) other.isOn = false;
                }
                onValueChanged.Invoke(_isOn);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // As in Button, the pointer button is not checked here, unlike Unity, which toggles on
            // the left button only.
            if (!isActiveAndEnabled || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff = false;
        internal IEnumerable<Toggle> Toggles() =>
            Engine.HierarchyOrder().SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this && t.isActiveAndEnabled).ToList();
    }
}

namespace UnityEngine.UI
{
    /// <summary>Lays its active children out left to right from its bottom-left corner, spacing apart, each frame.</summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;
        /// <summary>
        /// Only positions are set, every LateUpdate, with no padding, child alignment or child
        /// sizing, all of which Unity's HorizontalLayoutGroup applies.
        /// </summary>
        void LateUpdate()
        {
            float x = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform rt)) continue;
                rt.SetPosition(new Vector2(x, 0));
                x += rt.GetSize().x + spacing;
            }
        }
    }
}
