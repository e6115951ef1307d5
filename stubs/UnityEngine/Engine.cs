// Stand-in for Unity's player loop: Engine, the host-side frame loop (not a Unity API), and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal float due;
            internal float repeatRate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static string pendingScene;
        private static bool building;

        /// <summary>True once Application.Quit was asked for.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers the builder that creates a scene's objects when SceneManager.LoadScene asks for it.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Registers the asset that Resources.Load answers for a path, as a prefab in a Resources folder would be.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static bool IsRegistered(string name)
        {
            return name != null && scenes.ContainsKey(name);
        }

        /// <summary>Runs one frame of deltaTime unscaled seconds.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            List<Behaviour> behaviours = ActiveComponents().OfType<Behaviour>().ToList();
            foreach (Behaviour b in behaviours.Where(b => b.isActiveAndEnabled && !b.started))
            {
                b.started = true;
                if (Deliver(b, "Start") is IEnumerator routine && b is MonoBehaviour mb && b.isActiveAndEnabled)
                {
                    StartCoroutine(mb, routine);
                }
            }
            // FixedUpdate runs exactly once per Step whatever deltaTime is, while Unity runs it
            // zero or more times per frame, paced by Time.fixedDeltaTime.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (Behaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
                {
                    Deliver(b, message);
                }
            }
            RunCoroutines();
            RunInvokes();
            foreach (Behaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
            {
                Deliver(b, "LateUpdate");
            }
            DG.Tweening.TweenRunner.Update();
            // Trigger messages are sent after LateUpdate here, while Unity sends them in its
            // physics step, before Update.
            Physics.UpdateTriggers();
            // OnGUI is delivered once per frame here, while Unity calls it several times a frame,
            // at least once for layout and once for repaint.
            foreach (Behaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
            {
                Deliver(b, "OnGUI");
            }
            FlushDestroyQueue();
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
        }

        /// <summary>Runs frames until the given unscaled seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds - deltaTime / 2f;
            do
            {
                Step(deltaTime);
            }
            while (Time.unscaledTime < end);
        }

        /// <summary>Delivers a Unity message (OnMouseDown, OnPointerClick...) to every component of the object
        /// that has it, as Unity's input does; exceptions reach the caller. Answers whether any received it.</summary>
        public static bool SendMessage(GameObject target, string message, params object[] args)
        {
            bool received = false;
            foreach (Component c in target.components.ToList())
            {
                MethodInfo m = FindMessage(c.GetType(), message, args.Length);
                if (m != null)
                {
                    received = true;
                    try
                    {
                        m.Invoke(c, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            return received;
        }

        /// <summary>Destroys every object, coroutine, invoke, tween, scene and swipe event handler, and restarts Time,
        /// the audio pause, the frame rate target and what PlayerPrefs read: a fresh player for the next run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                DestroyTree(go, false);
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            resources.Clear();
            pendingScene = null;
            QuitRequested = false;
            DG.Tweening.TweenRunner.Clear();
            Lean.Touch.LeanTouch.Reset();
            Physics.ClearTriggers();
            SceneManager.Reset();
            Time.Reset();
            AudioListener.pause = false;
            Application.targetFrameRate = -1;
            PlayerPrefs.Reset();
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).Where(c => !c.destroyed).ToList();
        }

        internal static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            var key = (type, message, argCount);
            if (!messages.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount && !m.IsGenericMethod);
                }
                messages[key] = found;
            }
            return found;
        }

        internal static object Call(Component target, string method, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), method, args.Length);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + target.GetType().Name + "." + method + " that does not exist");
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        // Lifecycle messages: as in Unity, an exception is logged and the loop goes on.
        private static object Deliver(Component target, string message, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), message, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Awaken(Component c)
        {
            if (building || c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Deliver(c, "Awake");
            }
            if (c is Behaviour b && b.enabledFlag && !b.enableSent && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                SendEnable(b, true);
            }
        }

        internal static void SendEnable(Behaviour b, bool enable)
        {
            if (b.enableSent == enable)
            {
                return;
            }
            b.enableSent = enable;
            Deliver(b, enable ? "OnEnable" : "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToList())
            {
                if (nowActive)
                {
                    Awaken(c);
                }
                else
                {
                    if (c is Behaviour b && b.enableSent)
                    {
                        SendEnable(b, false);
                    }
                    coroutines.RemoveAll(r => r.owner == c);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void FlushDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> queued = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object obj in queued.Where(o => o))
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                DestroyTree(go, true);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, true);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go, bool notify)
        {
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyTree(child.gameObject, notify);
            }
            foreach (Component c in go.components.ToList())
            {
                DestroyComponent(c, notify);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c, bool notify)
        {
            if (notify && c is Behaviour b && b.enableSent)
            {
                SendEnable(b, false);
            }
            if (notify && c.awoken)
            {
                Deliver(c, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool ready = Time.frameCount > c.waitFrame
                    && (c.realtime ? Time.unscaledTime : Time.time) >= c.waitUntil
                    && (c.waitFor == null || c.waitFor.done);
                if (ready)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFrame = Time.frameCount;
                c.waitFor = current as Coroutine;
                c.realtime = current is WaitForSecondsRealtime;
                c.waitUntil = current is WaitForSeconds ws ? Time.time + ws.seconds
                    : current is WaitForSecondsRealtime wr ? Time.unscaledTime + wr.seconds : 0f;
                return;
            }
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.Where(i => Time.time >= i.due).ToList())
            {
                if (!invokes.Contains(i))
                {
                    continue;
                }
                if (i.repeatRate > 0f)
                {
                    i.due += i.repeatRate;
                }
                else
                {
                    invokes.Remove(i);
                }
                if (i.owner)
                {
                    Deliver(i.owner, i.methodName);
                }
            }
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            Scene old = SceneManager.GetActiveScene();
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
            {
                DestroyTree(go, true);
            }
            SceneManager.RaiseUnloaded(old);
            SceneManager.SetActive(name);
            int firstNew = objects.Count;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(firstNew).Where(o => o.transform.parent == null).ToList())
            {
                if (go.activeInHierarchy)
                {
                    ActivationChanged(go, true);
                }
            }
            try
            {
                SceneManager.RaiseLoaded();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// A plain field that takes any value, negative ones included, while Unity rejects a
        /// timeScale outside 0 to 100.
        /// </summary>
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // The step is used as given with no cap, while Unity limits deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
