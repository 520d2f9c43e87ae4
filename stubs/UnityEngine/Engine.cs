// Stand-in for the engine's player loop and scene manager: a plain, headless version. The host (a
// console program, or a test) drives it: it registers the build settings, loads scenes and runs
// frames of a fixed step of simulated time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time of one frame, before Time.timeScale.</summary>
        public const float Step = 0.02f;

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<MonoBehaviour> awaiting = new List<MonoBehaviour>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool loading;

        internal static void Added(MonoBehaviour behaviour)
        {
            Fill(behaviour);
            behaviours.Add(behaviour);
            // A scene's behaviours wake once the scene is built, as the engine deserializes first.
            if (loading) awaiting.Add(behaviour);
            else Call(behaviour, "Awake");
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                Call(mb, "OnDestroy");
            }
        }

        /// <summary>Ends the old scene's objects (not DontDestroyOnLoad ones), runs the new scene's
        /// builder, wakes its behaviours, then tells every behaviour the level was loaded.</summary>
        internal static void Load(int buildIndex)
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.parent == null && !go.persistent) go.DestroyNow();
            SceneManagement.SceneManager.active = buildIndex;
            loading = true;
            try
            {
                SceneManagement.SceneManager.builders[buildIndex]();
            }
            finally
            {
                loading = false;
            }
            MonoBehaviour[] woken = awaiting.ToArray();
            awaiting.Clear();
            foreach (MonoBehaviour mb in woken)
                if (!mb.destroyed) Call(mb, "Awake");
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed) Call(mb, "OnLevelWasLoaded");
        }

        /// <summary>One frame: Start where due, Update, FixedUpdate, coroutines, OnGUI.</summary>
        public static void Frame()
        {
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.fixedTime += Time.deltaTime;
            keysDown.Clear();
            keysDown.UnionWith(pressed);
            pressed.Clear();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            Each("Update");
            Each("FixedUpdate");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !c.owner.destroyed) c.Frame();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            Each("OnGUI");
            keysDown.Clear();
        }

        /// <summary>Runs frames for that many seconds of simulated time.</summary>
        public static void Wait(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / Step); i++)
                Frame();
        }

        /// <summary>The key counts as pressed down in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>The app goes to the background and, unless it is being closed, comes back.</summary>
        public static void Pause(bool comeBack = true)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed) Call(mb, "OnApplicationPause", true);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && comeBack) Call(mb, "OnApplicationPause", false);
        }

        /// <summary>Ends every object, persistent ones too, and resets time: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.parent == null) go.DestroyNow();
            coroutines.Clear();
            awaiting.Clear();
            pressed.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.fixedTime = 0f;
            Application.quitRequested = false;
            HostLog.Drain();
        }

        private static void Each(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, method);
        }

        private static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Each empty serialized reference gets what the scene would have held: a blank inactive
        // child named after the field (first letter upper-cased), or a blank placeholder asset.
        private static void Fill(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (f.GetValue(mb) != null) continue;
                    Type type = f.FieldType;
                    string childName = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                    if (type == typeof(GameObject))
                        f.SetValue(mb, Child(mb, childName));
                    else if (typeof(Transform).IsAssignableFrom(type))
                        f.SetValue(mb, Child(mb, childName).transform);
                    else if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Component).Assembly && !typeof(MonoBehaviour).IsAssignableFrom(type))
                        f.SetValue(mb, Child(mb, childName).AddComponent(type));
                    else if (type == typeof(AudioClip) || type == typeof(Sprite))
                        f.SetValue(mb, Activator.CreateInstance(type, f.Name));
                }
            }
        }

        private static GameObject Child(MonoBehaviour mb, string name)
        {
            GameObject child = new GameObject(name);
            child.SetActive(false);
            child.transform.SetParent(mb.transform);
            return child;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> names = new List<string>();
        internal static readonly List<Action> builders = new List<Action>();
        internal static int active = -1;

        /// <summary>The build settings: the next build index goes to this scene, whose builder
        /// makes what the scene holds.</summary>
        public static void AddToBuildSettings(string name, Action builder)
        {
            if (names.Contains(name)) return;
            names.Add(name);
            builders.Add(builder);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active < 0 ? null : names[active], buildIndex = active };
        }

        public static void LoadScene(string sceneName)
        {
            int index = names.IndexOf(sceneName);
            if (index < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings");
            Engine.Load(index);
        }
    }
}
