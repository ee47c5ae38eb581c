// Stand-in for the game engine: MonoBehaviour, coroutines, Invoke and the script attributes.
using System;
using System.Collections;

namespace UnityEngine
{
    /// Messages (Awake, Start, Update, ...) are not declared here: the player finds them by reflection.
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// Runs the routine up to its first yield at once; the player resumes it later.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            if (!gameObject.activeInHierarchy)
            {
                Player.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            Player.coroutines.Add(c);
            Player.Step(c);
            return c;
        }

        /// Stops the coroutine running this same enumerator object (a fresh enumerator stops nothing).
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Player.coroutines)
                if (c.owner == this && ReferenceEquals(c.routine, routine)) c.done = true;
        }

        /// Calls the named method (any access) after `time` seconds of scaled time, at the earliest on the next frame.
        public void Invoke(string methodName, float time) => Player.AddInvoke(this, methodName, time);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal object wait;          // what the routine yielded last
        internal int resumeFrame, eofFrame;
        internal double until;          // WaitForSeconds: scaled time to resume at

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        /// The method name, taken from the compiler's iterator class name "<name>d__N".
        internal string Name
        {
            get
            {
                var n = routine.GetType().Name;
                int a = n.IndexOf('<'), b = n.IndexOf('>');
                return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// No AttributeUsage on purpose: the game puts it on an enum too.
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
