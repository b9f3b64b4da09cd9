// Stands in for the Unity engine: GameObject, Component and Behaviour (hierarchy, activation, component lookups).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._go = this;
            _components.Add(_transform);
            Engine._gameObjects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored as the layer in this stub, unlike Unity, which logs an error and keeps
        /// the old layer when the value is outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._go._activeSelf) return false;
                return !_destroyed;
            }
        }

        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            // Calling SetActive on a destroyed object returns silently here, whereas Unity throws
            // a MissingReferenceException when a destroyed GameObject is used.
            if (_activeSelf == value || _destroyed) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        /// <summary>
        /// T is not constrained here, so a type that is neither a Component nor an interface just
        /// gives default, unlike Unity, which throws an ArgumentException for such a type.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t && !c._destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { List<T> l = new List<T>(); Collect(this, false, true, l); return l.ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { T[] all = GetComponentsInChildren<T>(includeInactive); return all.Length > 0 ? all[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(this, includeInactive, false, l); return l.ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                T c = t._go.activeInHierarchy ? t._go.GetComponent<T>() : default(T);
                if (c != null) return c;
            }
            return default(T);
        }

        // Depth first, this object first; inactive objects are skipped unless asked for.
        static void Collect<T>(GameObject g, bool includeInactive, bool selfOnly, List<T> into)
        {
            if (!selfOnly && !includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g._components)
                if (c is T t && !c._destroyed) into.Add(t);
            if (selfOnly) return;
            foreach (Transform child in g._transform._children) Collect(child._go, includeInactive, false, into);
        }

        // Active objects only: "A/B" follows a path (leading '/' = from a root), a plain name matches anywhere.
        public static GameObject Find(string name) { return Engine.Lookup(name, true); }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return (object)_go == null ? null : _go._transform; } }

        internal override string GetName() { return (object)_go == null ? base.GetName() : _go.name; }
        internal override void SetName(string value) { if ((object)_go == null) base.SetName(value); else _go.name = value; }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        // Turning a MonoBehaviour on or off on an active object sends OnEnable / OnDisable.
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && (object)_go != null && _go.activeInHierarchy; } }
    }
}
