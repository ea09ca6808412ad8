// Stand-ins for Unity UI's Graphic, Text, Image, Slider, Outline and ScrollRect (nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        private Color colorValue = Color.white;

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        private string textValue = "";

        public string text
        {
            get { return textValue; }
            set { textValue = value; }
        }
    }

    public class Image : Graphic
    {
    }

    public class Slider : Behaviour
    {
        private float valueField;
        private UnityEvent<float> onValueChangedField = new UnityEvent<float>();

        // Clamped to 0..1; a change raises onValueChanged.
        public float value
        {
            get { return valueField; }
            set
            {
                // No minValue or maxValue exist here, so the range is always 0..1, while Unity's
                // Slider only defaults to that range and lets it be changed.
                float newValue = Clamp(value);
                if (newValue == valueField)
                {
                    return;
                }
                valueField = newValue;
                onValueChangedField.Invoke(newValue);
            }
        }

        public UnityEvent<float> onValueChanged
        {
            get { return onValueChangedField; }
        }

        private float Clamp(float v)
        {
            return v < 0f ? 0f : (v > 1f ? 1f : v);
        }
    }

    public class Outline : Behaviour
    {
        private Color effectColorValue = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return effectColorValue; }
            set { effectColorValue = value; }
        }
    }

    public class ScrollRect : Behaviour
    {
    }
}
