// Stand-in for Unity UI's Selectable, Button, Slider, Scrollbar and ScrollRect: keep their settings and values; no input reaches them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float sliderValue;

        // The slider runs from 0 to 1.
        public float value
        {
            get { return sliderValue; }
            set { sliderValue = Mathf.Clamp01(value); }
        }
    }

    public class Scrollbar : Selectable
    {
        float scrollValue;

        public float value
        {
            get { return scrollValue; }
            set { scrollValue = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical { get; set; } = true;
        public Scrollbar verticalScrollbar { get; set; }
    }
}
