// Stand-in for the Unity engine's player loop, driven by the host: a fixed-step frame loop that
// sends the messages, runs coroutines and delayed calls, destroys objects at the end of the frame,
// and loads scenes through the builders that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame moves time by exactly this step, 30 frames per simulated second, whereas
        /// Unity's frame length varies with real timing.
        /// </summary>
        public const float FrameStep = 1f / 30f;

        internal enum Phase
        {
            Immediate,
            Update,
            EndOfFrame,
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        internal static readonly List<(float at, Action action)> s_delayed = new List<(float, Action)>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Component> s_pendingAwake = new List<Component>();
        internal static int s_loading;
        internal static bool s_buildingAsset;
        internal static int s_frame;
        static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static string s_pendingScene;

        /// <summary>Called with the scene's name each time a scene is loaded.</summary>
        public static event Action<string> SceneLoaded;

        public static string ActiveScene { get; private set; }

        public static void RegisterScene(string sceneName, Action builder)
        {
            s_sceneBuilders[sceneName] = builder;
        }

        internal static void RequestScene(string sceneName)
        {
            s_pendingScene = sceneName;
        }

        /// <summary>Builds the scene at once, as the player does for the first scene.</summary>
        public static void LoadFirstScene(string sceneName)
        {
            LoadSceneNow(sceneName);
        }

        /// <summary>Runs the frames that cover the given seconds of real time.</summary>
        public static void Wait(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameStep));
            for (int i = 0; i < frames; i++)
                Frame();
        }

        /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
        public static bool WaitFor(Func<bool> condition, float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end)
                    return false;
                Frame();
            }
            return true;
        }

        /// <summary>Makes a scene's objects the way the engine does: the builder creates them and sets
        /// their fields, then unset references get blank objects and every object wakes.</summary>
        public static void Build(Action builder)
        {
            s_loading++;
            try
            {
                builder();
            }
            finally
            {
                s_loading--;
            }
            if (s_loading == 0)
                FlushAwake(true);
        }

        internal static void FlushAwake(bool fill)
        {
            s_loading++;
            try
            {
                for (int i = 0; fill && i < s_pendingAwake.Count; i++)
                    Placeholders.Fill(s_pendingAwake[i]);
            }
            finally
            {
                s_loading--;
            }
            List<Component> pending = s_pendingAwake.ToList();
            s_pendingAwake.Clear();
            foreach (Component c in pending)
                if (Object.Alive(c) && c.gameObject.activeInHierarchy)
                    Awaken(c);
        }

        /// <summary>
        /// No FixedUpdate is sent and nothing renders: unlike Unity's loop, a frame only runs due
        /// Invoke calls, Start, Update, Update coroutines, LateUpdate, end-of-frame coroutines, and
        /// then pending destroys and scene loads.
        /// </summary>
        public static void Frame()
        {
            s_frame++;
            Time.Advance(FrameStep);
            foreach (var delayed in s_delayed.Where(d => d.at <= Time.time).ToList())
            {
                s_delayed.Remove(delayed);
                Guard(delayed.action);
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.m_started && Object.Alive(behaviour) && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_started = true;
                    object started = Send(behaviour, "Start");
                    if (started is IEnumerator routine)
                        behaviour.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
                if (Object.Alive(behaviour) && behaviour.isActiveAndEnabled && behaviour.m_started)
                    Send(behaviour, "Update");
            RunCoroutines(Phase.Update);
            foreach (MonoBehaviour behaviour in LiveBehaviours())
                if (Object.Alive(behaviour) && behaviour.isActiveAndEnabled && behaviour.m_started)
                    Send(behaviour, "LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (s_toDestroy.Count > 0)
            {
                List<Object> list = s_toDestroy.ToList();
                s_toDestroy.Clear();
                foreach (Object obj in list)
                    Object.DestroyImmediate(obj);
            }
            if (s_pendingScene != null)
            {
                string sceneName = s_pendingScene;
                s_pendingScene = null;
                foreach (GameObject go in s_objects.ToList())
                    if (go.transform.parent == null && !go.m_keepOnLoad)
                        go.DestroyNow();
                LoadSceneNow(sceneName);
            }
        }

        static void LoadSceneNow(string sceneName)
        {
            ActiveScene = sceneName;
            // Raised before the builder runs, so before any Awake or OnEnable of the new scene's
            // objects, while Unity raises sceneLoaded after them.
            SceneLoaded?.Invoke(sceneName);
            if (s_sceneBuilders.TryGetValue(sceneName, out Action builder))
                Build(builder);
            else
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine c in s_coroutines.OrderBy(c => c.ResumeOrder).ToList())
                if (!c.m_done)
                    c.Step(phase);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            return s_objects.ToList().SelectMany(go => go.m_components.ToList()).Where(Object.Alive);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            return LiveComponents().OfType<MonoBehaviour>().ToList();
        }

        internal static void Awaken(Component component)
        {
            if (component.m_awoken)
                return;
            component.m_awoken = true;
            Send(component, "Awake");
            if (Object.Alive(component) && component.IsEnabled && component.gameObject.activeInHierarchy)
                Send(component, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_components.ToList())
            {
                if (!Object.Alive(c))
                    continue;
                if (active)
                {
                    if (!c.m_awoken)
                    {
                        if (s_loading > 0)
                            s_pendingAwake.Add(c);
                        else
                            Awaken(c);
                    }
                    else if (c.IsEnabled)
                        Send(c, "OnEnable");
                }
                else if (c.m_awoken)
                {
                    if (c.IsEnabled)
                        Send(c, "OnDisable");
                    s_coroutines.RemoveAll(co => co.m_owner == c);
                }
            }
            foreach (Transform child in go.transform.m_children.ToList())
                if (child.gameObject.m_activeSelf)
                    ActiveChanged(child.gameObject, active);
        }

        /// <summary>Calls a message method by name, as the engine does; an exception is logged and the
        /// frame goes on.</summary>
        internal static object Send(Component target, string message)
        {
            Type type = target.GetType();
            if (!s_methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_methods[(type, message)] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
                Send(behaviour, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and clears the engine's state, as a new start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToList())
                if (go.transform.parent == null)
                    go.DestroyNow();
            s_objects.Clear();
            s_toDestroy.Clear();
            s_delayed.Clear();
            s_coroutines.Clear();
            s_pendingAwake.Clear();
            s_pendingScene = null;
            s_sceneBuilders.Clear();
            s_frame = 0;
            SceneLoaded = null;
            Time.Reset();
            // A fixed seed, so each reset repeats the same random numbers, while Unity's player
            // starts from a varying seed.
            Random.InitState(0);
            Resources.Clear();
            PlayerPrefs.Clear();
            Input.Clear();
        }
    }
}
