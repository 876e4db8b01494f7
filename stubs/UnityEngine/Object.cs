// Stand-in for the Unity engine's Object: destroyed objects equal null, Destroy takes effect at the
// end of the frame, Instantiate clones a whole hierarchy with its components and field values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId = 1;
        readonly int m_id = s_nextId++;
        internal bool m_destroyed;
        string m_name;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID()
        {
            return m_id;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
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
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
                Engine.s_toDestroy.Add(obj);
        }

        public static void Destroy(Object obj, float delay)
        {
            if (IsNull(obj))
                return;
            float at = Time.time + delay;
            Engine.s_delayed.Add((at, () => Destroy(obj)));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c)
                c.DestroyNow();
            else
                obj.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.LiveComponents().OfType<T>().FirstOrDefault(c => ((Component)(Object)c).gameObject.activeInHierarchy);
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            return Engine.LiveComponents().Where(c => type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy)).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original, null, false);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Instantiate(original, parent, false);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return (T)(Object)Serialization.CloneHierarchy(go, parent, instantiateInWorldSpace);
            if (original is Component comp)
            {
                GameObject cloneGo = Serialization.CloneHierarchy(comp.gameObject, parent, instantiateInWorldSpace);
                int index = comp.gameObject.m_components.IndexOf(comp);
                return (T)(Object)cloneGo.m_components[index];
            }
            return (T)Serialization.CloneAsset(original);
        }

        internal static bool Alive(Object o)
        {
            return !IsNull(o);
        }
    }
}
