// Stand-in for the Unity player loop (UnityEngine, UnityEngine.SceneManagement): scenes built
// by the host and loaded by name, Awake/Start/FixedUpdate/Update, coroutines and Invoke,
// Instantiate and Destroy, Time. Exceptions in script callbacks are printed and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            // Fixed at 0.02 however much real time passes, unlike Unity, which measures each
            // frame; Frame adds this step to time and timeSinceLevelLoad.
            get { return 0.02f; }
        }

        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }

        public static float time { get; internal set; }

        public static float timeSinceLevelLoad { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress;
        public bool allowSceneActivation = true;

        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// What the host calls: it registers the scenes it builds, launches the first one and runs
    /// frames of 0.02 s.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Coroutine> invokes = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<Action> posted = new List<Action>();
        static readonly object postLock = new object();
        internal static readonly List<Action> frameHooks = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static AsyncOperation loading;
        static string loadingName;

        public static string sceneName { get; private set; }

        public static bool quit { get; internal set; }

        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(g => g.transform.parent == null).ToList(); }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// A fresh start of the program: every object and pending callback is gone, saved data is
        /// read again, and the scene is loaded.
        /// </summary>
        public static void Launch(string scene)
        {
            foreach (GameObject go in objects.ToList())
            {
                MarkDestroyed(go);
            }
            coroutines.Clear();
            invokes.Clear();
            lock (postLock)
            {
                posted.Clear();
            }
            frameHooks.Clear();
            Firebase.FirebaseApp.instance = null;
            destroyQueue.Clear();
            loading = null;
            quit = false;
            Time.time = 0;
            Input.Clear();
            PlayerPrefs.Reload();
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            Facebook.Unity.FB.IsInitialized = false;
            Load(scene);
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            List<Action> due;
            lock (postLock)
            {
                due = posted;
                posted = new List<Action>();
            }
            due.ForEach(a => Run(a));
            if (loading != null)
            {
                if (loading.progress < 0.9f)
                {
                    // Progress goes 0, 0.45, 0.9 over two frames, and the scene loads in the third
                    // frame if allowSceneActivation is set; no data is loaded, so these steps are
                    // fixed rather than following real loading as in Unity.
                    loading.progress = Mathf.Min(0.9f, loading.progress + 0.45f);
                }
                else if (loading.allowSceneActivation)
                {
                    AsyncOperation op = loading;
                    loading = null;
                    Load(loadingName);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            foreach (MonoBehaviour b in Live().Where(b => !b.started && b.Alive && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                Call(b, "FixedUpdate");
            }
            // Exactly one FixedUpdate and one physics step run per frame, unlike Unity, which runs
            // as many fixed steps as real time calls for, from none to several.
            Physics2D.Simulate();
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                Call(b, "Update");
            }
            foreach (Coroutine invoke in invokes.Where(i => i.resumeAt <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.owner, (string)invoke.wait);
            }
            ResumeCoroutines(false);
            ResumeCoroutines(true);
            frameHooks.ToList().ForEach(a => Run(a));
            destroyQueue.ForEach(o => MarkDestroyed(o));
            destroyQueue.Clear();
            Input.EndFrame();
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        public static void Report(Exception ex)
        {
            if (ex is TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            string where = (ex.StackTrace ?? string.Empty).Split('\n')[0].Trim();
            Console.WriteLine("Exception: " + ex.GetType().Name + ": " + ex.Message + " " + where);
        }

        /// <summary>
        /// Marks a hierarchy as a prefab: it leaves the scene, is never updated or found, and is
        /// only cloned.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
            return go;
        }

        internal static void Post(Action action)
        {
            lock (postLock)
            {
                posted.Add(action);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<T> Find<T>()
        {
            return objects.Where(g => g.Alive && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }

        static List<MonoBehaviour> Live()
        {
            return Find<MonoBehaviour>().ToList();
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        /// <summary>
        /// Sends a message to a live script, as Unity does: skipped when the script has no such
        /// method or its object is no longer active.
        /// </summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo method = Method(b.GetType(), name);
            if (method == null || !b.Alive || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        /// <summary>
        /// Awake for the scripts of a hierarchy that has just become active; a body that comes
        /// back into play starts at rest.
        /// </summary>
        internal static void Activate(GameObject go, bool enable)
        {
            if (building || go.prefab || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                if (enable && c is Rigidbody2D body)
                {
                    body.velocity = Vector2.zero;
                    body.stillTime = 0;
                }
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Activate(child.gameObject, enable);
            }
        }

        static void Load(string name)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
            {
                MarkDestroyed(go);
            }
            sceneName = name;
            Time.timeSinceLevelLoad = 0;
            int first = objects.Count;
            building = true;
            try
            {
                // A name never passed to RegisterScene throws KeyNotFoundException out of Launch
                // or Frame, unlike Unity, which logs an error and keeps the current scene.
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                if (go.activeInHierarchy)
                {
                    foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                }
            }
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            loading = new AsyncOperation();
            loadingName = name;
            return loading;
        }

        internal static void Destroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        static void MarkDestroyed(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            if (!(obj is GameObject go))
            {
                obj.destroyed = true;
                return;
            }
            go.transform.SetParent(null, false);
            Stack<Transform> stack = new Stack<Transform>(new[] { go.transform });
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
                t.children.ForEach(stack.Push);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(new Coroutine { owner = owner, wait = name, resumeAt = Time.time + time });
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.owner.Alive || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                // Any yielded value other than WaitForEndOfFrame, WaitForSeconds or an
                // AsyncOperation resumes at the next frame, so yielding an IEnumerator does not
                // run it to its end first, as Unity does.
                bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (co.wait is WaitForSeconds ? Time.time >= co.resumeAt - 0.0001f : !(co.wait is AsyncOperation op) || op.isDone);
                if (ready)
                {
                    Step(co);
                }
            }
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    coroutines.Remove(co);
                    return;
                }
                co.wait = co.routine.Current;
                if (co.wait is WaitForSeconds wait)
                {
                    co.resumeAt = Time.time + wait.seconds;
                }
            }
            catch (Exception ex)
            {
                coroutines.Remove(co);
                Report(ex);
            }
        }

        /// <summary>
        /// Instantiate: the whole hierarchy is copied with its components; serialized fields are
        /// copied, and references into the original point into the copy.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Activate(copy, false);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, (Transform)Activator.CreateInstance(source.transform.GetType(), true));
            go.tag = source.tag;
            go.active = source.activeSelf;
            Register(go);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => c != source.transform))
            {
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentValue = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A value that is not a UnityEngine.Object, such as an instance of a plain
                    // serializable class in a field, is shared between original and copy rather
                    // than copied by value as in Unity; only arrays and lists get new containers.
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static bool Serialized(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return !t.IsGenericType || t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadAsync(sceneName);
        }
    }
}
