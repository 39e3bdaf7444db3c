// Stand-in for Unity's player loop (host-only API, see README.md): frames, life cycle messages, coroutines, the SynchronizationContext.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static bool quitRequested;
        public static event Action onFrame;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int suspended;

        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly LoopContext context = new LoopContext();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool initialized;

        public static void Start()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            if (initialized) return;
            initialized = true;
            // All of these methods run here at once, in reflection order; Unity instead runs each
            // at the point its attribute's load type names.
            foreach (var assembly in GameAssemblies())
                foreach (var type in assembly.GetTypes())
                    foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                            Invoke(method, null);
        }

        // Loaded assemblies that reference UnityEngine, and the ones they reference in turn (loading them if needed).
        static IEnumerable<Assembly> GameAssemblies()
        {
            var self = typeof(EngineLoop).Assembly.GetName().Name;
            var seen = new HashSet<string>();
            var pending = new Stack<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
            {
                var assembly = pending.Pop();
                if (assembly.IsDynamic || !seen.Add(assembly.FullName)) continue;
                var references = assembly.GetReferencedAssemblies();
                if (assembly.GetName().Name != self && !references.Any(r => r.Name == self)) continue;
                yield return assembly;
                foreach (var reference in references)
                {
                    try { pending.Push(Assembly.Load(reference)); }
                    catch (Exception) { }
                }
            }
        }

        // A prefab: never active in the hierarchy (no messages, not found), while its clones are.
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray()) { asset = true };
            go.sceneHandle = SceneManagement.SceneManager.assetHandle;
            foreach (var type in components.Where(t => t != typeof(RectTransform))) go.AddComponent(type);
            return go;
        }

        public static void Post(Action action)
        {
            lock (posted) posted.Enqueue(action);
        }

        public static void RunFrames(int count = 1)
        {
            Start();
            for (int i = 0; i < count; i++) Frame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrames();
            }
            return condition();
        }

        public static T Run<T>(Task<T> task, int maxFrames = 100000)
        {
            Run((Task)task, maxFrames);
            return task.Result;
        }

        public static void Run(Task task, int maxFrames = 100000)
        {
            if (!RunUntil(() => task.IsCompleted, maxFrames)) throw new TimeoutException($"Task still running after {maxFrames} frames");
            task.GetAwaiter().GetResult();
        }

        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) Object.DestroyImmediate(go);
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            lock (posted) posted.Clear();
            onFrame = null;
            quitRequested = false;
            Time.Reset();
            Random.rng = new System.Random(0);
            SceneManagement.SceneManager.Reset();
            GUILayout.Reset();
            InputSystem.InputSystem.actions = new InputSystem.InputActionAsset();
            FMODUnity.RuntimeManager.instances.Clear();
            FMODUnity.RuntimeManager.busVolumes.Clear();
        }

        static void Frame()
        {
            Time.Advance();
            Action[] actions;
            lock (posted)
            {
                actions = posted.ToArray();
                posted.Clear();
            }
            foreach (var action in actions) Guard(action);
            foreach (var mb in Behaviours().Where(b => !b.started))
            {
                if (!mb.enableCalled || mb.destroyed) continue;
                mb.started = true;
                Send(mb, "Start");
            }
            // Only Update, LateUpdate and OnGUI are sent each frame; FixedUpdate, which Unity
            // calls on its fixed timestep, is never sent here.
            Message("Update");
            foreach (var c in coroutines.ToArray())
                if (c.frame < Time.frameCount && coroutines.Contains(c) && c.Step()) coroutines.Remove(c);
            foreach (Action tick in onFrame?.GetInvocationList() ?? Array.Empty<Delegate>()) Guard(tick);
            Message("LateUpdate");
            GUILayout.drawnTexts.Clear();
            GUILayout.drawnColors.Clear();
            // OnGUI is sent once per frame here, whereas Unity sends it once for each GUI event,
            // so at least a layout and a repaint pass per frame.
            Message("OnGUI");
            foreach (var obj in pendingDestroy.ToArray())
                if (obj) obj.DestroyNow();
            pendingDestroy.Clear();
        }

        static MonoBehaviour[] Behaviours() => objects.ToArray().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enableCalled).ToArray();

        static void Message(string name)
        {
            foreach (var mb in Behaviours())
                if (mb.started && mb.enableCalled && !mb.destroyed) Send(mb, name);
        }

        internal static void Send(Object target, params string[] names)
        {
            foreach (var name in names)
            {
                if (target.destroyed) return;
                var type = target.GetType();
                if (!messages.TryGetValue((type, name), out var method))
                {
                    for (var t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                        method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                    messages[(type, name)] = method;
                }
                if (method != null) Invoke(method, target);
            }
        }

        static void Invoke(MethodInfo method, object target)
        {
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, frame = Time.frameCount };
            coroutine.stack.Push(routine);
            if (!coroutine.Step()) coroutines.Add(coroutine);
            return coroutine;
        }

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => EngineLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
