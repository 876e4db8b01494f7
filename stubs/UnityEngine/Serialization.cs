// Stand-in for the Unity engine's serialization: which fields a scene or prefab holds, the cloning
// done by Instantiate, and the blank objects that stand in for a scene's unset references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] s_engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject) };

        /// <summary>The fields the engine serializes: public or [SerializeField], not static, readonly
        /// or [NonSerialized]. The stand-in's own components keep all their state.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !s_engineBases.Contains(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<object, object>();
            Engine.s_loading++;
            GameObject clone;
            try
            {
                clone = CloneObjects(source, map);
                foreach (KeyValuePair<object, object> pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, pair.Value, map);
                clone.name = source.name + "(Clone)";
                clone.transform.SetParentInternal(parent);
                // Only the world position is kept here; Unity's Instantiate also keeps the
                // original's world rotation and scale.
                if (worldPositionStays && parent != null)
                    clone.transform.position = source.transform.position;
            }
            finally
            {
                Engine.s_loading--;
            }
            if (Engine.s_loading == 0)
                Engine.FlushAwake(false);
            return clone;
        }

        static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name);
            clone.m_activeSelf = source.m_activeSelf;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components)
                if (!(c is Transform) && Object.Alive(c))
                    map[c] = clone.AddComponent(c.GetType());
            foreach (Transform child in source.transform.m_children)
                CloneObjects(child.gameObject, map).transform.SetParentInternal(clone.transform);
            return clone;
        }

        internal static Object CloneAsset(Object original)
        {
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            clone.name = original.name + "(Clone)";
            CopyFields(original, clone, new Dictionary<object, object>());
            return clone;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            if (value is Object obj)
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(CloneValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // A class not marked [Serializable] is handed over as the same reference; Unity does
            // not serialize such a field, so its clone keeps its own initial value.
            return value;
        }
    }

    internal static class Placeholders
    {
        const int MaxDepth = 2;

        /// <summary>Gives each unset serialized reference of a component a blank object of its type,
        /// under the component's object, and sets unset lists and strings empty, as a scene holds them.
        /// Returns the blank components made.</summary>
        internal static List<Component> Fill(Component component)
        {
            var made = new List<Component>();
            int depth = component.gameObject.m_blankDepth;
            foreach (FieldInfo f in Serialization.Fields(component.GetType()))
            {
                object value = f.GetValue(component);
                Type type = f.FieldType;
                if (value is Object o)
                {
                    if (Object.Alive(o))
                        continue;
                }
                else if (value != null)
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    f.SetValue(component, "");
                }
                else if (type.IsArray)
                {
                    f.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(component, Activator.CreateInstance(type));
                }
                else if (depth < MaxDepth && (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInstanceOfType(component))))
                {
                    var blank = new GameObject(f.Name);
                    blank.m_blankDepth = depth + 1;
                    blank.transform.SetParentInternal(component.transform);
                    if (type == typeof(GameObject))
                    {
                        f.SetValue(component, blank);
                    }
                    else if (typeof(Transform).IsAssignableFrom(type))
                    {
                        f.SetValue(component, blank.transform);
                    }
                    else
                    {
                        Component added = blank.AddComponent(type);
                        f.SetValue(component, added);
                        made.Add(added);
                    }
                }
            }
            return made;
        }
    }
}
