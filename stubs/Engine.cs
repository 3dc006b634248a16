// Stand-in for the Unity player loop: scenes, lifecycle callbacks, Instantiate, Destroy, Invoke, coroutines,
// Time, Input and Debug. `Engine` is the host side that the start program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a single-threaded player loop in which each Step is one fixed frame. Start, Update and
    /// OnGUI are called by reflection on registered behaviours, with delayed invokes, coroutines,
    /// physics, destroys and scene loads handled at set points between them.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1.0f / 60.0f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        private static readonly List<(Object target, double due)> pendingDestroy = new List<(Object, double)>();
        private static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int suspendAwake;
        private static int? pendingScene;
        private static bool touchQueued;

        public static List<string> Printed { get; } = new List<string>();

        public static bool Echo { get; set; }

        internal static bool TouchActive { get; private set; }

        internal static double Now { get; private set; }

        internal static int FrameCount { get; private set; }

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();

        public static void Print(string line)
        {
            Printed.Add(line);
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }

        public static List<string> TakePrinted()
        {
            var lines = Printed.ToList();
            Printed.Clear();
            return lines;
        }

        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                // Its components too, so a Singleton's Instance from before the reset equals null.
                foreach (var component in go.components)
                {
                    component.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingAwake.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            Physics.Reset();
            Peripherals.Reset();
            suspendAwake = 0;
            pendingScene = null;
            touchQueued = TouchActive = false;
            Now = 0;
            FrameCount = 0;
            Time.timeScale = 1.0f;
            Printed.Clear();
        }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        public static void LoadScene(int index)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.dontDestroy && !o.destroyed).ToList())
            {
                DestroyNow(go);
            }
            Suspend(() => scenes[index]());
            ProcessDestroys(true);
        }

        internal static void RequestScene(int index) => pendingScene = index;

        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
            {
                behaviours.Remove(behaviour);
                pendingAwake.Remove(behaviour);
            }
            foreach (Transform child in go.transform)
            {
                MakePrefab(child.gameObject);
            }
            return go;
        }

        public static void Touch() => touchQueued = true;

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // One frame; `input` (a click, a typed text, a native message) acts after the Start calls, as the
        // event system's own Update would.
        public static void Step(Action input = null)
        {
            TouchActive = touchQueued;
            touchQueued = false;

            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.awoken && !behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            input?.Invoke();
            RunInvokes();
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            RunCoroutines();
            // Unity runs FixedUpdate and physics before Update at their own fixed rate, and calls
            // LateUpdate after coroutines; this stub simulates physics once per frame after Update
            // and never calls FixedUpdate or LateUpdate.
            Physics.Simulate(Time.deltaTime);
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "OnGUI");
                }
            }
            TouchActive = false;
            ProcessDestroys(false);
            if (pendingScene is int scene)
            {
                pendingScene = null;
                LoadScene(scene);
            }
            Now += Time.deltaTime;
            FrameCount++;
        }

        private static bool Runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour && !component.gameObject.isPrefab)
            {
                behaviours.Add(behaviour);
                AwakeOrQueue(behaviour);
            }
        }

        // Awake now, or once the scene or clone being built is complete.
        private static void AwakeOrQueue(MonoBehaviour behaviour)
        {
            if (suspendAwake > 0)
            {
                pendingAwake.Add(behaviour);
            }
            else
            {
                Awake(behaviour);
            }
        }

        private static void Suspend(Action action)
        {
            suspendAwake++;
            try
            {
                action();
            }
            finally
            {
                suspendAwake--;
            }
            if (suspendAwake == 0)
            {
                while (pendingAwake.Count > 0)
                {
                    var behaviour = pendingAwake[0];
                    pendingAwake.RemoveAt(0);
                    Awake(behaviour);
                }
            }
        }

        private static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            behaviour.awoken = true;
            Call(behaviour, "Awake");
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isPrefab || wasActive == go.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                bool chain = true;
                for (var t = behaviour.transform; t != go.transform; t = t.parent)
                {
                    chain &= t.gameObject.activeSelf;
                }
                if (!chain)
                {
                    continue;
                }
                if (!behaviour.gameObject.activeInHierarchy && wasActive)
                {
                    StopCoroutines(behaviour, null);
                    if (behaviour.awoken && behaviour.enabled)
                    {
                        Call(behaviour, "OnDisable");
                    }
                }
                else if (behaviour.gameObject.activeInHierarchy && !wasActive)
                {
                    if (!behaviour.awoken)
                    {
                        AwakeOrQueue(behaviour);
                    }
                    else if (behaviour.enabled)
                    {
                        Call(behaviour, "OnEnable");
                    }
                }
            }
        }

        // Finds the method by name up the class chain, most derived first, whatever its visibility.
        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour target, string name, object arg = null)
        {
            var method = Find(target.GetType(), name);
            if (method == null)
            {
                return false;
            }
            object result;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a callback is logged and the frame goes on.
                Print("exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                Console.Error.WriteLine(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine)
            {
                StartCoroutine(target, routine);
            }
            return true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Now + delay));

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(i => i.target == (object)target && i.method == method);

        private static void RunInvokes()
        {
            while (true)
            {
                var due = invokes.Where(i => i.due <= Now + 1e-9).OrderBy(i => i.due).FirstOrDefault();
                if (due.target is null)
                {
                    return;
                }
                invokes.Remove(due);
                if (!due.target.destroyed)
                {
                    Call(due.target, due.method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine only)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && (only == null || c == only)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static void Advance(Coroutine c)
        {
            c.frame = FrameCount;
            if (!c.routine.MoveNext())
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.waitingOn = c.routine.Current;
            if (c.waitingOn is WaitForSeconds wait)
            {
                c.until = Now + wait.seconds;
            }
            else if (c.waitingOn is IEnumerator nested && !(c.waitingOn is CustomYieldInstruction))
            {
                c.waitingOn = StartCoroutine(c.owner, nested);
            }
        }

        private static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed)
                {
                    coroutines.Remove(c);
                    continue;
                }
                bool ready = c.waitingOn switch
                {
                    WaitForSeconds _ => Now + 1e-9 >= c.until,
                    Coroutine nested => nested.done,
                    CustomYieldInstruction custom => !custom.keepWaiting,
                    _ => FrameCount > c.frame,
                };
                if (ready)
                {
                    Advance(c);
                }
            }
        }

        internal static void Destroy(Object target, float t)
        {
            if (target != null)
            {
                pendingDestroy.Add((target, Now + t));
            }
        }

        private static void ProcessDestroys(bool onlyImmediate)
        {
            while (true)
            {
                var due = pendingDestroy.FirstOrDefault(d => d.due <= Now + (onlyImmediate ? 0 : 1e-9));
                if (due.target is null)
                {
                    return;
                }
                pendingDestroy.Remove(due);
                DestroyNow(due.target);
            }
        }

        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var part in go.components.Skip(1).ToList())
                {
                    DestroyNow(part);
                }
                go.transform.SetParent(null, false);
                go.destroyed = true;
                go.transform.destroyed = true;
                objects.Remove(go);
                return;
            }
            if (target is MonoBehaviour behaviour)
            {
                if (behaviour.awoken)
                {
                    if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    {
                        Call(behaviour, "OnDisable");
                    }
                    Call(behaviour, "OnDestroy");
                }
                StopCoroutines(behaviour, null);
                CancelInvoke(behaviour, null);
                behaviours.Remove(behaviour);
            }
            target.destroyed = true;
            if (target is Component component && !(target is Transform))
            {
                component.gameObject.components.Remove(component);
            }
        }

        internal static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Suspend(() =>
            {
                root = Clone(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
            });
            return map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.activeSelfValue = source.activeSelfValue;
            if (source.transform.GetType() != typeof(Transform))
            {
                go.AddComponent(source.transform.GetType());
            }
            go.transform.CopyFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[component] = copy;
                if (copy is Behaviour copyBehaviour)
                {
                    copyBehaviour.enabled = ((Behaviour)component).enabled;
                }
                ComponentAdded(copy);
            }
            foreach (Transform child in source.transform)
            {
                var childClone = Clone(child.gameObject, map);
                childClone.transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>
        /// Unity copies only serialized fields. This stub copies every instance field, including
        /// private and non-serialized ones. It builds new arrays and generic lists, but other
        /// collections, such as dictionaries, stay shared with the original.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case IInstantiateCopy copyable:
                    // A listener on an object inside the original is pointed at its clone.
                    return copyable.CopyForInstantiate(d => d.Target is Object target && map.TryGetValue(target, out var to)
                        ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d);
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < newArray.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1.0f;

        /// <summary>
        /// A fixed 1/60 s times timeScale, where Unity's deltaTime follows the real length of each
        /// frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;

        /// <summary>
        /// Always 1/60 s and read-only here; Unity's defaults to 0.02 s and can be set.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameTime;

        public static float time => (float)Engine.Now;

    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static int touchCount => Engine.TouchActive ? 1 : 0;

        /// <summary>
        /// Unlike Unity, the touch is always in its Began phase at the screen centre, and any index
        /// returns one; Unity throws for an index not below touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { fingerId = index, phase = TouchPhase.Began, position = new Vector2(Screen.width / 2, Screen.height / 2) };

    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Lines go to Engine.Print with a level prefix rather than to the Unity console, so tests
        /// can read them back.
        /// </summary>
        public static void Log(object message) => Engine.Print("log: " + message);

        public static void LogWarning(object message) => Engine.Print("warning: " + message);

        public static void LogError(object message) => Engine.Print("error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
