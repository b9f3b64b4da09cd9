// Stands in for the Unity engine: renderers, materials, textures, sprites, text meshes, cameras,
// canvases, colliders and particles. Nothing is drawn; values are stored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public enum TextAlignment
    {
        Left, Center, Right
    }

    public enum FontStyle
    {
        Normal, Bold, Italic, BoldAndItalic
    }

    public class Shader : Object
    {
        /// <summary>
        /// This never returns null: any name gives a new shader, while Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<string, object>(source._values);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public int renderQueue { get; set; } = 2000;

        T Get<T>(string name, T fallback) { object v; return _values.TryGetValue(name, out v) && v is T ? (T)v : fallback; }
        /// <summary>
        /// This is true only once a value has been set on this material, while Unity asks whether
        /// the shader declares the property.
        /// </summary>
        public bool HasProperty(string name) { return _values.ContainsKey(name); }
        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color()); }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { _values[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public bool isEmpty { get { return _values.Count == 0; } }
        public void Clear() { _values.Clear(); }
        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { object v; return _values.TryGetValue(name, out v) ? (Color)v : new Color(); }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public float GetFloat(string name) { object v; return _values.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            _values.Clear();
            foreach (KeyValuePair<string, object> e in other._values) _values[e.Key] = e.Value;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// The encoded image last loaded (its size is not decoded).
        internal byte[] imageBytes { get; set; }

        /// <summary>
        /// The bytes are kept but not decoded, so width and height keep their constructor values,
        /// while Unity resizes to the image; any non-empty array returns true.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            imageBytes = data;
            return data != null && data.Length > 0;
        }

        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3(size.x * 0.5f - pivot.x / pixelsPerUnit, size.y * 0.5f - pivot.y / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        /// pivot is in pixels from the rect's corner here as in Unity 5's Sprite.pivot; Create takes it normalised.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    public class Mesh : Object
    {
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class Renderer : Component
    {
        Material _instance;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity reports whether any camera renders the object, while here only the enabled flag
        /// and the hierarchy count.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Material sharedMaterial { get; set; }

        /// Like Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (_instance == null || sharedMaterial != _instance)
                {
                    _instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    sharedMaterial = _instance;
                }
                return _instance;
            }
            set
            {
                sharedMaterial = value;
                _instance = value;
            }
        }

        /// <summary>
        /// There is only one material slot: setting an array keeps only its first entry, and
        /// reading gives at most one.
        /// </summary>
        public Material[] sharedMaterials
        {
            get { return sharedMaterial != null ? new[] { sharedMaterial } : new Material[0]; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { sharedMaterials = value; }
        }

        /// World box: the local size (a sprite's, else zero) scaled and placed at the transform.
        public Bounds bounds
        {
            // Rotation is ignored, so a rotated object gets an unrotated box, while Unity boxes
            // the rotated shape.
            get { return new Bounds(transform.position + Vector3.Scale(LocalCenter(), transform.lossyScale), Vector3.Scale(LocalSize(), transform.lossyScale)); }
        }

        internal virtual Vector3 LocalCenter() { return Vector3.zero; }
        internal virtual Vector3 LocalSize() { return Vector3.zero; }

        readonly MaterialPropertyBlock _block = new MaterialPropertyBlock();
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(_block); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { _block.CopyFrom(properties); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        internal override Vector3 LocalCenter() { return sprite != null ? sprite.bounds.center : Vector3.zero; }
        internal override Vector3 LocalSize() { return sprite != null ? sprite.bounds.size : Vector3.zero; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> _positions = new List<Vector3> { Vector3.zero, Vector3.forward }; // Unity starts with two

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;

        public int numPositions
        {
            get { return _positions.Count; }
            set
            {
                while (_positions.Count < value) _positions.Add(Vector3.zero);
                if (_positions.Count > value) _positions.RemoveRange(value, _positions.Count - value);
            }
        }

        public void SetVertexCount(int count) { numPositions = count; }
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
        public void SetPositions(Vector3[] positions) { _positions.Clear(); _positions.AddRange(positions); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
        public Font font { get; set; }
        public bool richText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public float tabSize { get; set; } = 4f;
        public FontStyle fontStyle { get; set; }
    }

    /// <summary>
    /// No particles exist: particleCount stays 0, Emit, Simulate and Clear do nothing, and
    /// withChildren is ignored. time never advances, and playOnAwake does not start playback, so
    /// the system plays only after Play is called.
    /// </summary>
    public class ParticleSystem : Component
    {
        bool _playing;
        bool _paused;

        public bool isPlaying { get { return _playing && !_paused; } }
        public bool isPaused { get { return _paused; } }
        public bool isStopped { get { return !_playing && !_paused; } }
        public bool isEmitting { get { return isPlaying; } }
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public float playbackSpeed { get; set; } = 1f;
        public float duration { get; set; } = 5f;
        public int particleCount { get { return 0; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { _playing = true; _paused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { _playing = false; _paused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { if (_playing) _paused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
    }

    public class Camera : Behaviour
    {
        /// The first enabled camera (scenes built in code carry no MainCamera tag).
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }

        /// <summary>
        /// The aspect is fixed at 16:9 until set, while Unity derives it from the screen size.
        /// </summary>
        public float aspect { get; set; } = 16f / 9f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// Orthographic mapping of screen pixels to the world around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * w, c.y + (p.y / Screen.height * 2f - 1f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / w + 1f) * 0.5f * Screen.width, ((p.y - c.y) / h + 1f) * 0.5f * Screen.height, p.z - c.z);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        /// <summary>
        /// This is a zero-size box at position plus offset, and CircleCollider2D keeps it. Its
        /// radius is therefore ignored, and OverlapPoint hits only the exact centre, unlike Unity.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }
        public bool OverlapPoint(Vector2 point) { return bounds.Contains(new Vector3(point.x, point.y, bounds.center.z)); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }
}
