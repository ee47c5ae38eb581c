// Stand-in for the game engine: the player loop and the host/test API (scenes, prefabs, frames, input, screen dump).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public static float FrameTime { get; } = 0.02f;
        public static TextWriter Error { get; set; } = Console.Error;

        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
        /// Application.persistentDataPath; PlayerPrefs are read again from here when it changes.
        public static string DataPath { get => dataPath; set => dataPath = value; }

        const float FixedStep = 0.02f;
        const double Eps = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double at, int frame)> invokes = new List<(MonoBehaviour, string, double, int)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly HashSet<GameObject> pendingWake = new HashSet<GameObject>();
        static string pendingScene;
        internal static int frameCount;
        static bool inFrame, inEndOfFrame;
        static int buildDepth, deferDepth; // deferDepth > 0: Destroy and LoadScene wait until the outermost call returns
        static long nextId;
        static double fixedTime;
        static readonly GameObject[] hovered = new GameObject[2], pressed = new GameObject[2];
        static GameObject pointed;
        internal static readonly List<string> sounds = new List<string>(); // the clips started, not looping, since the last Show()

        // ---------------- host API ----------------

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string name, Func<GameObject> build) => prefabs[name] = new GameObject(build, name);

        /// Runs build with Awake/OnEnable deferred, then wakes every object it touched in creation order.
        public static void Build(Action build)
        {
            buildDepth++; deferDepth++;
            try { build(); }
            finally { buildDepth--; }
            try { if (buildDepth == 0) WakePending(); }
            finally { deferDepth--; }
            FlushIfIdle();
        }

        public static void Reset()
        {
            foreach (var g in objects) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
            objects.Clear(); behaviours.Clear(); cameras.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); pendingWake.Clear(); pendingScene = null;
            Array.Clear(hovered); Array.Clear(pressed); pointed = null; sounds.Clear();
            inFrame = inEndOfFrame = false; buildDepth = deferDepth = 0; frameCount = 0; fixedTime = 0;
            Input.Reset();
            Time.Reset();
            Application.loadedLevelName = "";
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// Runs frames until that many seconds of unscaled time have passed.
        public static void Wait(float seconds)
        {
            double end = Time.unscaledTotal + seconds;
            while (Time.unscaledTotal < end - Eps) Frame();
        }

        public static void MoveMouse(Vector3 screenPoint) => Input.mousePosition = screenPoint;

        public static void MoveMouseToWorld(Vector3 world)
        {
            var cam = Camera.main;
            if (!cam) throw new InvalidOperationException("no main camera");
            Input.mousePosition = cam.WorldToScreen(world);
        }

        public static void MouseDown(int button) => Input.Queue(Input.pendingDown, button);
        public static void MouseUp(int button) => Input.Queue(Input.pendingUp, button);
        public static void KeyUp(KeyCode key) => Input.pendingKeys.Add(key);

        /// Invokes onClick if the button is interactable and drawn.
        public static bool Click(Button b)
        {
            if (!b || !b.interactable || !Drawn(b.gameObject)) return false;
            Guarded(b, "onClick", () => b.onClick.Invoke());
            return true;
        }

        /// Active in the hierarchy and under no disabled canvas: a control that the pointer can reach.
        static bool Drawn(GameObject g)
        {
            if (!g || !g.activeInHierarchy) return false;
            for (var t = g.transform; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
            return true;
        }

        /// The pointer moves onto a drawn UI control (null: off every control): the control left
        /// gets its PointerExit, the new one its PointerEnter.
        public static void Point(GameObject control)
        {
            if (!Drawn(control)) control = null;
            if (ReferenceEquals(control, pointed)) return;
            var left = pointed;
            pointed = control;
            if (left && left.GetComponent<EventTrigger>() is EventTrigger exit) Guarded(exit, "OnPointerExit", () => exit.Send(EventTriggerType.PointerExit));
            if (control && control.GetComponent<EventTrigger>() is EventTrigger enter) Guarded(enter, "OnPointerEnter", () => enter.Send(EventTriggerType.PointerEnter));
        }

        /// Types each character through onValidateInput ('\0' drops it); the rest is appended to the text.
        public static void Type(InputField f, string text)
        {
            Guarded(f, "Type", () =>
            {
                foreach (var ch in text)
                {
                    var c = f.onValidateInput != null ? f.onValidateInput(f.text, f.text.Length, ch) : ch;
                    if (c != '\0') f.text += c;
                }
            });
        }

        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => g).ToArray();

        /// What the screen shows: the active objects as an indented tree with their texts, sprites and states.
        public static string Show(GameObject root = null)
        {
            var sb = new StringBuilder();
            var roots = root != null ? new[] { root } : objects.Where(g => g && g.transform.parent == null).ToArray();
            foreach (var g in roots) ShowNode(g, 0, sb);
            if (root != null) return sb.ToString();
            // What the screen gives besides its objects: the cursor, and the sounds started since the last look.
            sb.Append("cursor ").AppendLine(Cursor.texture ? Cursor.texture.name : "(system)");
            foreach (var sound in sounds) sb.Append("sound ").AppendLine(sound);
            sounds.Clear();
            return sb.ToString();
        }

        /// An object is listed when it or one of its children has something to show.
        static void ShowNode(GameObject g, int depth, StringBuilder sb)
        {
            if (!g || !g.activeSelf) return;
            var canvas = g.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return;
            var line = new StringBuilder();
            foreach (var c in g.components)
            {
                switch (c)
                {
                    case Text t when t.enabled && t.text != "":
                        line.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"');
                        if (t.color != Color.white) line.Append(" #").Append(((int)(t.color.r * 255)).ToString("X2")).Append(((int)(t.color.g * 255)).ToString("X2")).Append(((int)(t.color.b * 255)).ToString("X2"));
                        break;
                    case Image i when i.enabled && i.sprite && i.color.a > 0: line.Append(" [").Append(i.sprite.name).Append(']'); break;
                    case SpriteRenderer s when s.enabled && s.sprite && s.color.a > 0: line.Append(" [").Append(s.sprite.name).Append(']'); break;
                    case Animator a:
                        if (a.state != null) line.Append(" <").Append(a.state).Append('>');
                        foreach (var p in a.Ints) line.Append(" {").Append(p).Append('}');
                        if (a.lastTrigger != null) line.Append(" !").Append(a.lastTrigger);
                        break;
                    case Button b: line.Append(b.interactable ? " (button)" : " (button, off)"); break;
                    case Toggle t: line.Append(t.isOn ? " [x]" : " [ ]"); break;
                    case Slider s: line.Append(" =").Append(s.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)); break;
                    case AudioSource a when a.isPlaying && a.loop && a.clip: line.Append(" (plays ").Append(a.clip.name).Append(" at ").Append(a.volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(')'); break;
                    case InputField f: line.Append(" [input \"").Append(f.text).Append("\"]"); break;
                }
            }
            var children = new StringBuilder();
            foreach (var child in g.transform.children) ShowNode(child.gameObject, depth + 1, children);
            if (line.Length == 0 && children.Length == 0 && depth > 0) return;
            sb.Append(' ', depth * 2).Append(g.name).Append(line).AppendLine();
            sb.Append(children);
        }

        // ---------------- the frame ----------------

        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Player.Frame called inside a frame");
            inFrame = true;
            try { FrameBody(); }
            finally { inFrame = inEndOfFrame = false; }
            if (pendingScene != null) LoadNow(pendingScene);
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
        }

        static void FrameBody()
        {
            frameCount++;
            Input.BeginFrame();
            // Every frame advances time by exactly FrameTime, 0.02 seconds, unlike Unity, where
            // deltaTime follows the real time each frame took, so frame counts and elapsed seconds
            // stay locked together here.
            Time.Advance(FrameTime);

            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && b && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }

            fixedTime += Time.deltaTime;
            float dt = Time.deltaTime;
            while (fixedTime >= FixedStep - Eps)
            {
                fixedTime -= FixedStep;
                Time.deltaTime = FixedStep;
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = dt;

            MousePass();
            Broadcast("Update");

            var due = invokes.Where(i => i.frame < frameCount && Time.scaledTotal >= i.at - Eps).OrderBy(i => i.at).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (var i in due)
            {
                if (!i.owner) continue;
                var m = Method(i.owner.GetType(), i.method, 0);
                if (m == null) Error.WriteLine("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method, m);
            }

            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.wait is WaitForEndOfFrame) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready = c.wait is Coroutine other ? other.done
                    : c.wait is WaitForSeconds ? frameCount >= c.resumeFrame && Time.scaledTotal >= c.until - Eps
                    : frameCount >= c.resumeFrame;
                if (ready) Step(c);
            }

            // OnGUI is sent only once per frame here, unlike Unity, which calls it several times a
            // frame: once for layout and again for each GUI event, such as repaint or input.
            Broadcast("OnGUI");

            inEndOfFrame = true;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !(c.wait is WaitForEndOfFrame) || c.eofFrame > frameCount) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else Step(c);
            }
            inEndOfFrame = false;

            FlushDestroy();
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b && b.isActiveAndEnabled) Send(b, message);
        }

        /// Two tracks, as the engine has: the nearest object under the mouse with a 3D collider, and the
        /// nearest with a 2D collider; each gets its own Enter/Over/Exit/Down/Drag/Up.
        static void MousePass()
        {
            var cam = Camera.main;
            for (int track = 0; track < 2; track++)
            {
                var hit = cam ? Pick(cam.ScreenToWorldPoint(Input.mousePosition), track == 1) : null;
                if (!ReferenceEquals(hit, hovered[track]))
                {
                    if (hovered[track]) SendAll(hovered[track], "OnMouseExit");
                    hovered[track] = hit;
                    if (hit) SendAll(hit, "OnMouseEnter");
                }
                if (hovered[track]) SendAll(hovered[track], "OnMouseOver");
                if (Input.GetMouseButtonDown(0))
                {
                    pressed[track] = hovered[track];
                    if (pressed[track]) SendAll(pressed[track], "OnMouseDown");
                }
                else if (Input.held[0] && pressed[track]) SendAll(pressed[track], "OnMouseDrag");
                if (Input.GetMouseButtonUp(0) && pressed[track])
                {
                    var p = pressed[track];
                    pressed[track] = null;
                    SendAll(p, "OnMouseUp");
                }
            }
        }

        /// The object whose enabled collider of that track holds the point (x, y): nearest the camera first, then the newest.
        static GameObject Pick(Vector3 p, bool twoD)
        {
            GameObject best = null;
            foreach (var g in objects)
            {
                if (!g || !g.activeInHierarchy || g.layer == 2) continue;
                foreach (var c in g.components)
                {
                    Bounds b;
                    if (twoD && c is Collider2D c2 && c2.enabled) b = c2.bounds;
                    else if (!twoD && c is Collider c3 && c3.enabled) b = c3.bounds;
                    else continue;
                    // A collider counts as hit when the mouse's world point lies inside its bounds
                    // in x and y only, with z ignored, unlike Unity, which casts a physics ray
                    // from the camera against the collider's actual shape.
                    if (p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y) continue;
                    if (best is null || g.transform.position.z < best.transform.position.z
                        || (g.transform.position.z == best.transform.position.z && g.id > best.id)) best = g;
                }
            }
            return best;
        }

        static void SendAll(GameObject g, string message)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour m && m.awoken && m) Send(m, message);
        }

        // ---------------- messages ----------------

        /// The first method with that name and parameter count, searching from the most-derived class up.
        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[key] = found;
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var m = Method(target.GetType(), message, args.Length);
            if (m != null) Call(target, message, m, args);
        }

        static void Call(MonoBehaviour target, string message, MethodInfo m, params object[] args)
        {
            Guarded(target, message, () =>
            {
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            });
        }

        /// Runs code on behalf of an object: an exception is reported and swallowed; Destroy/LoadScene wait until it returns.
        static void Guarded(Component owner, string message, Action action)
        {
            deferDepth++;
            try { action(); }
            catch (Exception e) { Report(owner, message, e); }
            finally { deferDepth--; }
            FlushIfIdle();
        }

        static void Report(Component owner, string message, Exception e) =>
            Error.WriteLine("Exception in " + (owner?.gameObject?.name ?? "?") + "." + (owner == null ? "" : owner.GetType().Name + ".") + message + ": " + e);

        // ---------------- coroutines and invokes ----------------

        internal static void Step(Coroutine c)
        {
            bool more = false;
            deferDepth++;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(c.owner, c.Name, e); }
            finally { deferDepth--; }
            if (!more || c.done) c.done = true;
            else
            {
                var y = c.routine.Current;
                c.wait = y;
                c.resumeFrame = frameCount + 1;
                if (y is WaitForSeconds w) c.until = Time.scaledTotal + w.seconds;
                else if (y is WaitForEndOfFrame) c.eofFrame = inFrame && !inEndOfFrame ? frameCount : frameCount + 1;
                else if (y is IEnumerator nested) c.wait = c.owner.StartCoroutine(nested);
            }
            FlushIfIdle();
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
            invokes.Add((owner, method, Time.scaledTotal + time, frameCount));

        // ---------------- life and death ----------------

        internal static void Register(GameObject g)
        {
            g.id = ++nextId;
            objects.Add(g);
            if (buildDepth > 0) pendingWake.Add(g);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m) { Serializer.Fill(m); behaviours.Add(m); }
            if (c is Camera cam) cameras.Add(cam);
            if (buildDepth > 0) pendingWake.Add(c.gameObject);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken || !c) return;
            c.awoken = true;
            if (!(c is MonoBehaviour m)) return;
            Send(m, "Awake");
            if (m && m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        static void WakePending()
        {
            while (pendingWake.Count > 0)
            {
                var list = pendingWake.OrderBy(g => g.id).ToList();
                pendingWake.Clear();
                foreach (var g in list)
                    foreach (var c in g.components.ToArray())
                        if (g && g.activeInHierarchy) Wake(c);
            }
        }

        /// Runs a change of active state or parent, then sends OnEnable/OnDisable (or wakes) where activeInHierarchy changed.
        internal static void ChangeActivation(GameObject root, Action change)
        {
            var before = new List<(GameObject g, bool was)>();
            void Collect(GameObject g) { before.Add((g, g.activeInHierarchy)); foreach (var ch in g.transform.children) Collect(ch.gameObject); }
            Collect(root);
            change();
            if (root.prefab != null || !root) return; // prefab handles stay asleep
            foreach (var (g, was) in before)
            {
                if (!g || g.activeInHierarchy == was) continue;
                if (buildDepth > 0 && !was) pendingWake.Add(g);
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour m) || !m) continue;
                    if (!was)
                    {
                        if (!m.awoken) { if (buildDepth == 0) Wake(m); }
                        else if (m.enabled && g.activeInHierarchy) Send(m, "OnEnable");
                    }
                    else if (m.awoken)
                    {
                        foreach (var co in coroutines) if (co.owner == m) co.done = true;
                        if (m.enabled) Send(m, "OnDisable");
                    }
                }
            }
        }

        internal static void Destroy(Object o)
        {
            if (!o) return;
            if (inFrame || deferDepth > 0) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }
            else { deferDepth++; DestroyNow(o); deferDepth--; FlushIfIdle(); }
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                g.transform.Detach();
                Kill(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Error.WriteLine("Can't destroy Transform component of '" + c.name + "'."); return; }
                Disable(c);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToArray()) Disable(c);
            foreach (var child in g.transform.children.ToArray()) Kill(child.gameObject);
            foreach (var c in g.components) c.destroyed = true;
            g.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour m && m && m.awoken && m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnDisable");
        }

        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                deferDepth++;
                foreach (var o in list) DestroyNow(o);
                deferDepth--;
            }
            objects.RemoveAll(g => !g);
            behaviours.RemoveAll(b => !b);
            cameras.RemoveAll(c => !c);
        }

        static void FlushIfIdle()
        {
            if (inFrame || deferDepth > 0) return;
            FlushDestroy();
            if (pendingScene != null) LoadNow(pendingScene);
        }

        // ---------------- prefabs and scenes ----------------

        internal static Object Spawn(Object original, Vector3? position, Quaternion? rotation)
        {
            var handle = original as GameObject;
            // Only prefabs registered through RegisterPrefab can be cloned here, and anything else
            // throws NotSupportedException, unlike Unity, whose Instantiate copies any GameObject,
            // component or other object.
            if (!handle || handle.prefab == null)
                throw new NotSupportedException("Instantiate: only prefabs registered with Player.RegisterPrefab can be cloned (got " + original + ")");
            GameObject made = null;
            Build(() =>
            {
                made = handle.prefab();
                if (position.HasValue) made.transform.position = position.Value;
                if (rotation.HasValue) made.transform.rotation = rotation.Value;
            });
            return made;
        }

        internal static void LoadScene(string name)
        {
            if (inFrame || deferDepth > 0) pendingScene = name;
            else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            pendingScene = null;
            deferDepth++;
            foreach (var g in objects.ToArray())
                if (g && g.transform.parent == null && !g.keep) DestroyNow(g);
            deferDepth--;
            FlushDestroy();
            Application.loadedLevelName = name;
            // A scene name that was never registered loads as an empty scene, after the old
            // scene's objects are already gone, unlike Unity, which reports an error and keeps the
            // current scene.
            Build(scenes.TryGetValue(name, out var build) ? build : () => { });
            deferDepth++;
            // OnLevelWasLoaded always gets 0 as its level argument here, unlike Unity, which
            // passes the build index of the scene that was loaded.
            foreach (var b in behaviours.ToArray())
                if (b && b.awoken) Send(b, "OnLevelWasLoaded", 0);
            deferDepth--;
            FlushIfIdle();
        }
    }

    /// Like the engine's serializer for scene data: null serialized fields of a new script get empty values.
    static class Serializer
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static void Fill(object o) => Fill(o, 0, new HashSet<Type>());

        static void Fill(object o, int depth, HashSet<Type> open)
        {
            for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false)
                             && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && depth < 7 && !open.Contains(ft) && ft.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
                    {
                        v = Activator.CreateInstance(ft, true);
                        open.Add(ft);
                        Fill(v, depth + 1, open);
                        open.Remove(ft);
                    }
                    if (v != null) f.SetValue(o, v);
                }
        }
    }
}
