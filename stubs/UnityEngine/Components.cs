// Stand-in for the engine (Unity): physics bodies, colliders, camera, sound, rendering, input, saved
// prefs, assets and the debug drawing. Physics, rendering and sound are not simulated: these hold
// their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public bool isKinematic;

        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip;
        public float extremumValue;
        public float asymptoteSlip;
        public float asymptoteValue;
        public float stiffness;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float suspensionDistance;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction;
        public WheelFrictionCurve sidewaysFriction;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public static class Physics
    {
        public static int defaultSolverIterations = 6;

        /// <summary>
        /// Tests the ray against the sphere colliders of the active objects, triggers included, and
        /// gives the nearest hit. A ray that starts inside a sphere does not hit it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (GameObject go in EngineHost.activeObjects())
            {
                foreach (SphereCollider sphere in go.GetComponents<SphereCollider>())
                {
                    if (!sphere.enabled) { continue; }
                    Vector3 c = sphere.transform.position + sphere.transform.rotation * sphere.center;
                    Vector3 oc = origin - c;
                    float b = Vector3.Dot(oc, d);
                    float inside = oc.sqrMagnitude - sphere.radius * sphere.radius;
                    float disc = b * b - inside;
                    if (inside <= 0f || disc < 0f) { continue; }
                    float t = -b - (float)Math.Sqrt(disc);
                    if (t < 0f || t > maxDistance || (found && t >= hitInfo.distance)) { continue; }
                    Vector3 point = origin + d * t;
                    hitInfo = new RaycastHit { collider = sphere, point = point, normal = (point - c).normalized, distance = t };
                    found = true;
                }
            }
            return found;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        /// <summary>
        /// The first active camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null) { return camera; }
                }
                return null;
            }
        }

        /// <summary>
        /// A plain perspective projection: x and y from 0 to 1 across the view, z the distance in
        /// front of the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0) * p.z;
            float w = h * pixelWidth / pixelHeight;
            return new Vector3(0.5f + p.x / (2f * w), 0.5f + p.y / (2f * h), p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// Host-side: the materials the renderer is given, shared with other renderers.
        /// </summary>
        public Material[] sharedMaterials = new Material[0];
        Material[] instances;

        /// <summary>
        /// This renderer's own copies of its materials, made on first use.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (instances == null) { instances = Array.ConvertAll(sharedMaterials, m => new Material(m)); }
                return instances;
            }
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }
    }

    public static class Application
    {
        /// <summary>
        /// The folder for saved data; the host sets it.
        /// </summary>
        public static string persistentDataPath = ".";
    }

    public static class Resources
    {
        internal static List<(string folder, Object asset)> assets = new List<(string, Object)>();

        /// <summary>
        /// Host-side: makes the object an asset under that folder. A GameObject leaves the scene.
        /// </summary>
        public static void Register(string folder, Object asset)
        {
            if (asset is GameObject go) { EngineHost.removeFromScene(go); }
            assets.Add((folder, asset));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            foreach (var a in assets)
            {
                if (a.folder == path && systemTypeInstance.IsInstanceOfType(a.asset)) { found.Add(a.asset); }
            }
            return found.ToArray();
        }
    }

    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> buttons = new HashSet<string>();

        /// <summary>
        /// The device tilt; the host sets it.
        /// </summary>
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// How many fingers touch the screen; the host sets it.
        /// </summary>
        public static int touchCount { get; set; }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

        /// <summary>
        /// Host-side: the value an axis reads.
        /// </summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>
        /// Host-side: holds a button down or lets it go.
        /// </summary>
        public static void SetButton(string buttonName, bool down)
        {
            if (down) { buttons.Add(buttonName); } else { buttons.Remove(buttonName); }
        }

        internal static void Reset()
        {
            axes.Clear();
            buttons.Clear();
            acceleration = Vector3.zero;
            touchCount = 0;
        }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Host-side: what was drawn, as ("line", from, to) and ("wiresphere", centre, (radius, 0, 0)).
        /// </summary>
        public static List<(string shape, Vector3 a, Vector3 b)> drawn = new List<(string, Vector3, Vector3)>();

        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add(("line", from, to)); }
        public static void DrawWireSphere(Vector3 center, float radius) { drawn.Add(("wiresphere", center, new Vector3(radius, 0f, 0f))); }
    }
}
