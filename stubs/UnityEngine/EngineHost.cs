// Stand-in for the Unity engine (not the engine): the player loop a host drives (EngineHost) and SceneManagement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneRecord
    {
        public SceneRecord(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class EngineHost
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private sealed class Messages
        {
            /// <summary>
            /// Only these seven messages are looked up. FixedUpdate, OnGUI, collision messages and
            /// the other callbacks Unity sends are never called here.
            /// </summary>
            public MethodInfo Awake;
            public MethodInfo OnEnable;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo LateUpdate;
            public MethodInfo OnDisable;
            public MethodInfo OnDestroy;
            public int Order;
            public bool InLoop;
        }

        private static readonly Dictionary<Type, Messages> _messages = new Dictionary<Type, Messages>();
        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<Component> _loop = new List<Component>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<Assembly, MethodInfo[]> _initializers = new Dictionary<Assembly, MethodInfo[]>();
        private static string _pendingScene;
        private static bool _building;

        static EngineHost()
        {
            CreateBaseScenes();
        }

        internal static SceneRecord ActiveScene { get; private set; }
        internal static SceneRecord DontDestroyScene { get; private set; }

        // Live components in creation order (callers must not run game code while iterating).
        internal static List<Component> AllComponents => _components;

        // Destroys every object (OnDisable/OnDestroy still run) and returns every engine state to its start.
        public static void Reset()
        {
            _pendingScene = null;
            _building = false;
            DestroyNow(_gameObjects.Where(g => !g.IsDestroyed && g.transform.parent is null).ToArray());
            foreach (GameObject go in _gameObjects)
            {
                go.IsDestroyed = true;
            }
            foreach (Component c in _components)
            {
                c.IsDestroyed = true;
            }
            foreach (Object o in _pendingDestroy)
            {
                o.IsDestroyed = true;
            }
            foreach (Coroutine co in _coroutines)
            {
                co.Stop();
            }
            _gameObjects.Clear();
            _components.Clear();
            _loop.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            _sceneBuilders.Clear();
            _pendingScene = null;
            CreateBaseScenes();
            Time.ResetState();
            Screen.ResetState();
            Cursor.ResetState();
            Application.ResetState();
            SceneManager.ResetEvents();
            Resources.ClearCache();
            UnityEngine.InputSystem.InputState.Reset();
            UnityEngine.AI.NavMesh.ClearSurfaces();
        }

        public static void RegisterScene(string name, Action build)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A scene needs a name.", nameof(name));
            }
            _sceneBuilders[name] = build;
        }

        // Loads the first scene, then runs the [RuntimeInitializeOnLoadMethod] (AfterSceneLoad) methods.
        public static void Start(string sceneName)
        {
            LoadSceneNow(sceneName);
            RunRuntimeInitializers();
        }

        public static void RunFrame(float seconds)
        {
            UnityEngine.InputSystem.InputState.BeginFrame();
            Time.Advance(Math.Max(0f, seconds));
            RunStarts();
            RunLoop(m => m.Update);
            RunCoroutines();
            RunLoop(m => m.LateUpdate);
            ProcessDestroys();
            if (_pendingScene != null)
            {
                string next = _pendingScene;
                _pendingScene = null;
                LoadSceneNow(next);
                ProcessDestroys();
            }
            UnityEngine.InputSystem.InputState.EndFrame();
        }

        // ---- objects and components ----

        internal static void RegisterGameObject(GameObject go)
        {
            _gameObjects.Add(go);
            go.OwnScene = ActiveScene;
        }

        internal static void RegisterComponent(Component component)
        {
            _components.Add(component);
            Messages m = MessagesOf(component.GetType());
            if (!m.InLoop)
            {
                return;
            }
            // Kept sorted by execution order, then creation order (new components come last in their group).
            int index = _loop.Count;
            while (index > 0 && MessagesOf(_loop[index - 1].GetType()).Order > m.Order)
            {
                index--;
            }
            _loop.Insert(index, component);
        }

        internal static void ReplaceComponent(Component old, Component replacement)
        {
            old.IsDestroyed = true;
            int index = _components.IndexOf(old);
            if (index >= 0)
            {
                _components[index] = replacement;
            }
            else
            {
                _components.Add(replacement);
            }
        }

        // Brings a component's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void RefreshComponent(Component c)
        {
            if (_building || c.IsDestroyed || c.gameObject is null)
            {
                return;
            }
            GameObject go = c.gameObject;
            Messages m = MessagesOf(c.GetType());
            if (!go.activeInHierarchy)
            {
                if (c.EnableDelivered)
                {
                    c.EnableDelivered = false;
                    Call(c, m.OnDisable);
                }
                return;
            }
            if (!c.Awoken)
            {
                c.Awoken = true;
                Call(c, m.Awake);
                if (c.IsDestroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            if (!c.EnableDelivered)
            {
                c.EnableDelivered = true;
                Call(c, m.OnEnable);
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject root, bool nowActive)
        {
            List<GameObject> subtree = Subtree(root);
            if (!nowActive)
            {
                foreach (GameObject go in subtree)
                {
                    foreach (Component c in go.Components)
                    {
                        if (c is MonoBehaviour behaviour)
                        {
                            StopCoroutines(behaviour);
                        }
                    }
                }
            }
            if (_building)
            {
                return;
            }
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.Components.ToArray())
                {
                    RefreshComponent(c);
                }
            }
        }

        // The object and all its descendants, depth-first pre-order.
        internal static List<GameObject> Subtree(GameObject root)
        {
            var result = new List<GameObject>();
            CollectSubtree(root.transform, result);
            return result;
        }

        private static void CollectSubtree(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform child in t.Children)
            {
                CollectSubtree(child, result);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            for (int i = 0; i < _components.Count; i++)
            {
                Component c = _components[i];
                // Only components are searched, so asking for GameObject or any other
                // non-component type finds nothing. Unity's object searches can also return
                // GameObjects.
                if (!c.IsDestroyed && type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy))
                {
                    yield return c;
                }
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null)
            {
                return null;
            }
            string first = name.TrimStart('/');
            string rest = null;
            int slash = first.IndexOf('/');
            if (slash >= 0)
            {
                rest = first.Substring(slash + 1);
                first = first.Substring(0, slash);
            }
            foreach (GameObject go in _gameObjects)
            {
                if (go.IsDestroyed || go.name != first || (rest != null && !(go.transform.parent is null)))
                {
                    continue;
                }
                GameObject found = rest == null ? go : go.transform.Find(rest)?.gameObject;
                if (!(found is null) && found.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        internal static void MarkDontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null || go.IsDestroyed)
            {
                return;
            }
            // A call on a child object moves its whole root tree into DontDestroyOnLoad. Unity
            // only logs a warning for non-root objects and leaves them to be destroyed with their
            // scene.
            go.transform.root.gameObject.OwnScene = DontDestroyScene;
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj is null || obj.IsDestroyed || obj.IsDestroyPending)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            obj.IsDestroyPending = true;
            _pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            // OnDestroy may destroy more objects; those go in the same end of frame.
            for (int pass = 0; pass < 100 && _pendingDestroy.Count > 0; pass++)
            {
                Object[] batch = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                DestroyNow(batch);
            }
        }

        // OnDisable (enabled ones), then OnDestroy (awoken ones) over whole subtrees; then the objects become null.
        private static void DestroyNow(IEnumerable<Object> objects)
        {
            var gameObjects = new List<GameObject>();
            var seen = new HashSet<GameObject>();
            var looseComponents = new List<Component>();
            var others = new List<Object>();
            foreach (Object o in objects)
            {
                if (o is null || o.IsDestroyed)
                {
                    continue;
                }
                if (o is GameObject go)
                {
                    foreach (GameObject g in Subtree(go))
                    {
                        if (seen.Add(g))
                        {
                            gameObjects.Add(g);
                        }
                    }
                }
                else if (o is Component c)
                {
                    looseComponents.Add(c);
                }
                else
                {
                    others.Add(o);
                }
            }
            looseComponents.RemoveAll(c => seen.Contains(c.gameObject));

            var components = new List<Component>();
            foreach (GameObject go in gameObjects)
            {
                components.AddRange(go.Components);
            }
            components.AddRange(looseComponents);

            foreach (Component c in components)
            {
                if (!c.IsDestroyed && c.EnableDelivered)
                {
                    c.EnableDelivered = false;
                    Call(c, MessagesOf(c.GetType()).OnDisable);
                }
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour);
                }
            }
            foreach (Component c in components)
            {
                if (!c.IsDestroyed && c.Awoken)
                {
                    Call(c, MessagesOf(c.GetType()).OnDestroy);
                }
            }

            foreach (Component c in looseComponents)
            {
                c.gameObject.Components.Remove(c);
                MarkDestroyed(c);
            }
            foreach (GameObject go in gameObjects)
            {
                Transform parent = go.transform.parent;
                if (!(parent is null) && !seen.Contains(parent.gameObject))
                {
                    go.transform.DetachFromParent();
                }
                // Includes anything added during the callbacks above.
                foreach (Component c in go.Components)
                {
                    MarkDestroyed(c);
                }
                MarkDestroyed(go);
            }
            foreach (Object o in others)
            {
                MarkDestroyed(o);
            }
            if (gameObjects.Count > 0 || looseComponents.Count > 0)
            {
                _gameObjects.RemoveAll(g => g.IsDestroyed);
                _components.RemoveAll(c => c.IsDestroyed);
                _loop.RemoveAll(c => c.IsDestroyed);
            }
        }

        private static void MarkDestroyed(Object o)
        {
            o.IsDestroyed = true;
            o.IsDestroyPending = false;
        }

        // ---- coroutines ----

        internal static void AddCoroutine(Coroutine coroutine)
        {
            _coroutines.Add(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (ReferenceEquals(co.Owner, owner))
                {
                    co.Stop();
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.IsDone)
                {
                    continue;
                }
                if (co.Owner.IsDestroyed || !co.Owner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                if (co.IsReady())
                {
                    co.Step();
                }
            }
            _coroutines.RemoveAll(c => c.IsDone);
        }

        // ---- the loop ----

        private static bool CanRun(Component c)
        {
            return !c.IsDestroyed && c.EnableDelivered && c.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            // Components enabled or added by another Start also start in this frame.
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (Component c in _loop.ToArray())
                {
                    if (c.Started || !CanRun(c))
                    {
                        continue;
                    }
                    any = true;
                    c.Started = true;
                    Call(c, MessagesOf(c.GetType()).Start);
                }
                if (!any)
                {
                    break;
                }
            }
        }

        private static void RunLoop(Func<Messages, MethodInfo> select)
        {
            foreach (Component c in _loop.ToArray())
            {
                if (c.Started && CanRun(c))
                {
                    Call(c, select(MessagesOf(c.GetType())));
                }
            }
        }

        private static void Call(Component c, MethodInfo method)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                // The return value is dropped. An IEnumerator Start therefore never runs its body
                // here, while Unity runs such a Start as a coroutine.
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static Messages MessagesOf(Type type)
        {
            if (_messages.TryGetValue(type, out Messages m))
            {
                return m;
            }
            m = new Messages
            {
                Awake = FindMessage(type, "Awake"),
                OnEnable = FindMessage(type, "OnEnable"),
                Start = FindMessage(type, "Start"),
                Update = FindMessage(type, "Update"),
                LateUpdate = FindMessage(type, "LateUpdate"),
                OnDisable = FindMessage(type, "OnDisable"),
                OnDestroy = FindMessage(type, "OnDestroy")
            };
            m.InLoop = m.Start != null || m.Update != null || m.LateUpdate != null;
            var order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
            m.Order = order?.order ?? 0;
            _messages[type] = m;
            return m;
        }

        // The most derived parameterless instance method of that name, whatever its visibility.
        private static MethodInfo FindMessage(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
                if (method != null && !method.IsAbstract && !method.ContainsGenericParameters)
                {
                    return method;
                }
            }
            return null;
        }

        // ---- scenes ----

        private static void CreateBaseScenes()
        {
            ActiveScene = new SceneRecord("");
            DontDestroyScene = new SceneRecord("DontDestroyOnLoad");
        }

        internal static void RequestSceneLoad(string name)
        {
            if (name == null || !_sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("[SceneManager] Escena '" + name + "' no registrada.");
                return;
            }
            _pendingScene = name;
        }

        // Single mode: every object outside DontDestroyOnLoad goes, then the scene is built.
        private static void LoadSceneNow(string name)
        {
            if (name == null || !_sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("[SceneManager] Escena '" + name + "' no registrada.");
                return;
            }
            DestroyNow(_gameObjects.Where(g => !g.IsDestroyed && g.transform.parent is null && g.OwnScene != DontDestroyScene).ToArray());
            UnityEngine.AI.NavMesh.ClearSurfaces();

            var record = new SceneRecord(name);
            ActiveScene = record;
            _building = true;
            try
            {
                build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _building = false;
            }

            // Awake then OnEnable per component, object by object in creation order; inactive ones wait.
            foreach (GameObject go in _gameObjects.ToArray())
            {
                if (go.IsDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.Components.ToArray())
                {
                    RefreshComponent(c);
                }
            }
            SceneManager.RaiseLoaded(new Scene(record), LoadSceneMode.Single);
        }

        private static void RunRuntimeInitializers()
        {
            // Only assemblies already loaded into the app domain are scanned. An assembly first
            // loaded after this point has its initializers skipped, while Unity covers every
            // player assembly.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || IsFrameworkAssembly(assembly))
                {
                    continue;
                }
                if (!_initializers.TryGetValue(assembly, out MethodInfo[] methods))
                {
                    methods = FindInitializers(assembly);
                    _initializers[assembly] = methods;
                }
                foreach (MethodInfo method in methods)
                {
                    try
                    {
                        method.Invoke(null, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }
        }

        private static MethodInfo[] FindInitializers(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            catch (Exception)
            {
                return new MethodInfo[0];
            }
            var result = new List<MethodInfo>();
            foreach (Type type in types)
            {
                if (type != null)
                {
                    result.AddRange(InitializerMethods(type));
                }
            }
            return result.ToArray();
        }

        private static IEnumerable<MethodInfo> InitializerMethods(Type type)
        {
            MethodInfo[] methods;
            try
            {
                methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            }
            catch (Exception)
            {
                yield break;
            }
            foreach (MethodInfo method in methods)
            {
                bool marked;
                try
                {
                    marked = method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false);
                }
                catch (Exception)
                {
                    marked = false;
                }
                // Any load type the attribute carries is not checked. Every marked static method
                // runs after the first scene, including ones Unity would run before the scene
                // loads, and each Start call runs them again, whereas Unity runs them once per
                // launch.
                if (marked && method.GetParameters().Length == 0 && !method.ContainsGenericParameters)
                {
                    yield return method;
                }
            }
        }

        private static bool IsFrameworkAssembly(Assembly assembly)
        {
            string name = assembly.GetName().Name ?? "";
            return name.StartsWith("System", StringComparison.Ordinal)
                || name.StartsWith("Microsoft", StringComparison.Ordinal)
                || name.StartsWith("Newtonsoft", StringComparison.Ordinal)
                || name.StartsWith("xunit", StringComparison.Ordinal)
                || name.StartsWith("testhost", StringComparison.Ordinal)
                || name == "mscorlib"
                || name == "netstandard";
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        private readonly SceneRecord _record;

        internal Scene(SceneRecord record)
        {
            _record = record;
        }

        public string name => _record?.Name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(EngineHost.ActiveScene);

        // The load happens at the end of the current frame.
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The mode argument is not used. Only single loading exists here, so Unity's additive
            // loading has no counterpart.
            EngineHost.RequestSceneLoad(sceneName);
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ResetEvents()
        {
            sceneLoaded = null;
        }
    }
}
