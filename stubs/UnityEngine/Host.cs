// Stand-in for the Unity 4 engine: the host's part of it. The frame loop that the host (the start
// or a test) calls, the levels and prefabs it registers by name, deferred destruction, coroutines,
// the input it sets for the next frame, and the log. The engine itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static bool buildingAsset;
        static int _building;
        static readonly List<Component> _toWake = new List<Component>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly List<Routine> _routines = new List<Routine>();
        static readonly List<string> _levelNames = new List<string>();
        static readonly Dictionary<string, Action> _levels = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> _prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> _prefabAssets = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static string _pendingLevel;

        /// <summary>
        /// The fixed step each frame advances game time by, so runs repeat exactly.
        /// </summary>
        public static float frameTime = 1f / 30f;

        /// <summary>
        /// Folders merged into the Resources the game loads from, as the engine merges every
        /// Resources folder of a project.
        /// </summary>
        public static readonly List<string> resourceFolders = new List<string>();

        public static readonly List<string> log = new List<string>();
        public static readonly List<string> openedUrls = new List<string>();
        public static event Action<string> Logged;
        public static event Action<string> LevelLoaded;
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Forgets every object, level, prefab, input and setting, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in sceneObjects)
            {
                go.destroyed = true;
                foreach (var c in go.components)
                    c.destroyed = true;
            }
            sceneObjects.Clear();
            _toWake.Clear();
            _toDestroy.Clear();
            _routines.Clear();
            _levelNames.Clear();
            _levels.Clear();
            _prefabs.Clear();
            _prefabAssets.Clear();
            _pendingLevel = null;
            resourceFolders.Clear();
            _building = 0;
            buildingAsset = false;
            log.Clear();
            openedUrls.Clear();
            quitRequested = false;
            Application.loadedLevel = -1;
            Application.loadedLevelName = string.Empty;
            Time.Reset();
            Input.Reset();
            // The seed is fixed at zero so that runs repeat, whereas Unity seeds its generator
            // differently each time the player starts.
            Random.seed = 0;
            Resources.Reset();
            PlayerPrefs.Reset();
            Social.Active = new SocialPlatforms.Local();
        }

        public static void RegisterLevel(string name, Action build)
        {
            if (!_levels.ContainsKey(name))
                _levelNames.Add(name);
            _levels[name] = build;
        }

        public static void RegisterPrefab(string name, Func<GameObject> build)
        {
            _prefabs[name] = build;
            _prefabAssets.Remove(name);
        }

        public static IList<string> levels { get { return _levelNames; } }

        /// <summary>
        /// Builds objects as a level or a copy is built: Awake runs for all of them at the end,
        /// once every field is set.
        /// </summary>
        public static void Build(Action build)
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                if (--_building == 0)
                    WakeDeferred();
            }
        }

        /// <summary>
        /// One frame: Start for new behaviours, Update, coroutines, LateUpdate, OnGUI, then the
        /// destructions and the level load asked for during the frame.
        /// </summary>
        public static void Frame()
        {
            Time.Advance(frameTime);
            var behaviours = Behaviours();
            foreach (var b in behaviours)
            {
                if (!b.started && b.enabled && Live(b))
                {
                    b.started = true;
                    var result = Call(b, "Start");
                    if (result is IEnumerator)
                        StartCoroutine(b, (IEnumerator)result);
                }
            }
            // FixedUpdate is never sent in this stub and no physics step runs, whereas Unity calls
            // FixedUpdate at its fixed timestep before Update.
            Send(behaviours, "Update", true);
            StepRoutines();
            Send(behaviours, "LateUpdate", true);
            // OnGUI is called once per frame here, whereas Unity calls it several times a frame,
            // once for each GUI event such as layout, repaint and input.
            Send(behaviours, "OnGUI", true);
            EndOfFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++)
                Frame();
        }

        /// <summary>
        /// The first active object of the scene with that name; "A/B" names a B below an A.
        /// </summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            foreach (var go in sceneObjects)
            {
                if (go.name != names[names.Length - 1] || !go.activeInHierarchy)
                    continue;
                var i = names.Length - 2;
                for (var t = go.transform.parent; t != null && i >= 0; t = t.parent)
                {
                    if (t.name == names[i])
                        i--;
                }
                if (i < 0)
                    return go;
            }
            return null;
        }

        public static void SetMouse(bool pressed, Vector2 position)
        {
            Input.mouseDown = pressed;
            Input.mousePos = position;
        }

        /// <summary>
        /// The touches seen during the next frame only.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches;
        }

        /// <summary>
        /// A key released, seen during the next frame only.
        /// </summary>
        public static void KeyUp(KeyCode key)
        {
            Input.keysUp.Add(key);
        }

        /// <summary>
        /// The screen point of an object, through the first camera that renders its layer.
        /// </summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            foreach (var cam in Camera.allCameras)
            {
                if ((cam.cullingMask & (1 << go.layer)) != 0)
                    return cam.WorldToScreenPoint(go.transform.position);
            }
            return Vector2.zero;
        }

        /// <summary>
        /// A press at the point for one frame and its release on the next.
        /// </summary>
        public static void Tap(Vector2 point)
        {
            SetMouse(true, point);
            Frame();
            SetMouse(false, point);
            Frame();
        }

        public static void Pause(bool paused)
        {
            var behaviours = Behaviours();
            foreach (var b in behaviours)
            {
                var method = FindMethod(b.GetType(), "OnApplicationPause");
                if (method != null && Live(b))
                    Invoke(b, method, new object[] { paused });
            }
        }

        internal static void Quit()
        {
            Send(Behaviours(), "OnApplicationQuit", false);
            PlayerPrefs.Save();
            quitRequested = true;
        }

        internal static void Write(string line)
        {
            log.Add(line);
            if (Logged != null)
                Logged(line);
        }

        internal static void RequestLevel(string name)
        {
            if (!_levels.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
                return;
            }
            _pendingLevel = name;
        }

        internal static GameObject LoadPrefab(string name)
        {
            GameObject asset;
            if (_prefabAssets.TryGetValue(name, out asset))
                return asset;
            Func<GameObject> build;
            if (!_prefabs.TryGetValue(name, out build))
                return null;
            buildingAsset = true;
            try
            {
                asset = build();
            }
            finally
            {
                buildingAsset = false;
            }
            _prefabAssets[name] = asset;
            return asset;
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset)
                return;
            if (_building > 0)
                _toWake.Add(c);
            else if (c.gameObject.activeInHierarchy)
                Wake(c);
        }

        internal static void Wake(GameObject go)
        {
            if (go.isAsset || !go.activeInHierarchy)
                return;
            if (_building > 0)
            {
                _toWake.AddRange(go.GetComponentsInChildren<Component>());
                return;
            }
            foreach (var c in go.GetComponentsInChildren<Component>())
                Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy)
                return;
            c.awoken = true;
            if (c is MonoBehaviour)
                Call((MonoBehaviour)c, "Awake");
        }

        static void WakeDeferred()
        {
            for (int i = 0; i < _toWake.Count; i++)
                Wake(_toWake[i]);
            _toWake.Clear();
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || _toDestroy.Contains(obj))
                return;
            _toDestroy.Add(obj);
        }

        static void EndOfFrame()
        {
            for (int i = 0; i < _toDestroy.Count; i++)
                DestroyNow(_toDestroy[i]);
            _toDestroy.Clear();
            if (_pendingLevel != null)
                LoadNow();
            Input.EndFrame();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray())
                    DestroyComponent(c);
                go.destroyed = true;
                go.transform.Detach();
                sceneObjects.Remove(go);
                return;
            }
            var component = obj as Component;
            if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
                return;
            }
            if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            // Only OnDestroy is sent here, whereas Unity first calls OnDisable on a behaviour that
            // is enabled and active, then OnDestroy.
            if (c.awoken && c is MonoBehaviour)
                Call((MonoBehaviour)c, "OnDestroy");
            c.destroyed = true;
        }

        static void LoadNow()
        {
            var name = _pendingLevel;
            _pendingLevel = null;
            foreach (var go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                    DestroyNow(go);
            }
            Application.loadedLevel = _levelNames.IndexOf(name);
            Application.loadedLevelName = name;
            Build(_levels[name]);
            // No OnLevelWasLoaded message goes to the new level's behaviours, unlike Unity 4,
            // which sends it once the level is loaded; only the host's LevelLoaded event is
            // raised.
            if (LevelLoaded != null)
                LevelLoaded(name);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var result = new List<MonoBehaviour>();
            foreach (var go in sceneObjects)
            {
                foreach (var c in go.components)
                {
                    var b = c as MonoBehaviour;
                    if (b != null && b.awoken)
                        result.Add(b);
                }
            }
            return result;
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        static void Send(List<MonoBehaviour> behaviours, string name, bool startedOnly)
        {
            foreach (var b in behaviours)
            {
                if (Live(b) && (!startedOnly || (b.started && b.enabled)))
                    Call(b, name);
            }
        }

        static object Call(MonoBehaviour b, string name)
        {
            var method = FindMethod(b.GetType(), name);
            if (method == null || method.GetParameters().Length != 0)
                return null;
            return Invoke(b, method, null);
        }

        internal static object Invoke(MonoBehaviour target, MethodInfo method, object[] parameters)
        {
            try
            {
                return method.Invoke(target, parameters);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>
        /// The most derived method of that name, of any access, declared below MonoBehaviour.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + ":" + name;
            MethodInfo method;
            if (_methods.TryGetValue(key, out method))
                return method;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        method = m;
                        break;
                    }
                }
                if (method != null)
                    break;
            }
            _methods[key] = method;
            return method;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (body == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            _routines.Add(r);
            Step(r);
            return r.handle;
        }

        static void StepRoutines()
        {
            foreach (var r in _routines.ToArray())
            {
                if (r.handle.done)
                    continue;
                if (!Live(r.owner))
                    Finish(r);
                else if (Ready(r))
                    Step(r);
            }
        }

        static bool Ready(Routine r)
        {
            var w = r.wait;
            var nextFrame = Time.frameCount > r.frame;
            if (w is Coroutine)
                return ((Coroutine)w).done;
            if (w is WaitForSeconds)
                return nextFrame && Time.time >= r.until;
            if (w is WWW)
                return ((WWW)w).isDone;
            if (w is AsyncOperation)
                return nextFrame && ((AsyncOperation)w).isDone;
            return nextFrame;
        }

        static void Step(Routine r)
        {
            if (!Live(r.owner))
            {
                Finish(r);
                return;
            }
            r.frame = Time.frameCount;
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(r);
                return;
            }
            var y = r.body.Current;
            if (y is IEnumerator)
                y = StartCoroutine(r.owner, (IEnumerator)y);
            r.wait = y;
            if (y is WaitForSeconds)
                r.until = Time.time + ((WaitForSeconds)y).seconds;
        }

        /// <summary>
        /// A coroutine waiting on one that ends goes on at once, as in the engine.
        /// </summary>
        static void Finish(Routine r)
        {
            r.handle.done = true;
            _routines.Remove(r);
            foreach (var other in _routines.ToArray())
            {
                if (ReferenceEquals(other.wait, r.handle) && !other.handle.done)
                    Step(other);
            }
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Coroutine handle;
            public object wait;
            public float until;
            public int frame;
        }
    }
}
