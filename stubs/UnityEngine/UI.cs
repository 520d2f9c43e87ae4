// Stand-in for the engine's UI components: plain holders of what the game sets and reads (text,
// colour, sprite, value); nothing is drawn, the console host prints what changes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public class SliderEvent : Events.UnityEvent<float>
        {
        }

        private float current;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// <summary>Kept between 0 and 1; a change is passed to the listeners.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float next = Math.Clamp(value, 0f, 1f);
                if (next == current) return;
                current = next;
                onValueChanged.Invoke(next);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Placeholder: the game only names this namespace.</summary>
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Placeholder: the game only names this namespace.</summary>
    public static class Analytics
    {
    }
}
