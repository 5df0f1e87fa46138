// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem, event data, the pointer and
// select handler interfaces, EventTrigger, and Pointer, through which the host delivers presses. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: OnEnable/OnDisable are virtual so the controls can extend them.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
        public GameObject selectedObject { get { return system != null ? system.currentSelectedGameObject : null; } }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
    }

    /// <summary>Keeps the selected object. current is the first live one, or one made on demand.</summary>
    public class EventSystem : UIBehaviour
    {
        [NonSerialized] static EventSystem s_Current;
        [NonSerialized] GameObject selected;

        public static EventSystem current
        {
            get
            {
                if (s_Current != null && s_Current.isActiveAndEnabled) return s_Current;
                EventSystem found = FindObjectOfType<EventSystem>();
                if (found != null) return s_Current = found;
                if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        /// <summary>Sends OnDeselect to the old selection and OnSelect to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (this.selected == selected) return;
            GameObject old = this.selected;
            Pointer.Deliver<IDeselectHandler>(old, h => h.OnDeselect(pointer), false);
            this.selected = selected;
            Pointer.Deliver<ISelectHandler>(selected, h => h.OnSelect(pointer), false);
        }
    }

    /// <summary>
    /// Host entry point: presses on UI objects as a mouse over them would. Each call delivers the
    /// pointer interface to every live handler component of the object, or, when it has none, of the
    /// nearest parent that has one. Nothing is delivered to an inactive object or to one under a
    /// CanvasGroup whose blocksRaycasts is off. A mouse click is Down, Up, then Click, in that order;
    /// each call does only its own part. Returns whether a handler received it.
    /// (OnMouseDown/OnMouseUp on colliders are not sent here.)
    /// </summary>
    public static class Pointer
    {
        public static bool Down(GameObject go)
        {
            if (!Reachable(go)) return false;
            EventSystem system = EventSystem.current;
            var data = new PointerEventData(system);
            GameObject selectable = Nearest<ISelectHandler>(go);
            if (selectable != system.currentSelectedGameObject) system.SetSelectedGameObject(null, data);
            return Deliver<IPointerDownHandler>(go, h => h.OnPointerDown(data), true);
        }

        public static bool Up(GameObject go)
        {
            if (!Reachable(go)) return false;
            var data = new PointerEventData(EventSystem.current);
            return Deliver<IPointerUpHandler>(go, h => h.OnPointerUp(data), true);
        }

        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            var data = new PointerEventData(EventSystem.current);
            return Deliver<IPointerClickHandler>(go, h => h.OnPointerClick(data), true);
        }

        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.blocksRaycasts) return false;
            return true;
        }

        static List<T> Handlers<T>(GameObject go)
        {
            return go.GetComponents<Component>()
                .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
        }

        static GameObject Nearest<T>(GameObject go)
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        internal static bool Deliver<T>(GameObject go, Action<T> call, bool bubble)
        {
            if (go == null || !go.activeInHierarchy) return false;
            GameObject target = bubble ? Nearest<T>(go) : go;
            if (target == null) return false;
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try { call(h); }
                catch (Exception ex) { Engine.Report(ex); }
            }
            return handlers.Count > 0;
        }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    /// <summary>Calls the inspector's entries for the pointer events it receives (down, up, click).</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [Serializable] public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in m_Delegates.ToList()) if (e.eventID == id) e.callback.Invoke(eventData);
        }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }
}
