using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Member of an IGB_GroupButtonParent's radio group. A release selects it in the group, and
	/// the highlight sprite marks it while it is selected.
	/// </summary>
	public class IGB_GroupButtonChild : IGB_Button
	{
		[SerializeField]
		protected GameObject _spriteHighlight;

		/// <summary>
		/// Set by the parent.
		/// </summary>
		public IGB_GroupButtonParent _groupParent;
		public int _index;
		public bool _selected;

		/// <summary>
		/// A selected button shown again keeps its highlight.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			if (_selected)
			{
				SpriteChangeHighlight();
			}
		}

		protected override void MouseReleased()
		{
			base.MouseReleased();

			_groupParent.ButtonGroupHandler(_index);
		}

		public virtual void SpriteChangeHighlight()
		{
			if (_spriteActive != null)
			{
				_spriteActive.SetActive(false);
			}
			if (_spritePressed != null)
			{
				_spritePressed.SetActive(false);
			}
			if (_spriteInactive != null)
			{
				_spriteInactive.SetActive(false);
			}
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(true);
			}
		}

		public override void SpriteChangeActive()
		{
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(false);
			}
			base.SpriteChangeActive();
		}

		public override void SpriteChangeInactive()
		{
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(false);
			}
			base.SpriteChangeInactive();
		}

		public override void SpriteChangePressed()
		{
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(false);
			}
			base.SpriteChangePressed();
		}
	}
}
