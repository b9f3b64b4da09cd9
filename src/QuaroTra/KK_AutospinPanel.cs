/*
 * Animates the autospin panel as a fan of four pieces, on top of the base IGB_AutospinPanel. Each
 * piece rotates from its current angle up to 360 degrees to open, then back to its inspector start
 * angle to close. OpenPanel and ClosePanel each activate GAMBLE, reset the limit buttons and start
 * a fan coroutine. They stop any running fan coroutine first, so only one animation drives the
 * rotations at a time. Each coroutine clears GAMBLE when it finishes. State-change events move the
 * autospin count text on or off screen, and a resume response makes the next close silent.
 */
namespace LordeLix.QuaroTra
{
	using IGCommon_2_48;
    using System.Collections;
    using UnityEngine;

	public class KK_AutospinPanel : IGB_AutospinPanel
	{
		/// <summary>
		/// Set in Start so the static SetIsFanOpen can reach the panel; the last panel to run Start
		/// wins.
		/// </summary>
		private static KK_AutospinPanel _kkInstance;
		private bool _isFanOpen;
		
		[SerializeField] protected GameObject _50Spins;
		[SerializeField] protected GameObject _25Spins;
		[SerializeField] protected GameObject _20Spins;
		[SerializeField] protected GameObject _10Spins;
		[SerializeField] protected float _50StartRotation;
		[SerializeField] protected float _25StartRotation;
		[SerializeField] protected float _20StartRotation;
		[SerializeField] protected float _10StartRotation;
		[SerializeField] protected float _openDuration;
		[SerializeField] protected float _closeDuration;
		[SerializeField] protected float _speed;

		/// <summary>
		/// Angle of a fully open piece; 360 is the same orientation as 0, which FanOut snaps to at
		/// the end.
		/// </summary>
		float _maxDegrees = 360f;
		/// <summary>
		/// Handle of the running open or close animation, kept so the next one can stop it before
		/// starting.
		/// </summary>
		Coroutine _fanCoroutine;
		
		[SerializeField] protected IGB_AutospinSelectButton[] _autospinButtons;
		[SerializeField] protected IGB_AutospinLimitsButton[] _limitButtons;
		[SerializeField] protected Transform _offScreen;
		[SerializeField] protected Transform _originalCountLocation;
		[SerializeField] protected SpriteRenderer _setAutoSpinsSprite;

		[SerializeField] protected AudioClip _fanOpen;
		[SerializeField] protected AudioClip _fanClose;
		[SerializeField] protected AudioClip _fanFreeOpen;
		[SerializeField] protected AudioClip _fanFreeClose;

		/// <summary>
		/// Starts true, so the first close, and the first close after each resume response, plays
		/// no fan sound.
		/// </summary>
		bool _onResume = true;
		
		protected override void Start()
		{
			_kkInstance = this;
			
			/*~~ We need to reset the angles or else it might up being off ~*/
			_10Spins.transform.eulerAngles = new Vector3(0,0,_10StartRotation);
			_20Spins.transform.eulerAngles = new Vector3(0,0,_20StartRotation);
			_25Spins.transform.eulerAngles = new Vector3(0,0,_25StartRotation);
			_50Spins.transform.eulerAngles = new Vector3(0,0,_50StartRotation);


			base.Start();
			
			// Removing before adding keeps a single subscription even if Start runs more than
			// once.
			IG_MainGame.CurrentStateHasChanged -= HandleStateChanged;
			IG_MainGame.CurrentStateHasChanged += HandleStateChanged;

			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
			IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
		}

		private void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
		{
			_onResume = true;
		}

		/// <summary>
		/// In AUTOPLAY the count text returns to its original spot. In mini-game and big-win states
		/// it stays where it is. Any other state parks it at the off-screen transform.
		/// </summary>
		void HandleStateChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			switch (e.CurrentState)
			{
				case GameState.AUTOPLAY:
					_autospinCountText.transform.localPosition = _originalCountLocation.localPosition;
					break;
				case GameState.MINI_GAME_SPINNING:
				case GameState.MINI_GAME:
				case GameState.BIG_WIN_ANIMATION:
					break;
				default:
					_autospinCountText.transform.localPosition = _offScreen.localPosition;
					break;
			}
		}
		/// <summary>
		/// GAMBLE stays active until FanOut finishes; limit buttons are first unhighlighted and
		/// deactivated.
		/// </summary>
		public override void OpenPanel()
		{
			IG_MainGame.ActivateState(GameState.GAMBLE);
			foreach (IGB_AutospinLimitsButton button in _limitButtons)
			{
				button.Highlight(false);
				button.DeactivateButton();
			}

			// If credit has dropped below the loss limit, the limits are reset before the fan
			// opens.
			if (IG_CreditManager.Credit < _lossLimit) { ResetLimits(); }

			if (_fanCoroutine != null) { StopCoroutine(_fanCoroutine); }
			_fanCoroutine = StartCoroutine(FanOut());
		}

		/// <summary>
		/// Sweeps all four pieces to 360 over _openDuration, then snaps them to 0, clears GAMBLE
		/// and calls PanelOpenComplete.
		/// </summary>
		IEnumerator FanOut()
		{
			_autoPlayPanel.SetActive(true);
			
			if (IG_FreeSpinManager.FreeSpins > 0) { IGB_SoundManager.PlaySFX(_fanFreeOpen); } else { IGB_SoundManager.PlaySFX(_fanOpen); }
			
			for (int i = 0; i < _autospinButtons.Length; i++) { _autospinButtons[i].SpriteChangeInactive(); }
			
			// Unity reports eulerAngles in 0 to 360, so a piece at 300 sweeps only 60 degrees;
			// halfway through the duration it sits at 330.
			float _10CurrentRotation = _10Spins.transform.eulerAngles.z;
			float _20CurrentRotation = _20Spins.transform.eulerAngles.z;
			float _25CurrentRotation = _25Spins.transform.eulerAngles.z;
			float _50CurrentRotation = _50Spins.transform.eulerAngles.z;
			
			float startTime = Time.time;
			// With an _openDuration of zero the loop is skipped and the pieces jump straight to
			// the open angle.
			while (Time.time < startTime + _openDuration)
			{
				float normalizedTime = (Time.time - startTime) / _openDuration;
				float new10 = Mathf.Lerp(_10CurrentRotation, _maxDegrees, normalizedTime);
				float new20 = Mathf.Lerp(_20CurrentRotation, _maxDegrees, normalizedTime);
				float new25 = Mathf.Lerp(_25CurrentRotation, _maxDegrees, normalizedTime);
				float new50 = Mathf.Lerp(_50CurrentRotation, _maxDegrees, normalizedTime);
				_10Spins.transform.eulerAngles = new Vector3(0,0,new10);
				_20Spins.transform.eulerAngles = new Vector3(0,0,new20);
				_25Spins.transform.eulerAngles = new Vector3(0, 0, new25);
				_50Spins.transform.eulerAngles = new Vector3(0, 0, new50);
				
				yield return new WaitForEndOfFrame();
			}
			
			// Writing 0 instead of 360 means the open pieces read back as 0, which FanClose checks
			// for.
			_10Spins.transform.eulerAngles = new Vector3(0,0,0);
			_20Spins.transform.eulerAngles = new Vector3(0,0,0);
			_25Spins.transform.eulerAngles = new Vector3(0, 0, 0);
			_50Spins.transform.eulerAngles = new Vector3(0, 0, 0);
			
			
			IG_MainGame.DeactivateState(GameState.GAMBLE);
			
			PanelOpenComplete();
		}

		/// <summary>
		/// Requires a panel to have run Start, since it writes through _kkInstance.
		/// </summary>
		public static void SetIsFanOpen(bool isOpen)
		{
			_kkInstance._isFanOpen = isOpen;
		}
		
		/// <summary>
		/// Mirrors OpenPanel: GAMBLE is held until FanClose finishes, and the limit and autospin
		/// buttons are reset before the animation starts.
		/// </summary>
		public override void ClosePanel(bool hideCount)
		{
            IG_MainGame.ActivateState(GameState.GAMBLE);
            foreach (IGB_AutospinLimitsButton button in _limitButtons)
			{
				button.Highlight(false);
				button.DeactivateButton();
			}
			for (int i = 0; i < _autospinButtons.Length; i++) { _autospinButtons[i].SpriteChangeInactive(); }
			if (_fanCoroutine != null) { StopCoroutine(_fanCoroutine); }
			_fanCoroutine = StartCoroutine(FanClose(hideCount));
		}

		IEnumerator FanClose(bool hideCount)
		{
			if (!_onResume)
			{
				if(IG_FreeSpinManager.FreeSpins > 0){IGB_SoundManager.PlaySFX(_fanFreeClose);} else {IGB_SoundManager.PlaySFX(_fanClose);}
			}
			else
				_onResume = false;
			// When the count is to stay visible, it is moved back to its original position before
			// the fan closes.
			if (!hideCount) { _autospinCountText.transform.localPosition = _originalCountLocation.localPosition; }
			
			float _10CurrentRotation = _10Spins.transform.eulerAngles.z;
			// An open piece reads back as 0. Treating it as 360 makes it turn back down, for
			// example from 360 to a start angle of 300, a 60-degree turn. Without this it would
			// swing 300 degrees the other way.
			if (_10CurrentRotation == 0) {_10CurrentRotation = _maxDegrees;}
			float _20CurrentRotation = _20Spins.transform.eulerAngles.z;
			if (_20CurrentRotation == 0) {_20CurrentRotation = _maxDegrees;}
            float _25CurrentRotation = _25Spins.transform.eulerAngles.z;
            if (_25CurrentRotation == 0) { _25CurrentRotation = _maxDegrees; }
			float _50CurrentRotation = _50Spins.transform.eulerAngles.z;
            if (_50CurrentRotation == 0) { _50CurrentRotation = _maxDegrees; }

            float startTime = Time.time;
			while (Time.time < startTime + _closeDuration)
			{
				float normalizedTime = (Time.time - startTime) / _closeDuration;
				float new10 = Mathf.Lerp(_10CurrentRotation, _10StartRotation, normalizedTime);
				float new20 = Mathf.Lerp(_20CurrentRotation, _20StartRotation, normalizedTime);
                float new25 = Mathf.Lerp(_25CurrentRotation, _25StartRotation, normalizedTime);
				float new50 = Mathf.Lerp(_50CurrentRotation, _50StartRotation, normalizedTime);
				_10Spins.transform.eulerAngles = new Vector3(0, 0, new10);
				_20Spins.transform.eulerAngles = new Vector3(0, 0, new20);
				_25Spins.transform.eulerAngles = new Vector3(0, 0, new25);
				_50Spins.transform.eulerAngles = new Vector3(0, 0, new50);


				yield return new WaitForEndOfFrame();
			}

			// Snaps to the exact start angles, since the loop stops on the last frame before the
			// duration ends.
			_10Spins.transform.eulerAngles = new Vector3(0, 0, _10StartRotation);
			_20Spins.transform.eulerAngles = new Vector3(0, 0, _20StartRotation);
			_25Spins.transform.eulerAngles = new Vector3(0, 0, _25StartRotation);
			_50Spins.transform.eulerAngles = new Vector3(0, 0, _50StartRotation);

            _autoPlayPanel.SetActive(false);
			// When the count is hidden, the base panel instance is told to display a count of 0.
			if (hideCount) { IGB_AutospinPanel.instance.AutospinCountDisplay(0); }
            IG_MainGame.DeactivateState(GameState.GAMBLE);
        }

		/// <summary>
		/// Unsubscribes the static handlers so the events no longer call into a destroyed panel.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			IG_MainGame.CurrentStateHasChanged -= HandleStateChanged;
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
		}
		
		private enum AutoSpinAnimStates
		{
			OPEN = 1,
			CLOSE = 2
		}

		
	}

}
