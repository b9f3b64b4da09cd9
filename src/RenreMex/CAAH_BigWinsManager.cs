using System;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_BigWinsManager : IGB_BigWinsManager
	{
		#region SERIALIZED ATTRIBUTES 
		[SerializeField, Header ("Sound Effects")] AudioClip _lineWinSound;
		#endregion

		#region METHODS 

		#region CALLBACKS 

		protected override void RaiseRequestPlayBigWin (IG_BigWinDescriptor descriptor, int winAmount, Action callback)
		{
			base.RaiseRequestPlayBigWin (descriptor, winAmount, callback);

			// BIG_WIN_ANIMATION is cleared straight after the request, so this game does not stay
			// in that state during the animation.
			IG_MainGame.DeactivateState (GameState.BIG_WIN_ANIMATION);
		}
		/// <summary>
		/// This handles the triggering of a big win, however you can set it to a smaller amount for it to be triggered by a smaller win.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Non standard convention, doesn't actually use the class it receives which is a IG_Event_AmountWonUpdated. It just calls IG_LastWinData to get totalWin anyway.</param>
		protected override void HandleAmountWonUpdated (object sender, IG_Event_AmountWonUpdated args)
		{
			// A jackpot always uses the jackpot message, whatever the game state.
			if (IG_LastWinData.jackpotWin > 0) {
				RaiseRequestPlayBigWin (GetDescriptor (IG_DefaultBigWinMessages.yamlJackpotBigWinID), IG_LastWinData.jackpotWin, OnBigWinDismissed);		
			} else {
				var gameState = IG_MainGame.GetCurrentState ();
				// Outside autoplay, free spins and the main game, neither a big win nor the
				// line-win sound plays.
				if (gameState == GameState.AUTOPLAY || gameState == GameState.FREE_SPIN || gameState == GameState.MAIN_GAME) {
					var foundWinToTrigger = false;
					foreach (var item in sortedThresholds) {
						// A threshold is a multiple of the total bet, truncated to int. For
						// example, 10 with a bet of 25 triggers at 250 or more. The first match is
						// used, so the order of sortedThresholds decides the message.
						if (IG_LastWinData.totalWin >= (int)(item * IG_LastWinData.totalBet)) {
							if (IG_AutospinManager.AutospinActive) {
								IG_AutospinManager.PauseAutospin ();
							}

							RaiseRequestPlayBigWin (GetDescriptor (item), IG_LastWinData.totalWin, OnBigWinDismissed);
							foundWinToTrigger = true;
							break;
						}
					}
					// Any smaller win above zero plays only the line-win sound.
					if (!foundWinToTrigger && IG_LastWinData.totalWin > 0) {
						IGB_SoundManager.PlaySFX (_lineWinSound);
					}
				}
			}

		}

		public void ForceRequestBigWin (int ID, int winAmount)
		{
			RequestTriggerBigWinMessage (ID, winAmount, OnBigWinDismissed);
		}

		#endregion

		#endregion

	}
}
