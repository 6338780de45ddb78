// Stand-ins for the engine's UI, events and pointer input (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems) and for TextMeshPro (TMPro): plain holders of what src/ sets and reads.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class RawImage : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Behaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Invoke here only calls listeners added through AddListener, in the order they were added;
    /// Unity's UnityEvent also runs persistent listeners set in the Inspector.
    /// </summary>
    public class UnityEvent
    {
        readonly List<UnityAction> Listeners = new List<UnityAction>();

        public void AddListener(UnityAction Call)
        {
            Listeners.Add(Call);
        }

        public void Invoke()
        {
            foreach (UnityAction Call in Listeners)
            {
                Call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
