// Stand-in for Unity's uGUI (UnityEngine.UI) and the canvas components of UnityEngine: graphics, selectables with their
// events, layout and scroll components. Nothing is laid out or drawn; values are kept and events fire as in Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image => GetComponent<Image>();
        // Stand-in API: whether a click would reach it (active in the hierarchy, enabled, interactable).
        public bool IsUsable() => this != null && isActiveAndEnabled && interactable;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // Stand-in API: a tap on the button.
        public void Click()
        {
            if (!IsUsable()) return;
            EventSystem.current.currentSelectedGameObject = gameObject;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        // Stand-in API: a tap on the toggle.
        public void Click()
        {
            if (!IsUsable()) return;
            EventSystem.current.currentSelectedGameObject = gameObject;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue does not clamp the current value again or fire
        /// onValueChanged, unlike Unity, which re-applies the range to the value.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                float v = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string m_Text = "";
        public string text
        {
            get => m_Text;
            set { value ??= ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : UIBehaviour { }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
    }
}
