// Stand-in for the game engine: coroutines, stepped once a frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Coroutines, stepped once a frame after Update.
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.Stop();
                }
            }
        }

        internal static void StopByEnumerator(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner) && ReferenceEquals(co.root, routine))
                {
                    co.Stop();
                }
            }
        }

        // Runs the coroutine until it yields something to wait for.
        private static void Advance(Coroutine co)
        {
            co.lastStepFrame = Time.frameCount;
            co.resumeAt = double.NegativeInfinity;
            co.waitingFor = null;
            while (!co.finished)
            {
                if (co.stack.Count == 0)
                {
                    co.finished = true;
                    break;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineCore.ReportException(e, co.owner, "coroutine");
                    co.Stop();
                    break;
                }
                if (co.finished)
                {
                    break;
                }
                if (!moved)
                {
                    // A nested routine ended: its parent goes on at once.
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // Only WaitForSeconds, a Coroutine and a nested enumerator are waited on here. Any
                // other yielded value resumes next frame, so WaitForEndOfFrame or
                // WaitForFixedUpdate just waits one frame in this stub. Unity instead resumes
                // those at the end of the current frame or after the next physics step.
                if (y is WaitForSeconds w)
                {
                    co.resumeAt = Time.timeD + w.seconds;
                }
                else if (y is Coroutine other)
                {
                    co.waitingFor = other;
                }
                // null or anything else: the next frame.
                break;
            }
        }

        internal static void StepAll()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished)
                {
                    continue;
                }
                MonoBehaviour owner = co.owner;
                if (owner.isDestroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                if (co.lastStepFrame == Time.frameCount)
                {
                    continue;
                }
                if (co.waitingFor != null && !co.waitingFor.finished)
                {
                    continue;
                }
                if (Time.timeD < co.resumeAt - 1e-6)
                {
                    continue;
                }
                Advance(co);
            }
            running.RemoveAll(c => c.finished);
        }

        internal static void Reset()
        {
            foreach (Coroutine co in running)
            {
                co.Stop();
            }
            running.Clear();
        }
    }
}
