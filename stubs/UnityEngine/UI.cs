// Stand-in for UnityEngine.UI: the widgets keep their state (texts, sprites, values) without drawing;
// a value change raises the widget's event as in Unity. The host's "show" prints the active Texts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex { public Vector3 position; public Color32 color; }

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        Material materialField;
        /// <summary>
        /// A material that was never set reads as null here. Unity's Graphic returns its default
        /// material instead.
        /// </summary>
        public virtual Material material { get { return materialField; } set { materialField = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        protected virtual void OnFillVBO(List<UIVertex> vbo) { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool preserveAspect;

        public void SetNativeSize()
        {
            // This uses the whole texture's size. Unity's SetNativeSize uses the sprite's own rect
            // scaled by its pixels per unit, which differs for sprites cut from a larger texture.
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOnField;

        public bool isOn
        {
            get { return isOnField; }
            set
            {
                if (value == isOnField) return;
                isOnField = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float valueField;

        public float value
        {
            get { return valueField; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == valueField) return;
                valueField = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth, preferredHeight;
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
    }

    /// <summary>Its textComponent shows the text; setting the text raises onValueChanged, as typing does.</summary>
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        string textField = "";

        public string text
        {
            get { return textField; }
            set
            {
                if (value == textField) return;
                textField = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
