/*
 * Runs a counted sequence of automatic reel spins. StartAutospin checks credit, enters the
 * AUTOPLAY state and calls Spin. After each spin the caller reports the win through SpinComplete.
 * SpinComplete either stops on the win limit or an exhausted count, or has DelaySpin start a
 * coroutine that waits, checks the loss limit and credit, and spins again. EndAutospin, a jackpot
 * result seen by HandleStopSpinComplete, or a count reaching zero all leave the loop through
 * AutospinStopped. SetSpinCount must run before StartAutospin, because each Spin consumes one from
 * the count it sets.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public static class IG_AutospinManager
	{
		public static bool AutospinOpen;
		/// <summary>
		/// Acts as a credit floor: the delayed spin ends autospin once Credit drops below this
		/// value.
		/// </summary>
		public static int _lossLimit;
        static int _winLimit;
		private static UnityEngine.Coroutine _delayCoroutine = null;
        /// <summary>
        /// Win kept from a spin that finished while paused and added into the next SpinComplete
        /// limit check; cleared on entering GAMBLE and after each scheduled spin.
        /// </summary>
        private static int _amountWonOnReels = 0;
		private static int _autospinCount = 0;
		/// <summary>
		/// Seconds to wait before the next spin when the last spin paid nothing; the
		/// triggered-gamble value below replaces it while a triggered gamble is available.
		/// </summary>
		public static float _nextSpinDelay;
		public static float _triggeredGambleNextSpinDelay;

		public static bool AutospinActive { get; private set; }
		public static bool AutospinPaused { get; private set; } //Pauses the autospin even if reels are not spinning
		
		// Event for when the autospin panel is opened/closed.
		public static event EventHandler<IG_Event_AutospinOpenCloseEventArgs> AutospinOpenClose;
		private static void RaiseAutoPlayOpenCloseEvent(bool isOpen)
		{
			if (AutospinOpenClose != null)
			{
				AutospinOpenClose(null, new IG_Event_AutospinOpenCloseEventArgs (isOpen));
			}
			else
			{
				Debug.Log("IG_AutospinManager > Warning: No listener for AutospinOpenClose.");
			}
		}

		public static event EventHandler<IG_Event_AutospinStartStopEventArgs> AutospinStartStop;

		internal static void RaiseAutoPlayStartStopEvent(bool StartPressed)
		{
			if (AutospinStartStop != null)
			{
				AutospinStartStop(null, new IG_Event_AutospinStartStopEventArgs (StartPressed));
			}
			else
			{
				Debug.Log("IG_AutospinManager > Warning: No listener for AutospinStartStop.");
			}
		}

		public static event EventHandler<IG_Event_AutospinIsPaused> AutospinPause;

		private static void RaiseAutospinPauseEvent(bool isPaused)
		{
			if (AutospinPause != null)
			{
				AutospinPause(null, new IG_Event_AutospinIsPaused(isPaused));
			}
			else
			{
				Debug.Log("IG_AutospinManager > Warning: No listener for AutospinPause.");
			}
		}

		/// <summary>
		/// Removing each handler before adding it keeps repeated Initialise calls from subscribing
		/// twice; EndAutospin only acts if AUTOPLAY is still active.
		/// </summary>
		public static void Initialise()
		{
			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
			IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
			IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;
			AutospinActive = false;
			EndAutospin();
		}

		private static void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			if (e.CurrentState == GameState.GAMBLE) 
			{
				_amountWonOnReels = 0;
			}
		}
      
        /// <summary>
        /// Only in AUTOPLAY: the first result flagged as a full jackpot ends autospin, shows the
        /// preset message and resets the panel limits, and later results are not inspected.
        /// </summary>
        private static void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs evt)
        {
            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
            {
                foreach (KeyValuePair<int, IG_WinResult> a in evt.winResults)
                {
                    if (a.Value.fullJackpotWin) // we won a jackpot, stop autospin.
                    {
                        EndAutospin();
                        IG_MessageBoxManager.NewPresetMessageBox("AutospinWinJackpot");
						IGB_AutospinPanel.instance.ResetLimits();
                        break;
                    }
                }
            }
         }

		/// <summary>
		/// Called once the reels finish. While paused, the win is kept unless a gamble state is
		/// active, and the pause event is raised, leaving the loop idle until ResumeAutospin.
		/// Otherwise the stop test uses the new win plus any kept win: with a limit of 500, a kept
		/// win of 200 and a new win of 350, the sum of 550 exceeds 500 and autospin stops with the
		/// win-limit message.
		/// </summary>
		public static void SpinComplete(int winAmount)
		{
			if (IG_MainGame.IsStateActive (GameState.AUTOPLAY))
            {
                if (AutospinPaused)
                {
                    if (!IG_MainGame.IsStateActive(GameState.GAMBLE) && !IG_MainGame.IsStateActive(GameState.GAMBLE_SPINNING))
                    {
                        _amountWonOnReels = winAmount;
                    }
                    RaiseAutospinPauseEvent(true);
                }
                else
                {
                    if (winAmount + _amountWonOnReels > _winLimit || _autospinCount <= 0)
                    {
                        // A count already at zero means the run ended by count or through
                        // EndAutospin, so no win-limit message is shown.
                        if (_autospinCount > 0)
                        {
                            IG_MessageBoxManager.NewPresetMessageBox("AutospinWinLimit");
                        }
                        AutospinStopped();
                    }
                    else
                    {
                        // A winning spin waits for its win animation before the next spin starts.
                        DelaySpin(winAmount > 0);
                        _amountWonOnReels = 0;
                    }
                }
			}
		}

        /// <summary>
        /// True when credit covers the total bet, so Credit 100 with TotalBet 100 passes, or when
        /// free spins remain regardless of credit.
        /// </summary>
        private static bool CanContinueBet()
        {
            return ((IG_CreditManager.Credit - IG_BetManager.TotalBet) >= 0 || IG_FreeSpinManager.FreeSpins > 0) ? true : false;
        }

		/// <summary>
		/// The limits are stored before Spin so the first delayed check sees them. If credit cannot
		/// cover a bet, only the panel state is closed and AUTOPLAY is never entered.
		/// </summary>
		public static void StartAutospin(int lossLimit, int winLimit)
        {
            _amountWonOnReels = 0;
            if (CanContinueBet())
            {
                RaiseAutoPlayStartStopEvent(true);
                _lossLimit = lossLimit;
                _winLimit = winLimit;
				IG_MainGame.ActivateState (GameState.AUTOPLAY);
				IG_MainGame.DeactivateState (GameState.AUTOPLAY_PANEL);
                Spin();
				AutospinActive = true;
            }
            else
            {
                IG_MessageBoxManager.NewPresetMessageBox("AutospinInsufficientCreditStart");
                IG_MainGame.DeactivateState(GameState.AUTOPLAY_PANEL);
            }
        }

		/// <summary>
		/// Clearing the pause first and zeroing the count makes SpinComplete(0) take its stop
		/// branch; outside AUTOPLAY only the pause flag is cleared.
		/// </summary>
		public static void EndAutospin()
		{
			AutospinPaused = false;
			if (IG_MainGame.IsStateActive (GameState.AUTOPLAY))
			{
				_autospinCount = 0;
				if (_delayCoroutine != null) 
				{
					IG_MainGame.RemoteStopCoroutine(_delayCoroutine);
					_delayCoroutine = null;
				}
				AutospinOpen = false;
				SpinComplete(0);
			}
		}

		private static void AutospinStopped()
		{
			_autospinCount = 0;
            _amountWonOnReels = 0;
			IGB_AutospinPanel.instance.AutospinCountDisplay(_autospinCount);
			AutospinActive = false;
			RaiseAutoPlayStartStopEvent(false);
			IG_MainGame.DeactivateState(GameState.AUTOPLAY);
		}

		/// <summary>
		/// Chooses the wait: win animation time when the spin won, otherwise the configured gap,
		/// using the triggered-gamble timings when GambleTrigger is 1 and a triggered gamble is
		/// available.
		/// </summary>
		private static void DelaySpin(bool delay)
        {
			float time = 0.0f;
            if (IG_GambleManager.GambleTrigger == 1 && IG_GambleManager.TriggerGambleAvailable())
            {
                time = delay ? IGB_ReelSet.main.GetTriggeredGambleWinAnimationTime() : _triggeredGambleNextSpinDelay;
            }
            else
            {
                time = delay ? IGB_ReelSet.main.GetWinAnimationTime() : _nextSpinDelay;
            }
            _delayCoroutine = IG_MainGame.RemoteStartCoroutine(SpinDelayCoroutine(time));
        }

        /// <summary>
        /// The loss limit is checked before affordability, so a credit of 40 against a loss limit
        /// of 50 ends with the loss-limit message even if 40 would still cover the bet.
        /// </summary>
        private static IEnumerator SpinDelayCoroutine(float time)
        {
            yield return new WaitForSeconds(time);
            _delayCoroutine = null;
            if (IG_CreditManager.Credit < _lossLimit)
            {
                EndAutospin();
				IGB_AutospinPanel.instance.ResetLimits();
				IG_MessageBoxManager.NewPresetMessageBox("AutospinLossLimit");
            }
            else if (CanContinueBet())
            {
                Spin();
            }
            else
            {
                IG_MessageBoxManager.NewPresetMessageBox("AutospinInsufficientCredit");
                EndAutospin();
            }
        }
        		
		/// <summary>
		/// If the reels are still spinning, the pause event is left for SpinComplete to raise when
		/// they stop.
		/// </summary>
		public static void PauseAutospin()
		{
            if (_delayCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_delayCoroutine);
            }
            AutospinPaused = true;
			if (!IG_MainGame.IsStateActive (GameState.SPINNING_REELS))
			{
				RaiseAutospinPauseEvent(true);
			}
        }

        /// <summary>
        /// winAmount is passed on to SpinComplete so a win made during the pause still counts
        /// toward the win limit and sets the next delay.
        /// </summary>
        public static void ResumeAutospin(int winAmount = 0)
        {
		    if (AutospinPaused)
		    {
				RaiseAutospinPauseEvent(false);
                AutospinPaused = false;
                SpinComplete(winAmount);
            }
            else
            {
                Debug.LogError("Autospin is not paused");
            }
        }

		/// <summary>
		/// The panel only opens when the current state is the main game or free spins.
		/// </summary>
		public static void OpenAutoPlay()
        {
			if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME || IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
			{
				IG_MainGame.ActivateState (GameState.AUTOPLAY_PANEL);
				IGB_AutospinPanel.instance.OpenPanel();
				RaiseAutoPlayOpenCloseEvent(true);
				AutospinOpen = true;
			}
        }

        public static void CloseAutoPlay()
        {
		if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
		{
				IGB_AutospinPanel.instance.ClosePanel(true);
				RaiseAutoPlayOpenCloseEvent(false);
				AutospinOpen = false;
				IG_MainGame.DeactivateState(GameState.AUTOPLAY_PANEL);
            }
        }

        /// <summary>
        /// The count drops before the reels start. With SetSpinCount(3), the third Spin brings it
        /// to 0 and calls AutospinStopped, yet that spin still runs; SpinComplete then ignores its
        /// result because AUTOPLAY is no longer active. A count already at 0 goes to -1 and is
        /// stopped by the count check in SpinComplete instead.
        /// </summary>
        private static void Spin()
        {
            _autospinCount--;
			IGB_AutospinPanel.instance.AutospinCountDisplay(_autospinCount);
            if (_autospinCount == 0)
            {
                AutospinStopped();
            }
            IG_ReelManager.Spin(true, false);
        }

		public static void SetSpinCount(int spins)
        {
			_autospinCount = spins;
        }
	}
}
