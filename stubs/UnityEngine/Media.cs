// Stand-in for the game engine: blank assets, renderers, animator, particles and audio (nothing is drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture2D : Object { }
    /// Every placeholder clip lasts one second.
    public class AudioClip : Object
    {
        public float length => 1;
    }
    public class RuntimeAnimatorController : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    /// Records the values set on it.
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public class Renderer : Behaviour
    {
        Material _material;
        public Material material { get => _material ??= new Material(); set => _material = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    /// Records the state last played, its int parameters and the last trigger.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public string state { get; private set; }
        public string lastTrigger { get; private set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateName;
        public void SetInteger(string name, int value) => ints[name] = value;
        /// The integer parameters set, as "name=value", for the screen dump.
        internal IEnumerable<string> Ints { get { foreach (var kv in ints) yield return kv.Key + "=" + kv.Value; } }
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    /// Plays nothing: a started clip counts as playing until Stop or Pause, or, if it doesn't loop,
    /// until its length of unscaled time has passed.
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        double ends, left;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying => playing && (loop || !clip || Time.unscaledTotal < ends);

        public void Play() { playing = true; paused = false; ends = Time.unscaledTotal + (clip ? clip.length : 0); if (!loop && clip) Player.sounds.Add(clip.name + " at " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (isPlaying) { left = ends - Time.unscaledTotal; playing = false; paused = true; } }
        public void UnPause() { if (paused) { ends = Time.unscaledTotal + left; playing = true; paused = false; } }
    }
}
