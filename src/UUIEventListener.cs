/*
 * Turns the pointer down, up, exit and drag events sent to this object into delegate calls, each
 * passing the object and the event data. A caller gets or adds the component through Get and then
 * assigns the delegates. An event whose delegate is unset is dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the pointer events of its object on to delegates; Get adds it to an object once.
/// </summary>
public class UUIEventListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler
{
    public delegate void PointerEventDelegate(GameObject go, PointerEventData eventData);

    /// <summary>
    /// These are public fields, so plain assignment replaces an earlier handler and += chains
    /// another.
    /// </summary>
    public PointerEventDelegate OnPointDownEvent;
    public PointerEventDelegate OnPointUpEvent;
    public PointerEventDelegate OnPointExitEvent;
    public PointerEventDelegate OnDragEvent;

    public static UUIEventListener Get(GameObject go)
    {
        // Reusing the existing listener keeps a second Get from adding a second component that
        // would receive the same events.
        UUIEventListener listener = go.GetComponent<UUIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UUIEventListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnPointDownEvent != null)
        {
            OnPointDownEvent(gameObject, eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnPointUpEvent != null)
        {
            OnPointUpEvent(gameObject, eventData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnPointExitEvent != null)
        {
            OnPointExitEvent(gameObject, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragEvent != null)
        {
            OnDragEvent(gameObject, eventData);
        }
    }
}
