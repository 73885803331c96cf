// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, pointer events and handlers).
using System;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        // The first enabled EventSystem on an active object.
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in Engine.ActiveObjects())
                {
                    EventSystem es = go.GetComponent<EventSystem>();
                    if (es != null && es.enabled)
                    {
                        return es;
                    }
                }
                return null;
            }
        }

        // Driver hook: true while the start (or a test) presses or drags a UI object.
        public static bool PointerOverUI { get; set; }

        internal static void ResetPointer() => PointerOverUI = false;

        public bool IsPointerOverGameObject() => PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;

        // Driver helpers: send one pointer event to the first object, from go up to its root,
        // that has an active handler for it (every such component on it gets it), as the engine
        // does. Exceptions in handlers are logged.
        public static void SendPointerDown(GameObject go, PointerEventData data) => Send<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
        public static void SendPointerUp(GameObject go, PointerEventData data) => Send<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
        public static void SendPointerClick(GameObject go, PointerEventData data) => Send<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
        public static void SendDrag(GameObject go, PointerEventData data) => Send<IDragHandler>(go, data, (h, d) => h.OnDrag(d));

        static void Send<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> send) where T : IEventSystemHandler
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    if (h is Behaviour b && !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    handled = true;
                    try
                    {
                        send(h, data);
                    }
                    catch (Exception e)
                    {
                        Debug.ReportException(e);
                    }
                }
                if (handled)
                {
                    return;
                }
            }
        }
    }
}
