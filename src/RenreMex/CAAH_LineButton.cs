/*
 * A win-line button that stays inactive until the networker's resume response arrives. After that,
 * each state change activates it only if its line ID is within the active win-line count.
 * Releasing it updates the win lines with its ID unless the reels are spinning, and shows the
 * pressed effect.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.Audio;

namespace LordeLix.RenreMex
{
	public class CAAH_LineButton : IGB_LineButton
	{
		#region INITIALIZATION METHODS

		protected override void OnEnable ()
		{
			// Removing before adding keeps a single subscription however often the object is
			// enabled.
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
			IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
		}
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
		}

		void OnDisable()
		{
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
		}

		void HandleResumeResponded (object sender, IG_Event_ResumeResponded e)
		{
			// Until this is set, StateChanged keeps the button deactivated.
			_resumeResponded = true;
			CheckActive ();
		}

		#endregion

		#region CALLBACKS 

		/// <summary>
		/// Changes whether the button is active or not by switching the relevent sprites.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="evt">Evt.</param>
		protected override void StateChanged (object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			if (_resumeResponded) {
				// Lines numbered above the active count are deactivated, e.g. with 5 active lines,
				// the buttons with IDs 6 and up.
				if (_line.GetID () <= IG_LineManager.GetActiveWinLines ()) {

					ResetButtonPhase ();

					if (CheckStates (evt.CurrentState) && !_isActive) {
						ActivateButton ();
					}

				} else {
					DeactivateButton ();
				}
			} else {
				DeactivateButton ();
			}
		}

		#endregion

		#region MOUSE EVENTS 
		/// <summary>
		/// Handles the mouse release event.
		/// </summary>
		protected override void MouseReleased ()
		{

			if (!IG_MainGame.IsStateActive (GameState.SPINNING_REELS)) {
				IG_LineManager.UpdateWinLines (false, _line.GetID (), true, false);
			}

			SpriteChangeActive ();

			MouseUp = false;

			// With hold enabled, the press ends only once the hold has stopped or the button is
			// inactive; otherwise MouseDown stays set.
			if (_canHoldDown) {
				if (!MouseHeldDown || !_isActive) {
					MouseDown = false;
					CheckActive ();
				}
			} else {
				MouseDown = false;
			}

			IGB_SoundManager.PlaySFX (_soundReleased);
			
			if (!IG_MainGame.IsStateActive (GameState.SPINNING_REELS)) {
				SpriteChangePressed ();
			}
		}

		protected override void MousePressed ()
		{
			IGB_SoundManager.PlaySFX (_soundPressed);
		}

		#endregion

		#region IGB_LINE_BUTTON METHODS 

		public override void SpriteChangePressed ()
		{
			if (_spriteInactive != null) {
				_spriteInactive.SetActive (false);
			}
			if (_spritePressed != null) {
				// An object that is already active gets no new OnEnable, so the effect is
				// restarted directly.
				if (!_spritePressed.activeInHierarchy) {
					_spritePressed.SetActive (true);
				} else {
					_spritePressed.GetComponent<CAAH_LineButtonPressedEffect> ().StartPressedAnimation ();
				}
			}
		}

		public override void SpriteChangeActive ()
		{
			if (_spriteInactive != null) {
				_spriteInactive.SetActive (false);
			}
			if (_spriteActive != null) {
				_spriteActive.SetActive (true);
			}
		}
			
		#endregion
	}
}
