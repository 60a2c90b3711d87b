// Stands in for Unity's engine API: MonoBehaviour and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, on, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            c.Run();
            if (!c.done) Engine.routines.Add(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.routines) if (c.owner == this && c.root == routine) c.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.done = true;
        }

        /// <summary>
        /// Internal here; in Unity StopAllCoroutines is public to scripts.
        /// </summary>
        internal void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines) if (c.owner == this) c.done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool done, eof;
        internal int frame;
        internal double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; }

        internal bool Ready(bool endOfFrame)
        {
            return !done && eof == endOfFrame && frame <= Engine.frame && Engine.now + 1e-5 >= until;
        }

        internal void Run()
        {
            bool more;
            try { more = root.MoveNext(); }
            catch (Exception e) { Engine.Report(e); done = true; return; }
            if (done || !more) { done = true; return; }
            object y = root.Current;
            frame = Engine.frame + 1;
            eof = y is WaitForEndOfFrame;
            if (eof && !Engine.eofDone) frame = Engine.frame;
            // A yielded Coroutine only waits one frame here; Unity resumes the caller when that
            // coroutine finishes.
            WaitForSeconds w = y as WaitForSeconds;
            until = w != null ? Engine.now + w.seconds : 0;
        }
    }
}
