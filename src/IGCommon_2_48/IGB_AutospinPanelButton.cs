/*
 * Opens or closes the autospin panel and shows the open or close label that matches. It can be
 * used in the free spin, main game and autoplay panel states. Its active state is checked again on
 * every completed credit update; it subscribes when initialization finishes and unsubscribes on
 * destroy. In free spins with zero credit it refuses to enable, and a press while inactive with
 * zero credit and reels not spinning shows a preset message.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public class IGB_AutospinPanelButton : IGB_Button
	{
		[SerializeField]
		protected GameObject _openAutospinText;
		[SerializeField]
		protected GameObject _closeAutospinText;

		protected override void Awake()
		{
			base.Awake ();
			_validStates = new List<GameState> () {
				GameState.FREE_SPIN,
				GameState.MAIN_GAME,
				GameState.AUTOPLAY_PANEL
			};
			SwitchText ();
		}

		// We only want this button to shift into active when the CreditUpdatedCompleted
		// event is fired so we override this handler.
		protected override void HandleInitializationHasFinished(object sender, System.EventArgs evt)
		{
			base.HandleInitializationHasFinished (sender, evt);
			// Removing before adding keeps a single subscription if initialization is signalled
			// more than once.
			IG_CreditManager.CreditUpdateCompleted -= CommonHandleCreditUpdated;
			IG_CreditManager.CreditUpdateCompleted += CommonHandleCreditUpdated; 
		}

		// Same with the CreditUpdateComplete event
		protected virtual void CommonHandleCreditUpdated(object sender, IG_Event_CreditUpdated e)
		{
			CheckActive ();
		}

		protected override void MouseReleased()
		{
			base.MouseReleased ();
			if (IG_MainGame.IsStateActive (GameState.AUTOPLAY_PANEL)) {
				IG_AutospinManager.CloseAutoPlay ();
			} else {
				IG_AutospinManager.OpenAutoPlay ();
			}
			// Runs after the open or close call, so the label follows the state that call left
			// active.
			SwitchText ();
		}

		protected virtual void SwitchText ()
		{
			if (IG_MainGame.IsStateActive (GameState.AUTOPLAY_PANEL)) {
				if (_closeAutospinText != null) {
					_closeAutospinText.SetActive (true);
				}
				if (_openAutospinText != null) {
					_openAutospinText.SetActive (false);
				}
			} else {
				if (_closeAutospinText != null) {
					_closeAutospinText.SetActive (false);
				}
				if (_openAutospinText != null) {
					_openAutospinText.SetActive (true);
				}
			}
		}

		// We do not want this button to enable itself
		// when free spins are running out of credit
		protected override bool CheckStates (GameState CurrentState)
		{
			// FreeSpins >= 0 also holds at zero, so zero credit blocks activation while the
			// free-spin state is active even with no free spins left.
			if (IG_MainGame.IsStateActive (GameState.FREE_SPIN) && IG_FreeSpinManager.FreeSpins >= 0 && IG_CreditManager.Credit == 0) {
				return false;
			}
			return base.CheckStates (CurrentState);
		}


		protected override void InactiveMouseReleased ()
		{
			base.InactiveMouseReleased ();

			if (IG_CreditManager.Credit == 0 && !IG_MainGame.IsStateActive (GameState.SPINNING_REELS)) {
				IG_MessageBoxManager.NewPresetMessageBox ("NotEnoughCreditAutoSpin");
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			IG_CreditManager.CreditUpdateCompleted -= CommonHandleCreditUpdated;
		}
	}
}
