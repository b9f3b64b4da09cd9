/*
 * Keeps a TextMesh inside a target box by rescaling its character size. Wrapped TextMesh settings
 * are mirrored in serialized fields and pushed to the TextMesh by the properties. Several setters
 * call FormatText, which refreshes the cached target box and runs ResizeContent. Awake fetches the
 * components, pulls the TextMesh's current settings into the fields, then writes them back and
 * formats. LateUpdate passes text changed directly on the TextMesh through the text setter, so the
 * size is recomputed, and ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
    [ExecuteInEditMode, RequireComponent(typeof(TextMesh))]
    public class TextMeshOverflowResizer : MonoBehaviour
    {
        [SerializeField, Tooltip("Text.")]
        protected string _text;

        [SerializeField, Tooltip("Offset Z. [Default = 0f]")]
        protected float _offsetZ;

        [SerializeField, Tooltip("Alignment. [Default = TextAlignment.Left]")]
        protected TextAlignment _alignment;

        [SerializeField, Tooltip("Font size. [Default = 0]")]
        protected int _fontSize;

        [SerializeField, Tooltip("Font style. [Default = FontStyle.Normal]")]
        protected FontStyle _fontStyle;

        [SerializeField, Tooltip("Font.")]
        protected Font _font;

        [SerializeField, Tooltip("Material")]
        protected Material _material;

        [SerializeField, Tooltip("Is debug mode? [Default = false]")]
        protected bool _isDebugMode;

        /// <summary>
        /// Writes sharedMaterial, so the asset is assigned directly rather than as a per-renderer
        /// instance.
        /// </summary>
        public Material material
        {
            get { return _material; }
            set 
            { 
                _material = value;
                _meshRenderer.sharedMaterial = value;
            }
        }

        protected MeshRenderer _meshRenderer;
        protected TextMesh _textMesh;

        [SerializeField, Tooltip("Text bounds. [Default = Vector2(2f, 1f)]")]
        protected Vector2 _targetBoundsInput = new Vector2(2f, 1f);
        [SerializeField, Tooltip("Character size. [Default = 0.1f]")]
        protected float _characterSize = 0.1f;
        [SerializeField, Tooltip("Maximum character size. Defaults to character size on attach.")]
        protected float _maxCharacterSize = -1f;
        [SerializeField, Tooltip("Minimum character size. [Default = 0.0001f]")]
        protected float _minCharacterSize = 0.0001f;
        [SerializeField, Tooltip("Line spacing. [Default = 1f]")]
        protected float _lineSpacing = 1f;
        [SerializeField, Tooltip("Tap size. [Default = 4f]")]
        protected float _tabSize = 4f;
        [SerializeField, Tooltip("Rich text. [Default = true]")]
        protected bool _richText = true;
        [SerializeField, Tooltip("Colour, [Default = Color.white]")]
        protected Color _color = Color.white;
        [SerializeField, Tooltip("Optimize mesh renderer. [Default = true]")]
        protected bool _optimizeMeshRender = true;

        /// <summary>
        /// Cached copy of _targetBoundsInput, rebuilt in FormatText only when the input differs.
        /// </summary>
        protected TargetBounds _targetBounds = new TargetBounds(2f, 1f);

        public string text
        {
            get { return _text; }
            // GetRequiredComponents runs first because other scripts may set the text before Awake
            // has cached the components.
            set { _text = value; GetRequiredComponents(); _textMesh.text = value; FormatText(); }
        }

        public float offsetZ
        {
            get { return _textMesh.offsetZ; }
            set { _textMesh.offsetZ = value; _offsetZ = value; }
        }

        /// <summary>
        /// Write-only; the value is only a starting size that ResizeContent may replace at once.
        /// </summary>
        public float characterSize
        {
            set { _characterSize = value; FormatText(); }
        }

        public float lineSpacing
        {
            get { return _textMesh.lineSpacing; }
            set { _textMesh.lineSpacing = value; _lineSpacing = value; FormatText(); }
        }

        public TextAnchor anchor
        {
            get { return _textMesh.anchor; }
            set { _textMesh.anchor = value; }
        }

        public TextAlignment alignment
        {
            get { return _textMesh.alignment; }
            set { _textMesh.alignment = value; _alignment = value; FormatText(); }
        }

        public float tabSize
        {
            get { return _textMesh.tabSize; }
            set { _textMesh.tabSize = value; _tabSize = value; FormatText(); }
        }

        public int fontSize
        {
            get { return _textMesh.fontSize; }
            set { _textMesh.fontSize = value; _fontSize = value; FormatText(); }
        }

        public FontStyle fontStyle
        {
            get { return _textMesh.fontStyle; }
            set { _textMesh.fontStyle = value; _fontStyle = value; }
        }

        public bool richText
        {
            get { return _textMesh.richText; }
            set { _textMesh.richText = value; _richText = value; }
        }

        public Font font
        {
            get { return _textMesh.font; }
            set { _textMesh.font = value; _font = value; FormatText(); }
        }

        public Color color
        {
            get { return _textMesh.color; }
            set { _textMesh.color = value; _color = value; }
        }

        protected virtual void Awake()
        {
            GetRequiredComponents();
            GetDefaultValues();
            ApplyWrappedValues();
        }

        protected virtual void ApplyWrappedValues()
        {
            _textMesh.offsetZ = _offsetZ;
            _textMesh.lineSpacing = _lineSpacing;
            // The anchor is forced to LowerLeft in both initialisation paths, though the anchor
            // setter can still change it afterwards.
            if (_textMesh.anchor != TextAnchor.LowerLeft)
            {
                _textMesh.anchor = TextAnchor.LowerLeft;
            }
            _textMesh.alignment = _alignment;
            _textMesh.tabSize = _tabSize;
            _textMesh.fontSize = _fontSize;
            _textMesh.fontStyle = _fontStyle;
            _textMesh.richText = _richText;
            _textMesh.font = _font;
            // The font's material is used only when the renderer has no material of its own.
            if (_font != null && _meshRenderer.sharedMaterial == null)
            {
                _meshRenderer.sharedMaterial = _font.material;
            }
            _textMesh.color = _color;
            _textMesh.text = _text;

            FormatText();
        }

        protected virtual void FormatText()
        {
            GetRequiredComponents();

            if (_targetBoundsInput.x != _targetBounds.x || _targetBoundsInput.y != _targetBounds.y)
            {
                _targetBounds = new TargetBounds(_targetBoundsInput.x, _targetBoundsInput.y);
            }

            ResizeContent();
        }

        protected virtual void ResizeContent()
        {
            // Each ratio is the rendered half-size over the target half-size in world units; a
            // value above 1 means the text overflows on that axis.
            float differenceX = _meshRenderer.bounds.extents.x / (_targetBounds.extents.x * transform.lossyScale.x);
            float differenceY = _meshRenderer.bounds.extents.y / (_targetBounds.extents.y * transform.lossyScale.y);
            float difference = 0f;
            // Picking the smaller reciprocal picks the larger ratio, so the tighter axis decides.
            // For example, a 2 by 1 target at scale 1 gives extents 1 and 0.5; rendered extents 2
            // and 0.25 give ratios 2 and 0.5, so 2 wins and size 0.1 becomes 0.05.
            difference = (1 / differenceX) < (1 / differenceY) ? differenceX : differenceY;
            float potentialSize = _textMesh.characterSize / difference;
            // Holds the result between _minCharacterSize and _maxCharacterSize. Empty text gives
            // zero extents and a zero ratio, so a positive current size goes to the maximum.
            potentialSize = Mathf.Clamp(potentialSize, _minCharacterSize, _maxCharacterSize);
            // A non-positive result leaves the previous size in place.
            if (potentialSize > 0f)
            {
                _characterSize = potentialSize;  
            }
            
            _textMesh.characterSize = _characterSize;
        }

        protected virtual void LateUpdate()
        {
            // A resize happens only when the text differs, not on every frame.
            if (_text != _textMesh.text)
            {
                text = _textMesh.text;
            }
        }

        protected virtual void GetRequiredComponents()
        {
            // Lazy lookup: each component is fetched once and then kept.
            if (_textMesh == null)
            {
                _textMesh = GetComponent<TextMesh>();
            }
            if (_meshRenderer == null)
            {
                _meshRenderer = GetComponent<MeshRenderer>();
            }
        }

        protected virtual void GetDefaultValues()
        {
            // The serialized fields are overwritten with the TextMesh's current values, so at
            // Awake the TextMesh settings take precedence over inspector values.
            _offsetZ = _textMesh.offsetZ;
            _lineSpacing = _textMesh.lineSpacing;
            _characterSize = _textMesh.characterSize;
            if (_textMesh.anchor != TextAnchor.LowerLeft)
            {
                _textMesh.anchor = TextAnchor.LowerLeft;
            }
            _alignment = _textMesh.alignment;
            _tabSize = _textMesh.tabSize;
            _fontSize = _textMesh.fontSize;
            _fontStyle = _textMesh.fontStyle;
            _richText = _textMesh.richText;
            _font = _textMesh.font;
            // A maximum of 0 or less, such as the -1 default, becomes the current character size,
            // so text can shrink but cannot grow past it.
            if (_maxCharacterSize <= 0f)
            {
                _maxCharacterSize = _textMesh.characterSize;
            }
            if (_font != null && _meshRenderer.sharedMaterial == null)
            {
                _meshRenderer.sharedMaterial = _font.material;
            }
            // Properties are used here, so the text setter triggers a resize before
            // ApplyWrappedValues formats again.
            color = _textMesh.color;
            text = _textMesh.text;
        }

        /// <summary>
        /// Stores the box size and its half-size extents, matching the half-size convention of
        /// Bounds.extents used in ResizeContent.
        /// </summary>
        protected sealed class TargetBounds
        {
            public TargetBounds(float bx, float by)
            {
                x = bx;
                y = by;
                extents = new Vector2(bx / 2f, by / 2f);
            }

            public float x { get; protected set; }
            public float y { get; protected set; }
            public Vector2 extents { get; protected set; }
        }
    }
}
