// Stand-in for Unity's UnityEngine (Coroutine, WaitForSeconds, Invoke): iterators stepped once per frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal Component owner;
        internal IEnumerator routine;
        internal Coroutine waitFor;
        internal float until;
        internal int frame;
        internal bool done;
    }

    static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                // A step that throws ends only its own coroutine and is written to standard error,
                // not through Debug.
                Console.Error.WriteLine(e);
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            c.frame = Time.frameCount + 1;
            c.until = y is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.waitFor = y as Coroutine ?? (y is IEnumerator nested ? Start((MonoBehaviour)c.owner, nested) : null);
        }

        internal static void Step()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && Time.frameCount >= c.frame && Time.time >= c.until - 1e-4f && (c.waitFor == null || c.waitFor.done))
                    Advance(c);
            running.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
                if (i.time <= Time.time + 1e-4f && invokes.Remove(i) && !i.owner.destroyed)
                    Engine.Call(i.owner, i.method);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        internal static void StopAll(Component owner)
        {
            foreach (Coroutine c in running)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        internal static void Clear()
        {
            running.Clear();
            invokes.Clear();
        }
    }
}
