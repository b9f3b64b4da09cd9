// Stands in for the Unity engine: Object (Unity's "fake null", Destroy, Instantiate, Find...), ScriptableObject,
// TextAsset and the class attributes the engine reads (RequireComponent, ExecuteInEditMode, DisallowMultipleComponent).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return _name ?? ""; }
        internal virtual void SetName(string value) { _name = value; }

        // A destroyed Object compares equal to null, like in Unity.
        internal static bool IsNull(Object o) { return (object)o == null || o._destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override string ToString() { return _destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        // Destroy happens at the end of the frame; DestroyImmediate now.
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine._pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// This does nothing in this stub. Unity marks the object so that it survives later scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, rotation); }

        // Only objects that are active in the hierarchy (and live ScriptableObjects) are found.
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
        public static Object FindObjectOfType(Type type) { List<Object> all = Engine.FindAll(type); return all.Count > 0 ? all[0] : null; }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type).ToArray(); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.FillSerialized(so, 0);
            Engine.AddScriptable(so);
            return so;
        }
    }

    public class TextAsset : Object
    {
        string _text;
        public TextAsset() { }
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text ?? ""; } }
        /// <summary>
        /// The text is encoded back to UTF-8 here. Unity instead gives the raw bytes of the asset
        /// file.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
        public override string ToString() { return text; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
