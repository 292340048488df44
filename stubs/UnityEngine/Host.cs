// A plain stand-in for the Unity engine (not Unity itself): the host's side, which Unity keeps
// inside the engine. The example and the tests use it to register and load scenes, press keys and
// run frames; it sends the scripts' messages, runs coroutines, checks triggers and destroys objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float frameSeconds = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;

        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        static double clock; // game time in seconds: it stands while the time scale is 0
        static int frame;
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double at, int frame)> routines = new();
        static readonly List<(Object target, double at)> destroys = new();
        static HashSet<(Collider2D, Collider2D)> touching = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;
        public static void Press(KeyCode key) => Input.key = key;

        // Destroys the scene's objects and builds the named scene anew.
        public static void Load(string sceneName)
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            started.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            scenes[sceneName]();
        }

        public static void Run(double seconds)
        {
            for (int n = (int)Math.Round(seconds / frameSeconds); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            frame++;
            clock += frameSeconds * (double)Time.timeScale;
            Broadcast(null); // Start for the behaviours that have not started yet
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Triggers();
            }
            Broadcast("Update");
            var waiting = routines.ToArray();
            routines.Clear();
            foreach (var r in waiting)
            {
                if (!r.owner.gameObject.Live) continue; // they stop with their object
                if (r.frame < frame && clock >= r.at - 1e-6) Step(r.owner, r.routine);
                else routines.Add(r);
            }
            Input.key = null;
            foreach (var d in destroys.Where(d => clock >= d.at - 1e-6).ToList())
            {
                destroys.Remove(d);
                if (d.target is GameObject o) { o.destroyed = true; objects.Remove(o); }
                else if (d.target is Component c) c.gameObject.components.Remove(c);
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        internal static void Destroy(Object target, float seconds) => destroys.Add((target, clock + seconds));

        // Runs the routine to its next yield; WaitForSeconds resumes it once that much game time has passed.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Step(owner, routine);

        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    routines.Add((owner, routine, clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame));
            }
            catch (Exception e) { Debug.LogError(e); }
        }

        static void Broadcast(string message)
        {
            foreach (var o in objects.ToArray()) Send(o, message);
        }

        // Sends a message to every live and enabled behaviour of the object, as Unity does: by name,
        // private methods included, after Start; an exception is logged and the frame goes on.
        static void Send(GameObject o, string message, params object[] args)
        {
            foreach (var b in o.GetComponents<MonoBehaviour>())
            {
                if (!o.Live) return;
                if (!b.enabled) continue;
                if (started.Add(b)) Invoke(b, "Start");
                if (message != null) Invoke(b, message, args);
            }
        }

        static void Invoke(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // OnTriggerEnter2D goes to both objects when two 2D boxes start to overlap;
        // OnTriggerStay goes to both at every fixed step while two 3D boxes overlap.
        static void Triggers()
        {
            var now = Overlaps<Collider2D>(c => c.size, true).ToHashSet();
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            touching = now;
            foreach (var (a, b) in Overlaps<Collider>(c => c.size, false).ToList())
            {
                Send(a.gameObject, "OnTriggerStay", b);
                Send(b.gameObject, "OnTriggerStay", a);
            }
        }

        static IEnumerable<(T, T)> Overlaps<T>(Func<T, Vector3> size, bool flat) where T : Behaviour
        {
            var boxes = objects.Where(o => o.Live).SelectMany(o => o.GetComponents<T>()).Where(c => c.enabled).ToArray();
            var at = boxes.Select(c => c.transform.position).ToArray();
            var sizes = boxes.Select(size).ToArray();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    Vector3 d = at[i] - at[j], s = sizes[i] + sizes[j];
                    if (Math.Abs(d.x) * 2 < s.x && Math.Abs(d.y) * 2 < s.y && (flat || Math.Abs(d.z) * 2 < s.z))
                        yield return (boxes[i], boxes[j]);
                }
        }
    }
}
