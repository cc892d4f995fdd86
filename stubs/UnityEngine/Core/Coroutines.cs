// Stand-in for Unity's coroutines and yield instructions (working: yield null, WaitForSeconds (scaled time),
// WaitForSecondsRealtime, WaitForFixedUpdate, WaitForEndOfFrame, nested IEnumerators, yield return Coroutine,
// AsyncOperation; resumed by EngineLoop.Frame at the points Unity resumes them).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Here this derives straight from YieldInstruction and has no keepWaiting, while Unity's
    /// WaitForSecondsRealtime is a CustomYieldInstruction; Coroutine.Wait and Ready recognise it
    /// only by its type.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // A scene load started with LoadSceneAsync. While allowSceneActivation is false the load stops at
    // progress 0.9; otherwise it happens at the end of the frame, after which isDone is true.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase
        {
            Update,
            FixedUpdate,
            EndOfFrame,
            Other
        }

        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        Phase phase;
        object waitFor;
        int readyFrame;
        float readyTime;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            running.Add(c);
            c.Step();
            return c;
        }

        // Stops the owner's coroutines: all of them, or those started from the given IEnumerator.
        internal static void StopAll(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && (routine == null || c.routine == routine))
                {
                    c.Kill();
                }
            }
        }

        internal void Kill()
        {
            done = true;
            running.Remove(this);
        }

        // Resumes, in start order, the coroutines waiting at this point of the frame whose wait is over.
        internal static void Resume(Phase at)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.phase == at && Time.frameCount >= c.readyFrame && c.Ready())
                {
                    c.Step();
                }
            }
        }

        bool Ready()
        {
            if (waitFor is WaitForSeconds)
            {
                return Time.time >= readyTime;
            }
            if (waitFor is WaitForSecondsRealtime)
            {
                return Time.realtimeSinceStartup >= readyTime;
            }
            if (waitFor is AsyncOperation)
            {
                return ((AsyncOperation)waitFor).isDone;
            }
            return true;
        }

        void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                Wait(current);
                return;
            }
        }

        void Wait(object current)
        {
            waitFor = current;
            phase = Phase.Update;
            readyFrame = Time.frameCount + 1;
            if (current is WaitForSeconds)
            {
                readyTime = Time.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is WaitForSecondsRealtime)
            {
                readyTime = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).seconds;
            }
            else if (current is WaitForFixedUpdate)
            {
                phase = Phase.FixedUpdate;
                readyFrame = EngineLoop.inFixedUpdate ? EngineLoop.fixedSteps : EngineLoop.fixedSteps + 1;
            }
            else if (current is WaitForEndOfFrame)
            {
                phase = Phase.EndOfFrame;
                readyFrame = EngineLoop.atEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (current is Coroutine && !((Coroutine)current).done)
            {
                phase = Phase.Other;
                ((Coroutine)current).waiters.Add(this);
            }
        }

        void Finish()
        {
            Kill();
            foreach (Coroutine waiter in waiters)
            {
                if (!waiter.done)
                {
                    waiter.Step();
                }
            }
        }

        // WaitForFixedUpdate counts fixed steps instead of frames.
        internal static void ResumeFixed()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.phase == Phase.FixedUpdate && EngineLoop.fixedSteps >= c.readyFrame)
                {
                    c.Step();
                }
            }
        }
    }
}
