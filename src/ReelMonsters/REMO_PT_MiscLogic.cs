/*
 * Customises the paytable. At Awake it hides chosen items on narrow screens. While enabled, it
 * holds the menu audio snapshot and listens for game state changes; on disable, it restores the
 * main snapshot and unsubscribes. Page checks and state changes both run ButtonUpdate, which
 * enables the page buttons unless the session time limit has expired, then deactivates the current
 * page's button and hides its matching inactive object.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_PT_MiscLogic : IGB_Paytable
	{
		#region Inspector Variables
		[SerializeField] private GameObject[] _itemsToDisable = null;
		[SerializeField] private IGB_PaytableButton[] _pageButtons = null;
		[SerializeField] private AudioMixerSnapshot _menuSnapshot = null;
		[SerializeField] private AudioMixerSnapshot _mainSnapshot = null;
		[SerializeField] private GameObject[] _buttonInactives = null;
		#endregion

		#region Public Methods
		protected override void Awake()
		{
			base.Awake();

			// Screens narrower than 16:9, such as 4:3 at 1.33, hide the items; exactly 16:9 keeps
			// them.
			float aspectRatio = (16.0f / 9.0f);

			if (Camera.main.aspect < aspectRatio)
			{
				for (int i = 0; i < _itemsToDisable.Length; i++)
				{
					_itemsToDisable[i].SetActive(false);
				}
			}
		}

		private void OnEnable()
		{
			IGB_SoundManager.instance.TransitionSnapshot(_menuSnapshot);

			// Removing the handler before adding it prevents a duplicate subscription when the
			// object is enabled repeatedly.
			IG_MainGame.CurrentStateHasChanged -= StateChanged;
			IG_MainGame.CurrentStateHasChanged += StateChanged;
		}
		#endregion

		#region Protected Methods
		protected override void PageNumberCheck()
		{
			// Call Base
			base.PageNumberCheck();

			StartCoroutine(ButtonUpdate());
		}
		public IEnumerator ButtonUpdate()
		{
			// activate all buttons, inhibits the paytable buttons being deactivated between state transitions
			if (!IGB_SessionLimit.SessionLimitTimeExpired)
			{
				for (int i = 0; i < _pageButtons.Length; i++)
				{
					_pageButtons[i].gameObject.SetActive(true);
					_pageButtons[i].ActivateButton();
				}
			}

			// Both arrays are indexed by _currentPage, so each needs one entry per page.
			_pageButtons[_currentPage].DeactivateButton();

			_buttonInactives[_currentPage].SetActive(false);

			// After a one-frame wait, the same deactivation is applied again, so the current
			// page's settings hold even if they were changed during that frame.
			yield return 0;

			_pageButtons[_currentPage].DeactivateButton();

			_buttonInactives[_currentPage].SetActive(false);
		}

		protected virtual void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			StartCoroutine(ButtonUpdate());
		}

		protected void OnDisable()
		{
			IGB_SoundManager.instance.TransitionSnapshot(_mainSnapshot);

			IG_MainGame.CurrentStateHasChanged -= StateChanged;
		}
		#endregion
	}
}
