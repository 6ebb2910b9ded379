// Stand-in for the game engine: an animator that records parameters and sends the animation
// events the host registered, after their delay in scaled frame time. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private struct EventSpec
        {
            public string method;
            public float seconds;
        }

        private class PendingEvent
        {
            public string method;
            public double fireAt;
            public long order;
        }

        // (animator key, trigger) -> events, registered by the host.
        private static readonly Dictionary<string, List<EventSpec>> registry = new Dictionary<string, List<EventSpec>>();
        private static readonly List<Animator> withPending = new List<Animator>();
        private static long eventOrder;

        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly List<PendingEvent> pending = new List<PendingEvent>();

        // Registers an animation event: after SetTrigger(trigger) on an animator whose GameObject is
        // named animatorKey or carries a component type named animatorKey, `method` (no arguments) is
        // called on every MonoBehaviour of that object that has it, `seconds` later.
        public static void RegisterEvent(string animatorKey, string trigger, string method, float seconds)
        {
            string key = animatorKey + "\n" + trigger;
            if (!registry.TryGetValue(key, out List<EventSpec> list))
            {
                list = new List<EventSpec>();
                registry[key] = list;
            }
            list.Add(new EventSpec { method = method, seconds = seconds });
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (!isActiveAndEnabled)
            {
                // An animator that is not running plays nothing.
                return;
            }
            ScheduleEvents(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        // Cancels the events still to come.
        public void StopPlayback()
        {
            CancelEvents();
        }

        private void ScheduleEvents(string trigger)
        {
            List<EventSpec> specs = new List<EventSpec>();
            if (registry.TryGetValue(gameObject.name + "\n" + trigger, out List<EventSpec> byName))
            {
                specs.AddRange(byName);
            }
            HashSet<string> seen = new HashSet<string> { gameObject.name };
            foreach (Component c in gameObject.components)
            {
                string typeName = c.GetType().Name;
                if (seen.Add(typeName) && registry.TryGetValue(typeName + "\n" + trigger, out List<EventSpec> byType))
                {
                    specs.AddRange(byType);
                }
            }
            foreach (EventSpec spec in specs)
            {
                pending.Add(new PendingEvent { method = spec.method, fireAt = Time.timeD + spec.seconds, order = eventOrder++ });
            }
            if (pending.Count > 0 && !withPending.Contains(this))
            {
                withPending.Add(this);
            }
        }

        private void CancelEvents()
        {
            pending.Clear();
            withPending.Remove(this);
        }

        internal override void EngineDisable(bool objectDeactivated)
        {
            CancelEvents();
            triggers.Clear();
        }

        // Called once a frame by the engine: sends the events that are due, oldest first.
        internal static void StepAll()
        {
            List<PendingEvent> due = new List<PendingEvent>();
            Dictionary<PendingEvent, Animator> owners = new Dictionary<PendingEvent, Animator>();
            foreach (Animator a in withPending.ToArray())
            {
                if (a.isDestroyed || a.gameObject == null || a.gameObject.isDestroyed)
                {
                    a.pending.Clear();
                }
                foreach (PendingEvent e in a.pending)
                {
                    if (e.fireAt <= Time.timeD + 1e-6)
                    {
                        due.Add(e);
                        owners[e] = a;
                    }
                }
            }
            due.Sort((x, y) => x.fireAt != y.fireAt ? x.fireAt.CompareTo(y.fireAt) : x.order.CompareTo(y.order));
            foreach (PendingEvent e in due)
            {
                Animator a = owners[e];
                // Skip an event cancelled by an earlier one this frame.
                if (!a.pending.Remove(e))
                {
                    continue;
                }
                if (a.pending.Count == 0)
                {
                    withPending.Remove(a);
                }
                if (a.isActiveAndEnabled)
                {
                    EngineCore.SendEvent(a.gameObject, e.method);
                }
            }
            withPending.RemoveAll(a => a.pending.Count == 0);
        }

        internal static void ResetAll()
        {
            registry.Clear();
            foreach (Animator a in withPending)
            {
                a.pending.Clear();
            }
            withPending.Clear();
            eventOrder = 0;
        }
    }
}
