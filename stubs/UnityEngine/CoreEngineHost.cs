// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run; not a rebuild.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: drives the frames the engine would run, holds the live objects and sends the messages.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building, frame;
        static SceneData buildingScene;

        /// <summary>Registers a scene the game can load; build makes its objects.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) =>
            SceneManager.registered[buildIndex] = (name, build);

        public static IEnumerable<string> LoadedScenes => SceneManager.loaded.Select(s => s.name).ToArray();
        /// <summary>Every live GameObject, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToArray();

        public static void PressMouseButton(int button) => Input.pendingMouse.Add(button);
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        /// <summary>
        /// One frame: input, scene loads asked for between frames, Starts, physics (falling bodies, then
        /// triggers), Update, coroutines, LateUpdate, then the frame's destroys, scene loads and async steps.
        /// </summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Input.BeginFrame();
            SceneManager.RunPendingLoads();
            // Again until none is left, so what a Start makes also starts before this frame's physics.
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in Behaviours())
                    if (b.enabledSent && !b.started && !b.destroyed)
                    {
                        any = b.started = true;
                        if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                    }
            }
            Physics.Simulate(Time.deltaTime);
            foreach (var b in Behaviours()) if (b.started && b.enabledSent && !b.destroyed) Send(b, "Update");
            foreach (var c in coroutines.ToArray()) if (!c.done && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var b in Behaviours()) if (b.started && b.enabledSent && !b.destroyed) Send(b, "LateUpdate");
            var due = pendingDestroys.FindAll(d => d.at <= Time.now + 1e-6);
            pendingDestroys.RemoveAll(d => d.at <= Time.now + 1e-6);
            foreach (var d in due) DestroyNow(d.obj);
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Destroys everything at once, forgets the scenes, and puts time, input and prefs back to the start.</summary>
        public static void Reset()
        {
            building = 0;
            deferred.Clear();
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent is null) DestroyTree(go);
            foreach (var go in objects) Kill(go); // made while tearing down
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            SceneManager.Clear();
            Physics.touching.Clear();
            Input.pendingMouse.Clear();
            Input.pendingKeys.Clear();
            Input.EndFrame();
            frame = 0;
            Time.now = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            PlayerPrefs.Reload();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                foreach (var c in go.components)
                    if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        internal static void Register(GameObject go)
        {
            go.scene = buildingScene ?? SceneManager.active;
            objects.Add(go);
        }

        /// <summary>Runs a scene builder; Awake/OnEnable of what it makes wait until it returns.</summary>
        internal static void Build(Action build, SceneData scene)
        {
            var outer = buildingScene;
            building++;
            buildingScene = scene;
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; buildingScene = outer; }
            if (building > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var go in list) Refresh(go);
        }

        /// <summary>Sends whatever Awake/OnEnable/OnDisable the object and its children now owe.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            if (building > 0) { deferred.Add(go); return; }
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b) RefreshBehaviour(b);
            foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        static void RefreshBehaviour(MonoBehaviour b)
        {
            var go = b.gameObject;
            if (b.destroyed || go.dying) return;
            if (!go.activeInHierarchy)
            {
                StopCoroutines(b);
                if (b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable"); }
                return;
            }
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            bool on = b.enabled && go.activeInHierarchy && !b.destroyed && !go.dying;
            if (on && !b.enabledSent) { b.enabledSent = true; Send(b, "OnEnable"); }
            else if (!on && b.enabledSent && !b.destroyed) { b.enabledSent = false; Send(b, "OnDisable"); }
        }

        /// <summary>Calls the named method (any access, declared on the class or a base) if it has one; exceptions are logged.</summary>
        internal static object Send(MonoBehaviour b, string message, object arg = null)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, message), out var m))
            {
                int count = arg == null ? 0 : 1;
                for (var k = type; m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == count && !x.IsGenericMethodDefinition);
                methods[(type, message)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds _ => frame > c.frame && Time.now >= c.resumeAt - 1e-6,
            Coroutine w => w.done && frame > c.frame,
            AsyncOperation op => op.isDone && frame > c.frame,
            _ => frame > c.frame,
        };

        /// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
        internal static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                var w = c.waiter;
                c.waiter = null;
                if (w != null && !w.done && ReferenceEquals(w.wait, c)) Advance(w);
                return;
            }
            c.frame = frame;
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds s) c.resumeAt = Time.now + s.seconds;
            if (c.wait is IEnumerator nested) c.wait = c.owner.StartCoroutine(nested);
            if (c.wait is Coroutine inner && !inner.done) inner.waiter = c;
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is not null && !obj.destroyed) pendingDestroys.Add((obj, Time.now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go: DestroyTree(go); break;
                case Transform t: Debug.LogError("Destroying the Transform of '" + t.name + "' is not allowed"); break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        StopCoroutines(b);
                        if (b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable"); }
                        if (b.awoken) Send(b, "OnDestroy");
                    }
                    RemoveRef(c.gameObject.components, c);
                    c.destroyed = true;
                    break;
                default: obj.destroyed = true; break;
            }
        }

        /// <summary>OnDisable, then OnDestroy, over the object and its children; then they are gone.</summary>
        static void DestroyTree(GameObject go)
        {
            var all = new List<GameObject>();
            void Collect(GameObject g) { all.Add(g); foreach (var t in g.transform.children) Collect(t.gameObject); }
            Collect(go);
            foreach (var g in all) g.dying = true;
            foreach (var g in all)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    StopCoroutines(b);
                    if (b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable"); }
                }
            foreach (var g in all)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken) Send(b, "OnDestroy");
            if (go.transform.parent is not null) RemoveRef(go.transform.parent.children, go.transform);
            foreach (var g in all) { RemoveRef(objects, g); Kill(g); }
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
        }

        static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.scene = SceneManager.dontDestroy;
        }

        /// <summary>
        /// Instantiate: copies the GameObject (or a component's GameObject) with its children and components.
        /// Each component is made with its constructor, then its serialized fields are copied, references
        /// into the copied tree pointed at the copies. Awake/OnEnable follow once all is copied.
        /// Without a position the copy keeps the original's world pose (no parent) or its local pose (under parent).
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or component.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(source, map);
            copy._activeSelf = false; // quiet until everything is in place
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);
            copy.name = source.name + "(Clone)";
            var t = copy.transform;
            if (parent is not null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation; }
            else if (parent is null) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            copy._activeSelf = source.activeSelf;
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go._activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(n);
                    map[c] = n;
                }
            go._activeSelf = false;
            foreach (var child in source.transform.children) CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            go._activeSelf = source.activeSelf;
            return go;
        }

        const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var k = type; k != null && k != typeof(Component) && k != typeof(object); k = k.BaseType)
                foreach (var f in k.GetFields(AllFields))
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        /// <summary>As Unity stores it: public or [SerializeField] (any field of the engine's own types), not static, readonly or [NonSerialized].</summary>
        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || IsEngine(f.DeclaringType))
            && Storable(f.FieldType, true);

        static bool Storable(Type t, bool collections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsArray) return collections && t.GetArrayRank() == 1 && Storable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return collections && Storable(t.GetGenericArguments()[0], false);
            return IsEngine(t) && t.IsValueType
                || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return array;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map, depth));
                    return list;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || IsEngine(t) && t.IsValueType) return v;
            if (depth >= 10) return t.IsValueType ? v : null;
            var copy = t.IsValueType || t.GetConstructor(AllFields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }
}
