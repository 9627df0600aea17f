// Stand-in for the Unity player's loop, Time, Input and Screen. PlayerLoop is the stand-in's
// own API: the console start and the tests step the game with it. It renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        const double Frame = 0.02;
        const double Eps = 1e-6;

        sealed class Timer
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float rate;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Timer> s_timers = new List<Timer>();
        static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        static double s_fixedTime;
        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();

        // Raised once a frame after the Invoke timers (the DOTween stand-in advances its tweens).
        internal static event Action frameEnd;

        // Raised by Reset (the DOTween stand-in drops its tweens).
        internal static event Action onReset;

        // What the game's messages threw; Unity logs these and goes on, and so does the stand-in.
        public static readonly List<Exception> exceptions = new List<Exception>();

        // Stand-in API: the project's script execution order (default 0; lower runs first).
        // It orders Start, FixedUpdate, Update and LateUpdate; it outlives Reset.
        public static void SetExecutionOrder(Type script, int order) { s_order[script] = order; }

        // One frame of 0.02 s of game time.
        public static void Step()
        {
            Input.BeginFrame();
            List<MonoBehaviour> all = Collect();
            if (s_order.Count > 0)
            {
                all = all.OrderBy(mb => s_order.TryGetValue(mb.GetType(), out int o) ? o : 0).ToList();
            }
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.m_Started = true;
                    Messages.Send(mb, "Start", null, false);
                }
            }
            Time.Advance(Frame);
            // At most one FixedUpdate and physics step runs per Step, so with timeScale above 1
            // fixed time falls behind game time. Unity runs every fixed step that is due.
            if (s_fixedTime + Frame <= Time.s_time + Eps)
            {
                s_fixedTime += Frame;
                Send(all, "FixedUpdate");
                Physics.Simulate();
            }
            Send(all, "Update");
            Send(all, "LateUpdate");
            RunTimers();
            try
            {
                frameEnd?.Invoke();
            }
            catch (Exception e)
            {
                Report(e, "frame end");
            }
            RunDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / Frame);
            for (int i = 0; i < n; i++)
            {
                Step();
            }
        }

        // Destroys the whole scene at once, and starts time, input and timers anew.
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && roots.Count > 0; pass++)
            {
                foreach (GameObject go in roots.ToArray())
                {
                    go.DestroyNow();
                }
            }
            roots.Clear();
            colliders.Clear();
            bodies.Clear();
            s_timers.Clear();
            s_destroys.Clear();
            s_fixedTime = 0;
            Physics.Clear();
            Time.Reset();
            Input.Reset();
            Random.Reseed();
            onReset?.Invoke();
            exceptions.Clear();
        }

        internal static void Report(Exception e, string where)
        {
            exceptions.Add(e);
            Console.Error.WriteLine("[exception] " + where + ": " + e);
        }

        // Enabled, started behaviours of active objects, in scene order.
        static List<MonoBehaviour> Collect()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in roots)
            {
                Collect(root, list);
            }
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.mActiveSelf)
            {
                return;
            }
            foreach (Component c in go.mComponents)
            {
                if (c is MonoBehaviour mb)
                {
                    list.Add(mb);
                }
            }
            foreach (Transform child in go.transform.mChildren)
            {
                Collect(child.gameObject, list);
            }
        }

        static void Send(List<MonoBehaviour> all, string message)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.enabled && Messages.Has(mb, message) && mb.gameObject.activeInHierarchy)
                {
                    Messages.Send(mb, message, null, false);
                }
            }
        }

        // Every message of an active object's behaviours, enabled or not (collisions, triggers).
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken)
                {
                    Messages.Send(mb, message, arg, true);
                }
            }
        }

        internal static void Register(Component c)
        {
            if (c is Collider col)
            {
                colliders.Add(col);
            }
            else if (c is Rigidbody body)
            {
                bodies.Add(body);
            }
        }

        internal static void Unregister(Component c)
        {
            if (c is Collider col)
            {
                colliders.Remove(col);
            }
            else if (c is Rigidbody body)
            {
                bodies.Remove(body);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_destroys.Count; i++)
                {
                    if (s_destroys[i].Value <= Time.s_time + Eps)
                    {
                        due.Add(s_destroys[i].Key);
                        s_destroys.RemoveAt(i--);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    obj.DestroyNow();
                }
            }
        }

        internal static void AddTimer(MonoBehaviour target, string method, float time, float rate)
        {
            s_timers.Add(new Timer { target = target, method = method, due = Time.s_time + Math.Max(0f, time), rate = rate });
        }

        internal static void CancelTimers(MonoBehaviour target, string method)
        {
            s_timers.RemoveAll(t => ReferenceEquals(t.target, target) && (method == null || t.method == method));
        }

        internal static bool HasTimer(MonoBehaviour target, string method)
        {
            return s_timers.Exists(t => ReferenceEquals(t.target, target) && t.method == method);
        }

        // Due timers in time order; skipped while the object is inactive, dropped once it is destroyed.
        static void RunTimers()
        {
            List<Timer> due = s_timers.FindAll(t => t.due <= Time.s_time + Eps);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Timer t in due)
            {
                if (!s_timers.Contains(t))
                {
                    continue;
                }
                if (t.target.m_Destroyed)
                {
                    s_timers.Remove(t);
                    continue;
                }
                if (t.rate > 0)
                {
                    t.due += t.rate;
                }
                else
                {
                    s_timers.Remove(t);
                }
                if (t.target.gameObject.activeInHierarchy)
                {
                    Messages.Send(t.target, t.method, null, false);
                }
            }
        }
    }

    public static class Time
    {
        internal static double s_time;
        static double s_unscaledTime;

        public static float time { get { return (float)s_time; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's scaled delta, whereas Unity gives
        /// fixedDeltaTime there.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, whereas Unity's fixedDeltaTime can be set and only
        /// defaults to 0.02.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(double frame)
        {
            s_time += frame * timeScale;
            s_unscaledTime += frame;
            deltaTime = (float)(frame * timeScale);
            unscaledDeltaTime = (float)frame;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Only Escape is defined, whereas Unity's KeyCode covers every key.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }

        // Stand-in API: the key goes down during the next Step only.
        public static void PressKey(KeyCode key) { s_pressed.Add(key); }

        internal static void BeginFrame()
        {
            s_down.UnionWith(s_pressed);
            s_pressed.Clear();
        }

        internal static void EndFrame() { s_down.Clear(); }

        internal static void Reset()
        {
            s_pressed.Clear();
            s_down.Clear();
        }
    }

    // A phone's screen unless set (the setters are the stand-in's own).
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320;
    }
}
