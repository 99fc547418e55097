// Stand-in for the Unity player loop and scene loading: not Unity itself. The host program
// registers its scenes and calls Engine.Frame to run one frame at a fixed step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Lean.Touch;
using MEC;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void Safely(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e);
            }
        }

        // Runs a step that tells whether there is more to do; an exception is logged and ends it.
        public static bool Safely(Func<bool> step)
        {
            bool more = false;
            Safely(() => { more = step(); });
            return more;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => b.isOn);

        // One frame: Start, triggers, touches, Update, MEC coroutines, tweens, then the
        // coroutines waiting for the end of the frame.
        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (var b in Live().Where(b => !b.started)) { b.started = true; b.Send("Start"); }
            Physics2D.Step();
            LeanTouch.Step();
            foreach (var b in Live().Where(b => b.started)) b.Send("Update");
            Timing.Step();
            DOTween.Step(FrameTime);
            foreach (var c in coroutines.ToArray())
                if (!c.owner.gameObject.activeInHierarchy || !c.Step()) coroutines.Remove(c);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }
    }

    public static class Time
    {
        public static float deltaTime = Engine.FrameTime;
        public static float time;
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

    // The device that the host stands for: this machine; a test may set another.
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<GameObject> loaded;

        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        // Destroys what DontDestroyOnLoad did not keep, builds the scene with every field set,
        // then runs Awake and OnEnable object by object.
        public static void LoadScene(string sceneName)
        {
            foreach (var go in GameObject.all.Where(g => !g.keep && !g.transform.parent).ToArray()) Object.Destroy(go);
            loaded = new List<GameObject>();
            try { scenes[sceneName](); }
            finally
            {
                var built = loaded;
                loaded = null;
                foreach (var go in built) foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) b.Sync();
            }
        }
    }
}
