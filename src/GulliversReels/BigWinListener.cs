/*
 * Shows big-win animations that IGB_BigWinsManager requests, and ends them after a fixed time or
 * when dismissed. The handler uses the event's animation value as an index into _bigWins. It
 * activates that entry, fills in its message and formatted amount, and starts WaitForAnimation
 * through IG_MainGame. The wait ends when the duration passes or when DismissWinAnimation clears
 * _isBigWinActive. It then hides the entry and invokes the request's callback. ForceBigWin is a
 * static entry point that builds a request from the manager's descriptor. It relies on the
 * instance field set in Awake.
 */
using System.Collections;
using UnityEngine;

using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels
{
	public class BigWinListener : MonoBehaviour
	{
		/// <summary>
		/// Durations in seconds, which AnimationToDuration chooses by animation index.
		/// </summary>
		public const float ANY_SMALL_WIN_TIME = 2.0f;
		public const float MEDIUM_LARGE_WIN_TIME = 5.0f;
		public const float JACKPOT_WIN_TIME = 8.0f;

		/// <summary>
		/// These indices select entries in _bigWins.
		/// </summary>
		public const int JACKPOT_WIN_ID = 0;
		public const int LARGE_WIN_ID = 4;
		public const int MEDIUM_WIN_ID = 3;
		public const int SMALL_WIN_ID = 2;
		public const int ANY_WIN_ID = 1;

		[SerializeField]
		private BigWinData[] _bigWins = new BigWinData[5];

		public static BigWinListener instance;

		private IGB_BigWinsManager _bigWinManager;

		[Tooltip("The sound for the line win ")]
		[SerializeField]
		private AudioClip _lineWin;
		
		private int _currentBigWin;
		private bool _isBigWinActive;
		private bool _canDismissCurrentBigWin;
		private int _lastBigWinSFXPlayed = -1;

		protected void Awake()
		{
			instance = this;

			_bigWinManager = IGB_BigWinsManager.instance;

			_isBigWinActive = false;

			// detach delegates
			IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;

			// attach delegates
			IGB_BigWinsManager.RequestPlayBigWin += HandleRequestPlayBigWin;
		}

		protected void OnDestroy()
		{
			// detach delegates
			IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
		}

		protected void HandleRequestPlayBigWin(object sender, IG_Event_RequestPlayBigWin evt)
		{
			_currentBigWin = evt.animation;
			_canDismissCurrentBigWin = evt.dismissable;

			_bigWins[_currentBigWin].obj.SetActive(true);
			_bigWins[_currentBigWin].topMessageTextMesh.text = evt.message;
			_bigWins[_currentBigWin].amountTextMesh.text = IG_CreditManager.FormatCurrency(evt.amountWon, false);

			_lastBigWinSFXPlayed = _currentBigWin;
			IG_MainGame.RemoteStartCoroutine(WaitForAnimation(_currentBigWin,
				AnimationToDuration(_currentBigWin),
				evt.callback));
		}

		protected IEnumerator WaitForAnimation(int bigWinIndex, float duration, System.Action callback = null)
		{
			_isBigWinActive = true;
			float endTime = Time.time + duration;
			// Polls every frame. Dismissal breaks the wait early by setting _isBigWinActive to
			// false.
			yield return new WaitWhile(() => Time.time < endTime && _isBigWinActive);
			EndWinAnimation(bigWinIndex);

			if (callback != null)
				callback();

			// Cleared after the callback, so the flag stays set while the callback runs.
			_isBigWinActive = false;
		}

		public void DismissWinAnimation()
		{
			// Ignored for non-dismissable wins, which then run for their full duration.
			if (_canDismissCurrentBigWin)
			{
				_isBigWinActive = false;
				if (_lastBigWinSFXPlayed != -1)
				{
					_lastBigWinSFXPlayed = -1;
				}
			}
		}

		private void EndWinAnimation(int bigWinIndex)
		{
			_bigWins[bigWinIndex].obj.SetActive(false);
		}

		/// <summary>
		/// Default callback for forced big wins. It leaves the big-win state and resumes a paused
		/// autospin with the last total win. It does this only when the paytable, exit screen or
		/// in-game UI is not showing.
		/// </summary>
		protected virtual void OnBigWinDismissed()
		{
			IG_MainGame.DeactivateState(GameState.BIG_WIN_ANIMATION);

			// Force restart autospin if no other UI is currently being viewed
			if(IG_MainGame.GetCurrentState() != GameState.PAYTABLE &&
				IG_MainGame.GetCurrentState() != GameState.EXIT_GAME &&
				IG_MainGame.GetCurrentState() != GameState.IN_GAME_UI)
			{
				if(IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
				{
					IG_AutospinManager.ResumeAutospin(IG_LastWinData.totalWin);
				}
			}
		}

		public static void ForceBigWin(BigWinStage winState, int amountWon = 1337, System.Action callback = null)
		{
			// IF NO CALLBACK WAS ASSIGNED THEN USE THE DEFAULT ONE IN BIGWINSMANAGER
			// SO WE DON'T NEED TO FEAR THAT NO CHANGU CALLBACK WAS ASSIGNED
			IG_BigWinDescriptor bigWinDesc = IGB_BigWinsManager.instance.GetDescriptor((int)winState);
            IG_BigWinDescriptor bigWinDescriptor;
            // Without a callback, the manager's own descriptor is used with OnBigWinDismissed.
            // With one, a copy is made that is marked not dismissable.
            if (callback == null)
            {
                callback = instance.OnBigWinDismissed;
                bigWinDescriptor = bigWinDesc;
            }
            else
            {
                bigWinDescriptor = new IG_BigWinDescriptor();
                bigWinDescriptor.animation = bigWinDesc.animation;
                bigWinDescriptor.dismissable = false;
                bigWinDescriptor.id = bigWinDesc.id;
                bigWinDescriptor.message = bigWinDesc.message;
                bigWinDescriptor.stage = bigWinDesc.stage;
                bigWinDescriptor.threshold = bigWinDesc.threshold;
            }

            IGB_BigWinsManager.instance.RequestTriggerBigWinMessage(bigWinDescriptor, amountWon, callback);
		}

		/// <summary>
		/// Maps indices to durations: 0 gives 8 s, 3 or 4 give 5 s, and any other value, such as 1
		/// or 2, gives 2 s.
		/// </summary>
		protected float AnimationToDuration(int animation)
		{
			if (animation == JACKPOT_WIN_ID)
				return JACKPOT_WIN_TIME;
			else if (animation == LARGE_WIN_ID || animation == MEDIUM_WIN_ID)
				return MEDIUM_LARGE_WIN_TIME;

			return ANY_SMALL_WIN_TIME;
		}

		protected void PlayVerySmallWinSound()
		{
			IGB_SoundManager.PlaySFX(_lineWin, 0f, -1f, null);
		}
	}
}
