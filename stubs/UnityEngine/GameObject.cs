// Stand-in for the Unity engine's GameObject: components, active state and the messages that the
// engine sends when a component wakes, is enabled or disabled, and is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_asset;
        internal bool m_keepOnLoad;
        internal int m_blankDepth;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, while Unity's new GameObject gets a plain
            // Transform.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            m_asset = Engine.s_buildingAsset;
            if (!m_asset)
                Engine.s_objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_asset)
                    return false;
                Transform parent = m_transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive)
                Engine.ActiveChanged(this, nowActive);
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            if (type.IsDefined(typeof(RequireComponent), true))
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (GetComponent(req.m_Type0) == null)
                        AddComponent(req.m_Type0);
            if (Engine.s_loading > 0)
                Engine.s_pendingAwake.Add(component);
            else if (activeInHierarchy)
                Engine.Awaken(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && Alive(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t && Alive(c))
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(Alive).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, result, includeInactive);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !go.m_asset && !go.activeInHierarchy)
                return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_transform.m_children.ToArray())
                Collect(child.gameObject, result, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, while Unity returns only components on active
            // objects.
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.s_objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                // A path that starts with '/' finds nothing here, while Unity reads it as starting
                // from a root object.
                if (name.Contains("/"))
                {
                    if (go.m_transform.parent == null && go.transform.Find(name.Substring(name.IndexOf('/') + 1)) is Transform found
                        && name.StartsWith(go.name + "/"))
                        return found.gameObject;
                }
                else if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        internal void DestroyNow()
        {
            if (m_destroyed)
                return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in m_transform.m_children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in m_components.ToArray())
                c.DestroyNow(wasActive);
            m_transform.SetParentInternal(null);
            m_destroyed = true;
            Engine.s_objects.Remove(this);
        }
    }
}
