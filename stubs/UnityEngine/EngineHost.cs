// Stand-in for the Unity engine: the player loop, coroutines, Invoke, 2D triggers, delayed Destroy,
// and the host's small control API (the stand-in's own, not Unity's).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static Action<int> sceneBuilder;
        internal static int sceneCount, pendingScene = -1;
        internal static int frame, downFrame = -1, upFrame = -1;
        internal static bool loading;

        // Unity's Script Execution Order setting: a lower order wakes first when a scene loads.
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        // Builds a scene as Unity loads one: every behaviour in it wakes once it is all there.
        public static void BuildScene(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            Behaviour[] asleep = GameObject.all.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Behaviour>()).Where(b => !b.awoken)
                .OrderBy(b => ExecutionOrder.GetValueOrDefault(b.GetType())).ToArray();
            foreach (Behaviour b in asleep)
            {
                if (b && !b.awoken && b.gameObject.activeInHierarchy) b.Activate();
            }
        }

        // Message methods are found by name whatever their access, in base classes too.
        internal static void Call(MonoBehaviour target, string name, object arg = null)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void ScheduleStart(MonoBehaviour m)
        {
            if (!m.started && !pendingStarts.Contains(m)) pendingStarts.Add(m);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                c.done = true;
                return;
            }
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    float until = Time.time + w.seconds;
                    c.ready = () => Time.time >= until;
                    break;
                case Coroutine other:
                    c.ready = () => other.done;
                    break;
                case IEnumerator nested:
                    Coroutine sub = StartCoroutine(c.owner, nested);
                    c.ready = () => sub.done;
                    break;
                case AsyncOperation op:
                    c.ready = () => op.isDone;
                    break;
                case CustomYieldInstruction custom:
                    c.ready = () => !custom.keepWaiting;
                    break;
                default:
                    c.ready = null;
                    break;
            }
        }

        static IEnumerable<MonoBehaviour> Running() => GameObject.all.ToArray()
            .Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<MonoBehaviour>())
            .Where(m => m.enabled && m.started);

        // One 0.02 s frame: Start, FixedUpdate, triggers, Update, animators, coroutines and Invoke, Destroy.
        public static void Frame()
        {
            frame++;
            // Time.time moves by the fixed 0.02 s with timeScale not applied, unlike Unity, where
            // scaled time stops at timeScale 0 and WaitForSeconds waits longer below 1.
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.deltaTime;
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour m = pendingStarts[0];
                pendingStarts.RemoveAt(0);
                if (!m || !m.enabled || !m.gameObject.activeInHierarchy || m.started) continue;
                m.started = true;
                Call(m, "Start");
            }
            // FixedUpdate runs exactly once per frame here, while Unity may run it zero or several
            // times in a frame, depending on the time that has passed.
            foreach (MonoBehaviour m in Running()) if (m) Call(m, "FixedUpdate");
            Triggers();
            foreach (MonoBehaviour m in Running()) if (m) Call(m, "Update");
            foreach (Animator a in GameObject.all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>())) a.Tick(Time.deltaTime);
            // This loop never sends LateUpdate, unlike Unity, which calls it each frame after
            // Update and the animators.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.ready == null || c.ready()) Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(due);
                if (due.owner) Call(due.owner, due.method);
            }
            foreach (var due in pendingDestroys.Where(d => d.time <= Time.time).ToArray())
            {
                pendingDestroys.Remove(due);
                DestroyNow(due.target);
            }
            if (pendingScene >= 0) LoadScene();
        }

        // Destroys what DontDestroyOnLoad doesn't keep, then builds the scene.
        static void LoadScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            Unload(false);
            sceneBuilder(index);
        }

        public static void Step(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / Time.deltaTime); i++) Frame();
        }

        // The app in the background: only the clock moves.
        public static void AdvanceClock(float seconds) => Time.realtimeSinceStartup += seconds;

        static void Triggers()
        {
            // Sorted by x, so only neighbours within reach are paired.
            var colliders = GameObject.all.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled)
                .Select(c => (collider: c, position: (Vector2)c.transform.position, body: c.Body))
                .OrderBy(c => c.position.x).ToArray();
            float reach = colliders.Length == 0 ? 0 : 2 * colliders.Max(c => c.collider.radius);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length && colliders[j].position.x - colliders[i].position.x < reach; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // Each enabled collider counts as a circle of its radius around its transform
                    // position, and no isTrigger flag or Rigidbody2D is checked, unlike Unity,
                    // which uses each collider's real shape and sends trigger messages only for
                    // pairs with a trigger and a rigidbody.
                    if (a.body == b.body || Vector2.Distance(a.position, b.position) >= a.collider.radius + b.collider.radius) continue;
                    now.Add((a.collider, b.collider));
                    if (!touching.Contains((a.collider, b.collider)) && !touching.Contains((b.collider, a.collider))) SendPair(a.collider, b.collider, "OnTriggerEnter2D");
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && p.Item1 && p.Item2)) SendPair(pair.Item1, pair.Item2, "OnTriggerExit2D");
            touching = now;
        }

        static void SendPair(Collider2D a, Collider2D b, string message)
        {
            if (a) a.gameObject.SendMessage(message, b);
            if (b) b.gameObject.SendMessage(message, a);
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed) return;
            if (target is GameObject go)
            {
                if (go.activeInHierarchy) go.Deactivate(true);
                DestroyTree(go);
                go.transform.SetParent(null, false);
            }
            else if (target is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m && m.awoken)
                {
                    if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
                    Call(m, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            GameObject.all.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        // Sends OnApplicationFocus, OnApplicationPause or OnApplicationQuit to every behaviour.
        public static void SendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour m in GameObject.all.ToArray().SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(m => m.awoken)) Call(m, message, arg);
            if (message == "OnApplicationQuit") PlayerPrefs.Save();
        }

        // A prefab lies outside the scene: it never wakes, ticks or is found.
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.asset = true;
            prefabs[path] = prefab;
        }

        public static void RegisterScenes(int count, Action<int> builder)
        {
            sceneCount = count;
            sceneBuilder = builder;
        }

        public static void Press(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            downFrame = frame + 1;
        }

        public static void Release(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            upFrame = frame + 1;
        }

        public static IEnumerable<GameObject> Objects => GameObject.all.Where(g => g.activeInHierarchy).ToArray();

        internal static void Unload(bool everything)
        {
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent is null && (everything || !g.keepOnLoad && !g.asset)).ToArray()) DestroyNow(go);
            if (!everything) return;
            prefabs.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            touching.Clear();
            pendingScene = -1;
        }

        // Destroys everything, prefabs too (for tests).
        public static void Reset() => Unload(true);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> ready;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
