// Stand-in for UnityEngine.UI (Graphic, Image, Text, Button, Dropdown, InputField, Slider, ...): plain holders of the values set on them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private float currentFillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return currentFillAmount; }
            set { currentFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public int fontSize { get; set; } = 14;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A click reaches the listeners only while the button is active, enabled and interactable, as in Unity.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && gameObject.activeInHierarchy && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int currentValue;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>
        /// Any int is kept here, since there are no options to clamp to, while Unity clamps the
        /// value to the option range; as in Unity, setting the current value raises no event.
        /// </summary>
        public int value
        {
            get { return currentValue; }
            set
            {
                if (value == currentValue)
                {
                    return;
                }
                currentValue = value;
                onValueChanged.Invoke(currentValue);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
    }

    public class AspectRatioFitter : MonoBehaviour
    {
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
