/*
 * Drives the button that opens and closes the autospin panel, enabling it only when the total bet
 * is affordable or free spins remain. After initialization it listens for bet, win-line and credit
 * updates. Each handler, like StateChanged, calls CheckActive first. Then, if the button is
 * active, it disables the button when the total bet exceeds credit with no free spins, and enables
 * it otherwise. SwitchText picks which open or close art is visible from the autoplay states.
 * Releasing the button toggles the panel and stops the idle sounds.
 */
namespace LordeLix.QuaroTra
{
	using IGCommon_2_48;
	using UnityEngine;

	public class KK_AutospinPanelButton : IGB_AutospinPanelButton
	{
        [SerializeField] protected GameObject _openPressed;
        [SerializeField] protected GameObject _openInactive;
        [SerializeField] protected GameObject _closePressed;
        [SerializeField] protected GameObject _closedInactive;

        [SerializeField] protected KAKA_IdleSounds _idleSounds;
        /// <summary>
        /// Remove-then-add keeps one subscription per event even if initialization finishes more
        /// than once.
        /// </summary>
        protected override void HandleInitializationHasFinished(object sender, System.EventArgs evt)
		{
			base.HandleInitializationHasFinished(sender, evt);
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;
				
			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;
			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
			IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;
			
		}
		
		protected virtual void HandleCreditUpdated(object sender, IG_Event_CreditUpdated e)
		{
			CheckActive();
			
			if (_isActive)
			{
				// A total bet of 50 against a credit of 40 disables the button unless free spins
				// remain.
				if (IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
				{
					DeactivateButton();
				}
				else
				{
					ActivateButton();
				}
			}
		}
		
		protected virtual void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			CheckActive();
			
			if (_isActive)
			{
				if (IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
				{
					DeactivateButton();
				}
				else
				{
					ActivateButton();
				}
			}
			else
			{
				// An inactive button is only switched back on in MAIN_GAME, and only when the bet
				// is affordable or free spins exist.
				if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME)
				{
					if (IG_BetManager.TotalBet <= IG_CreditManager.Credit || IG_FreeSpinManager.FreeSpins > 0)
					{
						ActivateButton();
					}
				}
			}
		}
		
		protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
		{
			CheckActive();
			
			if (_isActive)
			{
				// Only updates that display all lines re-check affordability.
				if (evt.DisplayAllLines)
				{
					if (IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
					{
						DeactivateButton();
					}
					else
					{
						ActivateButton();
					}
				}
			}
		}
		
		protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			base.StateChanged(sender, evt);
			
			CheckActive();
			
			if (_isActive)
			{
				if (IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
				{
					DeactivateButton();
				}
				else
				{
					ActivateButton();
				}
			}
			
			// The art is refreshed after activation so it matches the new state.
			SwitchText();
		}


		/// <summary>
		/// AUTOPLAY_PANEL is checked first, so while the panel is up the close art shows even if
		/// AUTOPLAY is also active.
		/// </summary>
		protected override void SwitchText()
		{
			if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
			{
                if (_openInactive != null)
                    _openInactive.SetActive(false);
                if (_openPressed != null)
                    _openPressed.SetActive(false);
                if (_closePressed != null)
                    _closePressed.SetActive(true);
                if (_closedInactive != null)
                    _closedInactive.SetActive(true);
            }
			else if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
			{
				if (_openInactive != null)
					_openInactive.SetActive(false);
				if (_openPressed != null)
					_openPressed.SetActive(false);
				if (_closePressed != null)
					_closePressed.SetActive(false);
				if (_closedInactive != null)
					_closedInactive.SetActive(false);
			}
			else
			{
                if (_openInactive != null)
                    _openInactive.SetActive(true);
                if (_openPressed != null)
                    _openPressed.SetActive(true);
                if (_closePressed != null)
                    _closePressed.SetActive(false);
                if (_closedInactive != null)
                    _closedInactive.SetActive(false);
			}
			base.SwitchText();
		}
		protected override void MouseReleased()
		{
			// A held mouse keeps the pressed sprite; otherwise the active sprite returns.
			if (MouseHeldDown) { SpriteChangePressed(); }
			else { SpriteChangeActive(); }
			
			MouseUp = false;

			// With hold-down allowed, MouseDown is only cleared once the hold has ended or the
			// button is inactive.
			if (_canHoldDown)
			{
				if (!MouseHeldDown || !_isActive)
				{
					MouseDown = false;
					CheckActive();
				}
			}
			else { MouseDown = false; }
			// The release sound is skipped while free spins remain.
			if(IG_FreeSpinManager.FreeSpins <= 0) { IGB_SoundManager.PlaySFX(_soundReleased); }

			// The same button toggles the panel: it closes autoplay when the panel state is active
			// and opens it otherwise.
			if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL)) { IG_AutospinManager.CloseAutoPlay(); }
			else { IG_AutospinManager.OpenAutoPlay(); }
			

			SwitchText();

			KK_GameStageHandler.FadeMainIntro();
			_idleSounds.StopIdleNoOutro();
        }

		/// <summary>
		/// Unsubscribes the extra handlers added after initialization.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
		}
		
	}

}
