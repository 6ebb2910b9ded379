// Stand-in for the game engine: which fields the engine serializes (shared by Instantiate,
// JsonUtility and the Inspector helpers).
using System;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags DeclaredInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Serialized fields of the type hierarchy, base class fields first; a hidden field loses
        // to the derived one of the same name.
        internal static FieldInfo[] GetSerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                List<FieldInfo> result = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                    {
                        if (!IsSerializedField(f))
                        {
                            continue;
                        }
                        // An inherited field with the same name is silently replaced here, whereas
                        // Unity reports a field name serialized more than once as an error.
                        result.RemoveAll(x => x.Name == f.Name);
                        result.Add(f);
                    }
                }
                FieldInfo[] arr = result.ToArray();
                fieldCache[type] = arr;
                return arr;
            }
        }

        // Public or [SerializeField], not static, const, readonly or [NonSerialized], of a type
        // the engine serializes.
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface)
            {
                return false;
            }
            if (t.IsArray)
            {
                // Jagged arrays such as int[][] pass this recursive check here, whereas Unity does
                // not serialize nested containers.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (IsList(t))
            {
                // List<List<int>> and List<int[]> are accepted here in the same way, though Unity
                // skips such nested containers.
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsGenericTypeDefinition || t.IsAbstract)
            {
                return false;
            }
            // Plain structs and classes only when marked [Serializable] (the engine's are).
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.")))
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // Finds a field of any visibility along the type hierarchy.
        internal static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, DeclaredInstance);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        internal static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }
}
