// Stand-in for the game engine: UI widgets, UnityEvent, pointer bindings (EventTrigger), Canvas and RectTransformUtility.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        /// Active in the hierarchy and enabled.
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public enum EventTriggerType { PointerEnter, PointerExit }
    public class BaseEventData { }

    /// The scene's pointer bindings on a UI control; Player.Point sends them.
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers { get; set; } = new List<Entry>();

        internal void Send(EventTriggerType id) { foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(new BaseEventData()); }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public static class RectTransformUtility
    {
        /// Treats rect.position as the screen-pixel centre and sizeDelta * localScale as the size.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // Unity maps the rectangle through cam and honours its pivot; this ignores cam, pivot
            // and rotation, so a rect 100 wide at x 400 with scale 1 matches x from 350 to 450.
            if (!rect) return false;
            Vector3 c = rect.position, s = rect.localScale;
            float hw = Math.Abs(rect.sizeDelta.x * s.x) / 2, hh = Math.Abs(rect.sizeDelta.y * s.y) / 2;
            return screenPoint.x >= c.x - hw && screenPoint.x <= c.x + hw && screenPoint.y >= c.y - hh && screenPoint.y <= c.y + hh;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        bool _isOn;
        /// Fires onValueChanged when the value changes.
        public bool isOn { get => _isOn; set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; } = 0;
        public float maxValue { get; set; } = 1;
        float _value;
        /// Clamped to [minValue, maxValue]; fires onValueChanged when the value changes.
        public float value
        {
            get => _value;
            set { var v = Mathf.Clamp(value, minValue, maxValue); if (v == _value) return; _value = v; onValueChanged.Invoke(v); }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// Applied to each typed character (Player.Type); '\0' drops the character.
        public OnValidateInput onValidateInput { get; set; }

        string _text = "";
        /// Fires onValueChanged when the text changes.
        public string text { get => _text; set { value ??= ""; if (_text == value) return; _text = value; onValueChanged.Invoke(value); } }

        /// <summary>
        /// Empty here; in Unity this focuses the field so it takes keyboard input.
        /// </summary>
        public void ActivateInputField() { }
    }
}
