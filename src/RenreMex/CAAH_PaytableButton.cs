/*
 * A paytable button that either jumps to its own page or, as an arrow, steps to the next or
 * previous page. Page buttons register with CAAH_Paytable, which sets isHighlight and calls the
 * sprite methods when the page changes. While highlighted, a button shows only its highlight
 * sprite and ignores presses.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// CAAH Paytable button.
	/// </summary>
	public class CAAH_PaytableButton : IGB_Button
	{
		[SerializeField]																	//-------------------------
		protected GameObject			_spriteHighlight;								// Work with Paytable/Buttons
		[SerializeField]																	//-------------------------
		internal int					_pageNumber;									// Work with Paytable/Buttons
		[SerializeField]																	//-------------------------
		protected bool					_moveArrow;										// Work with Paytable/Buttons
		[SerializeField]																	//-------------------------
		protected bool					_moveArrowNext;									// Work with Paytable/Buttons
		[SerializeField]																	//-------------------------
		internal bool					isHighlight;									// Work with Paytable/Buttons

		protected override void Start()
		{
			base.Start();

			// Arrows have no page of their own, so only page buttons register.
			if(!_moveArrow)
			{
				CAAH_Paytable.AddPaytableButton(this);
			}
		}

		#region PaytablePageSwitch //-------------------------------------------------------------------Paytable/Buttons
		protected override void OnEnable()
		{
			base.OnEnable();

			// A page button lights up when it is enabled if its page is the one being shown, e.g.
			// reopening on page 2 highlights the button whose _pageNumber is 2.
			if(!_moveArrow && !_moveArrowNext && CAAH_Paytable.ActivePageNumber() == _pageNumber)
			{
				isHighlight = true;
				SpriteChangeHighlight();
			}
		}

		protected override void MousePressed()
		{
			// The button for the page already shown gives no press response.
			if(!isHighlight)
			{
				base.MousePressed();
			}
		}

		protected override void MouseReleased()
		{
			base.MouseReleased();

			// _moveArrowNext sets the direction: NextPage when it is set, LastPage otherwise.
			if(_moveArrow)
			{
				if(_moveArrowNext)
				{
					IGB_Paytable.NextPage();
				}
				else
				{
					IGB_Paytable.LastPage();
				}
			}
			else
			{
				IGB_Paytable.GoToPage(_pageNumber);
				// Shows the highlight at once. CAAH_Paytable sets isHighlight when it handles the
				// page change.
				SpriteChangeHighlight();
			}
		}

		public virtual void SpriteChangeHighlight()
		{
			// Hides every other state sprite so that only the highlight is visible.
			if(_spriteInactive != null)		{	_spriteInactive.SetActive(false);	}
			if(_spritePressed != null)		{	_spritePressed.SetActive(false);	}
			if(_spriteActive != null)		{	_spriteActive.SetActive(false);		}

			if(_spriteHighlight != null)	{	_spriteHighlight.SetActive(true);	}
		}

		public override void SpriteChangeActive()
		{
			// A highlighted button keeps its highlight even when the base asks for the active
			// look.
			if(isHighlight)
			{
				SpriteChangeHighlight();
			}
			else
			{
				base.SpriteChangeActive();
				if(_spriteHighlight != null)	{	_spriteHighlight.SetActive(false);	}
			}
		}

		public override void SpriteChangeInactive()
		{
			base.SpriteChangeInactive();
			if(_spriteHighlight != null)	{	_spriteHighlight.SetActive(false);	}
		}

		public override void SpriteChangePressed()
		{
			base.SpriteChangePressed();
			if(_spriteHighlight != null)	{	_spriteHighlight.SetActive(false);	}
		}
		#endregion
	}
}
