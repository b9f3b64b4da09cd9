/*
 * Decreases the win lines. A release uses the base behaviour. Holding the button, after WaitTime,
 * decrements once per _repeatHoldTime for at most MAXHOLDTIME seconds. Each change raises the
 * line-number event.
 */
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_LineDownButton : IGB_LinesDownButton
	{
		#region INITIALIZATION 
		#region SERIALIZED ATTRIBUTES 
		[SerializeField, Header ("Sound Effects")] AudioClip _heldDownSoundEfect;
		#endregion

		#endregion

		#region MOUSE EVENTS 

		protected override void MouseReleased ()
		{	
			base.MouseReleased ();
			CAAH_LineMarkerButtonManager.NumberOfLinesChanged ();
		}

		#endregion

		#region COROUTINES 
		protected override IEnumerator RepeatOnMouseHold (float WaitTime)
		{

			float InitialTimer = 0;
			
			// Releasing the mouse or the button going inactive cancels the hold during the initial
			// wait; the repeat loop checks the same conditions.
			while (InitialTimer < WaitTime && (MouseHeldDown && _isActive)) {
				yield return new WaitForEndOfFrame ();
				InitialTimer += Time.deltaTime;
			}
			var startTime = Time.time;

			while (Time.time - startTime < MAXHOLDTIME && (MouseHeldDown && _isActive)) {
				MouseBeingHeldDown ();				
				yield return new WaitForSeconds (_repeatHoldTime);

			}
			// Reset however the loops ended, by time limit, release or deactivation.
			_coroutineRunning = false;
		}
		
		#endregion

		#region IG_LINE_BUTTON METHODS 
		void MouseBeingHeldDown ()
		{
			// The decrement comes before the event, so listeners see the new count.
			IG_LineManager.DecrementWinLines ();
			CAAH_LineMarkerButtonManager.NumberOfLinesChanged ();
			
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
		}
		
		#endregion	
	}
}
