namespace LordeLix.ReelMonsters
{
	using UnityEngine;

	/// <summary>
	/// The target box a TextMeshOverflowResizerTalrezaEdit fits its text into: a size and an offset
	/// from the text's centre, in this object's space.
	/// </summary>
	public class TextMeshBounds : MonoBehaviour
	{
		[SerializeField][Tooltip( "Target size. [Default = Vector2(2f, 1f)]" )]
		protected	Vector2			_size						= new Vector2( 2f , 1f );

		[SerializeField][Tooltip( "Offset of the target centre. [Default = Vector2.zero]" )]
		protected	Vector2			_offset;

		public TargetBounds GetTargetBounds()
		{
			return new TargetBounds( _offset , new Vector2( _size.x / 2f , _size.y / 2f ) );
		}

		/// <summary>
		/// Offset and half-size extents. Example: size 2x1 gives extents (1, 0.5).
		/// </summary>
		public sealed class TargetBounds
		{
			public TargetBounds( Vector2 offset , Vector2 extents )
			{
				this.offset		= offset;
				this.extents	= extents;
			}

			public Vector2	offset	{ get; private set; }
			public Vector2	extents	{ get; private set; }
		}
	}
}
