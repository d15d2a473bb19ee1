// Stand-in for the Unity engine (not Unity's code): the frame loop that a host drives, the life cycle messages
// (found by name, private ones too), deferred Destroy, MonoBehaviour's coroutines and Invoke, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int buildingAssets;
        internal static int suspended;
        private static readonly List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        // The fixed step of one frame, in seconds.
        public static float step = 0.02f;

        // True once Application.Quit was called.
        public static bool quit;

        // Objects made inside build are assets (prefabs): outside every scene, with no life cycle until instantiated.
        public static void BuildAssets(Action build)
        {
            buildingAssets++;
            try
            {
                build();
            }
            finally
            {
                buildingAssets--;
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / step - 0.001f);
            for (int i = 0; i < frames && !quit; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.Advance(step);
            foreach (Behaviour b in Snapshot())
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    object result = Send(b, "Start");
                    if (result is IEnumerator routine)
                    {
                        ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                }
            }
            List<Behaviour> active = Snapshot();
            // FixedUpdate runs exactly once per frame here, so Time.fixedDeltaTime has no effect;
            // Unity runs it zero or more times per frame to keep pace with fixedDeltaTime.
            Call(active, "FixedUpdate");
            Physics.Step();
            Call(active, "Update");
            Scheduler.Tick();
            Call(Snapshot(), "LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        // Destroys, then loads the scenes asked for during the frame.
        internal static void EndOfFrame()
        {
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                if (pendingDestroys[i].Key <= Time.time)
                {
                    Object obj = pendingDestroys[i].Value;
                    pendingDestroys.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            SceneManager.LoadPending();
        }

        private static void Call(List<Behaviour> list, string message)
        {
            foreach (Behaviour b in list)
            {
                if (Live(b) && b.started)
                {
                    Send(b, message);
                }
            }
        }

        private static bool Live(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static List<Behaviour> Snapshot()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Behaviour b && b.enabled && b.awoken)
                        {
                            list.Add(b);
                        }
                    }
                }
            }
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        // Calls a message (Awake, Update, OnMouseDown...) by name, as Unity does; an exception is logged, not thrown.
        // The message to every script on the object, as animation events and particle callbacks reach them.
        internal static void SendToScripts(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Send(c, message);
                }
            }
        }

        public static object Send(Component c, string message, params object[] args)
        {
            MethodInfo method = Method(c.GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // The method of that name and number of parameters, declared by the type or a base type, private ones too.
        internal static MethodInfo Method(Type type, string message, int parameters)
        {
            string key = type.FullName + ":" + message + ":" + parameters;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == parameters)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                messages[key] = method;
            }
            return method;
        }

        internal static void Wake(Component c)
        {
            if (c is Behaviour b && suspended == 0 && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
            {
                Awaken(b);
            }
        }

        private static void Awaken(Behaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy)
            {
                Send(b, "OnEnable");
            }
        }

        // Awake for behaviours that became active for the first time, OnEnable for those that became active.
        internal static void WakeTree(GameObject root, List<Behaviour> before)
        {
            if (!root.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in root.components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed && root.activeInHierarchy)
                {
                    if (!b.awoken)
                    {
                        Awaken(b);
                    }
                    else if (b.enabled && !before.Contains(b))
                    {
                        Send(b, "OnEnable");
                    }
                }
            }
            foreach (Transform child in root.transform)
            {
                WakeTree(child.gameObject, before);
            }
        }

        internal static List<Behaviour> ActiveBehaviours(GameObject root)
        {
            List<Behaviour> list = new List<Behaviour>();
            if (root.isAsset || suspended > 0)
            {
                return list;
            }
            foreach (Behaviour b in root.GetComponentsInChildren<Behaviour>())
            {
                if (b.enabled && b.awoken)
                {
                    list.Add(b);
                }
            }
            return list;
        }

        internal static void OnActivityChanged(GameObject root, List<Behaviour> before)
        {
            if (root.isAsset || suspended > 0)
            {
                return;
            }
            List<Behaviour> now = ActiveBehaviours(root);
            foreach (Behaviour b in before)
            {
                if (!now.Contains(b))
                {
                    Send(b, "OnDisable");
                    if (b is MonoBehaviour mb)
                    {
                        Scheduler.Stop(mb, null);
                    }
                }
            }
            WakeTree(root, before);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                pendingDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyNow(c);
                }
                go.destroyed = true;
                objects.Remove(go);
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                return;
            }
            if (obj is Component component)
            {
                if (component is Behaviour b && b.awoken && !component.gameObject.isAsset)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy)
                    {
                        Send(b, "OnDisable");
                    }
                    Send(b, "OnDestroy");
                }
                if (component is MonoBehaviour mb)
                {
                    Scheduler.Stop(mb, null);
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        // Destroys every object and forgets the scenes, as a new start of the program.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            pendingDestroys.Clear();
            Scheduler.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            quit = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Scheduler.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            Scheduler.Stop(this, null);
        }

        /// <summary>
        /// Invoke runs as a coroutine of this behaviour, so StopAllCoroutines cancels it here; in
        /// Unity, stopping coroutines leaves Invoke calls pending.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Scheduler.Start(this, Delayed(methodName, time));
        }

        private IEnumerator Delayed(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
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

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    internal static class Scheduler
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            if (routine == null)
            {
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            Advance(co);
            if (!co.done)
            {
                running.Add(co);
            }
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == (object)owner && (routine == null || co.stack.Contains(routine)))
                {
                    co.done = true;
                }
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }

        internal static void Tick()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.owner.destroyed)
                {
                    co.done = true;
                }
                if (!co.done && Ready(co))
                {
                    Advance(co);
                }
            }
            running.RemoveAll(co => co.done);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case null:
                    return Time.frameCount > co.frame;
                case WaitForSeconds _:
                    return Time.time >= co.until;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= co.until;
                case WaitUntil w:
                    return w.predicate();
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameCount > co.frame;
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = current;
                co.frame = Time.frameCount;
                if (current is WaitForSeconds w)
                {
                    co.until = Time.time + w.seconds;
                }
                else if (current is WaitForSecondsRealtime r)
                {
                    co.until = Time.realtimeSinceStartup + r.seconds;
                }
                else if (current is Coroutine other && other.done)
                {
                    continue;
                }
                return;
            }
        }
    }

    public static class Time
    {
        private static float scale = 1f;

        /// <summary>
        /// deltaTime is Engine.step times timeScale on every frame, not the measured frame time
        /// that Unity gives.
        /// </summary>
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        /// <summary>
        /// This advances by Engine.step per frame rather than by wall-clock time as in Unity, so
        /// WaitForSecondsRealtime counts frames of the fixed step.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Mathf.Max(0f, value); }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * scale;
            time += deltaTime;
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
        }
    }
}
