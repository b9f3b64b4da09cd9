/*
 * Runs a pick-a-fly wheel bonus: the flies are brought in, the player picks one, the hand catches
 * it and a spin is requested, and the response names the multiplier that the spinner stops on.
 * Awake stores one scene instance in a static field, and every static entry point works through
 * it. The expected order is ResumeMiniGame1, BringInFlies, SpinWheel and then StartSpinner, but
 * the spin response and StartSpinner may come in either order, because the stop coroutine waits
 * for the spinning flag. When the spinner stops, the losing multipliers grey out, the winner and
 * the bet panel move onto the spinner, the win counts up and the stage handler is told it may
 * change. OnDisable then puts back everything the round moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels;

namespace LordeLix.QuaroTra {

        public class KK_FlyKatcher : MonoBehaviour {

            /// <summary>
            /// Set in Awake and used by every static method, so those methods need Awake to have
            /// run, and a later instance replaces an earlier one.
            /// </summary>
            private static KK_FlyKatcher _instance;

            [SerializeField]
            private TextMesh _amountWonText;

            [SerializeField]
            private TextMesh _wheelResultText;

            [SerializeField]
            private TextMesh _betText;

            [SerializeField]
            private int _amountWon;

            [SerializeField]
            private int _wheelResult;

            [SerializeField]
            private int _pulseFrequency;

            /// <summary>
            /// One multiplier per wheel segment; RefreshValues writes entry i into
            /// _spinnerMultipliersText[i], so this must not be longer than that array, which holds
            /// six by default.
            /// </summary>
            [SerializeField]
            private int[] _spinnerMultipliers;

            /// <summary>
            /// Full paytable of wheels, loaded only in demo mode; ResumeMiniGame1 takes one row of
            /// it at random as _spinnerMultipliers.
            /// </summary>
            [SerializeField]
            private int[][] _allWheels;

            /// <summary>
            /// Demo-only flag, set once SpinWheel has written a local result, so the response
            /// handler ends the mini game once and then clears it.
            /// </summary>
            [SerializeField]
            private bool _endGame;

            [SerializeField]
            private Transform _flyRootObject;

            [SerializeField]
            private Transform[] _flyMiddles;

            [SerializeField]
            private Transform[] _flyZones;

            [SerializeField]
            private Transform[] _middleOrigins;

            [SerializeField]
            private Fly_Controller[] _flys;

            private Coroutine _flashCoroutine;

            [SerializeField]
            private Hand_Controller _handyHand;

            [SerializeField]
            private ProceduralSpinner _magnifySpinner;

            [SerializeField]
            private TextMesh[] _spinnerMultipliersText = new TextMesh[6];

            private int _randomWheelIndex = -1;

            private int _randomMultiplierWon = -1;

            /// <summary>
            /// False after ResumeMiniGame1 and true from StartSpinner; StopSpinningDelay waits on
            /// it before it stops the spinner.
            /// </summary>
            private bool _isSpinning;

            [SerializeField]
            private float _scalingTextDuration;

            [SerializeField]
            private float _endTransitionDuration;

            [SerializeField]
            private float _fadeDuration;

            [SerializeField]
            private float _countDuration;

            [SerializeField]
            private float _darkenDuration;

            private Color _noAlpha = new Color(1, 1, 1, 0);

            /// <summary>
            /// Half-transparent black that the overlay behind the spinner fades to.
            /// </summary>
            private Color _fadeColour = new Color(0, 0, 0, 0.5f);

            /// <summary>
            /// Fully transparent black that OnEnable resets the overlay to, so FadeInOverLay starts
            /// from invisible.
            /// </summary>
            private Color _darKNoAlpha = new Color(0, 0, 0, 0);

            private Vector3 _targetScale = new Vector3(1.5f, 1.5f, 1.5f);

            /// <summary>
            /// Index of the winning multiplier text. The response handler sets it, and the stop
            /// animations and OnDisable read it.
            /// </summary>
            private int _stoppingIndex;

            [SerializeField]
            private GameObject _endTransition;

            [SerializeField]
            private GameObject _katchAFly;

            [SerializeField]
            private GameObject _betPanel;

            /// <summary>
            /// Index into _flys of the caught fly; OnDisable resets this fly.
            /// </summary>
            private byte _pickedFly;

            [SerializeField]
            private SpriteRenderer _overlayForSpinner;

            /// <summary>
            /// Local position of the winning text before it moves, saved in HandleOnStopSpin so
            /// that OnDisable can put it back.
            /// </summary>
            private Vector3 _originOfMovingMultiplier;

            /// <summary>
            /// Local position of the bet panel, taken in Awake and restored in OnDisable after
            /// ScaleWinningText has moved the panel.
            /// </summary>
            private Vector3 _betOrigin;

            #region AudioClips
            [SerializeField]
            protected AudioClip _multiFlysSFX;

            [SerializeField]
            protected AudioClip _singleFlySFX;

            [SerializeField]
            protected AudioClip _catchSFX;

            [SerializeField]
            protected AudioClip _wheelSpinSFX;

            [SerializeField]
            protected AudioClip _winSFX;
            #endregion

            /// <summary>
            /// Mixer handle for the flies loop that BringInFlies starts and SpinWheel fades out, so
            /// SpinWheel needs BringInFlies to have run first.
            /// </summary>
            private MixedAudioClip _mixedFlys;

            private MixedAudioClip _singleFlyMixed;

            #region Awake, Display, OnEnable
            private void Awake() {
	        _instance = this;
	        // Removing the handler before adding it leaves a single subscription, so each response
	        // runs the handler once.
	        IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
	        IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
	        _instance._betOrigin = _instance._betPanel.transform.localPosition;
            }

            /// <summary>
            /// Lets code outside this class refresh the bet text, for instance after the bet
            /// changes.
            /// </summary>
            public static void DisplayBet() {
	        _instance._betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet);
            }

            /// <summary>
            /// Resets the visuals a previous round changed: the overlay goes transparent, every
            /// multiplier text that DarkenNonWins greyed goes back to white, the end transition is
            /// hidden and the pick prompt is shown.
            /// </summary>
            private void OnEnable() {
	        _betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet);
	        _endTransition.SetActive(false);
	        _overlayForSpinner.color = _darKNoAlpha;
	        for(int i = 0; i < _spinnerMultipliersText.Length; ++i) {
		    _spinnerMultipliersText[i].color = Color.white;
	        }
	        _katchAFly.SetActive(true);
            }
            #endregion

            public static void ResumeMiniGame1() {

	        // Demo mode draws a random wheel from the local paytable and clears _endGame;
	        // otherwise the multipliers come from the mini game client data.
	        if(IG_MainGame.DemoMode) {
	    
		    _instance._allWheels = IG_MiniGameClient.GetData<int[][]>("KarateKash_FlyKatcher_Paytable");
		    _instance._randomWheelIndex = IG_Random.RandomInt(_instance._allWheels.Length);
		    _instance._spinnerMultipliers = _instance._allWheels[_instance._randomWheelIndex];
		    _instance._endGame = false;
	        }
	        else {
		    _instance._spinnerMultipliers = IG_MiniGameClient.GetData<int[]>("KarateKash_FlyKatcher_Mutlipliers");
	        }

	        // The amount won and the pick are read in both modes, so a resumed round shows the
	        // stored values.
	        _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
	        _instance._wheelResult = IG_MiniGameClient.GetData<int>("KarateKash_FlyKatcher_Pick");

	        _instance.RefreshValues();

	        //Ready to Spin.
	        _instance._isSpinning = false;
	        IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
            }

            /// <summary>
            /// Starts the flies sound and keeps its mixer handle, then places each fly's middle
            /// point at its zone and sets the fly moving. _flyZones and _flys are indexed with
            /// _flyMiddles, so they must be at least as long as it.
            /// </summary>
            public static void BringInFlies() {

	        IGB_SoundManager.PlaySFX(_instance._multiFlysSFX);
	        _instance._mixedFlys = IGB_SoundManager.GetMixedAudioClip(_instance._multiFlysSFX);

	        for(int  i = 0; i < _instance._flyMiddles.Length; ++i) {
		    _instance._flyMiddles[i].position = _instance._flyZones[i].position;
		    _instance._flys[i].SetSpeed(1.5f);
		    _instance._flys[i].FindNewPosition();
	        }
            }

            /// <summary>
            /// The fly byte indexes _flyMiddles, _middleOrigins and _flys together. Every other
            /// fly's middle point returns to its origin and that fly flies away, while the picked
            /// fly stops and the hand catches it.
            /// </summary>
            public static void SpinWheel(byte fly) {

                _instance._katchAFly.SetActive(false);
	        _instance._pickedFly = fly;

	        for(int i = 0; i < _instance._flyMiddles.Length; ++i) {

		    if(i != fly) {
		        _instance._flyMiddles[i].transform.position = _instance._middleOrigins[i].transform.position;
		        _instance._flys[i].SetSpeed(1.5f);
		        _instance._flys[i].FlyAway();
		    }
		    else {
		        _instance._flys[i].StopMove();
		    }
	        }

	        _instance._handyHand.CatchFly(fly);

	        IGB_SoundManager.PlaySFX(_instance._catchSFX);

	        IGB_SoundManager.PlaySFX(_instance._singleFlySFX);

	        // Gives the flies loop a one-second fade before it stops.
	        _instance._mixedFlys.fadeOutTime = 1f;

	        IGB_SoundManager.StopSFX(_instance._mixedFlys);

	        // In demo mode the result is drawn here and written to the client data that the
	        // response handler reads back. For example, a bet of 20 with multiplier 5 gives an
	        // amount won of 100.
	        if(IG_MainGame.DemoMode) {
		    _instance._randomMultiplierWon = IG_Random.RandomInt(_instance._spinnerMultipliers.Length);
		    _instance._wheelResult = _instance._spinnerMultipliers[_instance._randomMultiplierWon];
		    _instance._amountWon = IG_BetManager.CurrentBet * _instance._wheelResult;
		    _instance._endGame = true;

		    IG_MiniGameClient.SetData("KarateKash_FlyKatcher_Pick", _instance._wheelResult);
		    IG_MiniGameClient.SetData("MinigameState_AmountWon", _instance._amountWon);
	        }

	        // The result comes back through HandleMiniGameRequestResponded.
	        IG_MiniGameClient.RequestSpin();
            }

            /// <summary>
            /// Waits until StartSpinner sets the spinning flag, so a response that arrives before
            /// the spinner starts still stops it on the right index.
            /// </summary>
            private IEnumerator StopSpinningDelay(int stopIndex) {
	        while(!_isSpinning) {
		    yield return null;
	        }

	        IGB_SoundManager.PlaySFX(_wheelSpinSFX);

	        _magnifySpinner.StopSpinning(stopIndex);
            }

            public static void ResetMiddle(byte id) {
	        _instance._flyMiddles[id].transform.position = _instance._middleOrigins[id].transform.position;
            }

            #region Handle MiniGameRequest
            private static void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e) {
	        // Only spin responses for mini game number 1 are handled; other responses arrive
	        // through the same event.
	        if(e.CurrentMiniGameNumber == 1 && e.SpinResponded) {

		    _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
		    _instance._wheelResult = IG_MiniGameClient.GetData<int>("KarateKash_FlyKatcher_Pick");
		    IGB_GameStageHandler.UpdateAmountWonOnFeature(_instance._amountWon, 0);

		    _instance.RefreshValues();

		    // Each index whose multiplier equals the result starts a stop coroutine and is stored
		    // as _stoppingIndex, so _stoppingIndex ends on the last match. If nothing matches, the
		    // spinner is not told to stop.
		    for(int i = 0; i < _instance._spinnerMultipliers.Length; ++i) {

		        if(_instance._spinnerMultipliers[i] == _instance._wheelResult) {
			    _instance.StartCoroutine(_instance.StopSpinningDelay(i));
			    _instance._stoppingIndex = i;
		        }
		    }
		    // Demo mode ends the mini game here after its locally decided spin, and only once,
		    // because _endGame is cleared.
		    if(IG_MainGame.DemoMode && _instance._endGame) {
		        IG_MiniGameClient.EndMiniGame();
		        _instance._endGame = false;
		    }
	        }
            }
            #endregion

            #region spinner stuff
            /// <summary>
            /// Fades the overlay in, starts the wheel and sets the flag that lets a pending stop go
            /// ahead.
            /// </summary>
            public static void StartSpinner() {

	        _instance.StartCoroutine(_instance.FadeInOverLay());
	        _instance._magnifySpinner.StartSpinning();
	        _instance._isSpinning = true;

	        // Removed first so each round's stop runs the win sequence once, not once per round.
	        _instance._magnifySpinner.OnStopSpin -= HandleOnStopSpin;
	        _instance._magnifySpinner.OnStopSpin += HandleOnStopSpin;
            }

            /// <summary>
            /// Lerps the overlay from its current colour to _fadeColour over _fadeDuration seconds.
            /// The end colour is then set exactly, because the last frame of the loop stays below
            /// 1.
            /// </summary>
            private IEnumerator FadeInOverLay() {

	        Color currentCol = _overlayForSpinner.color;

	        float startTime = Time.time;

	        while(Time.time < startTime + _fadeDuration) {
		    float normalizedTime = (Time.time - startTime) / _fadeDuration;
		    Color newCol = Color.Lerp(currentCol, _fadeColour, normalizedTime);
		    _overlayForSpinner.color = newCol;
		    yield return new WaitForEndOfFrame();
	        }
	        _overlayForSpinner.color = _fadeColour;
            }

            /// <summary>
            /// Saves the winning text's position before ScaleWinningText moves it, then runs the
            /// greying and the scaling side by side.
            /// </summary>
            private static void HandleOnStopSpin(object sender, ProceduralSpinnerEventArgs e) {
	        _instance._originOfMovingMultiplier = _instance._spinnerMultipliersText[_instance._stoppingIndex].transform.localPosition;

	        _instance.StartCoroutine(_instance.DarkenNonWins());
	        _instance.StartCoroutine(_instance.ScaleWinningText());
            }

            /// <summary>
            /// Greys every text except the winner over _darkenDuration. Each text starts from the
            /// colour of text 0 rather than its own; OnEnable makes them all white, so they begin
            /// alike.
            /// </summary>
            private IEnumerator DarkenNonWins() {

	        Color currentCol = _spinnerMultipliersText[0].color;

	        float startTime = Time.time;

	        while(Time.time < startTime + _darkenDuration) {
		    float normalizeTime = (Time.time - startTime) / _darkenDuration;

		    Color newCol = Color.Lerp(currentCol, Color.grey, normalizeTime);

		    for(int i = 0; i < _spinnerMultipliersText.Length; ++i) {
		        if(i != _stoppingIndex) {
			    _spinnerMultipliersText[i].color = newCol;
		        }
		    }

		    yield return new WaitForEndOfFrame();
	        }

	        for(int i = 0; i < _spinnerMultipliersText.Length; ++i) {
		    if(i != _stoppingIndex) {
		        _spinnerMultipliersText[i].color = Color.grey;
		    }
	        }
            }

            /// <summary>
            /// Over _scalingTextDuration, moves the winning text to its parent's origin, grows it
            /// to _targetScale and moves the bet panel onto the spinner, then sets the exact end
            /// values.
            /// </summary>
            private IEnumerator ScaleWinningText() {

	        Vector3 multiplierCurrentPos = _spinnerMultipliersText[_stoppingIndex].transform.localPosition;
	        Vector3 currentScale = _spinnerMultipliersText[_stoppingIndex].transform.localScale;
	        Vector3 betCurrentPos = _betPanel.transform.position;
	        Vector3 betTarget = _magnifySpinner.transform.position;

	        float startTime = Time.time;

	        while(Time.time < startTime + _scalingTextDuration) {
		    float normalizeTime = (Time.time - startTime) / _scalingTextDuration;

		    Vector3 newMultiplierPos = Vector3.Lerp(multiplierCurrentPos, Vector3.zero, normalizeTime);
		    Vector3 newScale = Vector3.Lerp(currentScale, _targetScale, normalizeTime);

		    Vector3 newBetPos = Vector3.Lerp(betCurrentPos, betTarget, normalizeTime);

		    _spinnerMultipliersText[_stoppingIndex].transform.localPosition = newMultiplierPos;
		    _spinnerMultipliersText[_stoppingIndex].transform.localScale = newScale;

		    _betPanel.transform.position = newBetPos;

		    yield return new WaitForEndOfFrame();
	        }

	        _spinnerMultipliersText[_stoppingIndex].transform.localPosition = Vector3.zero;
	        _spinnerMultipliersText[_stoppingIndex].transform.localScale = _targetScale;
	        _betPanel.transform.position = betTarget;

	        // After the move, the end transition appears and the win counts up; the win sound
	        // starts only if it is not already playing.
	        _endTransition.SetActive(true);

	        StartCoroutine(CountUp(_amountWon));

	        if(!IGB_SoundManager.IsSFXPlaying(_instance._winSFX)) {
		    IGB_SoundManager.PlaySFX(_instance._winSFX);
	        }

	        _instance.FadeOutSingleFly();

	        // The first 0.5 s of _endTransitionDuration is spent here, so the whole wait equals
	        // _endTransitionDuration; for 2 s that is 0.5 s and then 1.5 s.
	        yield return new WaitForSeconds(0.5f);
	        _spinnerMultipliersText[_stoppingIndex].gameObject.SetActive(false);

	        _betPanel.SetActive(false);

	        yield return new WaitForSeconds(_endTransitionDuration - 0.5f);
	        _endTransition.SetActive(false);

	        // Lets the stage handler leave mini game 1 once the end transition is hidden.
	        KK_GameStageHandler.ReadyToChange(1, true);
            }

            /// <summary>
            /// Counts from 0 up to totalWin over _countDuration, rounding up. With totalWin 500 it
            /// shows 125 a quarter of the way through and 50 a tenth of the way. The last line
            /// writes _amountWon, which equals totalWin here.
            /// </summary>
            private IEnumerator CountUp(int totalWin) {

	        int tempWin = 0;

	        float startTime = Time.time;
	        while(Time.time < startTime + _countDuration) {
		    float normalizedTime = (Time.time - startTime) / _countDuration;
		    int newWin = Mathf.CeilToInt(Mathf.Lerp(tempWin, totalWin, normalizedTime));

		    _amountWonText.text = IG_CreditManager.FormatCurrency(newWin);
		    yield return new WaitForEndOfFrame();
	        }

	        _amountWonText.text = IG_CreditManager.FormatCurrency(_amountWon);
            }
            #endregion

            /// <summary>
            /// Writes the wheel result, the bet and an "X" label for each multiplier; texts beyond
            /// the multiplier count keep their old text.
            /// </summary>
            private void RefreshValues() {
	        _wheelResultText.text = "Wheel Result: " + _wheelResult;
	        _betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet);

	        for(int i = 0; i < _spinnerMultipliers.Length; ++i) {
		    _spinnerMultipliersText[i].text = "X" + _spinnerMultipliers[i];
	        }
            }

            /// <summary>
            /// Undoes the round: the caught fly is re-parented and centred, the winning text gets
            /// back its position, scale and visibility, and the bet panel returns to its place and
            /// is shown.
            /// </summary>
            private void OnDisable() {
	        _flys[_pickedFly].ResetParenting();
	        _flys[_pickedFly].transform.localPosition = Vector3.zero;

	        _spinnerMultipliersText[_stoppingIndex].transform.localPosition = _originOfMovingMultiplier;
	        _spinnerMultipliersText[_stoppingIndex].transform.localScale = Vector3.one;
	        _spinnerMultipliersText[_stoppingIndex].gameObject.SetActive(true);

	        _betPanel.transform.localPosition = _betOrigin;
	        _betPanel.SetActive(true);
            }

            /// <summary>
            /// Fades out, over half a second, the single fly sound that SpinWheel started.
            /// </summary>
            public void FadeOutSingleFly() {
	        _instance._singleFlyMixed = IGB_SoundManager.GetMixedAudioClip(_instance._singleFlySFX);
	        _instance._singleFlyMixed.fadeOutTime = 0.5f;
	        IGB_SoundManager.StopSFX(_instance._singleFlyMixed);
            }

            /// <summary>
            /// Matches the subscription in Awake, so the static event stops calling into a
            /// destroyed instance.
            /// </summary>
            private void OnDestroy() {
	        IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            }
        }
    }
