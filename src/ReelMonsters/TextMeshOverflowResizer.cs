/*
 * Adjusts a TextMesh's character size so that its rendered mesh fits a target width and height,
 * and keeps the TextMesh's settings mirrored in serialized fields. On Awake the component caches
 * its TextMesh and MeshRenderer, copies the TextMesh's current values into the fields, writes them
 * back and fits the text. Setters that affect layout store the value and call FormatText.
 * FormatText refreshes the cached target bounds and lets ResizeContent work out the fitted size.
 * LateUpdate sends text that was changed directly on the TextMesh back through the text property,
 * so that it is refitted.
 */
namespace LordeLix.ReelMonsters
{
	using UnityEngine;

	[RequireComponent(typeof(TextMesh))]
	[ExecuteInEditMode()]
	public class TextMeshOverflowResizer : MonoBehaviour
	{

		/// <summary>
		/// Assigns sharedMaterial, so the renderer does not get its own material instance. The
		/// renderer must already be cached by GetRequiredComponents.
		/// </summary>
		public	Material	material
		{
			get	{ return _material; }
			set
			{
				_material				= value;
				_meshRenderer.sharedMaterial	= value;
			}
		}


		#region Variables.
		/// <summary>
		/// Holds the target size in this object's local units. FormatText rebuilds it only when
		/// _targetBoundsInput differs, so inspector edits take effect at the next fit.
		/// </summary>
		protected	TargetBounds	_targetBounds				= new TargetBounds( 2f , 1f );
		[SerializeField][Tooltip( "Text bounds. [Default = Vector2(2f, 1f)]" )]
		protected	Vector2			_targetBoundsInput			= new Vector2( 2f , 1f );

		[SerializeField][Tooltip( "Text." )]
		protected	string			_text;

		[SerializeField][Tooltip( "Character size. [Default = 0.1f]" )]
		protected	float			_characterSize				= 0.1f;

		/// <summary>
		/// GetDefaultValues replaces a value of zero or less with the TextMesh's character size at
		/// Awake, and that becomes the upper clamp in ResizeContent.
		/// </summary>
		[SerializeField][Tooltip( "Maximum character size. Defaults to character size on attach." )]
		protected	float			_maxCharacterSize			= -1f;

		[SerializeField][Tooltip( "Minimum character size. [Default = 0.0001f]" )]
		protected	float			_minCharacterSize			= 0.0001f;

		[SerializeField][Tooltip( "Offset Z. [Default = 0f]" )]
		protected	float			_offsetZ;

		[SerializeField][Tooltip( "Line spacing. [Default = 1f]" )]
		protected	float			_lineSpacing				= 1f;

		[SerializeField][Tooltip( "Alignment. [Default = TextAlignment.Left]" )]
		protected	TextAlignment	_alignment;

		[SerializeField][Tooltip( "Tap size. [Default = 4f]" )]
		protected	float			_tabSize					= 4f;

		[SerializeField][Tooltip( "Font size. [Default = 0]" )]
		protected	int				_fontSize;

		[SerializeField][Tooltip( "Font style. [Default = FontStyle.Normal]" )]
		protected	FontStyle		_fontStyle;

		[SerializeField][Tooltip( "Rich text. [Default = true]" )]
		protected	bool			_richText					= true;

		[SerializeField][Tooltip( "Font." )]
		protected	Font			_font;

		[SerializeField][Tooltip( "Colour, [Default = Color.white]" )]
		protected	Color			_color						= Color.white;

		[Tooltip( "Material" )]
		[SerializeField]
		protected	Material	_material;

		[SerializeField][Tooltip( "Optimize mesh renderer. [Default = true]" )]
		protected	bool			_optimizeMeshRender			= true;

		[SerializeField][Tooltip( "Is debug mode? [Default = false]" )]
		protected	bool			_isDebugMode;

		// Required components.
		protected MeshRenderer	_meshRenderer;
		protected TextMesh		_textMesh;
		#endregion Variables.


		#region Properties.
		/// <summary>
		/// Caches the components first, so the setter also works before Awake has run. New text
		/// changes the mesh bounds, so FormatText refits it.
		/// </summary>
		public	string text
		{
			get { return _text; }
			set
			{
				_text			= value;
				GetRequiredComponents();
				_textMesh.text	= value;
				FormatText();
			}
		}

		public	float offsetZ
		{
			get { return _textMesh.offsetZ; }
			set
			{
				_textMesh.offsetZ	= value;
				_offsetZ			= value;
			}
		}

		/// <summary>
		/// ResizeContent starts its fit from the TextMesh's current character size, so the value
		/// stored here is replaced whenever the fitted size is positive.
		/// </summary>
		public	float	characterSize
		{
			get { return _textMesh.characterSize; }
			set
			{
				_characterSize		= value;
				FormatText();
			}
		}

		public	float	lineSpacing
		{
			get { return _textMesh.lineSpacing; }
			set
			{
				_textMesh.lineSpacing = value;
				_lineSpacing		= value;
				FormatText();
			}
		}

		/// <summary>
		/// Not stored in a field. ApplyWrappedValues and GetDefaultValues force MiddleCenter, so an
		/// anchor set here lasts only until the next Awake.
		/// </summary>
		public	TextAnchor	anchor
		{
			get { return _textMesh.anchor; }
			set { _textMesh.anchor = value; }
		}

		public	TextAlignment	alignment
		{
			get { return _textMesh.alignment; }
			set
			{
				_textMesh.alignment	= value;
				_alignment			= value;
				FormatText();
			}
		}

		public	float tabSize
		{
			get { return _textMesh.tabSize; }
			set
			{
				_textMesh.tabSize	= value;
				_tabSize			= value;
				FormatText();
			}
		}

		public int fontSize
		{
			get { return _textMesh.fontSize; }
			set
			{
				_textMesh.fontSize	= value;
				_fontSize			= value;
				FormatText();
			}
		}

		public	FontStyle fontStyle
		{
			get { return _textMesh.fontStyle; }
			set
			{
				_textMesh.fontStyle	= value;
				_fontStyle			= value;
			}
		}

		public	bool		richText
		{
			get { return _textMesh.richText; }
			set
			{
				_textMesh.richText	= value;
				_richText			= value;
			}
		}

		public	Font	font
		{
			get { return _textMesh.font; }
			set
			{
				_textMesh.font	= value;
				_font			= value;
				FormatText();
			}
		}

		public	Color	color
		{
			get { return _textMesh.color; }
			set
			{
				_textMesh.color	= value;
				_color			= value;
			}
		}
		#endregion Properties.


		#region Startup.
		/// <summary>
		/// GetDefaultValues reads _textMesh directly, so the components must be cached before it
		/// runs.
		/// </summary>
		protected virtual void Awake()
		{
			GetRequiredComponents();
			GetDefaultValues();
			ApplyWrappedValues();
		}

		protected virtual void ApplyWrappedValues()
		{
			_textMesh.offsetZ	= _offsetZ;

			_textMesh.lineSpacing	= _lineSpacing;

			if( _textMesh.anchor != TextAnchor.MiddleCenter )
			{
				_textMesh.anchor	= TextAnchor.MiddleCenter;
			}

			_textMesh.alignment	= _alignment;
			_textMesh.tabSize	= _tabSize;
			_textMesh.fontSize	= _fontSize;
			_textMesh.fontStyle	= _fontStyle;
			_textMesh.richText	= _richText;
			_textMesh.font		= _font;

			if( _font != null && _meshRenderer.sharedMaterial == null )
			{
				_meshRenderer.sharedMaterial	= _font.material;
			}

			_textMesh.color		= _color;
			_textMesh.text		= _text;

			FormatText();
		}
		#endregion Startup.


		#region Internal.
		protected virtual void FormatText()
		{
			GetRequiredComponents();

			// Set the bounds - used to resize the text overflow.
			if( _targetBoundsInput.x != _targetBounds.x || _targetBoundsInput.y != _targetBounds.y )
			{
				_targetBounds	= new TargetBounds( _targetBoundsInput.x , _targetBoundsInput.y );
			}

			ResizeContent();
		}

		protected virtual void ResizeContent()
		{
			// Get mesh bounds.
			float meshBoundsExtentsX	= _meshRenderer.bounds.extents.x;
			float meshBoundsExtentsY	= _meshRenderer.bounds.extents.y;

			// Compare mesh bounds to target bounds.
			float ratioX	= meshBoundsExtentsX / ( _targetBounds.extents.x * transform.lossyScale.x );
			// Renderer bounds are a world-space box, so the target extents are scaled by
			// lossyScale before comparing. A ratio above 1 means the mesh overflows on that axis.
			float ratioY	= meshBoundsExtentsY / ( _targetBounds.extents.y * transform.lossyScale.y );

			// Set ratio to least overflowing property.
			float ratio			= 0f;
			// For positive ratios the smaller reciprocal belongs to the larger ratio. A target of
			// 2x1 at scale 1 has extents (1, 0.5); with mesh extents (1.5, 0.25), ratioX is 1.5
			// and ratioY is 0.5, so ratio is 1.5.
			ratio				= ( 1f / ratioX < 1f / ratioY ? ratioX : ratioY );

			// Calculate new character size.
			float newCharacterSize	= _textMesh.characterSize / ratio;
			// In the example, 0.1 / 1.5 gives about 0.0667 before clamping. Empty text gives zero
			// extents and a ratio of 0, so the size becomes infinite and clamps to the maximum.
			newCharacterSize		= Mathf.Clamp( newCharacterSize , _minCharacterSize , _maxCharacterSize );

			if( newCharacterSize > 0f )
			{
				_characterSize		= newCharacterSize;
			}

			// Resize.
			_textMesh.characterSize	= _characterSize;
		}

		protected virtual void LateUpdate()
		{
			// Picks up text written straight to the TextMesh by other code.
			if( _text != _textMesh.text )
			{
				text				= _textMesh.text;
			}
		}

		protected virtual void GetRequiredComponents()
		{
			if( _textMesh == null )
			{
				_textMesh	= GetComponent<TextMesh>();
			}

			if( _meshRenderer == null )
			{
				_meshRenderer	= GetComponent<MeshRenderer>();
			}
		}

		/// <summary>
		/// Overwrites the serialized fields with the TextMesh's settings, so at Awake the TextMesh,
		/// not the inspector, is the source. The text setter here already runs one fit before
		/// ApplyWrappedValues.
		/// </summary>
		protected virtual void GetDefaultValues()
		{
			_offsetZ			= _textMesh.offsetZ;
			_lineSpacing		= _textMesh.lineSpacing;
			_characterSize		= _textMesh.characterSize;

			if( _textMesh.anchor != TextAnchor.MiddleCenter )
			{
				_textMesh.anchor	= TextAnchor.MiddleCenter;
			}

			_alignment			= _textMesh.alignment;
			_tabSize			= _textMesh.tabSize;
			_fontSize			= _textMesh.fontSize;
			_fontStyle			= _textMesh.fontStyle;
			_richText			= _textMesh.richText;
			_font				= _textMesh.font;

			if( _maxCharacterSize <= 0f )
			{
				_maxCharacterSize		= _textMesh.characterSize;
			}

			if( _font != null && _meshRenderer.sharedMaterial == null )
			{
				_meshRenderer.sharedMaterial	= _font.material;
			}

			color				= _textMesh.color;
			text				= _textMesh.text;
		}
		#endregion Internal.


		#region Nested.
		protected sealed class TargetBounds
		{
			/// <summary>
			/// Stores the full size and the half-size extents, for example 2x1 gives (1, 0.5),
			/// which ResizeContent compares against.
			/// </summary>
			public TargetBounds( float bx, float by )
			{
				x		= bx;
				y		= by;
				extents	= new Vector2( bx / 2f , by / 2f );
			}

			public float	x		{ get; protected set; }
			public float	y		{ get; protected set; }
			public Vector2	extents	{ get; protected set; }
		}
		#endregion Nested.
	}
}
