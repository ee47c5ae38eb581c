// Scene layout helpers for the start program: what a scene designer would place by hand.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Static factory helpers that build GameObjects and their components in code. Each helper that
    /// takes a parent sets the parent before it sets the position, so the coordinates it receives
    /// are relative to that parent.
    /// </summary>
    public static class Layout
    {
        /// <summary>
        /// Creates an empty object at local position (x, y, z). With no parent, the local position
        /// is the world position.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>A UI object: its transform is a RectTransform placed at (x, y) with size (w, h).</summary>
        public static GameObject Ui(string name, GameObject parent = null, float x = 0, float y = 0, float w = 100, float h = 30)
        {
            // Passing typeof(RectTransform) gives the object a RectTransform from the start, which
            // the cast below depends on.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform);
            var rt = (RectTransform)go.transform;
            // anchoredPosition is measured from the anchors, so (x, y) is an offset inside the
            // parent rect rather than a world position.
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            return go;
        }

        public static Text Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
        {
            // A text element takes Ui's default 100x30 size; only its position can be chosen.
            var t = Ui(name, parent, x, y).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, GameObject parent, string sprite = null, float x = 0, float y = 0, float w = 100, float h = 30)
        {
            var i = Ui(name, parent, x, y, w, h).AddComponent<Image>();
            // With a null sprite name the Image keeps no sprite. A name that Resources can't find
            // also leaves the sprite null.
            if (sprite != null) i.sprite = Resources.Load<Sprite>(sprite);
            return i;
        }

        public static Button Button(string name, GameObject parent, UnityAction onClick = null, string label = null, float x = 0, float y = 0)
        {
            var go = Ui(name, parent, x, y);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            // The label is a child named "Text" at the button's centre, with the default 100x30
            // size.
            if (label != null) Text("Text", go, label);
            return b;
        }

        /// <summary>What the scene's EventTrigger on a UI control holds: what runs when the pointer enters and leaves it.</summary>
        public static void Hover(Component control, UnityAction enter, UnityAction exit)
        {
            var trigger = control.gameObject.AddComponent<EventTrigger>();
            // Pairs each trigger type with its callback so that both entries are built by the same
            // loop.
            foreach (var (id, call) in new[] { (EventTriggerType.PointerEnter, enter), (EventTriggerType.PointerExit, exit) })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                // The trigger passes BaseEventData, and the lambda drops it so that plain
                // parameterless actions can be used.
                entry.callback.AddListener(_ => call());
                trigger.triggers.Add(entry);
            }
        }

        public static Toggle Toggle(string name, GameObject parent, UnityAction<bool> onChange = null)
        {
            var t = Ui(name, parent).AddComponent<Toggle>();
            if (onChange != null) t.onValueChanged.AddListener(onChange);
            return t;
        }

        public static Slider Slider(string name, GameObject parent, UnityAction<float> onChange = null)
        {
            var s = Ui(name, parent).AddComponent<Slider>();
            if (onChange != null) s.onValueChanged.AddListener(onChange);
            return s;
        }

        public static Canvas Canvas(string name, GameObject parent = null)
        {
            // The canvas size is read from Screen.width and Screen.height once, at the moment it
            // is built.
            return Ui(name, parent, 0, 0, Screen.width, Screen.height).AddComponent<Canvas>();
        }

        public static SpriteRenderer Sprite(GameObject go, string sprite)
        {
            var r = go.AddComponent<SpriteRenderer>();
            // Loads the sprite by its Resources path. If nothing is found, the renderer has no
            // sprite.
            r.sprite = Resources.Load<Sprite>(sprite);
            return r;
        }

        public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1)
        {
            var c = go.AddComponent<BoxCollider2D>();
            // Size is in world units. The default is a 1x1 box centred on the object.
            c.size = new Vector2(w, h);
            return c;
        }
    }
}
