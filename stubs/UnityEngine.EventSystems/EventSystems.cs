// Stand-in for UnityEngine.EventSystems: the event system, a pointer input module that raycasts UI rects and sends pointer events, EventTrigger.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is ignored here; Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public List<GameObject> hovered { get; set; } = new List<GameObject>();
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, BeginDrag, EndDrag }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers { get; set; } = new List<Entry>();

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == id) e.callback?.Invoke(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
    }

    public static class ExecuteEvents
    {
        // Sends the event to the first object up the hierarchy that handles it; returns that object.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, Action<T, BaseEventData> functor) where T : IEventSystemHandler
        {
            for (Transform t = root?.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) functor(h, eventData);
                return t.gameObject;
            }
            return null;
        }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root?.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }
        public static bool Execute<T>(GameObject target, BaseEventData eventData, Action<T, BaseEventData> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (T h in handlers) functor(h, eventData);
            return handlers.Length > 0;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold { get; set; } = 10;
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) => GetComponent<PointerInputModule>()?.Hovered(pointerId) ?? false;
        private void Update() => GetComponent<BaseInputModule>()?.Process();

        // The UI objects under a screen point, topmost first (later in the hierarchy and higher canvas order on top).
        public static List<GameObject> RaycastAll(Vector2 point)
        {
            var hits = new List<(int order, int index, GameObject go)>();
            int index = 0;
            foreach (GameObject root in Engine.objects.ToArray().Where(g => !g.destroyed && g.transform.parent == null && g.activeInHierarchy))
                Walk(root.transform, point, 0, true, hits, ref index);
            return hits.OrderByDescending(h => h.order).ThenByDescending(h => h.index).Select(h => h.go).ToList();
        }

        private static void Walk(Transform t, Vector2 point, int order, bool blocks, List<(int, int, GameObject)> hits, ref int index)
        {
            if (!t.gameObject.activeInHierarchy) return;
            Canvas canvas = t.GetComponent<Canvas>();
            // Any enabled canvas sets the order, nested or not; in Unity a nested canvas's
            // sortingOrder applies only with overrideSorting.
            if (canvas != null && canvas.enabled) order = canvas.sortingOrder;
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            // ignoreParentGroups is not consulted, so a group never escapes a parent that blocks
            // no raycasts, as it does in Unity.
            if (group != null && group.enabled && !group.blocksRaycasts) blocks = false;
            Graphic g = t.GetComponent<Graphic>();
            index++;
            if (blocks && g != null && g.enabled && g.raycastTarget && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, point)
                && t.GetComponents<ICanvasRaycastFilter>().All(f => !(f is Behaviour b && !b.isActiveAndEnabled) && f.IsRaycastLocationValid(point, null)))
                hits.Add((order, index, t.gameObject));
            foreach (Transform child in t.children.ToArray()) Walk(child, point, order, blocks, hits, ref index);
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
        protected EventSystem eventSystem => GetComponent<EventSystem>();
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem);
                m_PointerData[id] = data;
                return true;
            }
            return false;
        }

        internal bool Hovered(int pointerId) => m_PointerData.TryGetValue(pointerId, out PointerEventData d) && d.pointerEnter != null;
    }

    // Pointer events from Input (mouse button "Fire1", or the first touch): enter/exit, down, up, click, drag.
    public class StandaloneInputModule : PointerInputModule
    {
        public override void Process()
        {
            // Only the first touch is read, and under the mouse id; Unity's module tracks each
            // touch under its own fingerId.
            bool touch = Input.touchCount > 0;
            Vector2 position = touch ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
            bool pressed = touch ? Input.GetTouch(0).phase == TouchPhase.Began : Input.GetMouseButtonDown(0);
            // A cancelled touch never counts as a release here, while Unity treats
            // TouchPhase.Canceled like Ended.
            bool released = touch ? Input.GetTouch(0).phase == TouchPhase.Ended : Input.GetMouseButtonUp(0);
            GetPointerData(kMouseLeftId, out PointerEventData data, true);
            data.delta = position - data.position;
            data.position = position;
            List<GameObject> hits = EventSystem.RaycastAll(position);
            GameObject top = hits.FirstOrDefault();
            if (top != data.pointerEnter)
            {
                // As in Unity: exit to the old chain and enter to the new one, each up to (not including) their common ancestor.
                GameObject common = CommonRoot(data.pointerEnter, top);
                for (Transform t = data.pointerEnter?.transform; t != null && t.gameObject != common; t = t.parent)
                    ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, data, (h, e) => h.OnPointerExit((PointerEventData)e));
                data.pointerEnter = top;
                for (Transform t = top?.transform; t != null && t.gameObject != common; t = t.parent)
                    ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, data, (h, e) => h.OnPointerEnter((PointerEventData)e));
            }
            data.hovered = new List<GameObject>();
            for (Transform t = top?.transform; t != null; t = t.parent) data.hovered.Add(t.gameObject);
            if (pressed)
            {
                data.pressPosition = position;
                data.eligibleForClick = true;
                data.dragging = false;
                data.rawPointerPress = top;
                data.pointerPress = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(top, data, (h, e) => h.OnPointerDown((PointerEventData)e))
                    ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(top);
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(top);
            }
            else if (data.rawPointerPress != null || data.pointerDrag != null)
            {
                if (data.pointerDrag != null && !data.dragging && (position - data.pressPosition).magnitude >= (eventSystem?.pixelDragThreshold ?? 10))
                {
                    data.dragging = true;
                    ExecuteEvents.Execute<IBeginDragHandler>(data.pointerDrag, data, (h, e) => h.OnBeginDrag((PointerEventData)e));
                    // Only the click is cancelled; Unity also sends pointer-up to the pressed
                    // object and clears pointerPress and rawPointerPress at this point.
                    if (data.pointerDrag != data.pointerPress) data.eligibleForClick = false;
                }
                if (data.dragging && data.delta != Vector2.zero) ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, data, (h, e) => h.OnDrag((PointerEventData)e));
            }
            if (released)
            {
                ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, data, (h, e) => h.OnPointerUp((PointerEventData)e));
                if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(top))
                    ExecuteEvents.Execute<IPointerClickHandler>(data.pointerPress, data, (h, e) => h.OnPointerClick((PointerEventData)e));
                if (data.dragging)
                {
                    ExecuteEvents.ExecuteHierarchy<IDropHandler>(top, data, (h, e) => h.OnDrop((PointerEventData)e));
                    ExecuteEvents.Execute<IEndDragHandler>(data.pointerDrag, data, (h, e) => h.OnEndDrag((PointerEventData)e));
                }
                data.pointerPress = data.rawPointerPress = data.pointerDrag = null;
                data.dragging = false;
            }
        }

        private static GameObject CommonRoot(GameObject a, GameObject b)
        {
            for (Transform t = b?.transform; t != null; t = t.parent)
                for (Transform u = a?.transform; u != null; u = u.parent)
                    if (t == u) return t.gameObject;
            return null;
        }
    }
}
