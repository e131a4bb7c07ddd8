// Stand-in for Unity's coroutines: IEnumerator routines stepped by the player loop, with yield null / numbers
// (next frame), WaitForSeconds (scaled time), WaitForEndOfFrame, nested IEnumerators and Coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool endOfFrame;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitingOn;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == owner && co.root == routine) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            running.Remove(co);
            foreach (Coroutine waiter in running.ToArray())
                if (waiter.waitingOn == co)
                {
                    waiter.waitingOn = null;
                    Step(waiter);
                }
        }

        // Runs the routine until its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object current = top.Current;
                co.endOfFrame = false;
                co.resumeTime = 0f;
                co.resumeFrame = Time.frameCount + 1;
                if (current is IEnumerator) { co.stack.Push((IEnumerator)current); continue; }
                if (current is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                else if (current is WaitForEndOfFrame) co.endOfFrame = true;
                else if (current is Coroutine)
                {
                    if (((Coroutine)current).done) continue;
                    co.waitingOn = (Coroutine)current;
                }
                return;
            }
        }

        // Called after Update (endOfFrame false) and at the end of the frame (true).
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.waitingOn != null || co.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && (Time.frameCount < co.resumeFrame || Time.time < co.resumeTime)) continue;
                if (co.owner == null) { Finish(co); continue; }
                Step(co);
            }
        }
    }
}
