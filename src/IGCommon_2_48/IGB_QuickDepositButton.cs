using UnityEngine;
using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_QuickDepositButton.cs
	/// Shows The quick deposit panel when it's allowed to on flash. 
	/// </summary>
	public class IGB_QuickDepositButton : IGB_Button
	{
		#region Members

		[SerializeField] protected GameObject _spriteHighlight;				///< Sprite shown when highlighted and allowed to be pressed
		/// <summary>
		/// The static CheckHighlight acts on the last instance that ran Awake.
		/// </summary>
		protected static IGB_QuickDepositButton _instance;						///< Instance of this object
		#endregion

		#region Unity Methods

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			_instance = this;
			// Replaces the base list, so the highlight can only show in free spins or the main
			// game.
			_validStates = new List<GameState>{GameState.FREE_SPIN, GameState.MAIN_GAME};
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected override void Start ()
		{
			base.Start ();
			// Live play waits for the resume response before deciding whether the button stays.
			// Demo mode decides at once.
			if (!IG_MainGame.DemoMode)
			{
				IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
				IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
			}
			else
			{
				CheckButtonAllowed();
			}

			// Each subscription is removed first to avoid duplicates. OnDestroy removes them all.
			IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
			IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;

			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
			IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;

			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;

			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;
		}

		/// <summary>
		/// Raises the enable event.
		/// Check if it needs to be highlighted
		/// </summary>
		protected override void OnEnable ()
		{
			base.OnEnable ();
			CheckHighlight();
		}

		protected override void StateChanged (object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			base.StateChanged (sender, evt);
			CheckHighlight();
		}

		/// <summary>
		/// handler for resume response from server.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
		{
			CheckButtonAllowed();
			// One-shot: only the first resume response is handled.
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
		}

		/// <summary>
		/// Checks whether or not the button is allowed to be shown (flash permission).
		/// </summary>
		protected virtual void CheckButtonAllowed()
		{
			// Testing mode always keeps the button. Otherwise it is destroyed in demo mode or when
			// deposits are not allowed.
			if (!ITGGameAttributes.isTestingMode)
			{
				if (IG_MainGame.DemoMode || !IG_QuickDeposit.IsDepositAllowed())
				{
					//get rid of the button because it's not needed in these instances.
					Destroy(this.gameObject);
				}
			}
		}

		/// <summary>
		/// On mouse released
		/// </summary>
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			_instance.Highlight(false);
			if (IG_MainGame.DemoMode)
			{
				// Uses the preset message when one is defined, and the built-in text otherwise.
				if (IG_MessageBoxManager.HasPresetMessage("QuickDepositInDemo"))
				{
					IG_MessageBoxManager.NewPresetMessageBox("QuickDepositInDemo");
				}
				else
				{
					IG_MessageBoxManager.NewMessageBox("QuickDepositInDemo", "You are in demo mode. Exit the game and press 'play now' to play for real money!");
				}
			}
			else if (IG_QuickDeposit.IsDepositAllowed())
			{
				// The UI state is entered and autoplay is paused before the panel opens or the
				// wait begins.
				IG_MainGame.ActivateState(GameState.IN_GAME_UI);
				if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
				{
					IG_AutospinManager.PauseAutospin();
				}
				// While the reels spin, opening the panel is deferred to HandleStopSpinComplete,
				// and a waiting message is shown.
				if (IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
				{
					IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
					IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;
					IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WAIT_SPIN, "Waiting for spin", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, 10);
				}
				else
				{
					OpenQuickDeposit();
				}
			}
			else
			{
				IG_MessageBoxManager.NewPresetMessageBox("NoQDPermission");
			}
		}

		/// <summary>
		/// Handles the credit updated and checks highlight.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleCreditUpdated (object sender, IG_Event_CreditUpdated e)
		{
			CheckHighlight();
		}

		/// <summary>
		/// Handles the bet updated and checks highlight.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleBetUpdated (object sender, IG_Event_BetUpdatedEventArgs e)
		{
			CheckHighlight();
		}

		/// <summary>
		/// Handles the win lines updated and check highlight.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleWinLinesUpdated (object sender, IG_Event_WinLinesUpdatedEventArgs e)
		{
			CheckHighlight();
		}

		/// <summary>
		/// Handles the free spins changed and check highlight.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleFreeSpinsChanged (object sender, IG_Event_FreeSpinChangedArgs e)
		{
			CheckHighlight();
		}

		/// <summary>
		/// Handles the stop spin complete.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleStopSpinComplete (object sender, IG_Event_ReelStopCompleteArgs e)
		{
			// One-shot handler, removed before anything else runs.
			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
			// A game stage above 0 hands the opening to the stage handler. With wins, the panel
			// waits out the win animation; with none, it waits about one frame.
			if (IGB_GameStageHandler.CurrentStage > 0)
			{
				IGB_GameStageHandler.OpenQuickDepositOnReturnToMainScreen();
			}
			else if (e.winResults.Count > 0)
			{
				// Invoke looks the method up by name, so renaming OpenQuickDeposit breaks these
				// calls without a compile error.
				Invoke("OpenQuickDeposit", IGB_ReelSet.main.GetWinAnimationTime());
			}
			else
			{
				Invoke("OpenQuickDeposit", Time.deltaTime);
			}
		}

		/// <summary>
		/// Opens the quick deposit.
		/// </summary>
		protected virtual void OpenQuickDeposit()
		{
			IG_QuickDeposit.ShowPanel();
		}

		/// <summary>
		/// Checks the highlight. Will highlight the button when we're in the right state.
		/// </summary>
		public static void CheckHighlight()
		{
			if (_instance != null)
			{
				if (_instance.CheckStates(IG_MainGame.GetCurrentState()))
				{
					// Highlights when credit is below 100 or below the total bet, but not while
					// free spins remain. For example, credit 150 with total bet 200 is
					// highlighted; credit 150 with total bet 100 is not.
					if (IG_CreditManager.Credit < 100 || IG_CreditManager.Credit < IG_BetManager.TotalBet)
					{
						if (IG_FreeSpinManager.FreeSpins <= 0)
						{
							_instance.Highlight(true);
						}
						else
						{
							_instance.Highlight(false);
						}
					}
					else
					{
						_instance.Highlight(false);
					}
				}
				else
				{
					_instance.Highlight(false);
				}
			}
		}

		/// <summary>
		/// Highlight the specified highlight or unhighlight.
		/// </summary>
		/// <param name="highlight">If set to <c>true</c> highlight.</param>
		protected virtual void Highlight(bool highlight)
		{
			if (highlight)
			{
				SpriteChangeHighlight();
			}
			else
			{
				// Unhighlighting goes through CheckActive rather than forcing the active sprite.
				CheckActive();
			}
		}

		/// <summary>
		/// Sprite changes to highlighted
		/// </summary>
		public virtual void SpriteChangeHighlight()
		{
			// Every base sprite is hidden so that only the highlight shows.
			if (_spritePressed != null)
			{
				_spritePressed.SetActive(false);
			}
			if (_spriteActive != null)
			{
				_spriteActive.SetActive(false);
			}
			if (_spriteInactive != null)
			{
				_spriteInactive.SetActive(false);
			}
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(true);
			}
		}

		/// <summary>
		/// Sprite changes to active
		/// </summary>
		public override void SpriteChangeActive()
		{
			// Each override hides the highlight before the base shows its own sprite.
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(false);	
			}
			base.SpriteChangeActive ();
		}

		/// <summary>
		/// Sprite changes to inactive
		/// </summary>
		public override void SpriteChangeInactive()
		{
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(false);
			}
			base.SpriteChangeInactive ();
		}

		/// <summary>
		/// Sprite shanged to pressed
		/// </summary>
		public override void SpriteChangePressed()
		{
			if (_spriteHighlight != null)
			{
				_spriteHighlight.SetActive(false);
			}
			base.SpriteChangePressed ();
		}

		/// <summary>
		/// Mouse Exit
		/// </summary>
		protected override void MouseExit()
		{
			// Leaving while pressed re-evaluates the highlight and clears MouseDown before the
			// base exit runs.
			if (MouseDown)
			{
				CheckHighlight();
				MouseDown = false;
			}
			base.MouseExit ();
		}


		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
			// Also removed here because destruction can happen before any resume response arrives.
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
		}
		#endregion
	}
}
