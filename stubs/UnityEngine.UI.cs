// Stand-in for Unity 4.6's UI, EventSystems and Events parts, as the scripts in src/ use them.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        Action<T> calls;

        public void AddListener(Action<T> call) { calls += call; }
        public void RemoveListener(Action<T> call) { calls -= call; }
        public void Invoke(T arg) { if (calls != null) calls(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }

        protected virtual void OnEnable() { }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // A change calls the listeners, as a click on the toggle does.
        public bool isOn
        {
            get { return on; }
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Scrollbar : Selectable
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            // No clamping is done here: a value outside 0 to 1 is stored as given, while Unity's
            // Scrollbar clamps its value to that range.
            set { if (current != value) { current = value; onValueChanged.Invoke(value); } }
        }
    }
}
