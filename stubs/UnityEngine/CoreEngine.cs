// Stand-in for the Unity player itself: the part a host drives (scenes, prefabs, frames, the back key),
// the lifecycle messages and coroutines, destruction and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs a fixed-step imitation of the player. The host registers scene and prefab builders,
    /// then each Frame advances time by a fixed step, sends Start and Update to running behaviours,
    /// steps coroutines (once after Update and once at end of frame), flushes queued destructions
    /// and loads any pending scene. Awake, OnEnable and OnDisable go out through Refresh whenever
    /// activity or the enabled state changes, except while deferDepth is above zero; scene loads
    /// and clones then refresh their whole hierarchy once. Cloner backs Instantiate by rebuilding
    /// the object tree and copying fields through a map from originals to copies.
    /// </summary>
    public static class Engine
    {
        internal enum Container
        {
            Scene,
            DontDestroy,
            Prefab
        }

        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int index, Action build)>();
        private static readonly List<GameObject> sceneRoots = new List<GameObject>();
        private static readonly List<GameObject> keptRoots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int deferDepth;
        private static bool buildingPrefab;
        private static bool backPending;

        /// <summary>Where `open URL` and scene lines go (standard output by default).</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>Set by Application.Quit.</summary>
        public static bool Quit;

        /// <summary>Every exception a script threw (Unity logs them and goes on).</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void AddScene(string name, int buildIndex, Action build)
        {
            scenes[name] = (buildIndex, build);
        }

        public static void AddPrefab(string path, Func<GameObject> build)
        {
            Resources.prefabBuilders[path] = build;
        }

        public static void Back()
        {
            backPending = true;
        }

        public static IEnumerable<GameObject> Roots()
        {
            return sceneRoots.Concat(keptRoots).Where(go => !go.destroyed).ToList();
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameTime);
            for (int i = 0; i < frames && !Quit; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = Time.FrameTime;
            // deltaTime is always FrameTime times timeScale, so runs repeat exactly; in Unity it
            // is the measured length of the previous frame.
            Time.deltaTime = Time.FrameTime * Time.timeScale;
            Time.clock += Time.FrameTime;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.backThisFrame = backPending;
            backPending = false;

            List<MonoBehaviour> behaviours = Roots().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in behaviours.Where(b => b.running && !b.started))
            {
                if (mb.running && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.running && mb.started && !mb.destroyed)
                {
                    Send(mb, "Update");
                }
            }
            StepCoroutines(false);
            StepCoroutines(true);
            FlushDestroy();
            Input.backThisFrame = false;
            if (SceneManager.pending != null)
            {
                LoadPending();
            }
        }

        public static void Reset()
        {
            foreach (GameObject root in Roots())
            {
                DestroyNow(root);
            }
            sceneRoots.Clear();
            keptRoots.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            scenes.Clear();
            Resources.prefabBuilders.Clear();
            Resources.loaded.Clear();
            PlayerPrefs.Clear();
            SceneManager.Reset();
            Time.Reset();
            Handheld.VibrateCount = 0;
            Social.Active = null;
            Errors.Clear();
            Quit = false;
            backPending = false;
            Input.backThisFrame = false;
            deferDepth = 0;
            buildingPrefab = false;
        }

        internal static void AddRoot(GameObject go)
        {
            go.container = buildingPrefab ? Container.Prefab : go.container;
            AddRoot(go, go.container);
        }

        internal static void AddRoot(GameObject go, Container container)
        {
            go.container = container;
            if (container == Container.Scene)
            {
                sceneRoots.Add(go);
            }
            else if (container == Container.DontDestroy)
            {
                keptRoots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            sceneRoots.Remove(go);
            keptRoots.Remove(go);
        }

        internal static void MoveRoot(GameObject go, Container container)
        {
            RemoveRoot(go);
            AddRoot(go, container);
        }

        internal static GameObject BuildPrefab(Func<GameObject> build)
        {
            bool wasBuilding = buildingPrefab;
            buildingPrefab = true;
            deferDepth++;
            try
            {
                return build();
            }
            finally
            {
                deferDepth--;
                buildingPrefab = wasBuilding;
            }
        }

        internal static void Refresh(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb == null || deferDepth > 0 || mb.destroyed)
            {
                return;
            }
            if (mb.owner.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool active = mb.owner.activeInHierarchy;
            bool shouldRun = active && mb.enabledFlag && mb.awoken && !mb.destroyed;
            if (shouldRun && !mb.running)
            {
                mb.running = true;
                Send(mb, "OnEnable");
            }
            else if (!shouldRun && mb.running)
            {
                mb.running = false;
                Send(mb, "OnDisable");
            }
            if (!active)
            {
                mb.StopAllCoroutines();
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (deferDepth > 0)
            {
                return;
            }
            foreach (Transform t in go.transform.Hierarchy())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    Refresh(c);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        private static void FlushDestroy()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<Transform> hierarchy = go.transform.Hierarchy().ToList();
                foreach (Component c in hierarchy.SelectMany(t => t.gameObject.components).ToList())
                {
                    Dispose(c);
                }
                foreach (Transform t in hierarchy)
                {
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                    t.gameObject.destroyed = true;
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                RemoveRoot(go);
            }
            else if (obj is Component component && !(component is Transform))
            {
                Dispose(component);
                component.destroyed = true;
                component.owner.components.Remove(component);
            }
            else
            {
                // A Transform passed to Destroy lands here and is only flagged destroyed while its
                // GameObject stays alive; Unity refuses to destroy a Transform component and logs
                // an error instead.
                obj.destroyed = true;
            }
        }

        private static void Dispose(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.running)
                {
                    mb.running = false;
                    Send(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
                mb.StopAllCoroutines();
            }
        }

        private static void LoadPending()
        {
            string name = SceneManager.pending;
            SceneManager.pending = null;
            FlushDestroy();
            foreach (GameObject root in sceneRoots.ToList())
            {
                DestroyNow(root);
            }
            sceneRoots.Clear();
            if (!scenes.TryGetValue(name, out (int index, Action build) scene))
            {
                Out.WriteLine("scene " + name + " has no builder");
                SceneManager.active = new Scene(name, -1);
                return;
            }
            SceneManager.active = new Scene(name, scene.index);
            deferDepth++;
            try
            {
                scene.build();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                deferDepth--;
            }
            foreach (GameObject root in sceneRoots.ToList())
            {
                RefreshHierarchy(root);
            }
            SceneManager.RaiseLoaded();
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Errors.Add(e.ToString());
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        private static void Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, Declared, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        break;
                    }
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                if (method.Invoke(mb, null) is IEnumerator routine)
                {
                    StartCoroutine(mb, routine, null);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.finished)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.finished = true;
                    break;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.finished = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.finished = true;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current;
                co.resumeAt = current is WaitForSeconds wait ? Time.time + wait.seconds : Time.frameCount;
                return;
            }
            co.owner.coroutines.Remove(co);
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.finished)
                {
                    coroutines.Remove(co);
                    co.owner.coroutines.Remove(co);
                    continue;
                }
                bool ready;
                switch (co.waitingOn)
                {
                    case WaitForEndOfFrame _:
                        ready = endOfFrame;
                        break;
                    case WaitForSeconds _:
                        ready = !endOfFrame && Time.time >= co.resumeAt;
                        break;
                    case Coroutine other:
                        ready = !endOfFrame && other.finished;
                        break;
                    default:
                        ready = !endOfFrame && co.resumeAt < Time.frameCount;
                        break;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
        }
    }

    internal static class Cloner
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Any other Object, such as a ScriptableObject, comes back as the same instance in
                // this stub; Unity's Instantiate makes a new copy of it.
                return original;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            Engine.deferDepth++;
            try
            {
                clone = CloneObject(source, null, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.deferDepth--;
            }
            Engine.RefreshHierarchy(clone);
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.active = source.active;
            // Only sizeDelta and offsetMax carry over to the copied RectTransform here, whereas
            // Unity's Instantiate copies every RectTransform property, including anchors and
            // pivot.
            if (source.transform is RectTransform rect)
            {
                RectTransform copy = go.AddComponent<RectTransform>();
                copy.sizeDelta = rect.sizeDelta;
                copy.offsetMax = rect.offsetMax;
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField));
                    if (standIn || serialized)
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
