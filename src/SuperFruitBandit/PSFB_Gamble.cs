/*
 * Runs the card-wheel gamble screen: a first spin on one wheel lands on a winning or losing card
 * for the chosen bet type, and a rare "Bob" result moves play to a second wheel whose spin either
 * returns the stake or loses it. A spin request starts the matching spinner and hands the gamble
 * manager a local outcome generator; the responded event stores the amount, stops the wheel on a
 * card chosen from that amount, and the spin-complete handler runs either the Bob-stage reveal or
 * the win/lose message and exit sequence. Collecting runs a separate message and exit coroutine.
 * One static instance holds all state, so the static entry points act on whichever component ran
 * Awake last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    /// <summary>
    /// Overrides the base gamble hooks for spin requests, responses, collection and screen text,
    /// and exposes static entry points and events for the surrounding UI.
    /// </summary>
    public class PSFB_Gamble : IGB_Gamble {
        
        /// <summary>
        /// Key of a byte field read from LORVARENNetworker outside demo mode; when it equals
        /// GAMBLE_SECOND_STAGE, both Resume and the responded handler treat the round as being in
        /// the Bob stage.
        /// </summary>
        protected const string GAMBLE_STAGE = "Super_Fruit_Bandit_Gamble_Stage";
        protected const byte GAMBLE_FIRST_STAGE = 10;
        protected const byte GAMBLE_SECOND_STAGE = 11;

        [SerializeField] private PSFB_Spinner _firstSpinner;
        [SerializeField] private PSFB_Spinner _secondSpinner;
        [SerializeField] private PSFB_GambleCard[] _cards;
        [SerializeField] private Animator[] _cardAnimations;

        /// <summary>
        /// Winning card pools for each bet type. Their values are compared against losing
        /// candidates from RandomInt(12) + 1, and after subtracting one they index _cardAnimations,
        /// so they must be card numbers starting at 1.
        /// </summary>
        [SerializeField] private int[] _diamondPositions;
        [SerializeField] private int[] _heartPositions;
        [SerializeField] private int[] _spadePositions;
        [SerializeField] private int[] _clubPositions;
        [SerializeField] private int[] _oddPositions;
        [SerializeField] private int[] _evenPositions;
        [SerializeField] private int[] _blackPositions;
        [SerializeField] private int[] _redPositions;

        [SerializeField] private bool _forceWin;
        [SerializeField] private bool _forceBob;

        [SerializeField] private float _stopSpinDelayLength = 1f;
        [SerializeField] private float _stopSpinningLength = 1f;
        [SerializeField] private float _showWinMessageDelay = 1f;
        [SerializeField] private float _winMessageLength = 2f;
        [SerializeField] private float _loseMessageLength = 1.5f;
        [SerializeField] private float _collectedMessageLength = 1.5f;
        [SerializeField] private float _exitDelayLength = 1f;
        [SerializeField] private float _gambleEndDelay = 1f;

        [SerializeField] private float _showBobCardsDelay = 1f;
        [SerializeField] private float _showBobCardsLength = 2f;

        [SerializeField] private Animator _winMessageAnimator;
        [SerializeField] private TextMesh _winMessageAmountWonText;
        [SerializeField] private TextMesh _winMessageCollectedText;
        [SerializeField] private IGB_Button _spinButton;
        [SerializeField] private GameObject _mutliplierSelected;
        [SerializeField] private PSFB_GambleCollect _collectButton;
        [SerializeField] private Animator _firstBobCard;
        [SerializeField] private Animator[] _secondBobCards;
        [SerializeField] private GameObject _bobCardActive;
        [SerializeField] private GameObject _bobCardFaded;

        [SerializeField] private GameObject _winMessageParticles;

        [SerializeField] private PSFB_GambleInfoPanel _infoPanel;
        [SerializeField] private PSFB_GambleInfoButton _infoButton;

        [SerializeField] private GameObject _arrowGlow;

        /// <summary>
        /// Set in Awake. Every static method dereferences it without a check except
        /// CanPressButtons, so those calls need Awake to have run first.
        /// </summary>
        private static PSFB_Gamble _gamble;


        private PSFB_Spinner _currentSpinner;
        private GambleType _gambleType;
        private Animator _animator;
        /// <summary>
        /// Four slots filled by SetSingleCards. Single reads slot 0, Double reads slots 0 and 1,
        /// and LuckyPicker uses all four as its pool.
        /// </summary>
        private int[] _singleCards;
        private float _amountWon;
        /// <summary>
        /// Zero after Resume, and incremented at the end of each spin request, so it is 1 during
        /// the first-wheel spin and 2 during the Bob spin. Resuming into the Bob stage presets it
        /// to 1, so the next request makes it 2.
        /// </summary>
        private int _spinNumber;
        /// <summary>
        /// Stop index passed to the current spinner. On the first wheel it is a card number (0 when
        /// Bob lands); on the Bob wheel 0 means win and 1 means lose.
        /// </summary>
        private int _cardPosition;
        private bool _canPressButtons;
        private bool _isBob;
        private bool _skipMessage;
        [SerializeField] private PSFB_GambleButton[] _gambleButtons;
        [SerializeField] private SpriteRenderer _stage2CentrePiece;

        [SerializeField] private PSFB_GambleIdleButtons _idleManager;
        /// <summary>
        /// Read only by DemoGamble to override its random draws; Resume resets it to None.
        /// </summary>
        private GambleForceState _forceState;

        /// <summary>
        /// True from Resume until a bet type is chosen; while it stays true, RestartIdleIfRequired
        /// raises OnResume again.
        /// </summary>
        private bool _isIdle;

        [SerializeField] private PSFB_ThemeManager _themeManager;

        [Header("Sound Settings")]
        [SerializeField] protected AudioClip _transitionToStage2Sound;
        [SerializeField] protected AudioClip _landOnLoseCardSound;
        [SerializeField] protected AudioClip _landOnWinCardSound;
        [SerializeField] protected AudioClip _transitionIn;
        [SerializeField] protected AudioClip _transitionOut;
        [SerializeField] protected AudioClip _winCardFlash;
        [SerializeField] protected AudioClip _sidePanesClose;
        [SerializeField] protected float _transitionToStage2Delay = 0.5f;
        [SerializeField] protected float _transitionInDelay = 1.1f;

        [SerializeField]
        private float _bigWinThemeHoldTime = 1.5f;


        public delegate void GambleResume();
        /// <summary>
        /// Raised by Resume and again by RestartIdleIfRequired while the screen is idle.
        /// </summary>
        public static event GambleEnded OnResume;

        public delegate void GambleEnded();
        public static event GambleEnded OnGambleEnded;

        public delegate void GambleCollectBegin();
        public static event GambleCollectBegin OnGambleCollectBegin;

        protected override void Awake() {
            base.Awake();

            
            _gamble = this;

            // Fixed at four slots; SetSingleCards throws if given a longer array.
            _singleCards = new int[4];
            _animator = GetComponent<Animator>();
        }
        
        /// <summary>
        /// Waits until the end of the frame, so boxes opened later in the same frame as Resume are
        /// also cleared, and skips the clear if the screen was deactivated in the meantime.
        /// </summary>
        private IEnumerator KillAllMsgBoxes() {
            yield return new WaitForEndOfFrame();
            if (gameObject.activeInHierarchy) {
                IG_MessageBoxManager.ClearMessageBoxes();
            }
        }

        /// <summary>
        /// Resets the screen for a new gamble. It re-enables input, zeroes the spin count and Bob
        /// flag, rewinds both wheels, hides the stage-two centre piece, and resets every card. In
        /// live play it may then jump straight into the Bob stage.
        /// </summary>
        public static void Resume() {

            if (OnResume != null) {
                OnResume();
            }

            _gamble._canPressButtons = true;
            _gamble._spinNumber = 0;
            _gamble._isBob = false;
            _gamble._skipMessage = false;
            _gamble._mutliplierSelected.SetActive(false);
            _gamble._collectButton.ActivateButton();
            _gamble._infoButton.ActivateButton();
            _gamble._winMessageParticles.SetActive(true);
            _gamble._arrowGlow.SetActive(false);


            _gamble._isIdle = true;

            _gamble._forceState = GambleForceState.None;

            _gamble._firstSpinner.transform.localEulerAngles = Vector3.zero;
            _gamble._secondSpinner.transform.localEulerAngles = Vector3.zero;

            _gamble._bobCardActive.SetActive(false);
            _gamble._bobCardFaded.SetActive(true);
            Color color = _gamble._stage2CentrePiece.color;
            color.a = 0;
            _gamble._stage2CentrePiece.color = color;
            _gamble._stage2CentrePiece.enabled = false;

            for (int i = 0; i < _gamble._cards.Length; i++) {
                _gamble._cards[i].Resume();
            }



            // A stored second-stage value means the first spin already landed on Bob, so the Bob
            // wheel is shown again and _spinNumber is set to 1, so the next spin request counts as
            // spin 2.
            if (!IG_MainGame.DemoMode) {
                if (LORVARENNetworker.GetFieldByte(GAMBLE_STAGE) == GAMBLE_SECOND_STAGE) {
                    _gamble._isBob = true;
                    _gamble._spinNumber = 1;
                    IG_MainGame.RemoteStartCoroutine(_gamble.ResumeShowBobCards());
                }
            }
            
            // Because && short-circuits, ShowPanel is not called at all when resuming into the Bob
            // stage. Otherwise the transition sound plays only if ShowPanel returns false.
            if (!_gamble._isBob && !_gamble._infoPanel.ShowPanel()) {
                IGB_SoundManager.PlaySFX(_gamble._transitionIn, _gamble._transitionInDelay);
            }
            IG_MainGame.RemoteStartCoroutine(_gamble.KillAllMsgBoxes());
        }

        /// <summary>
        /// Starts one spin: it requests the result, starts the wheel for the current stage, locks
        /// the buttons and advances _spinNumber.
        /// </summary>
        protected override void GambleManagerRequestSpin() {
            // DemoGamble reads _spinNumber only after its first yield, so it sees the value
            // already incremented at the end of this method.
            IG_GambleManager.RequestGambleSpin(false, false, DemoGamble());

            if (!_isBob) {
                IGB_SoundManager.PlaySFX(_sidePanesClose);
            }


            // The Bob flag alone decides which wheel spins; it is set by DemoGamble, the networked
            // stage byte or Resume.
            _currentSpinner = _isBob ? _secondSpinner : _firstSpinner;
            _currentSpinner.StartSpinning();
            // The "Move Wheel" trigger fires only on a round's first spin; a Bob spin reuses the
            // wheel already in place.
            if (_spinNumber == 0) {
                _animator.SetTrigger("Move Wheel");
            }
            _canPressButtons = false;
            _gamble._collectButton.DeactivateButton();
            _gamble._infoButton.DeactivateButton();
            _gamble._arrowGlow.SetActive(true);
            
            _bobCardActive.SetActive(true);
            _bobCardFaded.SetActive(false);

            _spinNumber++;
        }

        /// <summary>
        /// Collects the stake instead of spinning. It locks every control and moves the wheel away.
        /// The message and exit sequence starts later, from HandleGambleCollected.
        /// </summary>
        public static void GambleCollected() {

            IG_GambleManager.RequestGambleCollect();

            IGB_SoundManager.PlaySFX(_gamble._sidePanesClose);

            _gamble.DisableButtons();

            _gamble._canPressButtons = false;
            _gamble._collectButton.DeactivateButton();
            _gamble._infoButton.DeactivateButton();
            _gamble._animator.SetTrigger("Move Wheel");

            if (OnGambleCollectBegin != null) {
                OnGambleCollectBegin();
            }
        }

        private void DisableButtons() {
            if (_gambleButtons != null) {
                for (int i = 0; i < _gambleButtons.Length; i++) {
                    if (_gambleButtons[i] != null) {
                        _gambleButtons[i].HideActiveSprite();
                    }
                }
            }
        }

        /// <summary>
        /// Safe to call before any instance exists; it returns false in that case.
        /// </summary>
        public static bool CanPressButtons() {
            if (_gamble != null) {
                return _gamble._canPressButtons;
            } else {
                return false;
            }
        }

        public static bool IsBob() {
            return _gamble._isBob;
        }

        public static void SkipMessage() {
            _gamble._skipMessage = true;
        }

        /// <summary>
        /// Generates a local result after a random 0.2 to 1.5 second wait. On spin 1 it either
        /// lands on Bob or wins at odds of one over the current multiplier; on spin 2 it returns
        /// the stake half the time.
        /// </summary>
        private static IEnumerator DemoGamble() {
            yield return new WaitForSeconds(IG_Random.RandomRangeFloat(0.2f, 1.5f));

            int amountWon = 0;
            if (_gamble._spinNumber == 1) {
                float chanceOfBobCard = (1f / 13f);
                // && binds tighter than ||, so this reads (random Bob draw and not forced Win and
                // not forced Lose) or forced Bob. A forced Bob therefore wins over any random
                // draw.
                if (IG_Random.RandomFloat() < chanceOfBobCard && _gamble._forceState != GambleForceState.Win && _gamble._forceState != GambleForceState.Lose || _gamble._forceState == GambleForceState.Bob) {
                    _gamble._isBob = true;
                    amountWon = 0;
                    IG_SlotNetworker.ZZ_RaiseGambleRespondedEvent(amountWon, IG_BetManager.CurrentBet, IG_LineManager.GetActiveWinLines());
                } else {
                    // The win chance is the inverse of the selected multiplier: a setting of 4
                    // gives 0.25.
                    float chanceOfWinning = (1f / IG_GambleManager.GambleSettings[(int)IG_GambleManager.CurrentGambleMultiplierPosition]);
                    if ((IG_Random.RandomFloat() < chanceOfWinning && _gamble._forceState != GambleForceState.Lose) || _gamble._forceState == GambleForceState.Win) {
                        // The stake times the multiplier, rounded up: a stake of 15 at a setting
                        // of 1.5 gives 22.5, which is stored as 23.
                        amountWon = (int)Math.Ceiling(IG_GambleManager.Stake * IG_GambleManager.GambleSettings[(int)IG_GambleManager.CurrentGambleMultiplierPosition]);
                    } else {
                        amountWon = 0;
                    }
                }

            } else if (_gamble._spinNumber == 2) {
                // Either the stake comes back whole or amountWon stays 0; spin 2 has no other
                // outcome.
                float chanceOfReturnStake = (1f / 2f);
                if ((IG_Random.RandomFloat() < chanceOfReturnStake && _gamble._forceState != GambleForceState.Lose || _gamble._forceState == GambleForceState.Win)) {
                    amountWon = IG_GambleManager.Stake;
                }
            }


            // A Bob landing has already raised a responded event with zero, so finishing the spin
            // here would report the result twice.
            if (_gamble._spinNumber != 1 || !_gamble._isBob) {
                IG_GambleManager.FinishGambleSpin(amountWon);
            }

            
        }

        /// <summary>
        /// In live play the stored stage byte can switch the round into the Bob stage before the
        /// wheel stops, which changes how StopSpinning picks the card.
        /// </summary>
        protected override void HandleGambleResponded(object sender, IG_Event_GambleResponded e) {
            base.HandleGambleResponded(sender, e);

            if (!IG_MainGame.DemoMode) {
                if (LORVARENNetworker.GetFieldByte(GAMBLE_STAGE) == GAMBLE_SECOND_STAGE) {
                    _isBob = true;
                }
            }

            _amountWon = e.amount;

            // The wheel stops only after _stopSpinDelayLength, so even an instant response still
            // shows some spinning.
            IG_MainGame.RemoteStartCoroutine(StopSpinningDelay());
        }

        private IEnumerator StopSpinningDelay() {
            yield return new WaitForSeconds(_stopSpinDelayLength);
            StopSpinning();
        }

        protected override void HandleGambleCollected(object sender, IG_Event_GambleCollected e) {
            base.HandleGambleCollected(sender, e);

            IG_MainGame.RemoteStartCoroutine(Collected());
        }

        public static void ChangeGambleType(GambleType gambleType) {
            _gamble._gambleType = gambleType;
            _gamble.TurnOffGlow();
            _gamble._isIdle = false;
        }

        public static void SetSingleCards(int[] singleCards) {
            for (int i = 0; i < singleCards.Length; i++) {
                _gamble._singleCards[i] = singleCards[i];
            }
        }

        private void TurnOffGlow() {
            for (int i = 0; i < _cards.Length; i++) {
                _cards[i].ToggleGlow(false);
            }
        }

        /// <summary>
        /// Converts the result into a stop index. A first-wheel Bob stops at 0, a first-wheel win
        /// or loss gets a card from GetCardPosition, and the Bob wheel uses 0 for a win and 1 for a
        /// loss.
        /// </summary>
        private void StopSpinning() {
            if (_spinNumber == 1) {
                if (_isBob) {
                    _cardPosition = 0;
                } else {
                    _cardPosition = GetCardPosition(_amountWon > 0);
                }
            } else if (_spinNumber == 2) {
                _cardPosition = (_amountWon > 0) ? 0 : 1;
            }

            // Removing before adding leaves exactly one subscription, even if an earlier stop
            // never raised OnStopSpin.
            _currentSpinner.OnStopSpin -= HandleSpinComplete; //remove any previous reference.
            _currentSpinner.OnStopSpin += HandleSpinComplete;
            _currentSpinner.StopSpinning(_cardPosition);

        }

        /// <summary>
        /// Branches on the same spin-1 Bob test as DemoGamble: a first-spin Bob leads to the
        /// stage-two reveal, and every other stop goes to the result message. It then unsubscribes
        /// so the next spin subscribes afresh.
        /// </summary>
        protected virtual void HandleSpinComplete(object sender, PSFB_SpinnerEventArgs evt) {
            if (_spinNumber == 1 && _isBob) {
                IG_MainGame.RemoteStartCoroutine(ShowBobCards());
            } else {
                IG_MainGame.RemoteStartCoroutine(WheelStopped());
            }

            ((PSFB_Spinner)sender).OnStopSpin -= HandleSpinComplete;
        }

        /// <summary>
        /// Shows the result, waits for the message to finish or be skipped, then exits and raises
        /// OnGambleEnded. It assumes _cardPosition was set by StopSpinning for this spin.
        /// </summary>
        private IEnumerator WheelStopped() {

            if (_amountWon > 0) {
                if (_isBob) {
                    for (int i = 0; i < _secondBobCards.Length; i++) {
                        _secondBobCards[i].SetTrigger("Win");
                    }
                } else {
                    // Card numbers start at 1, so card 1 flashes _cardAnimations[0]. Bob rounds
                    // never reach this line, so a position of 0 is never used as a card number
                    // here.
                    _cardAnimations[_cardPosition - 1].SetBool("Flashing", true);
                }

                if (_winCardFlash != null) {
                    IGB_SoundManager.PlaySFX(_winCardFlash);
                }
            }

            // Only first-wheel cards are recorded in the result history; Bob wheel positions are
            // not card numbers.
            if (!_isBob) {
                PSFB_GambleLastResult.AddCard(_cardPosition);
            }

            yield return new WaitForSeconds(_showWinMessageDelay);

            float messageTime = 0;
            float messageTimeLength;
            if (_amountWon > 0) {
                _winMessageAnimator.SetTrigger("Win");
                messageTimeLength = _winMessageLength + _gambleEndDelay;

                if (_landOnWinCardSound != null) {
                    IGB_SoundManager.PlaySFX(_landOnWinCardSound);
                }

                _themeManager.PlayBigWinTheme(true, _bigWinThemeHoldTime);
            } else {
                _winMessageAnimator.SetTrigger("Lose");
                messageTimeLength = _loseMessageLength + _gambleEndDelay;

                if (_landOnLoseCardSound != null) {
                    IGB_SoundManager.PlaySFX(_landOnLoseCardSound);
                }
            }

            // Counts frame time until the win or lose duration plus _gambleEndDelay has passed,
            // ending early once SkipMessage sets the flag. For example, 2 + 1 gives a three-second
            // message.
            while (messageTime < messageTimeLength && !_skipMessage) {
                messageTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The Skip trigger fires only if the skip came before the full duration; a skip set
            // after the message ended changes nothing.
            if (messageTime < messageTimeLength && _skipMessage) {
                _winMessageAnimator.SetTrigger("Skip");
                _winMessageParticles.SetActive(false);
            }

            if (_transitionOut != null) {
                IGB_SoundManager.PlaySFX(_transitionOut);
            }
            _infoPanel.OpenAndClose();

            yield return new WaitForSeconds(_exitDelayLength);

            _animator.SetTrigger("Exit");

            yield return new WaitForSeconds(_exitDelayLength);

            // Stops the flash started above using the same index; Bob rounds started no flash.
            if (!_isBob) {
                _cardAnimations[_cardPosition - 1].SetBool("Flashing", false);
            }
            if (OnGambleEnded != null) {
                OnGambleEnded();
            }

        }

        /// <summary>
        /// Reveals the Bob stage after the first wheel lands on Bob. It makes the centre piece
        /// visible at zero alpha, plays the transition, shows the stake as the amount to spin for,
        /// and re-enables the spin button for spin 2 only after the reveal has finished.
        /// </summary>
        private IEnumerator ShowBobCards() {
            Color stage2CentrePieceColour = _gamble._stage2CentrePiece.color;
            stage2CentrePieceColour.a = 0;
            _gamble._stage2CentrePiece.color = stage2CentrePieceColour;
            _gamble._stage2CentrePiece.enabled = true;

            _firstBobCard.SetTrigger("Win");

            if (_transitionToStage2Sound != null) {
                IGB_SoundManager.PlaySFX(_transitionToStage2Sound, _transitionToStage2Delay);
            }

            yield return new WaitForSeconds(_showBobCardsDelay);

            _gamble._animator.SetTrigger("Show Bobs Cards");
            PSFB_GambleSpinToWin.UpdateText(IG_GambleManager.Stake);
            _gamble._arrowGlow.SetActive(false);
            yield return new WaitForSeconds(_showBobCardsLength);
            _gamble._spinButton.ActivateButton();
        }

        /// <summary>
        /// Shorter version of ShowBobCards used by Resume: it jumps to the resumed animation state,
        /// then re-enables the spin button after _showBobCardsLength.
        /// </summary>
        private IEnumerator ResumeShowBobCards() {
            _gamble._animator.SetTrigger("Resume Bobs Cards");
            if (_transitionToStage2Sound != null) {
                IGB_SoundManager.PlaySFX(_transitionToStage2Sound);
            }
            yield return new WaitForSeconds(_showBobCardsLength);
            _gamble._spinButton.ActivateButton();
        }

        /// <summary>
        /// Same timing as the result message in WheelStopped, but with no card to flash, and it
        /// always plays the win sound.
        /// </summary>
        private IEnumerator Collected() {
            _winMessageAnimator.SetTrigger("Collected");

            if (_gamble._landOnWinCardSound != null) {
                IGB_SoundManager.PlaySFX(_gamble._landOnWinCardSound);
            }

            float messageTime = 0;
            float messageTimeLength = _collectedMessageLength + _gambleEndDelay;

            while (messageTime < messageTimeLength && !_skipMessage) {
                messageTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            if (messageTime < messageTimeLength && _skipMessage) {
                _winMessageAnimator.SetTrigger("Skip");
                _winMessageParticles.SetActive(false);
            }

            if (_transitionOut != null) {
                IGB_SoundManager.PlaySFX(_transitionOut);
            }

            _infoPanel.OpenAndClose();

            yield return new WaitForSeconds(_exitDelayLength);

            _animator.SetTrigger("Exit");

            yield return new WaitForSeconds(_exitDelayLength);
            if (OnGambleEnded != null) {
                OnGambleEnded();
            }
        }

        /// <summary>
        /// Builds the winning pool for the current bet type, then returns either a random card from
        /// it or a card outside it. For example, Double with single cards 3 and 7 returns 3 or 7 on
        /// a win, and on a loss redraws until the draw is neither.
        /// </summary>
        private int GetCardPosition(bool hasWon) {
            int[] winningCardsPool;
            switch (_gambleType) {
                case GambleType.Diamonds:
                    winningCardsPool = _diamondPositions;
                    break;

                case GambleType.Hearts:
                    winningCardsPool = _heartPositions;
                    break;

                case GambleType.Spades:
                    winningCardsPool = _spadePositions;
                    break;

                case GambleType.Clubs:
                    winningCardsPool = _clubPositions;
                    break;

                case GambleType.Odds:
                    winningCardsPool = _oddPositions;
                    break;

                case GambleType.Evens:
                    winningCardsPool = _evenPositions;
                    break;

                case GambleType.Blacks:
                    winningCardsPool = _blackPositions;
                    break;

                case GambleType.Reds:
                    winningCardsPool = _redPositions;
                    break;

                case GambleType.Single:
                    winningCardsPool = new int[] { _singleCards[0] };
                    break;

                case GambleType.Double:
                    winningCardsPool = new int[] { _singleCards[0], _singleCards[1] };
                    break;

                case GambleType.LuckyPicker:
                    winningCardsPool = _singleCards;
                    break;

                default:
                    // With no bet type, the pool holds a single 0, so a win returns 0 and a loss
                    // can be any candidate.
                    winningCardsPool = new int[1];
                    Debug.LogError("Gamble type not selected");
                    break;
            }

            if (hasWon) { //winning
                return (winningCardsPool[IG_Random.RandomInt(winningCardsPool.Length)]);
            } else { //losing

                int chosenCard;
                bool cardSuccess;
                // Redraws until the candidate is not in the pool. The pool must leave at least one
                // of the RandomInt(12) + 1 candidates uncovered, or the loop never exits.
                do {
                    chosenCard = IG_Random.RandomInt(12) + 1;
                    cardSuccess = true;
                    for (int i = 0; i < winningCardsPool.Length; i++) {
                        if (winningCardsPool[i] == chosenCard) {
                            cardSuccess = false;
                        }
                    }
                } while (cardSuccess == false);
                return (chosenCard);

            }
        }

        /// <summary>
        /// Fills the win-message amount with amountWon and both the collected and stake texts with
        /// the manager's current stake.
        /// </summary>
        protected override void UpdateGambleScreenValues(int amountWon = 0) {
            _winMessageAmountWonText.text = IG_CreditManager.FormatCurrency(amountWon);
            _winMessageCollectedText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.Stake);
            _stakeText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.Stake);
        }


        /// <summary>
        /// Passes the default amount of 0, which clears the amount-won text while refreshing the
        /// stake texts.
        /// </summary>
        protected override void ResetGambleScreenValues() {
            UpdateGambleScreenValues();
        }

        /// <summary>
        /// Re-raises OnResume only while no bet type has been chosen since the last Resume.
        /// </summary>
        public static void RestartIdleIfRequired() {
            if (_gamble._isIdle) {
                if (OnResume != null) {
                    OnResume();
                }
            }
        }

        /// <summary>
        /// Takes effect on the next DemoGamble draw and lasts until Resume sets it back to None.
        /// </summary>
        public void SetForce(GambleForceState state) {
            _forceState = state;
        }
    }
}
