using System;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48.IG_ReelModuleSystem;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Reel set whose reels are moved by code (IGB_ProceduralReel) instead of Animators. It follows
    /// IGB_SpinningReelSet: the reels start one after another and the results are asked for; when
    /// they arrive each reel gets its symbols as it reports it can be updated; then the reels stop
    /// in order and the wins are shown and reported.
    /// </summary>
    public class IGB_ProceduralSpinningReelSet : IGB_ReelSet
    {
        #region Event Declaration
        /// <summary>
        /// Raised each time a reel stops.
        /// </summary>
        public static event Action OnReelStop;
        #endregion

        #region Protected Variables
        /// <summary>
        /// The reels, in reel order.
        /// </summary>
        [SerializeField]
        protected IGB_ProceduralReel[] _reels;

        /// <summary>
        /// Symbols outside the visible rows, seen only while the reels move.
        /// </summary>
        [SerializeField]
        protected IGB_ReelSymbol[] _extraSymbols;

        /// <summary>
        /// Hooks told about the spin, in order.
        /// </summary>
        [SerializeField]
        protected IGB_ReelModule[] Modules;

        [SerializeField]
        protected AudioClip _reelStart;

        [SerializeField]
        protected AudioClip _reelStopAudioClip;

        /// <summary>
        /// Seconds between the last reel stopping and the wins being shown.
        /// </summary>
        [SerializeField]
        protected float _delayForWinEvents;

        protected bool _isMaxBetSpin;
        protected EventHandler<IG_Event_ReelStopCompleteArgs> _onStopComplete;
        protected int _linesUsed;
        protected int[][] _reelResults;
        protected List<int> _reelsUpdated = new List<int>();
        protected bool _waitForReelStop;
        protected Coroutine _stoppingReelsCoroutine;

        /// <summary>
        /// Results and wins of the last spin whose reels stopped.
        /// </summary>
        protected int[][] reelData;
        protected Dictionary<int, IG_WinResult> winDetails;
        #endregion

        protected override void Awake()
        {
            base.Awake();

            IG_ReelManager.RequestStartSpin -= SpinStarted;
            IG_ReelManager.RequestStartSpin += SpinStarted;

            IG_ReelManager.StopSpinComplete -= SpinStopped;
            IG_ReelManager.StopSpinComplete += SpinStopped;
        }

        protected virtual void Start()
        {
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
            IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;
        }

        protected virtual void SpinStarted(object sender, IG_Event_ReelStartSpinArgs args)
        {
            if (_reelStart != null)
            {
                IGB_SoundManager.PlaySFX(_reelStart);
            }
        }

        protected virtual void SpinStopped(object sender, IG_Event_ReelStopCompleteArgs args)
        {
            if (_reelStart != null)
            {
                IGB_SoundManager.KillSounds(_reelStart);
            }
        }

        /// <summary>
        /// Win animations stop when the game leaves the reels for gamble or a minigame, not on a
        /// return to either from a state above it (their spins, the gamble info panel).
        /// </summary>
        protected virtual void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
        {
            if ((e.CurrentState == GameState.GAMBLE || e.CurrentState == GameState.MINI_GAME) && e.PreviousState < GameState.GAMBLE)
            {
                StopWinSymbolAnimations();
            }
        }

        #region Spin Start Methods
        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            _isMaxBetSpin = evt.IsMaxBet;
            winDetails = null;

            IG_LineManager.HideWinLines();

            if (_winAnimationCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_winAnimationCoroutine);
            }

            ResetAllSymbolStates(_spinningState);

            for (int i = 0; i < Modules.Length; i++)
            {
                Modules[i].SpinStarted();
            }

            StartCoroutine(StartRoutine(evt.IsAutoSpin));
        }

        /// <summary>
        /// Starts the reels 0.1 s apart, then asks for the results.
        /// </summary>
        protected virtual IEnumerator StartRoutine(bool Autospin)
        {
            for (int i = 0; i < _reels.Length; i++)
            {
                _reels[i].StartSpin();
                yield return new WaitForSeconds(0.1f);
            }

            RequestSpin(Autospin, _isMaxBetSpin);
        }
        #endregion

        #region Spin Stop Methods
        /// <summary>
        /// Keeps the results; each reel gets its symbols when it next reports it can be updated.
        /// </summary>
        protected override void StopReels(object sender, IG_Event_ReelStopEventArgs evt)
        {
            _onStopComplete = evt.onComplete;
            _linesUsed = evt.linesUsed;
            _reelResults = evt.results;
            _reelsUpdated = new List<int>();

            IGB_ModuleManager.instance.OnReelsStopping(evt.results, evt.linesUsed, null);

            for (int i = 0; i < Modules.Length; i++)
            {
                Modules[i].SpinStopping(evt.results);
            }

            // Known before ReactToWins, for sets whose own ReactToWins asks CheckForWinOfType.
            winDetails = IG_WinManager.CheckForWins<IG_WinResult>(evt.linesUsed, evt.results);

            IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
            IGB_SpinningReel.ReelCanUpdate += HandleReelCanUpdate;
        }

        /// <summary>
        /// Writes the reel's results into its symbol places once; when every reel has them, the
        /// reels are stopped.
        /// </summary>
        protected virtual void HandleReelCanUpdate(int reelIndex)
        {
            if (!_reelsUpdated.Contains(reelIndex))
            {
                _reelsUpdated.Add(reelIndex);
                _reels[reelIndex].ReportUpdated();

                int startIndex = ReelHeight * reelIndex;
                int resultsIndex = 0;
                for (int i = startIndex; i < startIndex + ReelHeight; i++)
                {
                    ApplySymbol(i, _reelResults[reelIndex][resultsIndex], ReelSymbolState.Idle);
                    CheckCoupling(i);

                    resultsIndex++;
                }
            }

            if (_reelsUpdated.Count == ReelWidth)
            {
                IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
                _stoppingReelsCoroutine = StartCoroutine(StopRoutine());
            }
        }

        /// <summary>
        /// Hook for games whose symbols are linked to another symbol.
        /// </summary>
        protected virtual void CheckCoupling(int symbolIndex)
        {
        }

        /// <summary>
        /// Stops the reels strictly in order, each after the previous one reports it has stopped,
        /// then shows the wins after _delayForWinEvents.
        /// </summary>
        protected virtual IEnumerator StopRoutine()
        {
            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;
            IGB_SpinningReel.ReelHasStopped += HandleReelHasStopped;

            for (int i = 0; i < _reels.Length; ++i)
            {
                _reels[i].StopSpin();
                _waitForReelStop = true;

                while (_waitForReelStop)
                {
                    yield return new WaitForEndOfFrame();
                }

                RaiseOnReelStop();

                if (_reelStopAudioClip != null)
                {
                    IGB_SoundManager.PlaySFX(_reelStopAudioClip);
                }
            }

            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;

            yield return new WaitForSeconds(_delayForWinEvents);
            StopAnimationComplete();
        }

        protected virtual void RaiseOnReelStop()
        {
            if (OnReelStop != null)
            {
                OnReelStop();
            }
        }

        protected void HandleReelHasStopped()
        {
            _waitForReelStop = false;
        }

        /// <summary>
        /// Shows the wins and reports them once.
        /// </summary>
        protected virtual void StopAnimationComplete()
        {
            Dictionary<int, IG_WinResult> winsResult = ReactToWins(_linesUsed, _reelResults);

            if (_onStopComplete != null)
            {
                _onStopComplete(null, new IG_Event_ReelStopCompleteArgs(winsResult));
            }

            _onStopComplete = null;
        }
        #endregion

        #region Wins
        /// <summary>
        /// Finds the wins, lets the modules change them, keeps them in winDetails and shows them.
        /// </summary>
        protected override Dictionary<int, IG_WinResult> ReactToWins(int linesUsed, int[][] reelResults)
        {
            reelData = reelResults;

            Dictionary<int, IG_WinResult> wins = IG_WinManager.CheckForWins<IG_WinResult>(linesUsed, reelResults);

            for (int i = 0; i < Modules.Length; i++)
            {
                wins = Modules[i].WinsCalculated(wins);
            }

            winDetails = wins;

            return ShowWins(wins);
        }

        /// <summary>
        /// Stops the win cycle and clears the win symbols and lines.
        /// </summary>
        protected virtual void StopWinSymbolAnimations()
        {
            if (_winAnimationCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_winAnimationCoroutine);
                _winAnimationCoroutine = null;
            }

            ResetAllSymbolStates(ReelSymbolState.Idle);
            IG_LineManager.HideWinLines();
        }

        /// <summary>
        /// Whether the last wins include a symbol index (result value - 1).
        /// </summary>
        protected bool CheckForWinOfType(int symbolId)
        {
            if (winDetails == null)
            {
                return false;
            }

            foreach (KeyValuePair<int, IG_WinResult> win in winDetails)
            {
                if (win.Value.winSymbols.Contains(symbolId + 1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keys of the last wins (win line index, from 0) that include a symbol index, or null
        /// when there are no wins yet.
        /// </summary>
        protected List<int> GetLinesContainingWinSymbol(int symbolId)
        {
            if (winDetails == null)
            {
                return null;
            }

            List<int> lines = new List<int>();

            foreach (KeyValuePair<int, IG_WinResult> win in winDetails)
            {
                if (win.Value.winSymbols.Contains(symbolId + 1))
                {
                    lines.Add(win.Key);
                }
            }

            return lines;
        }
        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();

            IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;

            IG_ReelManager.RequestStartSpin -= SpinStarted;
            IG_ReelManager.StopSpinComplete -= SpinStopped;
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;

            OnReelStop = null;
        }
    }
}
