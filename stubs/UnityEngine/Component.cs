// Stand-in for the game engine: components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Something attached to a GameObject. (The game's own global `Component` hides this name.)
    public class Component : Object
    {
        private GameObject owner;

        // Life cycle state kept by the engine; never cloned.
        internal bool awoken;
        internal bool started;
        internal bool enabledCalled;
        internal long serial;

        internal void AttachTo(GameObject go)
        {
            owner = go;
            serial = EngineCore.NextSerial();
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner == null ? null : owner.transform; }
        }

        internal override string GetObjectName()
        {
            return owner == null ? "" : owner.name;
        }

        internal override void SetObjectName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        // Whether the engine treats the component as running (Behaviours add `enabled`).
        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        // Engine-side hooks for built-in components.
        internal virtual void EngineEnable()
        {
        }

        // objectDeactivated: the object went inactive or died (not just `enabled = false`).
        internal virtual void EngineDisable(bool objectDeactivated)
        {
        }
    }

    // A component that can be switched on and off.
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineCore.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal override bool IsEnabled
        {
            get { return m_Enabled; }
        }
    }

    // Base of the game's scripts. Awake, OnEnable, Start, Update, OnDisable and OnDestroy are
    // found by name (private ones too) and called by the engine.
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.StopByEnumerator(this, routine);
        }

        internal override void EngineDisable(bool objectDeactivated)
        {
            // Coroutines die with the object's activity, not with `enabled = false`.
            if (objectDeactivated)
            {
                Coroutines.StopAll(this);
            }
        }
    }

    public class YieldInstruction
    {
    }

    // Waits that many seconds of scaled time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A running coroutine; yield it to wait for its end.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt = double.NegativeInfinity;
        internal Coroutine waitingFor;
        internal int lastStepFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            finished = true;
            stack.Clear();
        }
    }
}
