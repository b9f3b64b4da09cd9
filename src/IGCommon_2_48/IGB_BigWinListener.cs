using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Handles big win virtual functions, and automatically calls them when big threshold limits are reached.
	/// This is known to work with the video slot (Big Wins requested). Other types of game, such as fruit slots, will not use
	/// these virtual functions as they are redundant. These functions can still be overridden though.
	/// </summary>
	public class IGB_BigWinListener : MonoBehaviour 
	{
		/// <summary>
		/// The instance. (So you can call some of the functions from outside this class).
		/// </summary>
		protected static IGB_BigWinListener _instance;
		
		/// <summary>
		/// The _total win.
		/// </summary>
		protected int _totalWin = 0;
		
		/// <summary>
		/// The _jackpot win.
		/// </summary>
		protected int _jackpotWin = 0;
		
		/// <summary>
		/// The _total win text.
		/// </summary>
		protected string _totalWinText = null;
		
		/// <summary>
		/// The delay coroutine.
		/// </summary>
		protected Coroutine DelayCoroutine;
		
		/// <summary>
		/// The _big win thresholds.
		/// </summary>
		protected float[] _bigWinThresholds;

		/// <summary>
		/// The big win steps dictionary.
		/// A dictionary of thresholds and the win types assigned to them
		/// </summary>
		protected Dictionary<float, BigWinStages> BigWinSteps = new Dictionary<float, BigWinStages>();
		
		public const float ANY_WIN_THRESHOLD = 1.50f;
		public const float SMALL_WIN_THRESHOLD = 3.50f;
		public const float MEDIUM_WIN_THRESHOLD = 5.50f;
		public const float LARGE_WIN_THRESHOLD = 10.50f;
		
		/// <summary>
		/// The delay after an ANY_WIN animation, and SMALL_WIN animation had ended before they automatically close,
		/// and resume play. 
		/// </summary>
		public const float ANY_SMALL_WIN_TIME = 2f;

		/// <summary>
		/// The delay after a MEDIUM_WIN animation and LARGE_WIN animation had ended before they automatically close,
		/// and resume play. 
		/// </summary>
		public const float MEDIUM_LARGE_WIN_TIME = 5f;

		/// <summary>
		/// The delay after a JACKPOT_WIN animation had ended before it automatically closes, and play is resumed.
		/// </summary>
		public const float JACKPOT_WIN_TIME = 8f;

		protected int _totalBetAtResponse;
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected virtual void Awake()
		{
			// Handlers are attached only when no IGB_BigWinsManager exists; _instance is always
			// set, and the last listener to wake wins.
			if(!IGB_BigWinsManager.hasBigWinManager)
			{
				IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
				IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;
				IG_SlotNetworker.AmountWonUpdated -= HandleAmountWonUpdated;
				IG_SlotNetworker.AmountWonUpdated += HandleAmountWonUpdated;
			}
			_instance = this;
		}
		
		/// <summary>
		/// Loads the big win thresholds from the given data.
		/// </summary>
		[Obsolete("Consider using 'IGB_BigWinsManager'.")]
		public static void Initialise(string dataFromFile)
		{
			// Throws if no listener has woken yet.
			_instance.LoadData (dataFromFile);
		}

		/// <summary>
		/// Attempts to Load the data
		/// If the data does not hold four thresholds, the default thresholds are used
		/// </summary>
		/// <param name="dataFromFile">Data from file.</param>
		protected virtual void LoadData(string dataFromFile)
		{
			StringReader fileStream = new StringReader(dataFromFile);
			YamlStream yamlData = new YamlStream();
			yamlData.Load(fileStream);
			// Only the first YAML document is read, and its root must be a mapping.
			YamlMappingNode mappingNode = yamlData.Documents[0].RootNode as YamlMappingNode;
			
			if (mappingNode.Children.ContainsKey(new YamlScalarNode("win-types-intervals")))
			{
				YamlSequenceNode winTypeIntervals = mappingNode.Children[new YamlScalarNode("win-types-intervals")] as YamlSequenceNode;
				// Exactly four values are expected, multipliers of total bet from any win to large
				// win; any other count falls back to the defaults.
				if(winTypeIntervals != null && winTypeIntervals.Children.Count == 4)
				{
					_bigWinThresholds = new float[winTypeIntervals.Children.Count];
					for(int index = 0; index < winTypeIntervals.Children.Count; index++)
					{
						_bigWinThresholds[index] = float.Parse((winTypeIntervals.Children[index] as YamlScalarNode).Value, CultureInfo.InvariantCulture);
					}
					Debug.Log("Using the yaml big wins thresholds");
				}
				else
				{
					_bigWinThresholds = new float[]{ANY_WIN_THRESHOLD, SMALL_WIN_THRESHOLD, MEDIUM_WIN_THRESHOLD, LARGE_WIN_THRESHOLD};
					Debug.Log("Using the default big wins thresholds");
				}
			}
			else
			{
				_bigWinThresholds = new float[]{ANY_WIN_THRESHOLD, SMALL_WIN_THRESHOLD, MEDIUM_WIN_THRESHOLD, LARGE_WIN_THRESHOLD};
				Debug.Log("Using the default big wins thresholds");
			}

			SetUpBigWinsDictionary (_bigWinThresholds);

		}

		/// <summary>
		/// Sets up the big wins dictionary.
		/// </summary>
		/// <param name="thresholdValues">Threshold values.</param>
		protected virtual void SetUpBigWinsDictionary(float[] thresholdValues)
		{
			// Inserted from largest to smallest so CheckForBigWins can stop at the first threshold
			// met. Add throws on a duplicate key, so equal thresholds or a second load throw.
			if (thresholdValues.Length == 4)
			{
				BigWinSteps.Add (thresholdValues [3], BigWinStages.LARGE_WIN);
				BigWinSteps.Add (thresholdValues [2], BigWinStages.MEDIUM_WIN);
				BigWinSteps.Add (thresholdValues [1], BigWinStages.SMALL_WIN);
				BigWinSteps.Add (thresholdValues [0], BigWinStages.ANY_WIN);
			}
			else
			{
				Debug.LogError ("Not enough values for the big wins thresholds");
			}
		}
		
		/// <summary>
		/// Function used by other classes for triggering big win animations. Syncs BigWinsManager with IGCommon.
		/// May be required in Multi-Platform (when you receive a win response)
		/// </summary>
		[Obsolete("Consider using 'IGB_BigWinsManager'.")]
		public static bool ConfirmBigWinOnSpinStop()
		{
			if(_instance == null)
			{
				return false;
			}
			
			// Uses the current total bet. Example: 1.5 × 40 = 60; fractions are truncated.
			int anyWinAmount = (int)(_instance._bigWinThresholds [0] * IG_BetManager.TotalBet);

			if(_instance._jackpotWin > 0 || _instance._totalWin >= anyWinAmount)
			{
				return true;
			}
			
			// No jackpot, and win amount is below the smallest big win threshold
			return false;
		}
		
		protected virtual void HandleStopSpinComplete (object sender, IG_Event_ReelStopCompleteArgs e)
		{
			// Stored here and used later in CheckForBigWins, which runs on AmountWonUpdated; the
			// bet recorded is the one this spin used.
			_jackpotWin = e.jackpotWin;
			_totalWin = e.totalWin;
			_totalWinText = IG_CreditManager.FormatCurrency(_totalWin, false);
			_totalBetAtResponse = IG_LastSpinDetails.totalBetUsed;

			// Wins under the any-win threshold get only the sound, with no animation. Example: bet
			// 20 × 1.5 = 30, so a win of 25 plays it.
			if (_totalWin > 0 && _totalWin < (int)(_totalBetAtResponse * _bigWinThresholds [0]))
			{
				PlayVerySmallWinSound();
			}
		}

		protected virtual void PlayVerySmallWinSound()
		{

		}
		
		/// <summary>
		/// We need to delay checking the win amount, because the big wins logic
		/// at present automatically opens the win dialog in IG_SlotGame during the spin stop
		/// if the win was not very small
		/// </summary>
		protected virtual void HandleAmountWonUpdated (object sender, IG_Event_AmountWonUpdated e)
		{
			CheckForBigWins();
		}

		protected virtual void CheckForBigWins()
		{
			// Animations only start in these states, but the win data below is cleared in every
			// state so a win is never shown twice.
			GameState currentState = IG_MainGame.GetCurrentState ();
			
			if(currentState == GameState.MAIN_GAME || currentState == GameState.FREE_SPIN || currentState == GameState.AUTOPLAY)
			{
				if(_jackpotWin > 0)
				{
					if(IG_MainGame.DebugMode)
					{
						Debug.Log("IGB_BigWinListener: Triggering Jackpot Animation.");
					}
					
					string jackpotText = IG_CreditManager.FormatCurrency(_jackpotWin, false);
					PrepareWinAnimation(BigWinStages.JACKPOT_WIN, _jackpotWin, jackpotText);
				}
				//Note: These are checking against the bet, of the game at the time we got the response, not the bet now,
				//incase it has changed, while the animations were playing in another game mode
				else foreach (KeyValuePair<float, BigWinStages> bigWinValue in BigWinSteps)
				{
					// Example: bet 20, large threshold 10.5 gives 210, so a win of 250 plays
					// LARGE_WIN.
					if (_totalWin >= (int)(_totalBetAtResponse * bigWinValue.Key))
					{
						if (IG_MainGame.DebugMode)
						{
							Debug.Log ("Playing big win animation " + bigWinValue.ToString ());
						}
						PrepareWinAnimation (bigWinValue.Value, _totalWin, _totalWinText);
						break;
					}
				}
			}
			//Reset the win data, this should only be used once
			_totalWin = 0;
			_jackpotWin = 0;
			_totalWinText = null;
		}
		
		/// <summary>
		/// Prepare win animation
		/// Pauses autospin, activates the big win state, and starts a wait coroutine
		/// </summary>
		/// <param name="Win">Win.</param>
		/// <param name="TotalWin">Total win.</param>
		/// <param name="TotalWinText">Total win text.</param>
		protected virtual void PrepareWinAnimation(BigWinStages Win, int TotalWin, string TotalWinText)
		{
			IG_MainGame.ActivateState (GameState.BIG_WIN_ANIMATION);

			// A jackpot does not pause autospin here.
			if (Win != BigWinStages.JACKPOT_WIN)
			{
				if (IG_AutospinManager.AutospinActive)
				{
					IG_AutospinManager.PauseAutospin ();
				}
			}
			// Keeps the handle so DismissWinAnimation can stop the timer before it deactivates the
			// state a second time.
			DelayCoroutine = IG_MainGame.RemoteStartCoroutine(WaitForAnimation(Win));

			TriggerWinAnimation(Win, TotalWin, TotalWinText);
		}

		/// <summary>
		/// Triggers the win animation.
		/// </summary>
		/// <param name="Win">Win.</param>
		/// <param name="TotalWin">Total win.</param>
		/// <param name="TotalWinText">Total win text.</param>
		protected virtual void TriggerWinAnimation(BigWinStages Win, int TotalWin, string TotalWinText)
		{
		}

		/// <summary>
		/// Big win animation can call this to weather triggered automatically after the time specified, 
		/// or if manually dismissed
		/// </summary>
		public virtual void DismissWinAnimation()
		{
			// A manual dismissal resumes at once and cancels the timed resume.
			ResumeAutoSpin ();
			if (DelayCoroutine != null)
			{
				IG_MainGame.RemoteStopCoroutine (DelayCoroutine);
			}
			IG_MainGame.DeactivateState (GameState.BIG_WIN_ANIMATION);
		}
		
		/// <summary>
		/// Waits for animation to finish, then resumes autoplay, and deactivates the big win state, to continue play.
		/// </summary>
		/// <returns>The for animation.</returns>
		/// <param name="Win">Win.</param>
		protected virtual IEnumerator WaitForAnimation(BigWinStages Win)
		{
			// A stage missing from the switch keeps 0 and resumes almost at once.
			float WaitTime = 0;
			
			
			switch (Win)
			{
			case BigWinStages.ANY_WIN:
			case BigWinStages.SMALL_WIN:
				WaitTime = ANY_SMALL_WIN_TIME;
				break;
			case BigWinStages.MEDIUM_WIN:
			case BigWinStages.LARGE_WIN:
				WaitTime = MEDIUM_LARGE_WIN_TIME;
				break;
			case BigWinStages.JACKPOT_WIN:
				WaitTime = JACKPOT_WIN_TIME;
				break;
			}

			if(IG_MainGame.DebugMode)
			{
				Debug.Log("IGB_BigWinListener: Pausing autospin for " + WaitTime + " seconds.");
			}

			yield return new WaitForSeconds (WaitTime);

			// Order: subclass hook, then leave the big-win state, then resume, which is skipped
			// once the session time has expired.
			OnWaitForAnimationEnded();

			IG_MainGame.DeactivateState (GameState.BIG_WIN_ANIMATION);

			if (!IGB_SessionLimit.SessionLimitTimeExpired)
			{
				ResumeAutoSpin ();
			}

		}

		/// <summary>
		/// Called after play paused for the finished animation to play. 
		/// This is inheritable - called after the wait is over, but before the big win state is deactivated and autospin resumed.
		/// </summary>
		protected virtual void OnWaitForAnimationEnded()
		{
		}
		
		/// <summary>
		/// Resumes autospin, if it was previously paused
		/// </summary>
		public static void ResumeAutoSpin()
		{
			if (IG_MainGame.GetCurrentState () != GameState.PAYTABLE && IG_MainGame.GetCurrentState() != GameState.EXIT_GAME && IG_MainGame.GetCurrentState() != GameState.IN_GAME_UI)
			{
				if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
				{
					if(IG_MainGame.DebugMode)
					{
						Debug.Log("IGB_BigWinListener: Resuming autospin.");
					}
					IG_AutospinManager.ResumeAutospin (_instance._totalWin);
				}
			}
		}
		
		protected virtual void OnDestroy()
		{
			IG_SlotNetworker.AmountWonUpdated -= HandleAmountWonUpdated;
			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
		}
	}
}
