// A stand-in for the Unity player's loop, Time, Application, Cursor, legacy Input and scene loading,
// written for this game's scripts: not Unity's code. Engine is the host's side: the scene list,
// the device table and the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The build settings' scene list: each builder makes its scene's objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Control values by path ("&lt;Keyboard&gt;/space", "&lt;Gamepad&gt;/leftStick", "Mouse X"); a button is down at x = 1.</summary>
        public static readonly Dictionary<string, Vector2> Device = new Dictionary<string, Vector2>();
        public static bool Quit { get; internal set; }
        public static IReadOnlyList<GameObject> Objects => objects;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Vector2> last = new Dictionary<string, Vector2>();
        internal static bool loading;
        internal static string pending;
        static float fixedTime;

        /// <summary>Starts the player afresh at a scene.</summary>
        public static void Start(string scene)
        {
            Time.time = Time.deltaTime = fixedTime = 0;
            Time.timeScale = 1;
            Device.Clear();
            last.Clear();
            Quit = false;
            pending = null;
            Load(scene);
        }

        internal static void Load(string scene)
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) Object.Destroy(o);
            coroutines.Clear();
            Physics.contacts.Clear();
            loading = true;
            Scenes[scene]();
            loading = false;
            foreach (var o in objects.ToList()) if (o.activeInHierarchy) o.Wake(false);
        }

        internal static bool Down(string path) => Value(path, Device).magnitude > .5f && Value(path, last).magnitude <= .5f;

        internal static Vector2 Value(string path, Dictionary<string, Vector2> table) => table.TryGetValue(path, out var v) ? v : default;

        /// <summary>One frame of 1/60 s, scaled by Time.timeScale.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = Time.timeScale / 60;
            Time.time += Time.deltaTime;
            foreach (var a in InputAction.all.ToList()) a.Read();
            if (pending != null)
            {
                var scene = pending;
                pending = null;
                Load(scene);
            }
            foreach (var b in Live()) if (!b.started && b.live) { b.started = true; b.Send("Start"); }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                foreach (var b in Live()) if (b.live) b.Send("FixedUpdate");
                Physics.Step();
            }
            foreach (var b in Live()) if (b.live) b.Send("Update");
            foreach (var r in coroutines.ToList()) if (!r.Step()) coroutines.Remove(r);
            last = new Dictionary<string, Vector2>(Device);
        }

        static List<Behaviour> Live() => objects.ToList().SelectMany(o => o.Behaviours).Where(b => b.live).ToList();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => .02f;
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>This is a built player, never the editor.</summary>
        public static bool isEditor => false;
        public static void Quit() => Engine.Quit = true;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public enum KeyCode { M }

    public static class Input
    {
        public static float GetAxis(string axisName) => Engine.Value(axisName, Engine.Device).x;
        public static bool GetKeyDown(KeyCode key) => Engine.Down("<Keyboard>/" + key.ToString().ToLower());
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
    }
}

namespace UnityEngine.Assertions.Must { static class Empty { } }

namespace UnityEngine.Profiling { static class Empty { } }
