/*
 * Relays Unity EventSystem pointer press and release on this object to two inspector-assignable
 * UnityEvents, so listeners can react without writing their own handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class OnPointerUpDown : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public UnityEvent PointerDownEvent;
    public UnityEvent PointerUpEvent;
    public void OnPointerDown(PointerEventData eventData)
    {
        // The null check skips the call when the event field was never assigned.
        if (PointerDownEvent != null)
        {
            PointerDownEvent.Invoke();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PointerUpEvent != null)
        {
            PointerUpEvent.Invoke();
        }
    }
}
