/*
 * Extends the base paytable with a "PAGE n OF m" label and page buttons that mark the page being
 * shown. Buttons join the list through AddPaytableButton. ChangePageUpdate moves the highlight
 * from the button of the last marked page to the button of the current page. Start has the data
 * loader on the same object fill its texts before the base start runs.
 */
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// CAAH Paytable.
	/// </summary>
	public class CAAH_Paytable : IGB_Paytable
	{
		[SerializeField]																	//-------------------------
		protected TextMesh					_pageNumberText;								// Work with Paytable/Buttons
		/// <summary>
		/// Filled only by AddPaytableButton; Awake replaces it with an empty list.
		/// </summary>
		[SerializeField]																	//-------------------------
		protected List<CAAH_PaytableButton>	_paytableButtons;								// Work with Paytable/Buttons
		/// <summary>
		/// Page whose button is highlighted; it trails _currentPage until ChangePageUpdate runs.
		/// </summary>
		protected int						_activePage;									// Work with Paytable/Buttons
		protected CAAH_PaytableDataLoader	_cashAhoyPaytablePageLoader;					// Work with Paytable/Paytable.

		protected override void Awake()
		{
			base.Awake();

			_cashAhoyPaytablePageLoader = GetComponent<CAAH_PaytableDataLoader>();

			_paytableButtons = new List<CAAH_PaytableButton>();
			ChangePageUpdate();
		}

		protected override void Start()
		{
			if(_cashAhoyPaytablePageLoader != null)
			{
				_cashAhoyPaytablePageLoader.LoadData();
			}

			base.Start();
		}

		#region PaytablePageSwitch //-------------------------------------------------------------------Paytable/Buttons
		protected override void PageNumberCheck()
		{
			base.PageNumberCheck();

			if(_pageNumberText != null)
			{
				// _currentPage is zero-based, so page index 0 of 3 reads "PAGE 1 OF 3".
				_pageNumberText.text = "PAGE " + (_currentPage + 1) + " OF " + _pages.Length;
			}
		}

		protected override void ChangePageUpdate()
		{
			if(_currentPage != _activePage)
			{
				base.ChangePageUpdate();

				CAAH_PaytableButton paytableButton = _paytableButtons.Find(obj => obj._pageNumber == _activePage);
				// _activePage moves only when the old page's button is found. In Awake the list is
				// still empty, so nothing moves there.
				if(paytableButton != null)
				{
					paytableButton.isHighlight = false;
					paytableButton.SpriteChangeActive();

					paytableButton = _paytableButtons.Find(obj => obj._pageNumber == _currentPage);

					if(paytableButton != null)
					{
						paytableButton.isHighlight = true;
						paytableButton.SpriteChangeHighlight();
					}

					_activePage = _currentPage;
				}
				else if(IG_MainGame.DebugMode)
				{
					Debug.LogWarning("PageButton not found.");
				}
			}
		}

		internal static int ActivePageNumber()
		{
			// Returns the base class's current page, not _activePage.
			return ((CAAH_Paytable)_instance)._currentPage;
		}

		internal static void AddPaytableButton(CAAH_PaytableButton item)
		{
			// A button that calls before an instance exists is dropped, and a repeat call is
			// ignored.
			if(_instance != null && !((CAAH_Paytable)_instance)._paytableButtons.Contains(item))
			{
				((CAAH_Paytable)_instance)._paytableButtons.Add(item);
			}
		}
		#endregion

		/// <summary>
		/// Called when the script MonoBehaviour is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			// Goes back to the first page before the shared instance component is destroyed.
			GoToThePage(0);
			Destroy(_instance);
		}
	}
}
