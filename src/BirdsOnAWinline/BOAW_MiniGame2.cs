/*
 * Drives the second mini game's flow. It relays initialise and resume to other components as
 * static events, then reacts to the bird finishing a move by advancing a colour trail, bumping a
 * spot prize or ending the game. The multiplier total is the sum of both trails' current
 * multipliers and the spot prize total, and the shown win is the current bet times that sum. When
 * a multiplier display finishes moving, either OnReadyToSpin fires for the next move or EndGame
 * records the win, shows the win message and exits. The win message finishing raises OnGameEnded.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame2 : MonoBehaviour
    {
        private const string SPOT_PRIZES_FIELD = "BirdsOnAWinline_Lapper_SpotPrizes";

        private static BOAW_MiniGame2 _instance;

        [Header("Colour Trails")]
        [SerializeField] private BOAW_MiniGame2ColourTrail _greenTrail;
        [SerializeField] private BOAW_MiniGame2ColourTrail _purpleTrail;

        [Header("Text")]
        [SerializeField] private TextMesh _betText;
        [SerializeField] private BOAW_PulseCurrency _multiplierTotalText;
        [SerializeField] private BOAW_PulseCurrency _currentWinText;

        [Header("Timings")]
        [SerializeField] private float _endGameDelay = 2f;

        private bool _isEven;
        private bool _gameEnding;
        private int _multiplierTotal;
        private int _spotPrizeTotal;

        public delegate void Initialised();
        public static event Initialised OnInitialised;

        public delegate void ResumeStarted();
        public static event ResumeStarted OnResumeStarted;

        public delegate void ReadyToSpin();
        public static event ReadyToSpin OnReadyToSpin;

        public delegate void GameEnded();
        public static event GameEnded OnGameEnded;

        private void Awake()
        {
            _instance = this;

            BOAW_MiniGame2Bird.OnFinishedMoving -= BirdFinishedMoving;
            BOAW_MiniGame2Bird.OnFinishedMoving += BirdFinishedMoving;

            BOAW_MiniGame2ShowMultiplier.OnFinishedMoving -= MultiplierFinishedMoving;
            BOAW_MiniGame2ShowMultiplier.OnFinishedMoving += MultiplierFinishedMoving;

            BOAW_MiniGame2WinMessage.OnFinished -= GameOverFinished;
            BOAW_MiniGame2WinMessage.OnFinished += GameOverFinished;
        }

        public static void Initialise()
        {
            if (OnInitialised != null)
            {
                OnInitialised();
            }
        }

        /// <summary>
        /// Resume relies on Initialise having run first, because the trail checks below read stage
        /// positions that the trails load in their initialise handlers.
        /// </summary>
        public static void Resume()
        {
            if (OnResumeStarted != null)
            {
                OnResumeStarted();
            }

            // The totals are reset before the spot prize total is reloaded from mini game data, so
            // a resumed game picks up prizes already won.
            _instance._multiplierTotal = 0;
            _instance._gameEnding = false;

            _instance._spotPrizeTotal = IG_MiniGameClient.GetData<int>(SPOT_PRIZES_FIELD);

            _instance._betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet, false);
            _instance.UpdateTotalMultipliers();

            BOAW_MiniGame2UI.Enter();

            // If anything is already won (a spot prize total above zero or a trail past its first
            // stage), the totals are shown at once without pulsing. With nothing won, the totals
            // stay hidden until UpdateMultipliers first runs.
            if (_instance._spotPrizeTotal > 0 ||
                _instance._greenTrail.isPastFirstPosition() ||
                _instance._purpleTrail.isPastFirstPosition())
            {
                BOAW_MiniGame2UI.FirstWin();
                _instance.UpdateMultipliers(false);
            }
            else
            {
                _instance._multiplierTotalText.gameObject.SetActive(false);
                _instance._currentWinText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Dispatches on the segment the bird stopped on. A game over segment starts EndGame here
        /// directly. A trail reaching its last stage only sets _gameEnding, which leaves
        /// MultiplierFinishedMoving to start EndGame.
        /// </summary>
        private void BirdFinishedMoving(int position)
        {
            switch (BOAW_MiniGame2Lap.GetSegment(position))
            {
                case Segment.GreenTrail:
                    _greenTrail.IncreaseStage(position);
                    if (_greenTrail.HasTrailEnded())
                    {
                        _gameEnding = true;
                    }
                    break;

                case Segment.PurpleTrail:
                    _purpleTrail.IncreaseStage(position);
                    if (_purpleTrail.HasTrailEnded())
                    {
                        _gameEnding = true;
                    }
                    break;

                case Segment.SpotPrize:
                    BOAW_MiniGame2Lap.IncreaseSpotPrizeMultiplier(position);
                    break;

                case Segment.GameOver:
                    IGB_SoundManager.StopTheme();
                    IGB_SoundManager.PlaySFX("BOAW_MG2_THEME_VULTURE");
                    BOAW_MiniGame2Vulcan.FlyOnScreen();
                    _gameEnding = true;
                    IG_MainGame.RemoteStartCoroutine(EndGame());
                    break;
            }

            // At this point a trail's currentMultiplier still holds its previous value, because
            // the trail updates it only after its arrow finishes. UpdateMultipliers recomputes the
            // total afterwards.
            UpdateTotalMultipliers();
            BOAW_MiniGame2UI.FirstWin();
        }

        private void MultiplierFinishedMoving()
        {
            UpdateMultipliers();

            if (!_gameEnding)
            {
                if (OnReadyToSpin != null)
                {
                    OnReadyToSpin();
                }
            }
            else
            {
                IG_MainGame.RemoteStartCoroutine(EndGame());
            }
        }

        /// <summary>
        /// This only adds to the spot prize part of the total. The shown figures change on the next
        /// UpdateMultipliers.
        /// </summary>
        public static void IncreaseSpotPrizeTotal(int amount)
        {
            _instance._spotPrizeTotal += amount;
        }

        private void UpdateTotalMultipliers()
        {
            // For example, green x3, purple x0 and spot prizes of 5 give a total of 8. At a bet of
            // 2, the shown win is then 16.
            _multiplierTotal = _greenTrail.currentMultiplier + _purpleTrail.currentMultiplier + _spotPrizeTotal;
        }

        /// <summary>
        /// With pulseText false (as on resume), the figures update silently. Otherwise the texts
        /// pulse and a count-up click plays.
        /// </summary>
        private void UpdateMultipliers(bool pulseText = true)
        {
            UpdateTotalMultipliers();

            _instance._multiplierTotalText.gameObject.SetActive(true);
            _instance._currentWinText.gameObject.SetActive(true);

            _instance._multiplierTotalText.UpdateAmount(_instance._multiplierTotal, pulseText);
            _instance._currentWinText.UpdateAmount(IG_BetManager.CurrentBet * _instance._multiplierTotal, pulseText);

            if (pulseText)
            {
                IGB_SoundManager.PlaySFX("BOAW_MG1_MULTI_COUNT_UP_CLICK");
            }
        }

        private IEnumerator EndGame()
        {
            // The win is recorded with the stage handler before the delay, so it is stored even
            // though the win message appears only after _endGameDelay seconds.
            IGB_GameStageHandler.UpdateAmountWonOnFeature(IG_BetManager.CurrentBet * _instance._multiplierTotal, 0);

            yield return new WaitForSeconds(_endGameDelay);
            BOAW_MiniGame2WinMessage.ShowWinAmount(IG_BetManager.CurrentBet * _multiplierTotal);
            BOAW_MiniGame2UI.Exit();
            BOAW_MiniGame2Vulcan.FlyOffScreen();
            BOAW_MiniGame2Dice.GameEnded();

            // Only in demo mode does the mini game end itself here.
            if (IG_MainGame.DemoMode)
            {
                IG_MiniGameClient.EndMiniGame();
            }
        }

        private void GameOverFinished()
        {
            if (OnGameEnded != null)
            {
                OnGameEnded();
            }
        }

        private void OnDestroy()
        {
            BOAW_MiniGame2Bird.OnFinishedMoving -= BirdFinishedMoving;
            BOAW_MiniGame2ShowMultiplier.OnFinishedMoving -= MultiplierFinishedMoving;
            BOAW_MiniGame2WinMessage.OnFinished -= GameOverFinished;
        }
    }
}
