using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
using System;
using System.Collections;

namespace LordeLix.AllThe7s
{
	/// <summary>
	/// Answers big win requests from IGB_BigWinsManager. It shows the matching _bigWins entry and
	/// holds it for a fixed time or until it is dismissed.
	/// </summary>
	public class BigWinListener : MonoBehaviour {
		/// <summary>
		/// When an any or small win, this is the duration
		/// </summary>
		public const float ANY_SMALL_WIN_TIME = 2f;

		/// <summary>
		/// When a medium or large win, this is the duration
		/// </summary>
		public const float MEDIUM_LARGE_WIN_TIME = 5f;

		/// <summary>
		/// When a jackpot win, this is the duration
		/// </summary>
		public const float JACKPOT_WIN_TIME = 8f;

		/// <summary>
		/// Index of the Jackpot Win in IGB_BigWinsManager.instance active bigwins list
		/// </summary>
		public const int JACKPOT_WIN_ID = 0;

		/// <summary>
		/// Index of the Large Win in IGB_BigWinsManager.instance active bigwins list
		/// </summary>
		public const int LARGE_WIN_ID = 4;

		/// <summary>
		/// Index of the Medium Win in IGB_BigWinsManager.instance active bigwins list
		/// </summary>
		public const int MEDIUM_WIN_ID = 3;

		/// <summary>
		/// Index of the Small Win in IGB_BigWinsManager.instance active bigwins list
		/// </summary>
		public const int SMALL_WIN_ID = 2;

		/// <summary>
		/// Index of the Any Win in IGB_BigWinsManager.instance active bigwins list
		/// </summary>
		public const int ANY_WIN_ID = 1;

		/// <summary>
		/// A static pointer to the current BigWinListener instance for easy reference
		/// </summary>
		public static BigWinListener instance;

		private IGB_BigWinsManager _bigWinManager;

		/// <summary>
		/// The sound for the line win sfx.
		/// </summary>
		[Tooltip("The sound for the line win sfx.")]
		[SerializeField]
		private AudioClip _lineWin;

		/// <summary>
		/// The current big win being played.
		/// </summary>
		private int _currentBigWin;

		/// <summary>
		/// -1 means no big win sound is waiting to be stopped.
		/// </summary>
		private int _lastBigWinSFXPlayed = -1;

		/// <summary>
		/// The state of the currently playing bigwin
		/// </summary>
		private bool _isBigWinActive;

		/// <summary>
		/// Set by each request. While false, DismissWinAnimation ignores calls.
		/// </summary>
		private bool _canDismissCurrentBigWin;

		[SerializeField]
		private bool _useFullCapitals;

		[SerializeField]
		private bool _useFullLowerCase;

		/// <summary>
		/// The big win structs themselves.
		/// </summary>
		[SerializeField]
		private BigWinData[] _bigWins = new BigWinData[5];

		/// <summary>
		/// Earlies instance initialization. IGB_BigWinsManager new initializations at this stage will return null.
		/// This one initializes the local _bigWinManager.
		/// </summary>
		protected void Awake()
		{
			instance = this;
			_bigWinManager = IGB_BigWinsManager.instance;

			_isBigWinActive = false;

			// Unsubscribing first keeps the handler registered once even if Awake runs again.
			IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
			IGB_BigWinsManager.RequestPlayBigWin += HandleRequestPlayBigWin;
		}

		protected void OnDestroy()
		{
			IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
		}

		/// <summary>
		/// Triggers the big win animation.
		/// </summary>
		/// <param name="sender">The sender of the request.</param>
		/// <param name="evt">The requested big win, its message and amount won.</param>
		protected void HandleRequestPlayBigWin(object sender, IG_Event_RequestPlayBigWin evt)
		{
			_currentBigWin = evt.animation;
			_canDismissCurrentBigWin = evt.dismissable;

			string bigWinMessage = evt.message;

			// If both flags are set, capitals win.
			if (_useFullCapitals)
			{
				bigWinMessage = bigWinMessage.ToUpper();
			}
			else if (_useFullLowerCase)
			{
				bigWinMessage = bigWinMessage.ToLower();
			}

			// evt.animation is used directly as an index, so it must fall within _bigWins: jackpot
			// 0, any 1, small 2, medium 3, large 4.
			_bigWins[_currentBigWin].obj.SetActive(true);

			if (_bigWins[_currentBigWin].messageTextMesh.Length == 1)
			{
				_bigWins[_currentBigWin].messageTextMesh[0].text = bigWinMessage;
			}
			else
			{
				// With a null separator the text splits on whitespace into at most one part per
				// mesh, and the last part keeps the rest. For example, "BIG WIN TODAY" on 2 meshes
				// gives "BIG" and "WIN TODAY". On 3 meshes, "BIG WIN" gives "BIG", "WIN" and an
				// empty third.
				string[] textSplit = bigWinMessage.Split(null, _bigWins[_currentBigWin].messageTextMesh.Length);

				for (int i = 0; i < _bigWins[_currentBigWin].messageTextMesh.Length; i++)
				{
					bool isLast = i == _bigWins[_currentBigWin].messageTextMesh.Length - 1;
					string currText = i < textSplit.Length ? textSplit[i] : string.Empty;
					// Only the last mesh's text is rebuilt and trimmed.
					if (!currText.Equals(string.Empty) && isLast)
					{
						currText = string.Empty;

						for (int j = i; j < _bigWins[_currentBigWin].messageTextMesh.Length; j++)
						{
							currText += textSplit[j] + " ";
						}

						currText = currText.Trim();
					}

					_bigWins[_currentBigWin].messageTextMesh[i].text = currText;
				}
			}

			_bigWins[_currentBigWin].amountTextMesh.text = IG_CreditManager.FormatCurrency(evt.amountWon, false);

			if (_bigWins[_currentBigWin].duckAllSounds)
			{
				IGB_SoundManager.DuckAndPlaySFX(_bigWins[_currentBigWin].sfx);
			}
			else
			{
				IGB_SoundManager.PlaySFX(_bigWins[_currentBigWin].sfx);
			}

			_lastBigWinSFXPlayed = _currentBigWin;

			// The wait runs on IG_MainGame rather than on this object.
			IG_MainGame.RemoteStartCoroutine(WaitForAnimation(_currentBigWin, AnimationToDuration(_currentBigWin), evt.callback));
		}

		/// <summary>
		/// Waits until the animation time is over or the bigwin is dismissed.
		/// </summary>
		/// <param name="bigWinIndex">The index of the big win being played.</param>
		/// <param name="duration">The length of it.</param>
		/// <param name="callback">Called once the big win has ended.</param>
		/// <returns></returns>
		protected IEnumerator WaitForAnimation(int bigWinIndex, float duration, Action callback = null)
		{
			_isBigWinActive = true;

			float endTime = Time.time + duration;

			// Ends at the duration, or earlier once DismissWinAnimation clears _isBigWinActive.
			yield return new WaitWhile(() => { return (Time.time < endTime && _isBigWinActive); });

			EndWinAnimation(bigWinIndex);

			if (callback != null)
			{
				callback();
			}

			// Cleared only after the callback has run.
			_isBigWinActive = false;
		}

		/// <summary>
		/// Exposes for outside entities to dismiss winanimations like the screen clicker.
		/// </summary>
		public void DismissWinAnimation()
		{
			// Non-dismissable wins ignore this. Resetting the index to -1 stops the sound only
			// once.
			if (_canDismissCurrentBigWin)
			{
				_isBigWinActive = false;

				if (_lastBigWinSFXPlayed != -1)
				{
					IGB_SoundManager.StopSFX(_bigWins[_lastBigWinSFXPlayed].sfx);
					_lastBigWinSFXPlayed = -1;
				}
			}
		}

		private void EndWinAnimation(int bigWinIndex)
		{
			_bigWins[bigWinIndex].obj.SetActive(false);
		}

		protected virtual void OnBigWinDismissed()
		{
			// The state is cleared before the autospin check reads the current state.
			IG_MainGame.DeactivateState(GameState.BIG_WIN_ANIMATION);

			//Resume autospin only when the paytable, exit or in-game UI is not open
			if (IG_MainGame.GetCurrentState() != GameState.PAYTABLE && IG_MainGame.GetCurrentState() != GameState.EXIT_GAME &&
				IG_MainGame.GetCurrentState() != GameState.IN_GAME_UI)
			{
				// Resumes only an autospin that is both active and paused, passing the last total
				// win.
				if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
				{
					IG_AutospinManager.ResumeAutospin(IG_LastWinData.totalWin);
				}
			}
		}

		/// <summary>
		/// Needs instance to be set. Without a callback, the manager's descriptor is used as it is
		/// and OnBigWinDismissed ends the win. With a callback, a copy is sent with dismissable
		/// forced to false.
		/// </summary>
		public static void ForceBigWin(BigWinStage winState, int amountWon = 1337, Action callback = null)
		{
			var descriptor = (IGB_BigWinsManager.instance.GetDescriptor((int)winState));

			IG_BigWinDescriptor myDescriptor;

			if (callback == null)
			{
				callback = instance.OnBigWinDismissed;
				myDescriptor = descriptor;
			}
			else
			{
				myDescriptor = new IG_BigWinDescriptor();
				myDescriptor.animation = descriptor.animation;
				myDescriptor.dismissable = false;
				myDescriptor.id = descriptor.id;
				myDescriptor.message = descriptor.message;
				myDescriptor.stage = descriptor.stage;
				myDescriptor.threshold = descriptor.threshold;
			}

			IGB_BigWinsManager.instance.RequestTriggerBigWinMessage(myDescriptor, amountWon, callback);
		}

		/// <summary>
		/// Gets the duration of the current animation.
		/// </summary>
		/// <returns>The duration of the current animation.</returns>
		protected float AnimationToDuration(int animation)
		{
			// Index 0 lasts 8 s, indexes 3 and 4 last 5 s, and any other index lasts 2 s.
			if (animation == JACKPOT_WIN_ID)
			{
				return(JACKPOT_WIN_TIME);
			}
			else if (animation == LARGE_WIN_ID || animation == MEDIUM_WIN_ID)
			{
				return(MEDIUM_LARGE_WIN_TIME);
			}
			else
			{
				return(ANY_SMALL_WIN_TIME);
			}
		}

		protected void PlayVerySmallWinSound()
		{
			IGB_SoundManager.PlaySFX(_lineWin);
		}
	}
}
