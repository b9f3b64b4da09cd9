/*
 * Fits a TextMesh inside a target area by adjusting its character size. The target size, offset
 * and scale come from a referenced TextMeshBounds component. Awake caches the TextMesh and
 * MeshRenderer, copies the TextMesh's settings into the serialized fields, writes them back and
 * runs a fit. Setters that affect layout call FormatText, which goes straight to ResizeContent.
 * LateUpdate sends text changed directly on the TextMesh through the text property and then refits
 * on every frame.
 */
namespace LordeLix.ReelMonsters
{
	using UnityEngine;

	[RequireComponent(typeof(TextMesh))]
	[ExecuteInEditMode()]
	public class TextMeshOverflowResizerTalrezaEdit : MonoBehaviour
	{

		/// <summary>
		/// GetTargetBounds() on this component supplies the offset and extents, and its transform's
		/// lossyScale scales the mesh extents. ResizeContent dereferences it on every fit, so it
		/// must be assigned.
		/// </summary>
		[SerializeField]
		private TextMeshBounds	_overflowResizerBounds;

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
		[SerializeField][Tooltip( "Text." )]
		protected	string			_text;

		[SerializeField][Tooltip( "Character size. [Default = 0.1f]" )]
		protected	float			_characterSize				= 0.1f;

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

		// Required components.
		protected MeshRenderer	_meshRenderer;
		protected TextMesh		_textMesh;
		#endregion Variables.


		#region Properties.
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
		/// Write-only. The fit starts from the TextMesh's current character size, so this value is
		/// replaced whenever ResizeContent computes a positive size.
		/// </summary>
		public	float	characterSize
		{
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

			// MiddleCenter keeps the text centred on the object while its size changes.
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

			ResizeContent();
		}

		protected virtual void ResizeContent()
		{
			Bounds meshBounds	= _meshRenderer.bounds;


			// Builds a copy of the renderer bounds with its centre moved by the target offset. The
			// size, and so the extents read below, stays the renderer's.
			if(this._meshRenderer.bounds.center.x != this._overflowResizerBounds.GetTargetBounds().offset.x
				|| this._meshRenderer.bounds.center.y != this._overflowResizerBounds.GetTargetBounds().offset.y )
			{
				Vector3 meshCenter	= new Vector3(_meshRenderer.bounds.center.x + _overflowResizerBounds.GetTargetBounds().offset.x,
													_meshRenderer.bounds.center.y + _overflowResizerBounds.GetTargetBounds().offset.y,
													0);
				meshBounds			= new Bounds( meshCenter, _meshRenderer.bounds.size );
			}

			// Get mesh bounds.
			float meshBoundsExtentsX	= meshBounds.extents.x;
			float meshBoundsExtentsY	= meshBounds.extents.y;

			// Compare mesh bounds to target bounds.
			float ratioX	= ( meshBoundsExtentsX * _overflowResizerBounds.transform.lossyScale.x ) / _overflowResizerBounds.GetTargetBounds().extents.x;
			// The mesh extents are scaled by the bounds object's lossyScale and divided by the
			// target extents. A ratio above 1 means overflow on that axis.
			float ratioY	= ( meshBoundsExtentsY * _overflowResizerBounds.transform.lossyScale.y ) / _overflowResizerBounds.GetTargetBounds().extents.y;

			// Set ratio to least overflowing property.
			float ratio			= 0f;
			// Takes the larger of two positive ratios. Target extents (1, 0.5) at scale 1 with
			// mesh extents (1.5, 0.25) give 1.5 and 0.5, so ratio is 1.5.
			ratio				= ( 1f / ratioX < 1f / ratioY ? ratioX : ratioY );

			// Calculate new character size.
			float newCharacterSize	= _textMesh.characterSize / ratio;
			// In the example, 0.1 / 1.5 is about 0.0667 before clamping. Zero extents give an
			// infinite size, which clamps to the maximum.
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
			if( _text != _textMesh.text )
			{
				text				= _textMesh.text;
			}

			// Runs unconditionally, so a fit happens every frame. When the text was reassigned
			// above, this is the second fit in that frame.
			FormatText();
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
		/// Overwrites the serialized fields with the TextMesh's settings. A non-positive
		/// _maxCharacterSize becomes the current size, and the text setter runs a first fit before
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
	}
}
