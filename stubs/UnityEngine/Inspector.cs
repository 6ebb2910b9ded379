// Stand-in for the game engine: what a scene file would set on components, for the host
// (not an engine API).
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Inspector
    {
        private const int MaxDepth = 8;

        // Field types filled with a fresh child object holding that widget.
        private static readonly Type[] widgetTypes =
        {
            typeof(TMP_Text), typeof(TextMeshProUGUI), typeof(Graphic), typeof(Image), typeof(Button),
            typeof(Toggle), typeof(Slider), typeof(CanvasGroup), typeof(Animator), typeof(SpriteRenderer),
            typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(AudioSource)
        };

        // For each null serialized field (public or [SerializeField], not [HideInInspector]) whose
        // type is a widget (TMP_Text, Image, Button, Toggle, Slider, CanvasGroup, Animator,
        // SpriteRenderer, GameObject, Transform, RectTransform, AudioSource) or a MonoBehaviour type
        // in `allow` (or derived from one), creates a child object named after the field under the
        // component's object and sets the field. Exception: the first Animator and the first
        // CanvasGroup go on the component's own object. Children of an allowed type are filled the
        // same way before they wake (a type is not nested in itself). Arrays and fields whose name
        // contains "prefab" are left alone (see FillArray and Set). Returns the component.
        public static T FillWidgets<T>(T component, params Type[] allow) where T : Component
        {
            Fill(component, allow ?? new Type[0], new List<Type> { component.GetType() });
            return component;
        }

        // Sets an array field to `length` elements (keeping existing ones) and fills its null
        // elements with children named "field[i]", as FillWidgets does for single fields.
        public static Array FillArray(Component component, string field, int length, params Type[] allow)
        {
            FieldInfo f = Serialization.FindField(component.GetType(), field);
            if (f == null || !f.FieldType.IsArray)
            {
                throw new ArgumentException(component.GetType().Name + " has no array field '" + field + "'");
            }
            Type elem = f.FieldType.GetElementType();
            Array old = (Array)f.GetValue(component);
            Array arr = Array.CreateInstance(elem, length);
            if (old != null)
            {
                Array.Copy(old, arr, Math.Min(old.Length, length));
            }
            allow = allow ?? new Type[0];
            for (int i = 0; i < length; i++)
            {
                object cur = arr.GetValue(i);
                if (cur is Object o ? Object.IsNull(o) : cur == null)
                {
                    object made = MakeChild(component, field + "[" + i + "]", elem, allow, new List<Type> { component.GetType() });
                    if (made == null)
                    {
                        throw new ArgumentException("FillArray: cannot make a " + elem.Name + " for '" + field + "'");
                    }
                    arr.SetValue(made, i);
                }
            }
            f.SetValue(component, arr);
            return arr;
        }

        // Sets a field of any visibility, found along the type hierarchy. Arrays are converted to the
        // field's element type; numbers and enums are converted as needed.
        public static void Set(object target, string field, object value)
        {
            FieldInfo f = Serialization.FindField(target.GetType(), field);
            if (f == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no field '" + field + "'");
            }
            f.SetValue(target, Convert(value, f.FieldType));
        }

        public static object Get(object target, string field)
        {
            FieldInfo f = Serialization.FindField(target.GetType(), field);
            if (f == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no field '" + field + "'");
            }
            return f.GetValue(target);
        }

        public static TValue Get<TValue>(object target, string field)
        {
            return (TValue)Get(target, field);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsArray && value is Array src)
            {
                Type elem = type.GetElementType();
                Array arr = Array.CreateInstance(elem, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    arr.SetValue(Convert(src.GetValue(i), elem), i);
                }
                return arr;
            }
            if (type.IsEnum)
            {
                return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
            }
            if (Serialization.IsList(type) && value is System.Collections.IEnumerable items)
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
                Type elem = type.GetGenericArguments()[0];
                foreach (object item in items)
                {
                    list.Add(Convert(item, elem));
                }
                return list;
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // `filling`: the types being filled up the chain, so a type never nests itself.
        private static void Fill(Component component, Type[] allow, List<Type> filling)
        {
            if (filling.Count > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in Serialization.GetSerializedFields(component.GetType()))
            {
                // Prefab fields are the host's to set: a child object would be a wrong prefab.
                if (f.IsDefined(typeof(HideInInspector), true) || f.FieldType.IsArray
                    || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0
                    || filling.Contains(f.FieldType))
                {
                    continue;
                }
                object cur = f.GetValue(component);
                if (cur is Object o ? !Object.IsNull(o) : cur != null)
                {
                    continue;
                }
                object made = MakeChild(component, f.Name, f.FieldType, allow, filling);
                if (made != null)
                {
                    f.SetValue(component, made);
                }
            }
        }

        private static bool IsAllowed(Type type, Type[] allow)
        {
            if (type.IsAbstract || !typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                return false;
            }
            foreach (Type a in allow)
            {
                if (a.IsAssignableFrom(type))
                {
                    return true;
                }
            }
            return false;
        }

        // A child of the component's object holding what a field of `type` refers to, or null if
        // the type is not filled. The child is set up inactive, then activated.
        private static object MakeChild(Component owner, string name, Type type, Type[] allow, List<Type> filling)
        {
            bool widget = Array.IndexOf(widgetTypes, type) >= 0;
            bool allowed = IsAllowed(type, allow);
            if (!widget && !allowed)
            {
                return null;
            }
            // An Animator or CanvasGroup goes on the component's own object when it has none yet:
            // animation events reach the scripts beside the Animator, and a group fades its window.
            if ((type == typeof(Animator) || type == typeof(CanvasGroup)) && owner.gameObject.GetComponent(type) == null)
            {
                return owner.gameObject.AddComponent(type);
            }
            GameObject child = new GameObject(name);
            child.SetActive(false);
            child.transform.SetParent(owner.transform, false);
            object result;
            if (type == typeof(GameObject))
            {
                result = child;
            }
            else if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                result = child.transform;
            }
            else
            {
                Type concrete = type;
                if (type == typeof(TMP_Text))
                {
                    concrete = typeof(TextMeshProUGUI);
                }
                else if (type == typeof(Graphic))
                {
                    concrete = typeof(Image);
                }
                if (concrete == typeof(Button) || concrete == typeof(Toggle))
                {
                    child.AddComponent<Image>();
                }
                Component c = child.AddComponent(concrete);
                if (allowed)
                {
                    List<Type> chain = new List<Type>(filling);
                    chain.Add(concrete);
                    Fill(c, allow, chain);
                }
                result = c;
            }
            child.SetActive(true);
            return result;
        }
    }
}
