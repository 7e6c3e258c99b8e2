// Stand-in for the Unity engine (stubs/): not Unity. The host's side (frames, keys and axes,
// unloading) and the engine statics that src/ reads: Time, Input, KeyCode, Application, Debug,
// Resources and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Assets that Resources.Load finds by path.
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        public static int frame { get; private set; }
        public static bool quit { get; internal set; }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
            public int frame;
        }

        // The key is down in the next frame only.
        public static void Press(KeyCode key) => pressed.Add(key);

        // The axis keeps this value until it is changed.
        public static void Hold(string axis, float value) => axes[axis] = value;

        public static void Run(float seconds)
        {
            for (int n = (int)MathF.Round(seconds / Time.deltaTime); n > 0 && !quit; n--)
            {
                Frame();
            }
        }

        public static void Unload()
        {
            foreach (GameObject go in objects.ToList()) Kill(go);
            routines.Clear();
            LeanTween.tweens.Clear();
            resources.Clear();
            Physics2D.touching.Clear();
            pressed.Clear();
            axes.Clear();
            Input.down.Clear();
            frame = 0;
            quit = false;
        }

        static void Frame()
        {
            Input.down = new HashSet<KeyCode>(pressed);
            pressed.Clear();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in Live().Where(b => !b.started))
                {
                    b.started = again = true;
                    if (Call(b, "Start") is IEnumerator start) StartCoroutine(b, start);
                }
            }
            foreach (MonoBehaviour b in Live()) Call(b, "FixedUpdate");
            Physics2D.Step();
            foreach (MonoBehaviour b in Live().Where(b => b.started)) Call(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.until - 1e-4f && routines.Contains(r)) Step(r);
            }
            foreach (GameObject go in doomed.ToList()) Kill(go);
            doomed.Clear();
            frame++;
        }

        // A snapshot of the behaviours, each still asked whether it is active when its turn comes,
        // since an earlier message may have deactivated it.
        static IEnumerable<MonoBehaviour> Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy);

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToList())
            {
                b.awake = true;
                Call(b, "Awake");
            }
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awake)) Call(b, "OnDestroy");
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }

        // Messages are found by name, public or not, on the class or its bases. An exception is
        // logged and the frame goes on, as in Unity.
        internal static object Call(MonoBehaviour b, string message, object arg = null)
        {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == (arg == null ? 0 : 1));
                }
                methods[(b.GetType(), message)] = m;
            }
            try
            {
                return m?.Invoke(b, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            try
            {
                if (!r.body.MoveNext())
                {
                    routines.Remove(r);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                routines.Remove(r);
                return;
            }
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        /// <summary>
        /// This stub fixes deltaTime at 0.02 s, unlike Unity, where it is the measured length of
        /// the last frame; Time.time is thus the frame count times 0.02, so frame 50 reads 1.00 s.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => Host.frame * deltaTime;
    }

    /// <summary>
    /// This stub has only five keys, unlike Unity's KeyCode, which covers the whole keyboard, the
    /// mouse and joysticks.
    /// </summary>
    public enum KeyCode { Return, Escape, F, F5, F12 }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// This stub returns the held value at once with no smoothing, and 0 for an axis never set,
        /// unlike Unity, which smooths keyboard axes and raises an error for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    public static class Application
    {
        /// <summary>
        /// This stub only sets a flag that stops the host's loops, unlike Unity, where a built
        /// player exits.
        /// </summary>
        public static void Quit() => Host.quit = true;
    }

    public static class Resources
    {
        /// <summary>
        /// This stub finds only what code has put in Host.resources, unlike Unity, which loads from
        /// the project's Resources folders.
        /// </summary>
        public static Object Load(string path) => Host.resources.TryGetValue(path, out Object o) ? o : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }
}
