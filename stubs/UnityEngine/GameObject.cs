// Stand-in for the game engine: GameObject, a named node holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Components in add order; the transform is always the first.
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform rectTransform;
        internal bool selfActive = true;

        // A prefab lives outside the scene: never active in hierarchy, never updated.
        internal bool isPrefab;

        // Creation order, used to keep roots ordered.
        internal long serial;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            // Every object here gets a RectTransform, which transform returns; in Unity a plain
            // new GameObject gets a Transform and has no RectTransform.
            rectTransform = new RectTransform();
            rectTransform.AttachTo(this);
            components.Add(rectTransform);
            EngineCore.Register(this);
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed || !selfActive)
                {
                    return false;
                }
                Transform p = rectTransform.parentTransform;
                if (p == null)
                {
                    return !isPrefab;
                }
                return p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores SetActive in this stub; Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (isDestroyed || selfActive == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                EngineCore.PropagateActivation(this, now);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent: not a concrete component type: " + type);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // Every object already has its (rect) transform.
                return rectTransform;
            }
            Component c = EngineCore.CreateComponent(type);
            c.AttachTo(this);
            components.Add(c);
            EngineCore.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.isDestroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.isDestroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        // Depth first, this object first; inactive objects are skipped unless asked for.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default(T);
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in rectTransform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in rectTransform.children)
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        // The first active object in the scene with exactly that name, else null.
        public static GameObject Find(string name)
        {
            return EngineCore.FindActiveByName(name);
        }
    }
}
