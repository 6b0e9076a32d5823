// Stand-in for the Unity engine (UnityEngine.UI): plain replacement so the game's scripts run; not a rebuild.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Something drawn on a canvas; nothing is drawn here, the values are only kept.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        Image _image;

        public bool interactable { get; set; } = true;
        /// <summary>The Image it tints; when none was set, the Image on its own object.</summary>
        public Image image { get => _image != null ? _image : (_image = GetComponent<Image>()); set => _image = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        /// <summary>A click is onClick.Invoke().</summary>
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float _value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        /// <summary>Kept within minValue..maxValue.</summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        string _text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>Setting a different text raises onValueChanged with it, as typing does.</summary>
        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine
{
    /// <summary>Fade and input switch for a whole UI subtree; kept values only.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
