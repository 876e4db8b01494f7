// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: messages are called by
// name as the engine does, and coroutines run on the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        internal void DestroyNow(bool wasActive)
        {
            if (m_destroyed)
                return;
            if (m_awoken)
            {
                if (wasActive && IsEnabled)
                    Engine.Send(this, "OnDisable");
                Engine.Send(this, "OnDestroy");
            }
            m_destroyed = true;
            Engine.s_coroutines.RemoveAll(c => c.m_owner == this);
        }

        internal void DestroyNow()
        {
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            DestroyNow(m_gameObject.activeInHierarchy);
            m_gameObject.m_components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (m_awoken && gameObject.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && gameObject.activeInHierarchy; }
        }

        internal override bool IsEnabled
        {
            get { return m_enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.s_coroutines.Add(coroutine);
            coroutine.Step(Engine.Phase.Immediate);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.s_coroutines.Where(c => c.m_owner == this && c.m_root == routine).ToList())
                c.Stop();
        }

        /// <summary>
        /// A name with no matching method does nothing here, while Unity logs an error that the
        /// method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.s_delayed.Add((Time.time + time, () =>
            {
                if (Alive(this))
                    Engine.Send(this, methodName);
            }));
        }
    }
}
