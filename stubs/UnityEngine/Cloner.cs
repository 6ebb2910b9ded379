// Stand-in for the game engine: Instantiate's deep copy of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        private sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return CloneTree(go, parent, null);
            }
            if (original is Component comp)
            {
                Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
                CloneTree(comp.gameObject, parent, map);
                return (Object)map[comp];
            }
            // An asset: a copy of its serialized fields.
            Object copy = (Object)Serialization.NewInstance(original.GetType());
            CopyFields(original, copy, new Dictionary<object, object>(new RefComparer()), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Clones the tree; serialized fields are copied and references into the tree re-pointed at
        // the copies. The copy's Awake/OnEnable run once it is wired, if it is active.
        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            if (map == null)
            {
                map = new Dictionary<object, object>(new RefComparer());
            }
            List<Component> sources = new List<Component>();
            GameObject root = CloneShell(source, map, sources);
            root.name = source.name + "(Clone)";
            foreach (Component src in sources)
            {
                CopyFields(src, map[src], map, 0);
            }
            // Into the scene, inactive in hierarchy until placed.
            root.isPrefab = false;
            root.serial = EngineCore.NextSerial();
            EngineCore.prefabs.Remove(root);
            if (parent != null && !parent.isDestroyed)
            {
                root.rectTransform.parentTransform = parent;
                parent.children.Add(root.rectTransform);
            }
            else
            {
                EngineCore.roots.Add(root);
            }
            if (root.activeInHierarchy)
            {
                EngineCore.PropagateActivation(root, true);
            }
            return root;
        }

        // New objects and components with no life cycle run yet; children in the same order.
        private static GameObject CloneShell(GameObject src, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(src.name, true);
            EngineCore.prefabs.Remove(copy);
            copy.selfActive = src.selfActive;
            map[src] = copy;
            foreach (Component c in src.components)
            {
                if (c.isDestroyed)
                {
                    continue;
                }
                Component cc;
                if (c is Transform)
                {
                    cc = copy.rectTransform;
                }
                else
                {
                    cc = EngineCore.CreateComponent(c.GetType());
                    cc.AttachTo(copy);
                    copy.components.Add(cc);
                }
                map[c] = cc;
                sources.Add(c);
            }
            foreach (Transform child in src.rectTransform.children)
            {
                if (child.isDestroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneShell(child.gameObject, map, sources);
                childCopy.isPrefab = false;
                childCopy.rectTransform.parentTransform = copy.rectTransform;
                copy.rectTransform.children.Add(childCopy.rectTransform);
            }
            return copy;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Serialization.GetSerializedFields(src.GetType()))
            {
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            }
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = v.GetType();
            // A struct is returned as is, so any array or list inside it stays shared with the
            // original, unlike Unity's Instantiate, which copies serialized struct contents.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType)
            {
                return v;
            }
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (Serialization.IsList(t))
            {
                IList list = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, map, depth));
                }
                return copy;
            }
            if (v is UnityEventBase ev)
            {
                UnityEventBase copy = (UnityEventBase)Serialization.NewInstance(t);
                foreach (Delegate d in ev.Listeners)
                {
                    copy.Listeners.Add(Repoint(d, map));
                }
                return copy;
            }
            if (depth < MaxDepth && Serialization.IsSerializableType(t))
            {
                object copy = Serialization.NewInstance(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        // A listener bound to a component of the cloned tree is bound to its copy.
        private static Delegate Repoint(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                Delegate part = single;
                if (single.Target is Object target && map.TryGetValue(target, out object mapped))
                {
                    part = Delegate.CreateDelegate(single.GetType(), mapped, single.Method);
                }
                result = Delegate.Combine(result, part);
            }
            return result;
        }
    }
}
