/*
 * Increases the win lines like the down button, but checks CanIncreaseLines first. When it is
 * false, a release or a held repeat cancels the press, shows the not-enough-credit message and
 * rechecks the quick-deposit highlight instead of adding a line.
 */
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_LineUpButton : IGB_LinesUpButton
	{
		#region INITIALIZATION 
		#region SERIALIZED ATTRIBUTES 
		[SerializeField, Header ("Sound Effects")] AudioClip _heldDownSoundEfect;
		#endregion

		#endregion

		#region MOUSE EVENTS 
		protected override void MouseReleased ()
		{
			if (!CanIncreaseLines) {
				MouseDown = false;
				MouseUp = false;
				IG_MessageBoxManager.NewPresetMessageBox ("NotEnoughCreditMessageLines");
				IGB_QuickDepositButton.CheckHighlight ();
			} else {
				base.MouseReleased ();
				CAAH_LineMarkerButtonManager.NumberOfLinesChanged ();
			}
		}
		#endregion

		#region COROUTINES 
		protected override IEnumerator RepeatOnMouseHold (float WaitTime)
		{
			
			float InitialTimer = 0;
			
			while (InitialTimer < WaitTime && (MouseHeldDown && _isActive)) {
				yield return new WaitForEndOfFrame ();
				InitialTimer += Time.deltaTime;
			}
			var startTime = Time.time;
			
			// Repeats are spaced by _repeatHoldTime and capped by MAXHOLDTIME, e.g. 0.1 s spacing
			// and a 3 s limit allow about 30 increments.
			while (Time.time - startTime < MAXHOLDTIME && (MouseHeldDown && _isActive)) {
				MouseBeingHeldDown ();
				yield return new WaitForSeconds (_repeatHoldTime);
				
			}
			_coroutineRunning = false;
		}
		
		#endregion
		
		void MouseBeingHeldDown ()
		{
			// Credit is checked on every repeat, not only when the hold starts.
			if (!CanIncreaseLines) {
				MouseDown = false;
				MouseUp = false;
				IG_MessageBoxManager.NewPresetMessageBox ("NotEnoughCreditMessageLines");
				IGB_QuickDepositButton.CheckHighlight ();
			} else {
				if (MouseHeldDown) {
					SpriteChangePressed ();
				} else {
					SpriteChangeActive ();
				}
				
				MouseUp = false;
				
				if (_canHoldDown) {
					if (!MouseHeldDown || !_isActive) {
						MouseDown = false;
						CheckActive ();
					}
				} else {
					MouseDown = false;
				}
				
				IGB_SoundManager.PlaySFX (_heldDownSoundEfect);
				
				// The line is added after the sprite and sound updates, then the event is raised
				// so listeners read the new count.
				IG_LineManager.IncrementWinLines ();
				CAAH_LineMarkerButtonManager.NumberOfLinesChanged ();
			}
		}
	}
}
