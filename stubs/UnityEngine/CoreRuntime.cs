// Stand-in for Unity's player loop: the lifecycle messages, coroutines, frames and time, scenes, prefabs,
// Resources, PlayerPrefs, the back key and Application. `Engine` is the part the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string methodName;
        internal IEnumerator routine;
        internal object waitingOn;
        internal float resumeAt;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool running;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            IEnumerator routine = (IEnumerator)method.Invoke(this, value == null ? null : new object[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.Where(c => c.methodName == methodName).ToList().ForEach(c => c.finished = true);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            coroutines.Where(c => c.routine == routine).ToList().ForEach(c => c.finished = true);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.finished = true;
            }
        }

        public void StopAllCoroutines()
        {
            coroutines.ForEach(c => c.finished = true);
        }
    }

    public static class Time
    {
        public const float FrameTime = 1f / 60f;

        internal static double clock;
        private static float timeScaleValue = 1f;

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        /// <summary>
        /// Fixed at 0.02 with no setter in this stub, unlike Unity, where fixedDeltaTime can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }

        public static float time { get; internal set; }

        public static float unscaledTime
        {
            get { return (float)clock; }
        }

        /// <summary>
        /// Returns the same value as unscaledTime in this stub, whereas in Unity
        /// realtimeSinceStartup keeps advancing during a frame.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)clock; }
        }

        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value; }
        }

        internal static void Reset()
        {
            clock = 0;
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScaleValue = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        internal static bool backThisFrame;

        /// <summary>
        /// Only Escape can read as pressed, from the backThisFrame flag; every other key gives
        /// false, unlike Unity, which reports the real key state.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && backThisFrame;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Writes the address to Engine.Out instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.Out.WriteLine("open URL " + url);
        }

        /// <summary>
        /// Only sets Engine.Quit; unlike Unity, the call does not itself end the player.
        /// </summary>
        public static void Quit()
        {
            Engine.Quit = true;
        }
    }

    public sealed class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset))
            {
                asset = LoadAsset(path, typeof(T));
                loaded[key] = asset;
            }
            return asset as T;
        }

        private static Object LoadAsset(string path, Type type)
        {
            if (prefabBuilders.TryGetValue(path, out Func<GameObject> build))
            {
                GameObject prefab = Engine.BuildPrefab(build);
                return type == typeof(GameObject) ? prefab : prefab.components.FirstOrDefault(type.IsInstanceOfType);
            }
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                foreach (string candidate in new[] { file + ".bytes", file + ".txt" })
                {
                    if (File.Exists(candidate))
                    {
                        return new TextAsset(File.ReadAllBytes(candidate)) { name = Path.GetFileName(path) };
                    }
                }
                return null;
            }
            // Where no prefab or file matches, any concrete non-component type with a
            // parameterless constructor yields a new placeholder named after the path, unlike
            // Unity, which returns null for a missing asset; Load caches whatever comes back, null
            // included.
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                return null;
            }
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string filePath;

        /// <summary>The file PlayerPrefs loads from and Save writes to (host setting).</summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values.Clear();
                if (value != null && File.Exists(value))
                {
                    foreach (XElement e in XDocument.Load(value).Root.Elements())
                    {
                        string key = (string)e.Attribute("key");
                        switch (e.Name.LocalName)
                        {
                            case "int": values[key] = int.Parse(e.Value); break;
                            case "float": values[key] = float.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture); break;
                            default: values[key] = e.Value; break;
                        }
                    }
                }
            }
        }

        internal static void Clear()
        {
            values.Clear();
            filePath = null;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Does nothing until FilePath is set, unlike Unity, which writes prefs to platform
        /// storage.
        /// </summary>
        public static void Save()
        {
            if (filePath == null)
            {
                return;
            }
            XElement root = new XElement("prefs", values.Select(kv => new XElement(
                kv.Value is int ? "int" : kv.Value is float ? "float" : "string",
                new XAttribute("key", kv.Key),
                kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
            new XDocument(root).Save(filePath);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static Scene active = new Scene("", -1);
        internal static string pending;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static void LoadScene(int buildIndex)
        {
            pending = Engine.scenes.FirstOrDefault(s => s.Value.index == buildIndex).Key;
        }

        /// <summary>
        /// Always reports Single mode, since no LoadScene here takes a mode, unlike Unity, which
        /// passes the mode actually used.
        /// </summary>
        internal static void RaiseLoaded()
        {
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            active = new Scene("", -1);
            pending = null;
        }
    }
}
