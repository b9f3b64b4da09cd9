/*
 * Drives one selectable move wheel in a pick-a-move mini game. The wheel scales in and pulses
 * while idle, takes a click to choose its move, then moves to the middle while a ProceduralSpinner
 * spins. StopSpinner stops the spinner on a random segment from the winning or losing list. The
 * spinner's stop event then plays kid and jerk animation sequences, flashes the winning segment
 * and greys the others; after one or two seconds it reports to KK_FightKlub and sends the wheel
 * off screen. _idleCoroutine is the only coroutine handle kept, and it is stopped on enable, on
 * click and on scale-out.
 */
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels;
using UnityEngine;
using System.Collections;

namespace LordeLix.QuaroTra
{
	public class KK_FightKlubPick : IGB_Button
	{
		[SerializeField]
		private byte _moveID;
		[SerializeField]
		private Transform _offScreenPos;
		[SerializeField]
		private Transform _middlePos;
		[SerializeField]
		private Transform[] _onScreenPos;
		[SerializeField]
		private ProceduralSpinner _spinner;
		[SerializeField]
		private int[] _winningIDs;
		[SerializeField]
		private int[] _losingIDs;
		[SerializeField]
		private KidSpineAnimations _winAnimation;
		[SerializeField]
		private KidSpineAnimations _loseAnimation;

		private bool _didWin;
		[SerializeField]
		private float _loseWait;
		[SerializeField]
		private float _winWait;
		[SerializeField]
		private float _scaleInDuration;
		[SerializeField]
		private float _scaleOutDuration;
		[SerializeField]
		private float _moveToMiddleDuration;
		[SerializeField]
		private float _colourFadeDuration;
		[SerializeField]
		protected AnimationCurve _scaleInCurve;
		[SerializeField]
		protected AnimationCurve _scaleOutCurve;
		[SerializeField]
		protected GameObject[] _winningFlash;
		[SerializeField]
		protected KK_FK_MultiplierHandler _multiplier;
		[SerializeField]
		protected SpriteRenderer[] _segments;

		/// <summary>
		/// Size the wheel grows to at the middle; _onScreenScale is its resting size in the pick
		/// row.
		/// </summary>
		private Vector3 _targetScale = new Vector3(1.15f, 1.15f, 1.15f);
		private Vector3 _onScreenScale = new Vector3(0.75f, 0.75f, 0.75f);

		/// <summary>
		/// Segment the spinner stops on. It also indexes _segments and _winningFlash, so those
		/// arrays must cover every ID in _winningIDs and _losingIDs.
		/// </summary>
		private int _stoppingIndex;

		[SerializeField]
		protected float _idleDelay = 3f;
		private Coroutine _idleCoroutine;

		protected override void Awake()
		{
			base.Awake();
			transform.position = _offScreenPos.position;
			// Unsubscribing first keeps a single handler for this instance.
			_spinner.OnStopSpin -= HandleSpinnerOnStop;
			_spinner.OnStopSpin += HandleSpinnerOnStop;
			_didWin = false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			
			if (_idleCoroutine != null)
			{
				StopCoroutine(_idleCoroutine);
			}
		}
		
		public void MoveToPos(int newPos)
		{
			// newPos indexes _onScreenPos, so it must be within that array.
			transform.position = _onScreenPos[newPos].position;
		}

		public void MoveOffScreen()
		{
			transform.position = _offScreenPos.position;
			// Restores full colour to every segment greyed by the previous spin.
			for(int i = 0; i < _segments.Length; i++)
			{
				_segments[i].color = Color.white;
			}
		}

		public void StartSpinner()
		{
			StartCoroutine(MoveToStartSpinning());
		}

		private IEnumerator MoveToStartSpinning()
		{
			_didWin = false;
			// The spinner starts at once; the move to _middlePos and the growth from
			// _onScreenScale to _targetScale happen while it spins.
			_spinner.StartSpinning();
			transform.localScale = _onScreenScale;
			_multiplier.transform.localScale = Vector3.one;
			Vector3 currentScale = transform.localScale;
			Vector3 currentPos = transform.position;
			float startTime = Time.time;
			while(Time.time < startTime + _moveToMiddleDuration)
			{
				float normalizedTime = (Time.time - startTime) / _moveToMiddleDuration;
				Vector3 newScale = Vector3.Lerp(currentScale, _targetScale, normalizedTime);
				Vector3 newPos = Vector3.Lerp(currentPos, _middlePos.position, normalizedTime);
				
				transform.position = newPos;
				transform.localScale = newScale;
				yield return null;
			}
			
			transform.position = _middlePos.position;
			transform.localScale = _targetScale;
		}

		public void StartScaleIn()
		{
			StartCoroutine(ScaleIn());
		}
		
		private IEnumerator ScaleIn()
		{
			transform.localScale = Vector3.zero;
			_multiplier.transform.localScale = Vector3.one;
			Vector3 changingScale = transform.localScale;
			
			float timer = 0f;
			// Scale is _scaleInCurve sampled at timer / _scaleInDuration and applied equally on
			// all axes. After the loop the scale snaps to _onScreenScale, whatever the curve ended
			// on.
			while(timer <= _scaleInDuration)
			{
				changingScale = Vector3.one * _scaleInCurve.Evaluate(timer / _scaleInDuration);
				transform.localScale = changingScale;
				timer += Time.deltaTime;
				yield return null;
			}
			
			transform.localScale = _onScreenScale;
			
			if(_idleCoroutine != null)
			{
				StopCoroutine(_idleCoroutine);
			}
			
			_idleCoroutine = StartCoroutine(IdleScale());
		}
		
		public void StartScaleOut()
		{
			// Disabling the collider first means a wheel that is leaving cannot be clicked.
			_collider.enabled = false;
			
			if(_idleCoroutine != null)
			{
				StopCoroutine(_idleCoroutine);
			}
			
			StartCoroutine(ScaleOut());
		}
		
		private IEnumerator ScaleOut()
		{
			transform.localScale = _onScreenScale;
			Vector3 changingScale = transform.localScale;
			
			float timer = 0f;
			while(timer <= _scaleOutDuration)
			{
				changingScale = Vector3.one * _scaleOutCurve.Evaluate(timer / _scaleOutDuration);
				transform.localScale = changingScale;
				timer += Time.deltaTime;
				yield return null;
			}
			
			transform.localScale = Vector3.zero;
		}

		public void StopSpinner(bool didWin)
		{
			// Kept for HandleSpinnerOnStop, which runs later when the spinner raises OnStopSpin.
			_didWin = didWin;
			if(didWin)
			{
				// The caller decides win or loss; this only picks which segment from the matching
				// list to land on.
				_stoppingIndex = _winningIDs[IG_Random.RandomInt(_winningIDs.Length)];
			}
			else
			{
				_stoppingIndex = _losingIDs[IG_Random.RandomInt(_losingIDs.Length)];
			}

			_spinner.StopSpinning(_stoppingIndex);
		}

		private void HandleSpinnerOnStop(object sender, ProceduralSpinnerEventArgs e)
		{
			KK_FightKlub.ShowSenseiFan(_didWin);

			// Only a win moves the multiplier and flashes a segment; both outcomes start the
			// return timer and the grey fade.
			if(_didWin)
			{
				StartCoroutine(SyncUpWinFight());
				_multiplier.StartMovementToCurrentWin();
				FlashWinningSection(_stoppingIndex);
			}
			else
			{
				StartCoroutine(SyncUpLoseFight());
			}
			StartCoroutine(WaitForFlash());
			StartCoroutine(FadeOutNonLandedOnSegments());
		}

		private IEnumerator FadeOutNonLandedOnSegments()
		{
			float startTime = Time.time;
			while(Time.time < startTime + _colourFadeDuration)
			{
				float normalizedTime = (Time.time - startTime) / _colourFadeDuration;
				// Every segment except the landed one fades from white to grey over
				// _colourFadeDuration, then is set to grey exactly.
				Color newCol = Color.Lerp(Color.white, Color.grey, normalizedTime);
				for (int i = 0; i < _segments.Length; i++)
				{
					if(i != _stoppingIndex)
					{
						_segments[i].color = newCol;
					}
				}
				yield return null;
			}
			
			for (int i = 0; i < _segments.Length; i++)
			{
				if(i != _stoppingIndex)
				{
					_segments[i].color = Color.grey;
				}
			}
		}

		/// <summary>
		/// The kid plays its win animation first; after _winWait the jerk falls, rises and idles,
		/// and MoveWham gets this wheel's _moveID.
		/// </summary>
		private IEnumerator SyncUpWinFight()
		{
			KK_Kid_CharacterHandler.SetKidAnimation(_winAnimation, false);
			KK_Kid_CharacterHandler.AddKidAnimation(KidSpineAnimations.IDLE2, true);
			yield return new WaitForSeconds(_winWait);
			KK_FK_WhamHandler.MoveWham(_moveID);
			KK_Jerk_CharacterHandler.SetJerkAnimation(JerkSpineAnimations.FALL, false);
			KK_Jerk_CharacterHandler.AddJerkAnimation(JerkSpineAnimations.RISE, false);
			KK_Jerk_CharacterHandler.AddJerkAnimation(JerkSpineAnimations.IDLE, true);
		}
		
		private IEnumerator SyncUpLoseFight()
		{
			KK_Jerk_CharacterHandler.SetJerkAnimation(JerkSpineAnimations.HIGHKICK, false);
			KK_Jerk_CharacterHandler.AddJerkAnimation(JerkSpineAnimations.IDLE, true);
			yield return new WaitForSeconds(_loseWait);
			// On a loss MoveWham gets the fixed value 5 instead of _moveID.
			KK_FK_WhamHandler.MoveWham(5);
			KK_Kid_CharacterHandler.SetKidAnimation(_loseAnimation, false);
			KK_Kid_CharacterHandler.AddKidAnimation(KidSpineAnimations.RISE, false);
			KK_Kid_CharacterHandler.AddKidAnimation(KidSpineAnimations.IDLE2, true);
		}

		protected override void MouseReleased()
		{
			// Only a release while active makes the pick: it disables this collider, tells
			// KK_FightKlub to deactivate the wheels and passes on _moveID.
			if(_isActive)
			{
				_collider.enabled = false;
				KK_FightKlub.DeactivateWheels();

				if(_idleCoroutine != null)
				{
					StopCoroutine(_idleCoroutine);
				}
				transform.localScale = _onScreenScale;
				_multiplier.transform.localScale = Vector3.one;
				KK_FightKlub.PickMove(_moveID);
				_isActive = false;
			}
		
			// These run on every release, whether or not the wheel was active.
			IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);
			KK_SpeechBubbleManager.ZipIt();
			base.MouseReleased();
		}

		private void FlashWinningSection(int index)
		{
			_winningFlash[index].SetActive(true);
		}

		private IEnumerator WaitForFlash()
		{
			// Return delay is 1 second after a loss and 2 after a win, which leaves the flash time
			// to show.
			float waitTime = 1f;
			if(_didWin)
			{
				waitTime = 2f;
			}
			yield return new WaitForSeconds(waitTime);
			KK_FightKlub.SpinStopped();
			MoveOffScreen();
			if(_multiplier != null)
			{
				_multiplier.GoBackToOriginal();
			}
		}

		private IEnumerator IdleScale()
		{ 
			// The speech bubble shows at once only when KK_FightKlub reports zero spins.
			if(KK_FightKlub.GetSpins() == 0)
			{
				KK_SpeechBubbleManager.SpeakUp();
				KK_SpeechBubbleManager.TriggerSpeechBubble();
			}
			
			// The delay before pulsing is the wheel's absolute X position in seconds, so wheels at
			// different X start out of step; e.g. x = -1.5 waits 1.5 s.
			yield return new WaitForSeconds(Mathf.Abs(transform.position.x));

			float timer = 0f;
			while(true)
			{
				// 1 - cos(πt) runs from 0 to 2 with a 2 s period. The wheel therefore swings from
				// _onScreenScale.x up by 0.05 (0.75 to 0.8), and the multiplier swings between 1
				// and 1.5.
				Vector3 newScale = Vector3.one * (_onScreenScale.x + ((-Mathf.Cos(timer * Mathf.PI) + 1) / 40f));
				Vector3 multiplierScale = Vector3.one * (1 + ((-Mathf.Cos(timer * Mathf.PI) + 1) / 4f));
				transform.localScale = newScale;
				_multiplier.transform.localScale = multiplierScale;
				timer += Time.deltaTime;
				yield return null;

				// After _idleDelay seconds of pulsing, the bubble is enabled and shown again on
				// every frame while the loop runs.
				if (timer >= _idleDelay) {
					KK_SpeechBubbleManager.SpeakUp();
					KK_SpeechBubbleManager.TriggerSpeechBubble();
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			transform.position = _offScreenPos.position;
			// Detaches the handler added in Awake.
			_spinner.OnStopSpin -= HandleSpinnerOnStop;
		}
	}
} // namespace LordeLix.QuaroTra
