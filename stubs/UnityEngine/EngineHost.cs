// Stand-in for the engine (Unity): the frame loop, scene loading and time. EngineHost is host-side:
// the example and the tests use it to play the engine's part (build a scene for a name, run frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> sceneObjects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<GameObject> pendingDestroys = new List<GameObject>();
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string activeScene = string.Empty;
        internal static string pendingScene;
        static bool building;

        /// <summary>
        /// Host-side: the length of one frame in seconds.
        /// </summary>
        public static float frameTime = 0.025f;

        /// <summary>
        /// Host-side: runs each frame after FixedUpdate, where the engine's physics would move the
        /// bodies and send the trigger messages.
        /// </summary>
        public static Action physicsStep;

        /// <summary>
        /// Host-side: forgets every object, asset, scene builder, coroutine, saved pref and input.
        /// </summary>
        public static void Reset()
        {
            sceneObjects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            builders.Clear();
            Resources.assets.Clear();
            PlayerPrefs.values.Clear();
            Input.Reset();
            activeScene = string.Empty;
            pendingScene = null;
            physicsStep = null;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Gizmos.drawn.Clear();
        }

        /// <summary>
        /// Host-side: the builder makes the objects of the scene of that name.
        /// </summary>
        public static void AddScene(string name, Action build) { builders[name] = build; }

        /// <summary>
        /// Host-side: replaces the current scene at once with the scene of that name.
        /// </summary>
        public static void Open(string name)
        {
            foreach (GameObject go in sceneObjects.ToArray()) { destroyNow(go); }
            sceneObjects.Clear();
            coroutines.Clear();
            invokes.Clear();
            activeScene = name;
            building = true;
            try
            {
                if (builders.TryGetValue(name, out Action build)) { build(); }
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null) { awakeTree(go); }
            }
        }

        /// <summary>
        /// Host-side: one frame. Start, FixedUpdate, the physics step, Update, due coroutines and
        /// Invokes, LateUpdate, then the destroys and the scene load asked for during the frame.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = frameTime;
            Time.fixedDeltaTime = frameTime;
            Time.time += frameTime;

            foreach (MonoBehaviour b in behaviours())
            {
                if (!b.started && b.enabled && alive(b) && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.callMethod("Start");
                }
            }
            runAll("FixedUpdate");
            if (physicsStep != null) { physicsStep(); }
            runAll("Update");

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.resumeAt <= Time.time + 1e-4f && coroutines.Remove(c))
                {
                    if (alive(c.owner) && c.owner.gameObject.activeInHierarchy) { step(c); }
                }
            }
            foreach (var call in invokes.ToArray())
            {
                if (call.due <= Time.time + 1e-4f && invokes.Remove(call) && alive(call.owner))
                {
                    call.owner.callMethod(call.method);
                }
            }
            runAll("LateUpdate");

            foreach (GameObject go in pendingDestroys.ToArray()) { destroyNow(go); }
            pendingDestroys.Clear();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                Open(next);
            }
        }

        /// <summary>
        /// Host-side: runs frames for about that many seconds.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / frameTime);
            for (int i = 0; i < frames; i++) { Frame(); }
        }

        /// <summary>
        /// Host-side: runs frames until the condition holds, for at most that many seconds, and
        /// tells whether it came to hold.
        /// </summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0f; t < maxSeconds; t += frameTime)
            {
                if (done()) { return true; }
                Frame();
            }
            return done();
        }

        /// <summary>
        /// Host-side: calls OnDrawGizmos on every active behaviour, as the editor does when it draws
        /// the scene view.
        /// </summary>
        public static void DrawGizmos()
        {
            foreach (MonoBehaviour b in behaviours())
            {
                if (b.gameObject.activeInHierarchy) { b.callMethod("OnDrawGizmos"); }
            }
        }

        static void runAll(string method)
        {
            foreach (MonoBehaviour b in behaviours())
            {
                if (b.started && b.enabled && alive(b) && b.gameObject.activeInHierarchy) { b.callMethod(method); }
            }
        }

        static List<MonoBehaviour> behaviours()
        {
            return sceneObjects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool alive(MonoBehaviour b) { return !b.gameObject.destroyed && !b.gameObject.isAsset; }

        internal static IEnumerable<GameObject> activeObjects()
        {
            return sceneObjects.Where(go => !go.destroyed && go.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// Awake runs once for each behaviour of an active scene object, disabled ones included;
        /// the objects that a scene builder makes wait until it has finished.
        /// </summary>
        internal static void awakeTree(GameObject go)
        {
            if (building || go.isAsset || go.destroyed || !go.activeInHierarchy) { return; }
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.callMethod("Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) { awakeTree(child.gameObject); }
        }

        internal static void step(Coroutine c)
        {
            if (!c.routine.MoveNext()) { return; }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = Time.time + (wait != null ? wait.seconds : 0f) + (wait != null ? 0f : 1e-3f);
            coroutines.Add(c);
        }

        internal static void destroyLater(GameObject go)
        {
            if (!pendingDestroys.Contains(go)) { pendingDestroys.Add(go); }
        }

        static void destroyNow(GameObject go)
        {
            if (go.destroyed) { return; }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) { destroyNow(child.gameObject); }
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (b.awoken) { b.callMethod("OnDestroy"); }
            }
            if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
            sceneObjects.Remove(go);
        }

        internal static void removeFromScene(GameObject go)
        {
            go.isAsset = true;
            sceneObjects.Remove(go);
            foreach (Transform child in go.transform.children) { removeFromScene(child.gameObject); }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.025f;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The load takes effect at the end of the frame: every object goes, then the scene of
        /// that name is built.
        /// </summary>
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
    }
}
