// Stand-in for Unity's player loop: the host API (Step, Run, Reset, scenes, Find, prefabs) and message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<int> SceneBuilder;
        public static Action<string> LogHandler = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> delayed = new List<(Object, double)>();
        internal static int pendingScene = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<Object> dying = new HashSet<Object>();
        static double accumulator;

        public static void Step()
        {
            Time.frameCount++;
            // Every Step counts as one 1/60 s frame however much real time passed, whereas Unity
            // measures each real frame.
            Time.unscaledNow += 1.0 / 60;
            float dt = 1f / 60 * Time.timeScale;
            Time.deltaTime = dt;
            Time.now += dt;
            accumulator += dt;
            Broadcast("Start");
            // Fixed steps are a hard-coded 0.02 s whatever Time.fixedDeltaTime holds, while Unity
            // advances by fixedDeltaTime.
            while (accumulator >= 0.02 - 1e-9)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.FixedStep(0.02f);
                accumulator -= 0.02;
            }
            Time.deltaTime = dt;
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.done = c.done || c.owner.destroyed || !c.owner.go.activeInHierarchy || c.Due && !c.Advance();
            }
            Timer.UpdateAllTimers();
            Animator.UpdateAll(Time.deltaTime);
            for (int i = 0; i < delayed.Count; i++)
            {
                Object due = delayed[i].due <= Time.now + 1e-6 ? delayed[i].obj : null;
                if (due is not null)
                {
                    delayed.RemoveAt(i--);
                    DestroyNow(due);
                }
            }
            Prune();
            if (pendingScene >= 0)
            {
                LoadSceneNow(pendingScene);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-6);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static void Reset()
        {
            DestroyScene(true);
            delayed.Clear();
            coroutines.Clear();
            Timer.CancelAllRegisteredTimers();
            Input.Reset();
            pendingScene = -1;
            QuitRequested = false;
            Time.Reset();
            accumulator = 0;
            Random.InitState(0);
        }

        public static void LoadSceneNow(int index)
        {
            pendingScene = -1;
            DestroyScene(false);
            Timer.CancelAllRegisteredTimers();
            SceneBuilder?.Invoke(index);
        }

        public static GameObject Find(string path)
        {
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            // Inactive objects are found too, unlike Unity's GameObject.Find, which returns only
            // active ones.
            return objects.Where(go => !go.destroyed && go.transform.parentT is null && go.name == first)
                .Select(go => slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1))).FirstOrDefault(t => t != null)?.go;
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabledValue && mb.go.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb) && mb.started != (message == "Start"))
                {
                    mb.started = true;
                    Send(mb, message);
                }
            }
        }

        // Calls a message method (any visibility, base classes too); exceptions are logged as Unity does.
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                if (m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine && mb.go.activeInHierarchy)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.Exception(e);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                methods[(type, name)] = m = Serialization.Chain(type).SelectMany(t => t.GetMethods(BindingFlags.DeclaredOnly
                    | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            return m;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
            if (Runs(mb))
            {
                Send(mb, "OnEnable");
            }
        }

        // Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.
        internal static void ActivationChanged(List<Transform> nodes, bool[] was)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                GameObject go = nodes[i].go;
                bool now = go.activeInHierarchy;
                if (go.asset || go.destroyed || now == was[i])
                {
                    continue;
                }
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now && !mb.awoken)
                    {
                        Awaken(mb);
                    }
                    else if (mb.enabledValue && !mb.destroyed)
                    {
                        Send(mb, now ? "OnEnable" : "OnDisable");
                    }
                    if (!now)
                    {
                        coroutines.ForEach(c => c.done |= c.owner == mb);
                    }
                }
            }
        }

        // Makes a freshly built hierarchy (an Instantiate copy) part of the scene and wakes it.
        internal static void AddToScene(GameObject root)
        {
            List<Transform> nodes = root.transform.Subtree();
            foreach (Transform t in nodes)
            {
                t.go.asset = false;
                objects.Add(t.go);
                behaviours.AddRange(t.go.components.OfType<MonoBehaviour>());
            }
            ActivationChanged(nodes, new bool[nodes.Count]);
        }

        internal static IEnumerable<T> SceneComponents<T>() => objects.ToArray().Where(go => !go.destroyed && go.activeInHierarchy)
            .SelectMany(go => go.components.ToArray()).Where(c => !c.destroyed).OfType<T>();

        internal static void DestroyNow(Object obj)
        {
            obj = (obj as Transform)?.go ?? obj;
            if (obj.destroyed || !dying.Add(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            List<Component> parts = go?.transform.Subtree().SelectMany(t => t.go.components).ToList()
                ?? new List<Component> { obj as Component }.Where(c => c != null).ToList();
            foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>().Where(mb => mb.awoken && !mb.destroyed && !mb.go.asset))
            {
                if (Runs(mb))
                {
                    Send(mb, "OnDisable");
                }
                Send(mb, "OnDestroy");
            }
            go?.transform.Attach(null);
            go?.transform.Subtree().ForEach(t => t.go.destroyed = true);
            parts.ForEach(c => c.destroyed = true);
            obj.destroyed = true;
            dying.Remove(obj);
            (obj as Component)?.go.components.Remove((Component)obj);
        }

        static void DestroyScene(bool all)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentT is null && (all || !go.keep))
                {
                    DestroyNow(go);
                }
            }
            Prune();
        }

        static void Prune()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }
    }
}
