/*
 * Runs a three-pick bonus round in which the player chooses one of three on-screen move wheels.
 * The choice is sent to the mini-game client as a spin request, and the response event updates the
 * running win and stops the picked wheel. Static methods forward to a single instance set in
 * Awake, so other scripts drive the round through these static calls. In demo mode the result is
 * rolled locally and written into client data before the request; otherwise the wheel layout and
 * multipliers come from client data. After each stop, SpinStopped either lays out the wheels for
 * the next pick or, at MAX_SPINS, shows the end banner, returns the characters and sensei, and
 * signals the stage handler.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KK_FightKlub : MonoBehaviour 
    {
        /// <summary>
        /// Number of picks in a round, compared with _spinsMade to choose the "remain" wording, to
        /// decide between another pick and the ending, and to end the demo round.
        /// </summary>
        private const byte MAX_SPINS = 3;
        private const float WHEEL_0_WIN_PERCENT = 5.0f / 6.0f;
        private const float WHEEL_1_WIN_PERCENT = 0.75f;
        private const float WHEEL_2_WIN_PERCENT = 0.50f;
        private const float WHEEL_3_WIN_PERCENT = 0.25f;
        private const float WHEEL_4_WIN_PERCENT = 1.0f / 6.0f;

        /// <summary>
        /// Assigned in Awake and read by every static method, so none of them may run before an
        /// instance has awoken; the most recently awoken instance is the one used.
        /// </summary>
        private static KK_FightKlub _instance = null;

        /// <summary>
        /// Indices into _moveWheels of the wheels kept off screen; HandleVisibleWheels rebuilds or
        /// swaps these entries each layout.
        /// </summary>
        [SerializeField] private byte[] _extras = new byte[2] { 7, 7 };
        [SerializeField] private TextMesh _amountWonText = null;
        [SerializeField] private TextMesh _betText = null;
        [SerializeField] private TextMesh _spinsRemainingText = null;
        [SerializeField] private TextMesh _endText = null;
        [SerializeField] private TextMesh _endWonAmountText = null;
        [SerializeField] private TextMesh[] _multiplierText = null;

        /// <summary>
        /// Running total won in this round, refreshed from client data on resume and on each spin
        /// response.
        /// </summary>
        [SerializeField] private int _amountWon = 0;
        [SerializeField] private int _currentPick = 0;
        /// <summary>
        /// Total before the latest response; used to tell whether the last pick won and as the
        /// start value of CountUp.
        /// </summary>
        [SerializeField] private int _previousAmountWon = 0;
        [SerializeField] private byte _spinsMade = 0;
        /// <summary>
        /// Index into _moveWheels of the current pick; in demo mode it also indexes _percentages
        /// and _multipliers.
        /// </summary>
        [SerializeField] private byte _pickLocation = 0;

        /// <summary>
        /// One multiplier per wheel index; RefreshValues writes entry i to _multiplierText[i], so
        /// that array needs at least as many entries.
        /// </summary>
        [SerializeField] private int[] _multipliers = null;
        /// <summary>
        /// Entry i is the wheel index shown at screen slot i.
        /// </summary>
        [SerializeField] private byte[] _visibleWheels = null;

        [SerializeField] private KK_FightKlubPick[] _moveWheels = null;

        [SerializeField] private bool _endGame = false;

        [SerializeField] protected float _scaleInDelay;
        [SerializeField] protected float _countUpDuration;
        [SerializeField] protected float _kidAndJerkWalkingSpeed;
        [SerializeField] protected float _waitForAnimationTime;
        [SerializeField] protected float _senseiMoveTime;
        [SerializeField] protected GameObject _animatedParts = null;
        [SerializeField] protected GameObject _whamPivot = null;
        [SerializeField] protected GameObject _senseiObject = null;
        [SerializeField] protected KK_ObjectPooledParticles _coinParticles = null;
        [SerializeField] protected Color _fadedOutSpinsTextColour;
        [SerializeField] protected Color _fadedInSpinsTextColour;
        [SerializeField] protected Animator _senseiAnimator = null;
        [SerializeField] protected Transform _senseiOnScreenPos = null;
        [SerializeField] protected Transform _senseiOffScreenPos = null;

        [SerializeField] protected AudioClip _multiplierIncreaseSFX = null;
        [SerializeField] protected AudioClip _multiplierMoveSFX = null;
        [SerializeField] protected AudioClip _senseiPopUpSFX = null;
        [SerializeField] protected AudioClip _wheelsPopUpSFX = null;
        [SerializeField] protected AudioClip _spinSFX = null;
        [SerializeField] protected AudioClip _betterLuckSFX = null;
        [SerializeField] protected AudioClip _endWinSFX = null;
        [SerializeField] protected AudioClip _miniLoseSFX = null;
        [SerializeField] protected AudioClip _miniWinSFX = null;

        /// <summary>
        /// Demo win chance per wheel index, compared with a random roll using &lt;=, so wheel 0
        /// wins on any roll up to 5/6 and wheel 4 only up to 1/6.
        /// </summary>
        private float[] _percentages = new float[5] { 5.0f / 6.0f, 0.75f, 0.50f, 0.25f, 1.0f / 6.0f };
        /// <summary>
        /// Length of the spins-text fades and of the pause before the wheel buttons are re-enabled.
        /// </summary>
        private float _halfSecond = 0.5f;

        /// <summary>
        /// Demo override of the roll: 1 forces a loss and 2 forces a win; any other value keeps the
        /// random result.
        /// </summary>
        public static int ForceValue = -1;

        void Awake()
        {
            _instance = this;
            // Removing before adding keeps the static handler from being registered twice when
            // another instance has already subscribed.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;

            // Starts faded out; ResumeMiniGame2 fades it in.
            _spinsRemainingText.color = _fadedOutSpinsTextColour;
        }

        public static void DisplayBet()
        {
            _instance._betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet, false);
        }

        public static void ResumeMiniGame2()
        {
            // Restores round state from client data; _spinsMade must be loaded before
            // HandleVisibleWheels, whose demo branch picks a fresh layout at zero spins.
            _instance._spinsMade = IG_MiniGameClient.GetData<byte>("KarateKash_FightKlub_SpinNr");
            _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
            _instance._currentPick = IG_MiniGameClient.GetData<int>("KarateKash_FightKlub_CurrentPick");
            if (IG_MainGame.DemoMode)
            {
                // Demo mode reads its multipliers from the paytable key and clears any leftover
                // end flag.
                _instance._multipliers = IG_MiniGameClient.GetData<int[]>("KarateKash_FightKlub_Paytable");
                _instance._endGame = false;
            }
            else
            {
                _instance._multipliers = IG_MiniGameClient.GetData<int[]>("KarateKash_FightKlub_Multipliers");
            }

            _instance.HandleVisibleWheels();

            _instance.RefreshValues();

            // A zero total shows empty text rather than a formatted zero.
            if (_instance._amountWon > 0.0f)
            {
                _instance._amountWonText.text = IG_CreditManager.FormatCurrency(_instance._amountWon, false);
            }
            else
            {
                _instance._amountWonText.text = string.Empty;
            }

            _instance.StartCoroutine(_instance.FadeInSpinsText());
        }

        private IEnumerator FadeInSpinsText()
        {
            // Fades from the current colour, so a fade started while another is running continues
            // smoothly.
            Color currentCol = _spinsRemainingText.color;
            float startTime = Time.time;
            while (Time.time < startTime + _halfSecond)
            {
                float normalizedTime = (Time.time - startTime) / _halfSecond;
                Color newCol = Color.Lerp(currentCol, _fadedInSpinsTextColour, normalizedTime);
                _spinsRemainingText.color = newCol;
                yield return null;
            }
            // The last loop frame stops short of 1, so the target colour is set exactly.
            _spinsRemainingText.color = _fadedInSpinsTextColour;
            yield break;
        }

        private IEnumerator FadeOutSpinsText()
        {
            Color currentCol = _spinsRemainingText.color;
            float startTime = Time.time;
            while (Time.time < startTime + _halfSecond)
            {
                float normalizedTime = (Time.time - startTime) / _halfSecond;
                Color newCol = Color.Lerp(currentCol, _fadedOutSpinsTextColour, normalizedTime);
                _spinsRemainingText.color = newCol;
                yield return null;
            }
            _spinsRemainingText.color = _fadedOutSpinsTextColour;
            yield break;
        }

        private void HandleVisibleWheels()
        {
            // Demo layout: with no spins made it resets to wheels 0, 1, 2 visible and 3, 4 spare;
            // afterwards the picked wheel swaps places with a random spare. Example: visible
            // {0,1,2}, spares {3,4}, pick 1, random spare index 1 gives visible {0,4,2} and spares
            // {3,1}.
            if (IG_MainGame.DemoMode)
            {
                if (_spinsMade > 0)
                {
                    byte visibleIndex = 7;
                    for (int i = 0; i < _visibleWheels.Length; i++)
                    {
                        if (_visibleWheels[i] == _pickLocation)
                        {
                            visibleIndex = (byte)i;
                        }
                    }

                    byte randomExtrasIndex = (byte)IG_Random.RandomInt(_extras.Length);

                    byte newVisibleValue = _extras[randomExtrasIndex];
                    byte newExtrasValue = _visibleWheels[visibleIndex];

                    _visibleWheels[visibleIndex] = newVisibleValue;
                    _extras[randomExtrasIndex] = newExtrasValue;
                }
                else
                {
                    byte[] visible = new byte[3] { 0, 1, 2 };
                    byte[] extras = new byte[2] { 3, 4 };
                    _visibleWheels = visible;
                    _extras = extras;
                }
            }
            else
            {
                // Server-driven layout: the spares become the first two wheel indices, in
                // ascending order, that are missing from the visible list. Example: five wheels
                // with visible {2,0,4} gives spares {1,3}.
                _instance._visibleWheels = IG_MiniGameClient.GetData<byte[]>("KarateKash_FightKlub_VisibleWheels");
                int extraCounter = 0;
                for (int j = 0; j < _moveWheels.Length; j++)
                {
                    bool shouldInterpolatedWheelBeVisible = false;
                    for (int k = 0; k < _instance._visibleWheels.Length; k++)
                    {
                        if (j == _instance._visibleWheels[k])
                        {
                            shouldInterpolatedWheelBeVisible = false;
                            break;
                        }
                        // The flag is reset and the scan stops on a match, so it stays true only
                        // when no visible entry equals j.
                        shouldInterpolatedWheelBeVisible = true;
                    }
                    if (shouldInterpolatedWheelBeVisible && extraCounter < 2)
                    {
                        _extras[extraCounter] = (byte)j;
                        extraCounter++;
                    }
                }
            }

            // Each visible wheel is shrunk to zero and placed at slot i; StartScaleIn later grows
            // them back in the same order.
            for (int i = 0; i < _instance._visibleWheels.Length; i++)
            {
                _instance._moveWheels[_instance._visibleWheels[i]].transform.localScale = Vector3.zero;
                _instance._moveWheels[_instance._visibleWheels[i]].MoveToPos(i);
            }
            IGB_SoundManager.PlaySFX(_instance._wheelsPopUpSFX);
            // Spare wheels are also shrunk and moved away so none remains visible from an earlier
            // layout.
            for (int i = 0; i < _instance._extras.Length; i++)
            {
                _instance._moveWheels[_instance._extras[i]].transform.localScale = Vector3.zero;
                _instance._moveWheels[_instance._extras[i]].MoveOffScreen();
            }
        }

        public static void PickMove(byte MoveID)
        {
            // Buttons stay disabled until StartScaleIn re-enables them after the next layout,
            // blocking a second pick mid-spin.
            DeactivateWheels();
            _instance._pickLocation = MoveID;
            // StartScaleOut skips the wheel at _pickLocation, so the pick must be stored first.
            _instance.StartScaleOut();
            _instance._moveWheels[_instance._pickLocation].StartSpinner();
            IGB_SoundManager.PlaySFX(_instance._spinSFX);

            // The demo result is written to client data before RequestSpin, so the response
            // handler reads it back just as it would a server result.
            if (IG_MainGame.DemoMode)
            {
                _instance._spinsMade += 1;
                float randomValue = IG_Random.RandomFloat();
                bool hasWon = false;
                float percentChance = 0;
                percentChance = _instance._percentages[_instance._pickLocation];
                hasWon = randomValue <= percentChance;

                if (ForceValue > 0)
                {
                    if (ForceValue == 1)
                    {
                        hasWon = false;
                    }
                    else if (ForceValue == 2)
                    {
                        hasWon = true;
                    }
                }
                if (hasWon)
                {
                    int val = _instance._amountWon;
                    // Example: current total 200, bet 100 and multiplier 5 on the picked wheel
                    // store 700; _amountWon itself is updated only in the response handler.
                    val += (IG_BetManager.CurrentBet * _instance._multipliers[_instance._pickLocation]);
                    IG_MiniGameClient.SetData("MinigameState_AmountWon", val);
                }

                IG_MiniGameClient.SetData("KarateKash_FightKlub_SpinNr", _instance._spinsMade);
            }

            // The chosen wheel index is sent in every mode.
            IG_MiniGameClient.SetData("MinigameOption_PickLocationIdx", _instance._pickLocation);
            IG_MiniGameClient.RequestSpin();
            IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);
        }

        private static void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            // Reacts only to spin responses for mini-game 2.
            if (e.CurrentMiniGameNumber == 2 && e.SpinResponded)
            {
                // Saved before the overwrite so the win check and CountUp can compare old and new
                // totals.
                _instance._previousAmountWon = _instance._amountWon;
                _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
                _instance._currentPick = IG_MiniGameClient.GetData<int>("KarateKash_FightKlub_CurrentPick");
                _instance._spinsMade = IG_MiniGameClient.GetData<byte>("KarateKash_FightKlub_SpinNr");

                // A win is inferred from the total rising, not from a separate flag.
                bool moveWasWon = _instance._amountWon > _instance._previousAmountWon;

                _instance._moveWheels[_instance._pickLocation].StopSpinner(moveWasWon);
                IGB_GameStageHandler.UpdateAmountWonOnFeature(_instance._amountWon, 0);

                // In demo mode reaching MAX_SPINS ends the client mini-game from here, and the
                // flag is cleared afterwards.
                if (_instance._spinsMade == MAX_SPINS && IG_MainGame.DemoMode)
                {
                    _instance._endGame = true;
                }

                if (IG_MainGame.DemoMode && _instance._endGame)
                {
                    IG_MiniGameClient.EndMiniGame();
                    _instance._endGame = false;
                }
            }
        }

        public static void SpinStopped()
        {
            // Relies on _spinsMade already having been updated by the response handler; below the
            // limit the wheels are laid out again and scaled in for the next pick.
            if (_instance._spinsMade < MAX_SPINS)
            {
                _instance.HandleVisibleWheels();
                _instance.StartCoroutine(_instance.StartScaleIn());
            }

            _instance.RefreshValues();

            if (_instance._spinsMade == MAX_SPINS)
            {
                _instance.EndOfMinigameProcess();
            }
        }

        private void RefreshValues()
        {
            // Singular wording when exactly one pick is left: two spins made reads "1 SPIN
            // REMAINS", none made reads "3 SPINS REMAIN".
            if (_spinsMade == MAX_SPINS - 1)
            {
                _spinsRemainingText.text = "+ + + " + (MAX_SPINS - _spinsMade) + " SPIN REMAINS + + +";
            }
            else
            {
                _spinsRemainingText.text = "+ + + " + (MAX_SPINS - _spinsMade) + " SPINS REMAIN + + +";
            }

            for (int i = 0; i < _multipliers.Length; i++)
            {
                _multiplierText[i].text = "x" + _multipliers[i];
            }
        }

        /// <summary>
        /// Picks the banner text, effects and clip from whether anything was won, then plays the
        /// closing movements.
        /// </summary>
        private void EndOfMinigameProcess()
        {
            AudioClip clip = null;
            if (_amountWon > 0)
            {
                _endText.text = "YOU WIN!";
                _endWonAmountText.text = IG_CreditManager.FormatCurrency(_amountWon, false);
                if (_coinParticles != null)
                {
                    _coinParticles.gameObject.SetActive(true);
                    _coinParticles.StartParticles();
                }
                if (_whamPivot != null)
                {
                    _whamPivot.SetActive(true);
                }
                clip = _endWinSFX;
            }
            else
            {
                if (_coinParticles != null)
                {
                    _coinParticles.gameObject.SetActive(false);
                }
                if (_whamPivot != null)
                {
                    _whamPivot.SetActive(false);
                }
                _endText.text = "BETTER LUCK";
                _endWonAmountText.text = "NEXT TIME";
                clip = _betterLuckSFX;
            }
            // The clip is started only if it is not already playing, so it does not restart.
            if (!IGB_SoundManager.IsSFXPlaying(clip))
            {
                IGB_SoundManager.PlaySFX(clip);
            }

            // Walks both characters back and moves them to another sorting layer while the end
            // animation runs.
            KK_Kid_CharacterHandler.MoveKidToOrigin(_kidAndJerkWalkingSpeed);
            KK_Jerk_CharacterHandler.MoveJerkToOrigin(_kidAndJerkWalkingSpeed);
            KK_Kid_CharacterHandler.ChangeSortingLayer("Layer 5", -10);
            KK_Jerk_CharacterHandler.ChangeSortingLayer("Layer 5", -10);

            // The sensei exit and the end animation run at the same time.
            StartCoroutine(TakeOutSensei());

            StartCoroutine(WaitForAnimation());
        }

        private IEnumerator WaitForAnimation()
        {
            // Shows the end animation for _waitForAnimationTime, then hides it and reports stage 2
            // ready to change.
            _animatedParts.SetActive(true);
            _instance.StartCoroutine(_instance.FadeOutSpinsText());
            yield return new WaitForSeconds(_waitForAnimationTime);
            _animatedParts.SetActive(false);
            KK_GameStageHandler.ReadyToChange(2, true);
            yield break;
        }

        public static void DeactivateWheels()
        {
            for (int i = 0; i < _instance._moveWheels.Length; i++)
            {
                _instance._moveWheels[i].DeactivateButton();
            }
        }

        public static void ActivateWheels()
        {
            _instance.StartCoroutine(_instance.StartScaleIn());
            _instance.StartCoroutine(_instance.BringInSensei());
        }

        private IEnumerator StartScaleIn()
        {
            // Each visible wheel starts growing after the previous one, spaced by _scaleInDelay,
            // then a half-second pause follows.
            for (int i = 0; i < _visibleWheels.Length; i++)
            {
                _moveWheels[_visibleWheels[i]].StartScaleIn();
                yield return new WaitForSeconds(_scaleInDelay);
            }
            yield return new WaitForSeconds(_halfSecond);
            // All wheel buttons are enabled, including the spares, and the spinning state set in
            // PickMove is cleared.
            for (int i = 0; i < _instance._moveWheels.Length; i++)
            {
                _instance._moveWheels[i].ActivateButton();
            }
            IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
            yield break;
        }

        private void StartScaleOut()
        {
            // Every visible wheel except the pick shrinks away while the picked wheel spins.
            for (int i = 0; i < _visibleWheels.Length; i++)
            {
                if (_visibleWheels[i] != _pickLocation)
                {
                    _moveWheels[_visibleWheels[i]].StartScaleOut();
                }
            }
        }

        public static void CountUpCurrentWin()
        {
            _instance.StartCoroutine(_instance.CountUp());
        }

        private IEnumerator CountUp()
        {
            IGB_SoundManager.PlaySFX(_multiplierIncreaseSFX);
            int startAmount;
            // The first pick counts from zero; later picks count from the previous total.
            if (_spinsMade == 0)
            {
                startAmount = 0;
            }
            else
            {
                startAmount = _previousAmountWon;
            }
            float startTime = Time.time;
            while (Time.time < startTime + _countUpDuration)
            {
                float normalizedTime = (Time.time - startTime) / _countUpDuration;
                // Example: from 200 to 700 over a one-second duration, halfway shows 450; the int
                // cast drops any fraction, and the exact total is set after the loop.
                int tempWin = (int)Mathf.Lerp(startAmount, _amountWon, normalizedTime);
                _amountWonText.text = IG_CreditManager.FormatCurrency(tempWin, false);
                yield return null;
            }
            _amountWonText.text = IG_CreditManager.FormatCurrency(_amountWon, false);
            yield break;
        }

        public static void ShowSenseiFan(bool isWin)
        {
            // Animator state 1 is the win reaction and 2 the loss reaction, each with its own
            // clip.
            int newState = 2;
            AudioClip toPlay = _instance._miniLoseSFX;
            if (isWin)
            {
                newState = 1;
                toPlay = _instance._miniWinSFX;
            }

            _instance._senseiAnimator.SetInteger("State", newState);
            IGB_SoundManager.PlaySFX(toPlay);
            _instance.StartCoroutine(_instance.ResetSenseiAnimatorState());
        }

        private IEnumerator ResetSenseiAnimatorState()
        {
            // After 0.1 seconds the state returns to 0, so the reaction plays once instead of
            // staying selected.
            yield return new WaitForSeconds(0.1f);
            _senseiAnimator.SetInteger("State", 0);
            yield break;
        }

        private IEnumerator BringInSensei()
        {
            IGB_SoundManager.PlaySFX(_senseiPopUpSFX);
            // Moves the sensei from its current position to the on-screen marker over
            // _senseiMoveTime, snaps it there, and then starts the speech bubble.
            Vector3 currentPos = _senseiObject.transform.position;
            float startTime = Time.time;
            while (Time.time < startTime + _senseiMoveTime)
            {
                float normalizedTime = (Time.time - startTime) / _senseiMoveTime;
                Vector3 newPos = Vector3.Lerp(currentPos, _senseiOnScreenPos.position, normalizedTime);
                _senseiObject.transform.position = newPos;
                yield return null;
            }
            _senseiObject.transform.position = _senseiOnScreenPos.position;
            KK_SpeechBubbleManager.SpeakUp();
            KK_SpeechBubbleManager.TriggerSpeechBubble();
            yield break;
        }
        
        private IEnumerator TakeOutSensei()
        {
            // Same movement as BringInSensei, toward the off-screen marker and without audio.
            Vector3 currentPos = _senseiObject.transform.position;
            float startTime = Time.time;
            while (Time.time < startTime + _senseiMoveTime)
            {
                float normalizedTime = (Time.time - startTime) / _senseiMoveTime;
                Vector3 newPos = Vector3.Lerp(currentPos, _senseiOffScreenPos.position, normalizedTime);
                _senseiObject.transform.position = newPos;
                yield return null;
            }
            _senseiObject.transform.position = _senseiOffScreenPos.position;
            yield break;
        }

        public static byte GetSpins()
        {
            return _instance._spinsMade;
        }

        private void OnDisable()
        {
            // Hides the coin particles so they do not reappear when the object is enabled again.
            _coinParticles.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // Unsubscribes so the static event no longer calls the handler once this object is
            // gone.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
        }
    }
}
