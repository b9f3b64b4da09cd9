// Stands in for the Unity engine: the frame loop, message dispatch, activation, Destroy/Instantiate and the
// serializer's part, plus the public StandIn API that the host and the tests drive the engine with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal sealed class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal double at;
            internal bool done;
        }

        internal static readonly List<GameObject> _gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> _scriptables = new List<ScriptableObject>();
        internal static readonly List<Coroutine> _routines = new List<Coroutine>();
        internal static readonly List<Invocation> _invokes = new List<Invocation>();
        internal static readonly List<Object> _pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
        internal static long _endOfFramePass;
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static GameObject _pressed;

        /// <summary>Called by SceneManager.LoadScene(name).</summary>
        public static Action<string> SceneLoadRequested { get; set; }
        /// <summary>The last scene name asked for.</summary>
        public static string LoadedScene { get; internal set; }
        /// <summary>The last WWW made: the request it sent (url), then its reply or error.</summary>
        public static WWW LastRequest { get; internal set; }

        // ---------------------------------------------------------------- public API

        /// <summary>
        /// Destroys everything and clears the registries, Time, Input, resources and the scene record; PlayerPrefs stay in
        /// their product's file and are read from it again, as at a start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in _gameObjects.ToArray())
                if (!g._destroyed && (object)g._transform._parent == null) DestroyNow(g);
            foreach (ScriptableObject so in _scriptables.ToArray()) DestroyNow(so);
            _gameObjects.Clear();
            _behaviours.Clear();
            _scriptables.Clear();
            _routines.Clear();
            _invokes.Clear();
            _pendingDestroy.Clear();
            _resources.Clear();
            LoadedScene = null;
            LastRequest = null;
            _pressed = null;
            _endOfFramePass = 0;
            Time._time = Time._unscaledTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input._held = false;
            Input._downFrame = Input._upFrame = -1;
            Input.mousePosition = Vector3.zero;
            PlayerPrefs._product = null;
        }

        /// <summary>Fresh PlayerPrefs, as on a new device: none in memory and every product's saved file deleted.</summary>
        public static void ResetPlayerPrefs()
        {
            PlayerPrefs._values.Clear();
            PlayerPrefs._product = null;
            foreach (string product in Directory.GetDirectories(Path.GetDirectoryName(Application.persistentDataPath)))
                File.Delete(Path.Combine(product, PlayerPrefs.FileName));
        }

        /// <summary>One frame of 1/60 s: Start, Update, coroutines, Invoke, animators, LateUpdate, end-of-frame coroutines, Destroy.</summary>
        public static void Step()
        {
            // Start reaches only the behaviours registered before this pass, so one added by a
            // Start call waits for the next Step. No FixedUpdate is ever sent here, unlike Unity,
            // which calls it on its fixed timestep alongside Update.
            int n = _behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = _behaviours[i];
                if (b._destroyed || b._started || !b._onEnabled) continue;
                b._started = true;
                Message(b, "Start");
            }
            Each(b => b._update);
            RunRoutines(false);
            n = _invokes.Count;
            for (int i = 0; i < n; i++)
            {
                Invocation v = _invokes[i];
                if (v.done || Time._time < v.at - 1e-6) continue;
                v.done = true;
                if (Object.IsNull(v.target)) continue;
                if (FindMethod(v.target.GetType(), v.method, 0) == null) Debug.LogError("Trying to Invoke method: " + v.target.GetType().Name + "." + v.method + " couldn't be called.");
                else Call(v.target, v.method);
            }
            _invokes.RemoveAll(v => v.done);
            AnimatorSetup.Tick();
            Each(b => b._lateUpdate);
            _endOfFramePass++;
            RunRoutines(true);
            while (_pendingDestroy.Count > 0)
            {
                Object[] list = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Prune();
            // In Unity a frame takes real time of its own. Here simulated time would run far ahead
            // of a real network reply, so each frame also waits one step of wall time while any
            // WWW is still in flight.
            if (WWW._inFlight > 0) System.Threading.Thread.Sleep((int)(Time.Step * 1000));    // real time while a request is out
            Time._unscaledTime += Time.Step;
            Time._time += Time.Step * Time.timeScale;
            Time.frameCount++;
        }

        /// <summary>Steps until the (unscaled) simulated time has advanced by the given seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / Time.Step - 1e-6); i > 0; i--) Step();
        }

        public static void Press(GameObject go)
        {
            Input._held = true;
            Input._downFrame = Time.frameCount;
            _pressed = go;
            // The caller names the object under the pointer, and Input.mousePosition is left
            // unchanged. Unity instead finds the target by casting a ray from the pointer
            // position.
            if (Hit(go)) Broadcast(go, "OnMouseDown");
        }

        // Input.GetMouseButtonUp(0) stays true until the next Step has run.
        public static void Release(GameObject go)
        {
            Input._held = false;
            Input._upFrame = Time.frameCount;
            if (Hit(go))
            {
                Broadcast(go, "OnMouseUp");
                if (_pressed == go) Broadcast(go, "OnMouseUpAsButton");
                Broadcast(go, "OnMouseOver");
            }
            _pressed = null;
        }

        // The mouse reaches an object through its collider: none while all its colliders are off.
        static bool Hit(GameObject go)
        {
            Collider2D[] colliders = go.GetComponents<Collider2D>();
            // Only 2D colliders are checked, and an object with none at all still counts as hit.
            // Unity sends mouse messages only to an object whose enabled collider lies under the
            // pointer.
            return colliders.Length == 0 || Array.Exists(colliders, c => c.enabled);
        }

        public static void Click(GameObject go)
        {
            Press(go);
            Step();
            Release(go);
        }

        /// <summary>Root objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> Roots { get { return _gameObjects.FindAll(g => !g._destroyed && (object)g._transform._parent == null); } }

        /// <summary>"A/B/C" from a root (or from any object named A), or an object name anywhere, inactive included.</summary>
        public static GameObject Find(string pathOrName) { return Lookup(pathOrName, false); }

        /// <summary>Sets a field or property of any access, walking base types (a Type as target: a static member).</summary>
        public static void Set(object target, string field, object value)
        {
            MemberInfo m = Member(target, field);
            object inst = target is Type ? null : target;
            if (m is FieldInfo f) f.SetValue(inst, Fit(value, f.FieldType));
            else ((PropertyInfo)m).SetValue(inst, Fit(value, ((PropertyInfo)m).PropertyType));
        }

        public static T Get<T>(object target, string field)
        {
            MemberInfo m = Member(target, field);
            object inst = target is Type ? null : target;
            return (T)(m is FieldInfo f ? f.GetValue(inst) : ((PropertyInfo)m).GetValue(inst));
        }

        /// <summary>Calls the method on every MonoBehaviour of the object, like an animation event or GameObject.SendMessage.</summary>
        public static void SendMessage(GameObject go, string method, params object[] args)
        {
            bool found = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
                int argc = FindMethod(c.GetType(), method, args.Length) != null ? args.Length : FindMethod(c.GetType(), method, 0) != null ? 0 : -1;
                if (argc < 0) continue;
                found = true;
                Message(mb, method, argc == 0 ? new object[0] : args);
            }
            if (!found) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        /// <summary>What Resources.Load(path) returns.</summary>
        public static void AddResource(string path, Object asset) { _resources[path] = asset; }

        // ---------------------------------------------------------------- messages

        static bool IsCoreType(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // Most-derived declaration first, any accessibility (so overrides and `new` methods win).
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            (Type, string, int) key = (type, name, argc);
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && !IsCoreType(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Inst))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            _methods[key] = found;
            return found;
        }

        // An exception is printed like Unity does and the frame goes on.
        internal static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        // A message that returns an IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static void Message(object target, string method, params object[] args)
        {
            if (FindMethod(target.GetType(), method, args.Length) == null) return;
            object r = Call(target, method, args);
            if (r is IEnumerator e && target is MonoBehaviour mb && !mb._destroyed) mb.StartCoroutine(e);
        }

        // To the active, enabled MonoBehaviours of one object (mouse messages).
        internal static void Broadcast(GameObject go, string method)
        {
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && mb._onEnabled && !mb._destroyed && go.activeInHierarchy) Message(mb, method);
        }

        static void Each(Func<MonoBehaviour, MethodInfo> pick)
        {
            int n = _behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = _behaviours[i];
                MethodInfo m = pick(b);
                if (m == null || b._destroyed || !b._started || !b._onEnabled) continue;
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            int n = _routines.Count;
            for (int i = 0; i < n; i++)
                if (_routines[i].Ready(endOfFrame)) _routines[i].Advance();
            _routines.RemoveAll(c => c._done);
        }

        // Something yielded that is waited on while keepWaiting (CustomYieldInstruction, WWW) or until isDone.
        internal static Func<bool> KeepWaiting(object y)
        {
            if (y is CustomYieldInstruction c) return () => c.keepWaiting;
            if (y is AsyncOperation a) return () => !a.isDone;
            PropertyInfo p = y.GetType().GetProperty("keepWaiting", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.PropertyType == typeof(bool)) return () => (bool)p.GetValue(y);
            p = y.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.PropertyType == typeof(bool)) return () => !(bool)p.GetValue(y);
            return null;
        }

        // ---------------------------------------------------------------- activation

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (active) Activate(go);
            else Deactivate(go);
        }

        // Awake (once) and OnEnable, this object first, then its active children.
        static void Activate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb._destroyed) Wake(mb);
            }
            foreach (Transform t in go._transform._children.ToArray())
                if (t._go.activeInHierarchy) Activate(t._go);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Message(mb, "Awake");
            }
            if (mb._enabled && !mb._onEnabled && !mb._destroyed && mb._go.activeInHierarchy)
            {
                mb._onEnabled = true;
                Message(mb, "OnEnable");
            }
        }

        // OnDisable, and the coroutines of the object and its children stop.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                mb.StopAllCoroutines();
                if (!mb._onEnabled) continue;
                mb._onEnabled = false;
                Message(mb, "OnDisable");
            }
            foreach (Transform t in go._transform._children.ToArray())
                if (t._go._activeSelf) Deactivate(t._go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb._destroyed || (object)mb._go == null || !mb._awoken || !mb._go.activeInHierarchy) return;
            if (mb._enabled && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Message(mb, "OnEnable");
            }
            else if (!mb._enabled && mb._onEnabled)
            {
                mb._onEnabled = false;
                Message(mb, "OnDisable");
            }
        }

        // ---------------------------------------------------------------- objects

        static void Register(MonoBehaviour mb)
        {
            mb._update = FindMethod(mb.GetType(), "Update", 0);
            mb._lateUpdate = FindMethod(mb.GetType(), "LateUpdate", 0);
            _behaviours.Add(mb);
        }

        internal static void AddScriptable(ScriptableObject so)
        {
            _scriptables.Add(so);
            Message(so, "Awake");
            Message(so, "OnEnable");
        }

        // [RequireComponent] types first; serialized fields filled; Awake/OnEnable at once on an active object.
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go._transform is RectTransform)) ToRectTransform(go);
                return go._transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && !t.IsAbstract && go.GetComponent(t) == null) AddComponent(go, t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c._go = go;
            FillSerialized(c, 0);
            go._components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Register(mb);
                if (go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void ToRectTransform(GameObject go)
        {
            Transform old = go._transform;
            RectTransform r = new RectTransform { _go = go, _localPosition = old._localPosition, _localRotation = old._localRotation, _localScale = old._localScale };
            r._parent = old._parent;
            if ((object)old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = r;
            foreach (Transform child in old._children) { child._parent = r; r._children.Add(child); }
            go._components[0] = r;
            go._transform = r;
            old._destroyed = true;
        }

        static List<GameObject> Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform t in go._transform._children) Subtree(t._go, into);
            return into;
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in Subtree(go, new List<GameObject>()))
                    foreach (Component c in g._components.ToArray())
                        if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Message(mb, "OnDestroy");
                go._transform.Attach(null);
                foreach (GameObject g in Subtree(go, new List<GameObject>()))
                {
                    g._destroyed = true;
                    foreach (Component c in g._components)
                    {
                        c._destroyed = true;
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
            }
            else if (o is Transform)
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb._onEnabled) { mb._onEnabled = false; Message(mb, "OnDisable"); }
                    if (mb._awoken) Message(mb, "OnDestroy");
                }
                c._go._components.Remove(c);
                c._destroyed = true;
            }
            else
            {
                if (o is ScriptableObject) { Message(o, "OnDisable"); Message(o, "OnDestroy"); }
                o._destroyed = true;
            }
        }

        internal static void Prune()
        {
            _gameObjects.RemoveAll(g => g._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
            _scriptables.RemoveAll(s => s._destroyed);
        }

        // Objects active in the hierarchy (and live ScriptableObjects), in creation order.
        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in _gameObjects)
            {
                if (g._destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g._components)
                    if (type.IsInstanceOfType(c) && !c._destroyed) found.Add(c);
            }
            foreach (ScriptableObject so in _scriptables)
                if (type.IsInstanceOfType(so) && !so._destroyed) found.Add(so);
            return found;
        }

        // Roots first, then any object whose name starts the path; a leading '/' means roots only.
        internal static GameObject Lookup(string path, bool activeOnly)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Trim('/').Split('/');
            string rest = parts.Length > 1 ? string.Join("/", parts, 1, parts.Length - 1) : null;
            for (int pass = 0; pass < (path.StartsWith("/") ? 1 : 2); pass++)
                foreach (GameObject g in _gameObjects)
                {
                    if (g._destroyed || g.name != parts[0] || (pass == 0) != ((object)g._transform._parent == null)) continue;
                    Transform t = rest == null ? g._transform : g._transform.Find(rest);
                    if ((object)t != null && (!activeOnly || t._go.activeInHierarchy)) return t._go;
                }
            return null;
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject src = original as GameObject ?? (original as Component)?._go;
            if ((object)src == null)
            {
                Object copy = (Object)Blank(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) AddScriptable(so);
                return copy;
            }
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            root._transform._localPosition = position ?? src._transform.position;
            root._transform._localRotation = rotation ?? src._transform.rotation;
            foreach (KeyValuePair<Object, Object> kv in map)
            {
                if (!(kv.Key is Component c) || c is Transform) continue;
                CopyFields(c, kv.Value, map, 0);
                if (c is Behaviour b) ((Behaviour)kv.Value)._enabled = b._enabled;
                if (kv.Value is Animator a && a._setup != null) AnimatorSetup._cloned.Add(a);
            }
            root._activeSelf = src._activeSelf;
            if (root.activeInHierarchy) Activate(root);
            return map[original];
        }

        // The clone's objects and components, not yet awake (the root stays inactive until its fields are copied).
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, src._transform is RectTransform);
            g._activeSelf = (object)parent != null && src._activeSelf;
            g.layer = src.layer;
            Transform t = g._transform, s = src._transform;
            t._localPosition = s._localPosition;
            t._localRotation = s._localRotation;
            t._localScale = s._localScale;
            if (s is RectTransform sr) { ((RectTransform)t).sizeDelta = sr.sizeDelta; ((RectTransform)t).pivot = sr.pivot; }
            t.Attach(parent);
            map[src] = g;
            map[s] = t;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n._go = g;
                g._components.Add(n);
                map[c] = n;
                if (n is MonoBehaviour mb) Register(mb);
            }
            foreach (Transform child in s._children) CloneTree(child._go, t, map);
            return g;
        }

        static object Blank(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // The project's fields as Unity's serializer copies them; the stand-in's own engine types copy every field.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); !IsCoreType(t); t = t.BaseType)
            {
                bool engine = t.Assembly == EngineAssembly;
                foreach (FieldInfo f in t.GetFields(Inst))
                    if (!f.IsLiteral && (engine || IsSerialized(f))) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            }
        }

        // Objects inside the cloned hierarchy point at their clones; arrays, lists and serializable values are copied.
        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 7) return v;
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                if (a.Rank == 1)
                    for (int i = 0; i < n.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic")
            {
                if (v is IDictionary d)
                {
                    IDictionary n = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry e in d) n[e.Key] = CloneValue(e.Value, map, depth + 1);
                    return n;
                }
                if (v is IList l)
                {
                    IList n = (IList)Activator.CreateInstance(t);
                    foreach (object x in l) n.Add(CloneValue(x, map, depth + 1));
                    return n;
                }
                return Activator.CreateInstance(t, v);
            }
            if (t.Assembly == EngineAssembly ? t.IsValueType : !SerializableType(t)) return v;
            object copy = t.IsValueType ? v : t.Assembly == EngineAssembly ? RuntimeHelpers.GetUninitializedObject(t) : Blank(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---------------------------------------------------------------- serialized fields

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (IsList(t)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == EngineAssembly) return !t.IsInterface;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        // Like Unity's serializer on a new component: arrays empty, lists and serializable classes new, strings "".
        internal static void FillSerialized(object obj, int depth)
        {
            if (depth > 7) return;
            for (Type t = obj.GetType(); t != null && t.Assembly != EngineAssembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Inst))
                {
                    if (!IsSerialized(f)) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(obj);
                    if (v == null)
                    {
                        v = NewValue(ft, depth);
                        if (v != null) f.SetValue(obj, v);
                    }
                    else if (!(v is Object) && !(v is string) && !ft.IsPrimitive && !ft.IsEnum && !ft.IsArray && !IsList(ft) && ft.Assembly != EngineAssembly)
                    {
                        FillSerialized(v, depth + 1);
                        if (ft.IsValueType) f.SetValue(obj, v);
                    }
                }
        }

        static object NewValue(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface
                || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            object v = Activator.CreateInstance(t, true);
            if (!IsList(t) && t.Assembly != EngineAssembly) FillSerialized(v, depth + 1);
            return v;
        }

        // ---------------------------------------------------------------- reflection helpers for scene builders

        static MemberInfo Member(object target, string name)
        {
            const BindingFlags all = Inst | BindingFlags.Static;
            Type type = target as Type ?? target.GetType();
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo m = (MemberInfo)t.GetField(name, all) ?? t.GetProperty(name, all);
                if (m != null) return m;
            }
            throw new MissingMemberException(type.FullName, name);
        }

        // Converts what a scene builder passes: GameObject <-> component, sequences to arrays/lists, numbers, enums.
        static object Fit(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (v is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            if (v is Component c && t == typeof(GameObject)) return c.gameObject;
            if (v is IEnumerable e && !(v is string) && (t.IsArray || IsList(t)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList l = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (object x in e) l.Add(Fit(x, et));
                if (!t.IsArray) return l;
                Array a = Array.CreateInstance(et, l.Count);
                l.CopyTo(a, 0);
                return a;
            }
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, v);
            return Convert.ChangeType(v, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
        }
    }
}
