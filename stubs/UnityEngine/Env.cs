// Stand-in for the game engine: input, time, screen, camera, colliders, 2D line casts, cursor and log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape, KeypadEnter, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, C, Q,
    }

    /// Fed by the host (Player.MoveMouse, MouseDown, MouseUp, KeyUp); presses and releases last one frame.
    public static class Input
    {
        internal static readonly List<int> pendingDown = new List<int>(), pendingUp = new List<int>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static readonly bool[] held = new bool[3];

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButtonUp(int button) => up.Contains(button);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        internal static void Queue(List<int> list, int button)
        {
            if (button < 0 || button >= held.Length) throw new ArgumentOutOfRangeException(nameof(button));
            list.Add(button);
        }

        internal static void BeginFrame()
        {
            foreach (var b in pendingDown) { down.Add(b); held[b] = true; }
            foreach (var b in pendingUp) { up.Add(b); held[b] = false; }
            keysUp.UnionWith(pendingKeys);
            pendingDown.Clear(); pendingUp.Clear(); pendingKeys.Clear();
        }

        internal static void EndFrame() { down.Clear(); up.Clear(); keysUp.Clear(); }

        internal static void Reset()
        {
            EndFrame();
            pendingDown.Clear(); pendingUp.Clear(); pendingKeys.Clear();
            Array.Clear(held, 0, held.Length);
            mousePosition = Vector3.zero;
        }
    }

    /// A frame advances Player.FrameTime of unscaled time and FrameTime * timeScale of scaled time.
    public static class Time
    {
        internal static double scaledTotal, unscaledTotal;
        static float scale = 1;

        public static float deltaTime { get; internal set; }
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }

        internal static void Advance(float frame)
        {
            unscaledTotal += frame;
            deltaTime = frame * scale;
            scaledTotal += deltaTime;
        }

        internal static void Reset() { scaledTotal = unscaledTotal = 0; scale = 1; deltaTime = 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1600 by 900 unless the host sets them, while Unity reports the real window
        /// size.
        /// </summary>
        public static int width { get; internal set; } = 1600;
        public static int height { get; internal set; } = 900;
        public static bool fullScreen { get; set; } = true;
    }

    /// Orthographic; shows orthographicSize world units above and below its position.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect => (float)Screen.width / Screen.height;

        /// The first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                // Ignores the MainCamera tag, unlike Unity, whose Camera.main is the first enabled
                // camera tagged MainCamera.
                foreach (var c in Player.cameras)
                    if (c && c.isActiveAndEnabled) return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                               c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        internal Vector3 WorldToScreen(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    /// 2D colliders are boxes: transform.position + offset, of size (x, y); the bounds have no depth.
    public class Collider2D : Behaviour
    {
        internal Vector2 sizeValue = Vector2.one;
        public Vector2 offset { get; set; }
        /// <summary>
        /// Ignores the transform's scale and rotation, which Unity applies to collider bounds.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, new Vector3(sizeValue.x, sizeValue.y, 0));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get => sizeValue; set => sizeValue = value; }
    }

    /// Not a polygon here: a box of the given size, like BoxCollider2D.
    public class PolygonCollider2D : Collider2D
    {
        public Vector2 size { get => sizeValue; set => sizeValue = value; }
    }

    public class Collider : Behaviour
    {
        internal Vector3 sizeValue = Vector3.one;
        public Bounds bounds => new Bounds(transform.position, sizeValue);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get => sizeValue; set => sizeValue = value; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics2D
    {
        /// Every enabled 2D collider on an active object that the segment crosses, nearest first;
        /// point is where the segment enters the box (the start when it starts inside).
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            var hits = new List<(float t, RaycastHit2D hit)>();
            var d = end - start;
            foreach (var g in Player.objects)
            {
                // The layer is not checked, so colliders on layer 2 are hit too, unlike Unity,
                // whose default mask for LinecastAll leaves out the Ignore Raycast layer.
                if (!g || !g.activeInHierarchy) continue;
                foreach (var c in g.components)
                {
                    if (!(c is Collider2D col) || !col.enabled) continue;
                    var b = col.bounds;
                    float t0 = 0, t1 = 1;
                    if (!Clip(start.x, d.x, b.min.x, b.max.x, ref t0, ref t1) || !Clip(start.y, d.y, b.min.y, b.max.y, ref t0, ref t1)) continue;
                    hits.Add((t0, new RaycastHit2D { point = start + d * t0, collider = col }));
                }
            }
            hits.Sort((a, b) => a.t.CompareTo(b.t));
            return hits.ConvertAll(h => h.hit).ToArray();
        }

        static bool Clip(float s, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return s >= min && s <= max;
            float a = (min - s) / d, b = (max - s) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        /// The texture last given to SetCursor (null: the system cursor).
        public static Texture2D texture { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
