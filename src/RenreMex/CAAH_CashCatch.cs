/*
 * Runs a spin-the-wheel fish-catching bonus round. SpinWheel asks for a result; in demo mode it
 * first picks a slot itself and stores the state through IG_MiniGameClient.
 * HandleMiniGameRequestResponded then reads that state back, waits for the spinner to start and
 * stops it on the chosen slot. When the wheel stops, a catch sequence adds the per-fish
 * multiplier, while a miss can apply a bar multiplier chosen by the catch count (2, 4, 6 or 8 pick
 * slots 0 to 3) and ends the round. The static `instance`, set in Awake, holds all round state for
 * the static entry points, and animator state-exit callbacks chain the steps together until
 * EndGame sets animationsFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_CashCatch : MonoBehaviour
	{
		[SerializeField] private float _timeToWaitBeforeStartingSpinAnimation = 0.5f;
		[SerializeField] protected const int NON_MULTIPLIER_LENGTH = 3;
		[SerializeField] protected TextMesh _amountWonText;
		[SerializeField] protected TextMesh _currentMultiplierText;
		[SerializeField] protected TextMesh _currentBetText;
		[SerializeField] private ProceduralSpinner _proceduralSpinner;
		[SerializeField] private CAAH_CashCatchSpinButton _spinnerButton;
		[SerializeField] private Transform _fishContainer;
		/// <summary>
		/// Fish objects indexed by wheel slot; StartCatchingFish uses `_wheelIndex` here, and
		/// ChangeFishState walks this list in step with `_wheelLive`.
		/// </summary>
		[SerializeField] List<CAAH_FishProperties> _fish;
		[SerializeField] protected int _currentPosition;
		[SerializeField] protected int _currentAmountWon;
		[SerializeField] protected int _finalAmountWon;
		/// <summary>
		/// Not read in this class; the bar multipliers actually used come from
		/// `_spinnerBarMultipliers`.
		/// </summary>
		[SerializeField] protected int[] _spinnerMultipliers;
		[SerializeField] protected bool _endGame;
		[SerializeField] List<TextMesh> _listOfFishTexts;
		[SerializeField] List<TextMesh> _listOfBarTexts;

		private int _poleMultiplierIndex = -1;
		private int _forceValue = -1;

		[Header("Animation Timings"),SerializeField] private float _waitTimeForThrowAwayMultiplier = 1.05f;
		private AudioSource _spinSound;
		public static CAAH_CashCatch instance;

		[Header("Animation Controllers")]
		[SerializeField] private RuntimeAnimatorController _throwAwayMultiplier;
		[SerializeField] private RuntimeAnimatorController _barMultiplier;

		[Header("Sound Effects"),SerializeField] private AudioClip _startWheelSpinningSound;
		[SerializeField] private AudioClip _wheelSpinningSound;
		[SerializeField] private AudioClip _pickupSound;
		[SerializeField] private AudioClip _popInMultiplierSound;
		[SerializeField] private AudioClip _bounceSound;
		[SerializeField] private AudioClip _endGameSound;
		[Header("Server returned values in handleminigameresponse")]
		private int[] _spinnerBarMultipliers;
		/// <summary>
		/// Slot indices into `_spinnerBarMultipliers` for 4, 6 and 8 catches; the 2-catch index,
		/// `_spinnerBarFirst`, is never assigned, so it stays 0.
		/// </summary>
		private int _spinnerBarSecond = 1;
		private int _spinnerBarThird = 2;
		private int _spinnerBarFourth = 3;
		private int _currentSpinnerBarMultiplier;
		private int _singleFishMultiplier;
		/// <summary>
		/// Sets the length of `_wheelLive` in ResetValues, and ends a demo round once this many
		/// fish are caught.
		/// </summary>
		private byte _maxNumberOfFish = 8;
		private byte _numberOfFishCaught;
		private byte _twoFish = 2;
		private byte _fourFish = 4;
		private byte _sixFish = 6;
		private byte _eightFish = 8;
		private int _currentAccumulatedFishMultiplier;
		private byte _wheelIndex;
		/// <summary>
		/// One flag per wheel slot: 1 means a live fish, 0 means one already caught. The same index
		/// is used for `_fish` and for the spinner stop position.
		/// </summary>
		private byte[] _wheelLive;

		[Header("Server returned values in handleminigameresponse"),SerializeField] int[] _fishPaytable;
		[SerializeField] int[][] _barPaytable;

		/// <summary>
		/// Set by the response handler before the wheel stops, and read by WheelFinishedSpinning to
		/// choose the catch or loss path.
		/// </summary>
		private bool _landedOnAnAliveFish = false;
		private int _currentBet;
		private bool _forceWin;
		private bool _forceLoss;

		/// <summary>
		/// Multiplier total shown and animated; with the bet it gives `_currentAmountWon`.
		/// </summary>
		private int _finalMultiplier;
		/// <summary>
		/// When the catch count equals this after a throw-away animation, the bar-multiplier ending
		/// plays instead of another spin. Only ResumeMiniGame1 sets it, to the wheel length.
		/// </summary>
		private int _lastFishNumber;
		private int _spinnerBarFirst;
		/// <summary>
		/// Snapshot values that the next text animation counts up from; they are updated after each
		/// catch animation.
		/// </summary>
		private int _previousMultiplier;
		private int _previousCurrentWinValue;

		public int forceValue
		{
			get { return _forceValue; }
			set { _forceValue = value; }
		}

		public byte numberOfFishCaught
		{
			get { return _numberOfFishCaught; }
			set { _numberOfFishCaught = value; }
		}

		public byte maxNumberOfFish
		{
			get { return _maxNumberOfFish; }
			set { _maxNumberOfFish = value; }
		}

		public AudioSource spinSound
		{
			get { return _spinSound; }
			set { _spinSound = value; }
		}

		public bool forceWin
		{
			get { return _forceWin; }
			set { _forceWin = value; }
		}

		public bool forceLoss
		{
			get { return _forceLoss; }
			set { _forceLoss = value; }
		}

		internal bool animationsFinished;

		protected virtual void Awake()
		{
			// Every static entry point goes through `instance`, so this must run before any spin,
			// resume or response; the last component to wake replaces any earlier one.
			instance = this;
		}

		private void OnEnable()
		{
			// Removing the handler before adding it keeps a single subscription when the object is
			// enabled more than once; delegates built from the same target and method compare
			// equal, so `-=` matches.
			CAAH_StateEventsLogic.OnStateExited -= new CAAH_StateEventsLogic.StateEventHandler(NextStateExited);
			CAAH_StateEventsLogic.OnStateExited += new CAAH_StateEventsLogic.StateEventHandler(NextStateExited);
			CAAH_StateEventsLogic.OnStateEntered -= new CAAH_StateEventsLogic.StateEventHandler(NextStateEntered);
			CAAH_StateEventsLogic.OnStateEntered += new CAAH_StateEventsLogic.StateEventHandler(NextStateEntered);
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
			_proceduralSpinner.OnStopSpin -= WheelFinishedSpinning;
			_proceduralSpinner.OnStopSpin += WheelFinishedSpinning;

			// The bet is captured once per enable, and all later win amounts are multiplier times
			// this value.
			instance._currentBet = IG_BetManager.CurrentBet;

			instance.ResetValues();

			EnableBarMultipliers();
			RefreshValues();

			// Leaves the pole animator disabled but loaded with the throw-away controller, ready
			// for StartCatchingFish to enable it and play the catch animation.
			_poleMultiplierIndex = -1;
			ResetBarMultipliersAnimation();
			SetAnimatorState(false);
			SetAnimatorController(_throwAwayMultiplier);
			instance.ResetGlow();
		}

		private void ResetValues()
		{
			_currentAmountWon = 0;
			_wheelLive = new byte[_maxNumberOfFish];
			_numberOfFishCaught = 0;
			_finalMultiplier = 0;
			_previousMultiplier = 0;
			_previousCurrentWinValue = 0;
		}

		private void EnableBarMultipliers()
		{
			_listOfBarTexts.ForEach(i => { i.gameObject.SetActive(true); i.transform.localScale = Vector3.one; });
		}

		private void OnDisable()
		{
			CAAH_StateEventsLogic.OnStateExited -= new CAAH_StateEventsLogic.StateEventHandler(NextStateExited);
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
		}

		/// <summary>
		/// Rebuilds a round in progress from the stored keys. Multipliers and wheel flags load
		/// before the labels and fish states that depend on them, and RefreshValues runs last so
		/// the texts show the totals ResumeState has just computed.
		/// </summary>
		public static void ResumeMiniGame1()
		{
			instance._spinnerBarMultipliers = IG_MiniGameClient.GetData<int[]>("Cash_Ahoy_Spinner_Bar_Multipliers");
			instance._currentSpinnerBarMultiplier = IG_MiniGameClient.GetData<int>("Cash_Ahoy_Spinner_Bar_Multiplier");
			instance._singleFishMultiplier = IG_MiniGameClient.GetData<int>("Cash_Ahoy_Spinner_Fish_Multiplier");
			instance._numberOfFishCaught = IG_MiniGameClient.GetData<byte>("Cash_Ahoy_Spinner_Fish_Caught");
			instance._currentAccumulatedFishMultiplier = IG_MiniGameClient.GetData<int>("Cash_Ahoy_Spinner_Accumulated_Fish_Multiplier");
			instance._wheelIndex = IG_MiniGameClient.GetData<byte>("Cash_Ahoy_Spinner_WheelIndex");
			instance._wheelLive = IG_MiniGameClient.GetData<byte[]>("Cash_Ahoy_Spinner_WheelLive");
			// The full slot count is used as the catch count that ends the round, so a resumed
			// round finishes once every slot has been caught.
			instance._lastFishNumber = instance._wheelLive.Length;
			instance.SetUpMutliplierFishValues();
			instance.SetUpMutliplierBarValues();
			instance.ResumeState();
			instance.RefreshValues();
		}

		/// <summary>
		/// Marks the game as spinning, which ReadyToSpinAgain later clears. In demo mode it picks
		/// the result locally and writes it to the same keys the response handler reads, so both
		/// modes share one path from there.
		/// </summary>
		public static void SpinWheel()
		{
			IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);

			if (IG_MainGame.DemoMode)
			{
				if (instance._forceWin)
					instance.ForceDemoWin();
				else if (instance._forceLoss)
					instance.ForceDemoLoss();
				else
					instance._wheelIndex = (byte)IG_Random.RandomInt(instance._proceduralSpinner.anchors.Length);

				// A live slot counts as a catch; a caught slot ends the demo round. `_wheelLive`
				// itself is not cleared here, because the response handler does that through
				// UpdateWheel.
				if (instance._wheelLive[instance._wheelIndex] != 0)
					instance._numberOfFishCaught++;
				else
					instance._endGame = true;

				if (instance._numberOfFishCaught == instance._maxNumberOfFish)
					instance._endGame = true;

				instance._currentAccumulatedFishMultiplier += instance._singleFishMultiplier;

				// Reaching 2, 4, 6 or 8 catches selects bar slot 0, 1, 2 or 3. For example, the
				// fourth catch sets the current bar multiplier to `_spinnerBarMultipliers[1]`.
				if (instance._numberOfFishCaught == instance._twoFish)
					instance._currentSpinnerBarMultiplier = instance._spinnerBarMultipliers[instance._spinnerBarFirst];

				if (instance._numberOfFishCaught == instance._fourFish)
					instance._currentSpinnerBarMultiplier = instance._spinnerBarMultipliers[instance._spinnerBarSecond];

				if (instance._numberOfFishCaught == instance._sixFish)
					instance._currentSpinnerBarMultiplier = instance._spinnerBarMultipliers[instance._spinnerBarThird];

				if (instance._numberOfFishCaught == instance._eightFish)
					instance._currentSpinnerBarMultiplier = instance._spinnerBarMultipliers[instance._spinnerBarFourth];

				IG_MiniGameClient.SetData("Cash_Ahoy_Spinner_Bar_Multiplier", instance._currentSpinnerBarMultiplier);
				IG_MiniGameClient.SetData("Cash_Ahoy_Spinner_Fish_Caught", instance._numberOfFishCaught);
				IG_MiniGameClient.SetData("Cash_Ahoy_Spinner_Accumulated_Fish_Multiplier", instance._currentAccumulatedFishMultiplier);
				IG_MiniGameClient.SetData("Cash_Ahoy_Spinner_WheelIndex", instance._wheelIndex);
				IG_MiniGameClient.SetData("Cash_Ahoy_Spinner_WheelLive", instance._wheelLive);
			}
			CAAH_GlobalReferences.instance.sceneReferences.octopusAnimator.SetTrigger("StartOctopusSpin");
			IG_MainGame.RemoteStopCoroutine(instance.Wait(instance._timeToWaitBeforeStartingSpinAnimation));
			// The spin animation and sounds start after `_timeToWaitBeforeStartingSpinAnimation`
			// (0.5 s by default), so the octopus trigger plays first.
			IG_MainGame.RemoteStartCoroutine(instance.Wait(instance._timeToWaitBeforeStartingSpinAnimation, instance.StartSpinning));
			// The result arrives later through the MiniGameRequestResponded event, not as a return
			// value.
			IG_MiniGameClient.RequestSpin();
		}

		private void UpdateWheel()
		{
			// Marks the landed slot as caught so later checks treat it as empty.
			instance._wheelLive[instance._wheelIndex] = 0;
		}

		private void StartSpinning()
		{
			instance._spinnerButton.StartSpin();
			// The looping spin sound's source is kept in `_spinSound`, so other code can stop it
			// through the spinSound property.
			_spinSound = IGB_SoundManager.PlaySFX(instance._wheelSpinningSound);
			IGB_SoundManager.PlaySFX(instance._startWheelSpinningSound);
		}

		private void NextStateEntered(Animator animator, AnimatorStateInfo stateInfo,int layerIndex)
		{
			// Any state entering on the multiplier animator shows its first child, the multiplier
			// display.
			if (animator == CAAH_GlobalReferences.instance.sceneReferences.multiplierAnimator)
			{
				CAAH_GlobalReferences.instance.sceneReferences.multiplierAnimator.transform.GetChild(0).gameObject.SetActive(true);
			}
		}

		private void NextStateExited(Animator animator, AnimatorStateInfo stateInfo,int layerIndex)
		{
			// The end of the throw-away animation moves the round forward. A dead-hook ending with
			// fewer than 2 catches has no bar multiplier to apply, so the game ends at once.
			if (animator == CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator && stateInfo.IsName("MultiplierThrowAwayAnimation"))
			{
				ThrowAwayMultiplierEnded();
			}

			if(animator== CAAH_GlobalReferences.instance.sceneReferences.fishHookAnimator && stateInfo.IsName("FishHookDeadAnimation") && numberOfFishCaught<2)
			{
				EndGame();
			}
		}

		private IEnumerator WaitTillCurrencyFinishedAnimating()
		{
			// Waits for the text animator's full duration so the counted-up value finishes before
			// the collect screen shows.
			float timeToWait = CAAH_GlobalReferences.instance.sceneReferences.textAnimator.duration;
			yield return new WaitForSeconds(timeToWait);
			EndGame();
		}

		/// <summary>
		/// Subscribed to the spinner's OnStopSpin in OnEnable; `_landedOnAnAliveFish` must already
		/// be set by the response handler.
		/// </summary>
		public static void WheelFinishedSpinning(object sender, ProceduralSpinnerEventArgs e)
		{
			if (instance._landedOnAnAliveFish)
			{
				instance.LandedOnAnAliveFish();
			}
			else
				instance.LandedOnDeadFish();
		}

		private void LandedOnAnAliveFish()
		{
			CAAH_GlobalReferences.instance.sceneReferences.fishHookAnimator.SetTrigger("WinResult");
			// StartCatchingFish runs after `_waitTimeForThrowAwayMultiplier` (1.05 s by default),
			// once the hook has dropped.
			instance.WaitWhileFishHookDrops(instance._waitTimeForThrowAwayMultiplier);
		}

		private void LandedOnDeadFish()
		{
			CAAH_GlobalReferences.instance.sceneReferences.fishHookAnimator.SetTrigger("LossResult");
			// With fewer than 2 catches only the sound plays here; EndGame follows from the
			// FishHookDeadAnimation exit callback.
			if (numberOfFishCaught < 2)
			{
				PlayGameOverSound();
				return;
			}
			IG_MainGame.RemoteStartCoroutine(WaitThenPlayBarMultiplierAnimation());
		}

		private IEnumerator WaitThenPlayBarMultiplierAnimation()
		{
			float timeToWait = .2f;
			yield return new WaitForSeconds(timeToWait);
			ShowCorrectBarMultiplierAnimation();
		}

		private void PlayGameOverSound()
		{
			IGB_SoundManager.PlaySFX(_endGameSound);
			IGB_SoundManager.StopTheme();
		}

		private void EndGame()
		{
			// The collect screen shows `_currentAmountWon`, which already includes any bar
			// multiplier added by AddBarMultiplierToText.
			CAAH_GlobalReferences.instance.sceneReferences.collectTextAmount.text = IG_CreditManager.FormatCurrency(_currentAmountWon);
			CAAH_GlobalReferences.instance.sceneReferences.collectAnimator.SetTrigger("StartAnimation");
			CAAH_GlobalReferences.instance.sceneReferences.octopusAnimator.SetTrigger("ExitCashCatch");
			ResetBarMultipliersAnimation();
			IGB_SoundManager.StopTheme();
			// Internal flag for other code to poll; nothing in this class reads it.
			animationsFinished = true;
		}

		/// <summary>
		/// Switches the pole animator to the bar controller, adds the bar multiplier, then plays
		/// the end sound at 2.2 s and the text animation at 3.0 s. EndGame follows after the text
		/// duration. Catch counts 2–3, 4–5, 6–7 and 8 trigger bar animations 1 to 4; counts above 8
		/// trigger none. Callers here ignore the return value.
		/// </summary>
		private bool ShowCorrectBarMultiplierAnimation()
		{
			const byte two = 2;
			const byte four = 4;
			const byte six = 6;
			const byte eight = 8;

			if (_numberOfFishCaught < 2)
				return false;

			ResetBarMultipliersAnimation();
			SetAnimatorState(true);
			SetAnimatorController(_barMultiplier);
			AddBarMultiplierToText();
			IG_MainGame.RemoteStartCoroutine(WaitBeforePlayingGameSound());
			IG_MainGame.RemoteStartCoroutine(WaitBeforeEndingTheMiniGame());

			if(_numberOfFishCaught>=two&&_numberOfFishCaught<four)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.SetTrigger("StartBarMultiplier1");
			else if (_numberOfFishCaught >= four && _numberOfFishCaught < six)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.SetTrigger("StartBarMultiplier2");
			else if (_numberOfFishCaught >= six && _numberOfFishCaught < eight)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.SetTrigger("StartBarMultiplier3");
			else if(_numberOfFishCaught==eight)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.SetTrigger("StartBarMultiplier4");
			return true;
		}

		private IEnumerator WaitBeforePlayingGameSound()
		{
			float timeToWait = 2.2f;
			yield return new WaitForSeconds(timeToWait);
			PlayGameOverSound();
		}

		private IEnumerator WaitBeforeEndingTheMiniGame()
		{
			float timeToWait = 3.0f;
			yield return new WaitForSeconds(timeToWait);
			ShowTextAnimationAndDisableBarMultiplier();
		}

		private void ShowTextAnimationAndDisableBarMultiplier()
		{
			CAAH_GlobalReferences.instance.sceneReferences.textAnimator.StartAnimatingTextToValue(_previousMultiplier, _previousCurrentWinValue, _finalMultiplier);
			CAAH_GlobalReferences.instance.sceneReferences.textAnimator.transform.GetChild(0).gameObject.SetActive(true);
			IG_MainGame.RemoteStartCoroutine(WaitTillCurrencyFinishedAnimating());
			// Hides each pole multiplier object whose slot value equals the current bar
			// multiplier, so two slots with the same value are both hidden.
			if (_currentSpinnerBarMultiplier == _spinnerBarMultipliers[_spinnerBarFirst])
			{
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliersGameObject[0].gameObject.SetActive(false);
			}
			if (_currentSpinnerBarMultiplier == _spinnerBarMultipliers[_spinnerBarSecond])
			{
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliersGameObject[1].gameObject.SetActive(false);
			}
			if (_currentSpinnerBarMultiplier == _spinnerBarMultipliers[_spinnerBarThird])
			{
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliersGameObject[2].gameObject.SetActive(false);
			}
			if (_currentSpinnerBarMultiplier == _spinnerBarMultipliers[_spinnerBarFourth])
			{
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliersGameObject[3].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Adds the bar multiplier for the reached tier and recomputes the win. For example, a fish
		/// total of 5 with 4 catches and `_spinnerBarMultipliers[1]` = 3 gives 8, and with a bet of
		/// 100 that is 800.
		/// </summary>
		private void AddBarMultiplierToText()
		{
			if (_numberOfFishCaught >= _twoFish && _numberOfFishCaught < _fourFish)
			{
				_finalMultiplier += _spinnerBarMultipliers[_spinnerBarFirst];
			}
			else if (_numberOfFishCaught >= _fourFish && _numberOfFishCaught < _sixFish)
			{
				_finalMultiplier += _spinnerBarMultipliers[_spinnerBarSecond];
			}
			else if (_numberOfFishCaught >= _sixFish && _numberOfFishCaught < _eightFish)
			{
				_finalMultiplier += _spinnerBarMultipliers[_spinnerBarThird];
			}
			else if (_numberOfFishCaught == _eightFish)
			{
				_finalMultiplier += _spinnerBarMultipliers[_spinnerBarFourth];
			}
			_currentAmountWon = _finalMultiplier * _currentBet;
		}

		private void SetAnimatorState(bool state)
		{
			CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.enabled = state;
		}

		private void SetAnimatorController(RuntimeAnimatorController animationController)
		{
			CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.runtimeAnimatorController = animationController;
		}

		private void ResetBarMultipliersAnimation()
		{
			CAAH_GlobalReferences.instance.sceneReferences.poleMultipliers.ResetAnimatingBarMultipliers();
		}

		private void WaitWhileFishHookDrops(float time)
		{
			IG_MainGame.RemoteStartCoroutine(Wait(time,StartCatchingFish));
		}

		/// <summary>
		/// Swaps the landed fish's "AliveFish" child for its "DeadFish" child, plays the catch
		/// sounds, and advances the glow and bar unlock. It then starts the pole multiplier
		/// animation, whose MultiplierThrowAwayAnimation exit calls ThrowAwayMultiplierEnded.
		/// </summary>
		private void StartCatchingFish()
		{
			Transform selectedFish=_fish[instance._wheelIndex].transform;
			selectedFish.transform.FindChild("AliveFish").gameObject.SetActive(false);
			selectedFish.transform.FindChild("DeadFish").gameObject.SetActive(true);
			IGB_SoundManager.PlaySFX(_pickupSound);
			IGB_SoundManager.PlaySFX(_popInMultiplierSound);
			IG_MainGame.RemoteStartCoroutine(WaitBeforeBouncing());
			TurnOnNextGlow();
			CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.enabled = true;
			CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator.SetTrigger("StartMultiplierAnimation");
		}

		private IEnumerator WaitBeforeBouncing()
		{
			// The bounce sound comes 0.7 s after the pickup sounds.
			float waitLength = .7f;
			yield return new WaitForSeconds(waitLength);
			IGB_SoundManager.PlaySFX(_bounceSound);
		}

		private void ThrowAwayMultiplierEnded()
		{
			// Animates from the previous snapshot to the new total, then moves the snapshot
			// forward so the next catch counts up from here.
			CAAH_GlobalReferences.instance.sceneReferences.textAnimator.StartAnimatingTextToValue(_previousMultiplier, _previousCurrentWinValue, _finalMultiplier);
			instance._previousMultiplier = _finalMultiplier;
			instance._previousCurrentWinValue = _currentAmountWon;
			// Once the catch count reaches `_lastFishNumber`, there is nothing left to spin for,
			// so the bar multiplier ending plays.
			if (_numberOfFishCaught == _lastFishNumber)
			{
				ShowCorrectBarMultiplierAnimation();
				return;
			}
			ReadyToSpinAgain();
		}

		private void FinishedGame()
		{
			CAAH_GlobalReferences.instance.sceneReferences.multiplierAnimator.SetTrigger("StartAnimation");
			IGB_SoundManager.PlaySFX(_endGameSound);
			RefreshValues();
		}

		private void ReadyToSpinAgain()
		{
			CAAH_GlobalReferences.instance.sceneReferences.multiplierAnimator.SetTrigger("StartAnimation");
			// Clears the spinning state that SpinWheel set, allowing the next spin.
			IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
		}

		private void ResetGlow()
		{
			CAAH_GlobalReferences.instance.sceneReferences.glow.ResetGlow();
		}

		private void TurnOnNextGlow()
		{
			CAAH_GlobalReferences.instance.sceneReferences.glow.ActivateNextGlow();
			UnlockNextBarMultiplier();
		}

		/// <summary>
		/// Unlocks the bar slot for the tier the catch count has reached, using the same 2/4/6/8
		/// bands as AddBarMultiplierToText. Counts below 2 unlock nothing.
		/// </summary>
		private void UnlockNextBarMultiplier()
		{
			const byte two = 2;
			const byte four = 4;
			const byte six = 6;
			const byte eight = 8;

			if (numberOfFishCaught >= two && numberOfFishCaught < four)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliers.SetNewUnlockedMultiplier(_spinnerBarFirst);
			else if (numberOfFishCaught >= four && numberOfFishCaught < six)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliers.SetNewUnlockedMultiplier(_spinnerBarSecond);
			else if (numberOfFishCaught >= six && numberOfFishCaught < eight)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliers.SetNewUnlockedMultiplier(_spinnerBarThird);
			else if (numberOfFishCaught == eight)
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliers.SetNewUnlockedMultiplier(_spinnerBarFourth);
		}

		/// <summary>
		/// Small delay helper; a null callback just waits.
		/// </summary>
		private IEnumerator Wait(float time, System.Action OnFinishedWaiting = null)
		{
			yield return new WaitForSeconds(time);
			if (OnFinishedWaiting != null)
				OnFinishedWaiting();
		}


		/// <summary>
		/// Recomputes totals, hides caught fish, and restores the glow and bar unlock. It then sets
		/// the previous multiplier so the first text animation after resuming starts from the
		/// restored total.
		/// </summary>
		private void ResumeState()
		{
			CalculateTextValues();
			ChangeFishState();
			SetUpGlow();
			UnlockNextBarMultiplier();
			_previousMultiplier = _finalMultiplier;
		}

		private void SetFinalMultiplierText(int finalValue)
		{
			// For example, a value of 7 shows "x7".
			CAAH_GlobalReferences.instance.sceneReferences.finalMultiplierTextAmount.text = "x" + finalValue;
		}

		/// <summary>
		/// The running multiplier is the fish total alone, while the final amount also includes the
		/// current bar multiplier. For example, a fish total of 6, a bar multiplier of 2 and a bet
		/// of 50 give a current win of 300 and a final win of 400.
		/// </summary>
		private void CalculateTextValues()
		{
			_finalMultiplier = 0;
			_finalMultiplier += _currentAccumulatedFishMultiplier;
			_currentAmountWon = _finalMultiplier * _currentBet;
			_finalAmountWon = (_finalMultiplier + _currentSpinnerBarMultiplier) * _currentBet;
		}

		private void ChangeFishState()
		{
			// Walks `_fish` and `_wheelLive` by the same index, so the flag array must be at least
			// as long as the fish list. Any flag other than 1 disables that fish.
			int count = 0;
			foreach (CAAH_FishProperties fish in _fish)
			{
				if (_wheelLive[count] != 1)
				{
					fish.DisableFish();
				}
				count++;
			}
		}

		private void SetUpMutliplierFishValues()
		{
			// Every fish label shows the same per-fish multiplier.
			_listOfFishTexts.ForEach(i => { i.text = "x" + _singleFishMultiplier; });
			CAAH_GlobalReferences.instance.sceneReferences.throwAwayMultiplierTextAmount.text = "x" + _singleFishMultiplier;
		}

		private void SetUpMutliplierBarValues()
		{
			// One value per bar label, so `_spinnerBarMultipliers` must have at least as many
			// entries as `_listOfBarTexts`.
			for (int i = 0; i < _listOfBarTexts.Count; i++)
			{
				CAAH_GlobalReferences.instance.sceneReferences.poleMultipliers.SetTextValuesForMutlipliers(i, _spinnerBarMultipliers[i]);
			}
		}

		private void SetUpGlow()
		{
			CAAH_GlobalReferences.instance.sceneReferences.glow.ActivateSpecificGlow(instance.numberOfFishCaught);
		}

		/// <summary>
		/// Acts only on spin responses for mini-game 1. It loads the result, decides alive or dead
		/// from the local flags, and then reloads the stored flags. After that it starts the poll
		/// that stops the wheel on the chosen slot.
		/// </summary>
		protected static void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
		{
			if (e.CurrentMiniGameNumber == 1 && e.SpinResponded)
			{
				instance._spinnerBarMultipliers = IG_MiniGameClient.GetData<int[]>("Cash_Ahoy_Spinner_Bar_Multipliers");
				instance._currentSpinnerBarMultiplier = IG_MiniGameClient.GetData<int>("Cash_Ahoy_Spinner_Bar_Multiplier");
				instance._singleFishMultiplier = IG_MiniGameClient.GetData<int>("Cash_Ahoy_Spinner_Fish_Multiplier");
				instance._numberOfFishCaught = IG_MiniGameClient.GetData<byte>("Cash_Ahoy_Spinner_Fish_Caught");
				instance._currentAccumulatedFishMultiplier = IG_MiniGameClient.GetData<int>("Cash_Ahoy_Spinner_Accumulated_Fish_Multiplier");
				instance._wheelIndex = IG_MiniGameClient.GetData<byte>("Cash_Ahoy_Spinner_WheelIndex");
				instance.SetFinalMultiplierText(instance._currentSpinnerBarMultiplier + instance._singleFishMultiplier);

				// The check uses the flags held before the spin. A flag other than 0 or 1 leaves
				// `_landedOnAnAliveFish` unchanged from the last spin.
				if (instance._wheelLive[instance._wheelIndex] == 1)
				{
					instance._landedOnAnAliveFish = true;
					instance.UpdateWheel();
					instance.CalculateTextValues();
				}
				else if (instance._wheelLive[instance._wheelIndex] == 0)
				{
					instance._landedOnAnAliveFish = false;
				}
				// Only the demo path sets `_endGame`; clearing it here stops the next round from
				// ending at once.
				if (IG_MainGame.DemoMode && instance._endGame)
				{
					IG_MiniGameClient.EndMiniGame();
					instance._endGame = false;
				}
				instance._wheelLive = IG_MiniGameClient.GetData<byte[]>("Cash_Ahoy_Spinner_WheelLive");
				IG_MainGame.RemoteStartCoroutine(instance.WaitForSpinToBeReached());
				// `_finalAmountWon` is recomputed only on a live landing; otherwise the value from
				// the last catch is reported.
				IGB_GameStageHandler.UpdateAmountWonOnFeature(instance._finalAmountWon);
			}
		}

		private IEnumerator WaitForSpinToBeReached()
		{
			bool inCorrectSpinnerState = false;

			while (!inCorrectSpinnerState)
			{
				// This polls once per frame. The stop is issued once the spinner has started, which
				// holds a stop requested during its speed-up.
				if (_proceduralSpinner.spinState != SpinState.None)
					inCorrectSpinnerState = true;

				yield return null;
			}

			// Stops on the slot index from the response, which the stop animation then lands on.
			instance.StopSpinner(instance._wheelIndex);
		}

		public void StopSpinner(int wheelIndex)
		{
			_proceduralSpinner.StopSpinning(wheelIndex);
		}

		/// <summary>
		/// Zero or negative values show an empty label instead of "0" or "x0"; the bet text always
		/// shows the current bet.
		/// </summary>
		protected virtual void RefreshValues()
		{

			if (_currentAmountWon > 0)
			{
				_amountWonText.text = IG_CreditManager.FormatCurrency(_currentAmountWon);
			}
			else
			{
				_amountWonText.text = string.Empty;
			}

			if (_finalMultiplier > 0)
			{
				_currentMultiplierText.text = "x" + _finalMultiplier.ToString();
			}
			else
			{
				_currentMultiplierText.text = string.Empty;
			}

			_currentBetText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet);
		}

		/// <summary>
		/// If no slot is live, `_wheelIndex` keeps its last value.
		/// </summary>
		private void ForceDemoWin()
		{
			// select the index of the first live wheel
			for (int i = 0; i < _wheelLive.Length; i++)
			{
				if (_wheelLive[i] == 1)
				{
					_wheelIndex = (byte)i;
					break;
				}
			}
		}

		private void ForceDemoLoss()
		{
			// select the index of the first dead wheel
			// return if no fish has been caught yet
			if (_numberOfFishCaught < 1)
				return;

			for (int i = 0; i < _wheelLive.Length; i++)
			{
				if (_wheelLive[i] == 0)
				{
					_wheelIndex = (byte)i;
					break;
				}
			}
		}

		/// <summary>
		/// Clears both demo overrides so the next spin picks at random again.
		/// </summary>
		public void ClearForceResult()
		{
			_forceWin = false;
			_forceLoss = false;
		}

		/// <summary>
		/// Removes the response and state-exit subscriptions when the object is destroyed, as
		/// OnDisable does.
		/// </summary>
		protected virtual void OnDestroy()
		{
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			CAAH_StateEventsLogic.OnStateExited -= new CAAH_StateEventsLogic.StateEventHandler(NextStateExited);
		}
	}
}
