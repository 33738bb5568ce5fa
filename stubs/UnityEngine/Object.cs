// Stand-in for the Unity 4 engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, Transform). Plain objects kept by Host; the engine's calls
// (Awake, Start, OnDestroy, messages) are made through reflection as the engine makes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the engine's object model as plain objects. Each GameObject owns its component list,
    /// with its Transform always first, and adds itself to Host.sceneObjects unless an asset is
    /// being built. Destroy, Awake and coroutines are all handed to Host. A destroyed object stays
    /// in memory with its destroyed flag set, and the equality operators and the bool conversion
    /// read that flag as null.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// A destroyed object tests false and equals null, as in the engine.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            return Instantiate(original, go.transform.position, go.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        /// <summary>
        /// The first component of the type on an active object of the scene; assets are not searched.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            var found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// The components of the type on the active objects of the scene, one an object, in the
        /// order the objects were made.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            // Only the first matching component of each object is taken, unlike Unity, which
            // returns every live instance of the type, including several on one object.
            foreach (var go in Host.sceneObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                var c = go.GetComponent(type);
                if (c != null)
                    found.Add(c);
            }
            return found.ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = string.Empty;
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        internal readonly bool isAsset;
        bool _active = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Host.buildingAsset;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            if (!isAsset)
                Host.sceneObjects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_active)
                    return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Activating an object wakes the components of its tree that have not had Awake yet.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            _active = value;
            if (value)
                Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the components named by RequireComponent first; Awake runs at once on an active
        /// object, unless a level or a copy is being built, which wakes everything at its end.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
                }
            }
            var c = AddComponentRaw(type);
            Host.Added(c);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, result, includeInactive);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go.components)
            {
                if (!c.destroyed && c is T)
                    result.Add((T)(object)c);
            }
            foreach (var child in go.transform.children.ToArray())
                Collect(child.gameObject, result, includeInactive);
        }

        /// <summary>
        /// Calls the method of that name on every behaviour of the object; with no receiver the
        /// engine logs an error.
        /// </summary>
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// A receiver returning IEnumerator runs as its coroutine, as in the engine.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var received = false;
            foreach (var c in components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                    continue;
                var method = Host.FindMethod(mb.GetType(), methodName);
                if (method == null)
                    continue;
                received = true;
                var parameters = method.GetParameters().Length == 0 ? null : new[] { value };
                var result = Host.Invoke(mb, method, parameters);
                if (result is IEnumerator)
                    mb.StartCoroutine((IEnumerator)result);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        GameObject _gameObject;
        internal bool awoken;
        internal bool started;

        internal virtual void Attach(GameObject go)
        {
            _gameObject = go;
        }

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject.transform; } }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // Only the flag changes here: OnEnable and OnDisable are not called, unlike Unity,
            // which calls them when enabled is toggled on a behaviour of an active object.
            set { _enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Host.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var parameters = method.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)method.Invoke(this, parameters));
        }
    }

    /// <summary>
    /// Position, scale and rotation relative to the parent; rotation does not turn positions, since
    /// nothing here is rendered.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                var scale = lossyScale;
                if (_parent != null)
                    _parent.children.Remove(this);
                _parent = value;
                if (value != null)
                    value.children.Add(this);
                position = world;
                var s = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x == 0 ? 0 : scale.x / s.x, s.y == 0 ? 0 : scale.y / s.y, s.z == 0 ? 0 : scale.z / s.z);
                if (gameObject.activeInHierarchy)
                    Host.Wake(gameObject);
            }
        }

        internal void Detach()
        {
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = null;
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                var s = _parent.lossyScale;
                var d = value - _parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Quaternion rotation
        {
            // The parent's rotation is not combined, so the world rotation always equals
            // localRotation, unlike Unity.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public void Translate(float x, float y, float z)
        {
            position += new Vector3(x, y, z);
        }
    }
}
