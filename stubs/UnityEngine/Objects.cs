// Stand-in for the engine (Unity): objects, components, behaviours and transforms. Scenes and the
// frame loop that drive them are in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Game objects keep their components in a list with a Transform first, and Transforms link
    /// parents and children; Instantiate clones a tree field by field, and named methods reach
    /// behaviours by reflection. Object overloads no ==, so unlike Unity a destroyed object never
    /// equals null.
    /// </summary>
    public class Object
    {
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Copies a whole object tree with its components and field values. References to objects
        /// inside the copied tree point at their copies. The copy is in the scene and its Awake runs
        /// at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // A component given here fails this cast, whereas Unity copies the component's object
            // and returns the copied component.
            GameObject source = (GameObject)(Object)original;
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = source.copyTree(null, copies);
            copy.name = source.name + "(Clone)";
            foreach (object made in copies.Values)
            {
                Component component = made as Component;
                if (component == null) { continue; }
                for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    // All fields are cloned, private ones too, and list or array fields keep
                    // pointing at the original's; Unity copies only serialized fields.
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value != null && copies.TryGetValue(value, out object pointed))
                        {
                            field.SetValue(component, pointed);
                        }
                    }
                }
            }
            EngineHost.awakeTree(copy);
            return copy as T;
        }

        /// <summary>
        /// The object goes at the end of the frame, and OnDestroy runs then.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A component destroys its whole object here, whereas Unity removes only that
            // component.
            EngineHost.destroyLater(obj as GameObject ?? (obj as Component).gameObject);
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool destroyed;
        bool active = true;
        Transform ownTransform;

        public string tag = "Untagged";

        /// <summary>
        /// Adds a Transform, or a RectTransform when it is among the component types, then the
        /// other component types. A new object is in the scene.
        /// </summary>
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            ownTransform = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            attach(ownTransform);
            foreach (Type t in componentTypes)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) { AddComponent(t); }
            }
            EngineHost.sceneObjects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (value) { EngineHost.awakeTree(this); }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// No Awake runs here, whereas Unity calls Awake at once for a behaviour added to an active
        /// object.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            attach(component);
            return component;
        }

        void attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) { return found; }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t) { found.Add(t); }
            }
            return found.ToArray();
        }

        /// <summary>
        /// This object's components and those of its active descendants, parents before children.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            collect(found);
            return found.ToArray();
        }

        void collect<T>(List<T> found)
        {
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf) { child.gameObject.collect(found); }
            }
        }

        /// <summary>
        /// Calls the named method on every behaviour of this object, enabled or not, with the
        /// argument or, for a method with no parameter, without it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no behaviour has is ignored silently, whereas Unity by default logs an
            // error when there is no receiver.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b) { b.callMethod(methodName, value); }
            }
        }

        /// <summary>
        /// Only whole names match, whereas Unity also follows a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.activeObjects())
            {
                if (go.name == name) { return go; }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, whereas Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineHost.activeObjects())
            {
                if (go.tag == tag) { found.Add(go); }
            }
            return found.ToArray();
        }

        internal GameObject copyTree(Transform parent, Dictionary<object, object> copies)
        {
            GameObject copy = (GameObject)MemberwiseClone();
            copies[this] = copy;
            copy.isAsset = false;
            copy.components = new List<Component>();
            foreach (Component c in components)
            {
                Component cc = c.copy();
                copies[c] = cc;
                copy.attach(cc);
            }
            copy.ownTransform = (Transform)copies[ownTransform];
            copy.ownTransform.children = new List<Transform>();
            copy.ownTransform.parentTransform = parent;
            if (parent != null) { parent.children.Add(copy.ownTransform); }
            EngineHost.sceneObjects.Add(copy);
            foreach (Transform child in transform.children)
            {
                child.gameObject.copyTree(copy.ownTransform, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public bool CompareTag(string tag) { return owner.tag == tag; }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }

        internal virtual Component copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal override Component copy()
        {
            MonoBehaviour b = (MonoBehaviour)base.copy();
            b.awoken = false;
            b.started = false;
            return b;
        }

        internal void callMethod(string name, object value = null)
        {
            MethodInfo method = findMethod(GetType(), name);
            if (method == null) { return; }
            try
            {
                // The return value is dropped, so a Start that returns IEnumerator runs no
                // coroutine, unlike in Unity.
                method.Invoke(this, method.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static MethodInfo findMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                    }
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>
        /// Runs the routine at once up to its first yield; the frame loop resumes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            EngineHost.step(c);
            return c;
        }

        /// <summary>
        /// Stops the routine started with this very enumerator; another enumerator of the same
        /// method is a different routine.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.coroutines.RemoveAll(c => c.routine == routine);
        }

        /// <summary>
        /// Calls the named method of this behaviour after the delay.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        /// <summary>
        /// The world position and rotation stay as they were.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); }
            position = p;
            rotation = r;
        }

        /// <summary>
        /// The direct child of that name, active or not.
        /// </summary>
        public Transform Find(string name)
        {
            // A path with slashes finds nothing here, whereas Unity follows it down.
            foreach (Transform child in children)
            {
                if (child.name == name) { return child; }
            }
            return null;
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Quaternion.Inverse(rotation) * (point - position);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent does not also add the required component as Unity's
        /// does.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height) { }
    }
}
