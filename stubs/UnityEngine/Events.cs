// Stand-in for the game engine: events that UI widgets invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // The listeners as delegates (so clones can re-point them).
        internal abstract List<Delegate> Listeners { get; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();

        internal override List<Delegate> Listeners
        {
            get { return calls; }
        }

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        /// <summary>
        /// This stub removes only the first equal registration; Unity removes every listener with
        /// the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in calls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();

        internal override List<Delegate> Listeners
        {
            get { return calls; }
        }

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        /// <summary>
        /// Also removes only the first equal registration.
        /// </summary>
        public void RemoveListener(UnityAction<T0> call)
        {
            calls.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in calls.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
