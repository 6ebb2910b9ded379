// Stand-in for the game engine: the base of every engine object.
using System;

namespace UnityEngine
{
    // Base of GameObject, components and assets. A destroyed object compares equal to null.
    public class Object
    {
        private string objectName = "";

        // Set when the object is really destroyed (end of frame).
        internal bool isDestroyed;

        // Set when Destroy was called; cleared when the object dies.
        internal bool destroyPending;

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName()
        {
            return objectName;
        }

        internal virtual void SetObjectName(string value)
        {
            objectName = value ?? "";
        }

        // Destroys the object at the end of the current frame.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineCore.QueueDestroy(obj);
        }

        // Clones a GameObject tree (or a component's tree, or an asset); references inside the
        // cloned tree point at the clones.
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        // Keeps the object's root GameObject across SceneManager.LoadScene.
        public static void DontDestroyOnLoad(Object target)
        {
            EngineCore.KeepOnLoad(target);
        }

        // Any live object with a component of that type (active ones first), else null.
        public static Object FindAnyObjectByType(Type type)
        {
            return EngineCore.FindAnyObjectByType(type);
        }

        public static T FindAnyObjectByType<T>() where T : Object
        {
            return (T)EngineCore.FindAnyObjectByType(typeof(T));
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.isDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    // A data asset; the game constructs its own with `new`.
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }
    }
}
