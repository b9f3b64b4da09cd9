using System;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48.IG_ReelModuleSystem;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// This is an extended reel set which handles the spinning and stopping animation of the reels
    /// This script is catered to IGB prefabs to make spinning games, using the unity animator.
    /// The reels behave differently depending on assigned Reel Set Type:
    /// SimpleSpin > Spins then stops all reels at the same time
    /// SimpleStopPerReel > Spins then stops one by one from left to right
    /// AccelerationSpin > Accelerates, spins, then decellerates
    /// AnticipationReelSpin > Spins, then decellerates stopping one by one to create anticipation
    /// </summary>
    public class IGB_SpinningReelSet : IGB_ReelSet
    {
        #region Event Declaration
        /// <summary>
        /// This event is triggered when a the reels stop.
        /// </summary>
        public static event Action OnReelStop;
        #endregion

        #region Protected Variables
        /// <summary>
        /// Animator integer used throughout: 0 idle, 1 spinning, 2 stopping.
        /// </summary>
        protected const string          StateInt = "SpinState";

        protected bool                  _isMaxBetSpin;

        /// <summary>
        /// The animators for the reel set.
        /// </summary>
        [SerializeField]
        protected Animator[]            _animators;

        [SerializeField]
        protected SymbolCoupling[]      _symbolCouplings;
        protected Dictionary<IGB_ReelSymbol, IGB_ReelSymbol> _couplingQuickRef;

        /// <summary>
        /// Reel stop audio clip
        /// </summary>
        [SerializeField]
        protected AudioClip             _reelStopAudioClip;

        /// <summary>
        /// Reel start audioclip
        /// </summary>
        [SerializeField]
        protected AudioClip             _reelStart;

        /// <summary>
        /// Delegate method for callback
        /// </summary>
        protected EventHandler<IG_Event_ReelStopCompleteArgs> _onStopComplete;
        /// <summary>
        /// The lines used in the spin.
        /// </summary>
        protected int                   _linesUsed;
        /// <summary>
        /// The reel results of the spin.
        /// </summary>
        protected int[][]           _reelResults;
        /// <summary>
        /// The volume of the reel stop sound.
        /// </summary>
        [SerializeField]
        protected float                 _reelStopVolume = 1;
        /// <summary>
        /// Reel stop animation time.
        /// </summary>
        [SerializeField]
        protected float                 _reelStopAnimationTime = 0.4f;

        protected List<int>             _reelsUpdated;
        protected bool                  _waitForReelStop;
        protected bool                  _playerStoppingReels;
        protected bool                  _ReelsStarted;
        protected Coroutine             _stoppingReelsCoroutine;
        #endregion

        #region Awake
        protected override void Awake()
        {
            base.Awake();

            //all reels to idle
            for (int n = 0; n < _animators.Length; n++ )
                _animators[n].SetInteger(StateInt, 0);

            // Add throws ArgumentException if two couplings share the same MainSymbol.
            _couplingQuickRef = new Dictionary<IGB_ReelSymbol, IGB_ReelSymbol>();
            foreach (var method in _symbolCouplings)
            {
                _couplingQuickRef.Add(method.MainSymbol, method.ExtraSymbol);
            }

            // Removing before adding keeps a single subscription if Awake runs again on the same
            // instance.
            IG_ReelManager.RequestStartSpin -= SpinStarted;
            IG_ReelManager.RequestStartSpin += SpinStarted;

            IG_ReelManager.StopSpinComplete -= SpinStopped;
            IG_ReelManager.StopSpinComplete += SpinStopped;
        }
        #endregion

        protected virtual void SpinStarted(object sender, IG_Event_ReelStartSpinArgs args)
        {
            // Each spin starts with the player-stop flag cleared, so HandleReelCanUpdate will
            // write symbols again.
            _playerStoppingReels = false;
            if (_reelStart != null)
            {
                IGB_SoundManager.PlaySFX(_reelStart);
            }
        }

        protected virtual void SpinStopped(object sender, IG_Event_ReelStopCompleteArgs args)
        {
            if (_reelStart != null)
            {
                // Stops the spin-start clip once the whole stop sequence has completed.
                IGB_SoundManager.KillSounds(_reelStart);
            }
        }

        #region Spin Start Methods
    
        #region Spin Reels
        /// <summary>
        /// Event handler that is called on IG_Event_ReelStartSpinArgs. Will start the spinning animation of the reels, triggers spin from server.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="evt">Event arguments of the IG_Event_ReelStartSpinArgs.</param>
        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            _isMaxBetSpin = evt.IsMaxBet;

            IG_LineManager.HideWinLines();

            //reenable input touches (after zoom mode like shake etc, or reel features)
            if (_winAnimationCoroutine != null)
                IG_MainGame.RemoteStopCoroutine(_winAnimationCoroutine);

            // Puts every symbol into the spinning state before the animators start.
            ResetAllSymbolStates(_spinningState);

            StartCoroutine(StartRoutine(evt.IsAutoSpin));
        }

        protected virtual IEnumerator StartRoutine(bool Autospin)
        {
            // Reels start one after another, 0.1 s apart; with 5 animators the spin request goes
            // out about 0.5 s after the first reel starts.
            for (int i = 0; i < _animators.Length; i++)
            {
                _animators[i].SetInteger(StateInt, 1);
                yield return new WaitForSeconds(0.1f);
            }

            _ReelsStarted = true;

            StartRoutineCallback(Autospin);
        }

        protected virtual void StartRoutineCallback(bool Autospin)
        {
            // The server request is sent only after every animator has been started.
            RequestSpin(Autospin, _isMaxBetSpin);
        }

        //At this point of time, the server responded. 
        protected override void StopReels(object sender, IG_Event_ReelStopEventArgs evt)
        {
            // The server results are cached here; symbols are written later, per reel, as each
            // reel reports it can update.
            this._onStopComplete = evt.onComplete;
            this._linesUsed = evt.linesUsed;
            this._reelResults = evt.results;
            // A fresh list per stop, so reel indices from the previous spin do not count toward
            // this one.
            this._reelsUpdated = new List<int>();

            IGB_ModuleManager.instance.OnReelsStopping(evt.results, evt.linesUsed, null);

            // Removing before adding avoids a double subscription if StopReels is called twice
            // before the reels finish.
            IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
            IGB_SpinningReel.ReelCanUpdate += HandleReelCanUpdate;
        }

        protected virtual void HandleReelCanUpdate(int reelIndex)
        {
            // Duplicate reports for the same reel are ignored, and nothing is written while the
            // player is stopping the reels.
            if (!_reelsUpdated.Contains(reelIndex) && !_playerStoppingReels)
            {
                _reelsUpdated.Add(reelIndex);

                // Symbols are stored column by column: with ReelHeight 3, reel 2 owns slots 6, 7
                // and 8.
                int startIndex = ReelHeight * reelIndex;
                int resultsIndex = 0;
                for (int i = startIndex; i < startIndex + ReelHeight; i++)
                {
                    // Result values are 1-based symbol ids, so they are shifted down by one for
                    // the symbol lookups.
                    _symbols[i].Initialize(_reelResults[reelIndex][resultsIndex] - 1,
                                            GetSymbol(ReelSymbolState.Static, _reelResults[reelIndex][resultsIndex] - 1),
                                            GetSymbol(ReelSymbolState.Idle, _reelResults[reelIndex][resultsIndex] - 1),
                                            GetSymbol(ReelSymbolState.Win, _reelResults[reelIndex][resultsIndex] - 1),
                                            GetWinSound(_reelResults[reelIndex][resultsIndex] - 1), GetWinAnimationTime(), -1);

                    _symbols[i].SetState(ReelSymbolState.Idle, true);

                    resultsIndex++;
                }
            }


            // Once every reel has reported, the handler unsubscribes and the stop sequence begins.
            // The coroutine is started by name, so it can also be stopped by name.
            if (_reelsUpdated.Count == ReelWidth)
            {
                IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
                _stoppingReelsCoroutine = StartCoroutine("StopRoutine");
            }
        }

        protected virtual void CheckCoupling(int symbolIndex)
        {
            return;
        }

        protected virtual IEnumerator StopRoutine()
        {
            if (!_playerStoppingReels)
            {
                // Subscribed only for the duration of the stop loop, and removed again right after
                // it.
                IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;
                IGB_SpinningReel.ReelHasStopped += HandleReelHasStopped;

                int i = 0;
                for (i = 0; i < _animators.Length; ++i)
                {
                    // Reels are stopped strictly in order. The next reel starts stopping only
                    // after a ReelHasStopped event clears the wait flag.
                    _animators[i].SetInteger(StateInt, 2);
                    _waitForReelStop = true;

                    while (_waitForReelStop)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    // Listeners hear OnReelStop once per reel, not once per spin.
                    RaiseOnReelStop();

                    if (_reelStopAudioClip != null) IGB_SoundManager.PlaySFX(_reelStopAudioClip);
                }

                IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;

                StopAnimationComplete();
            }
            else
            {
                // When the player stopped the reels, this only waits for any pending reel stop and
                // then finishes.
                while (_waitForReelStop)
                {
                    yield return new WaitForEndOfFrame();
                }
                StopAnimationComplete();
            }
        }

        protected virtual void RaiseOnReelStop()    
        { 
            if (OnReelStop != null) 
                OnReelStop(); 
        }

        protected virtual void HandleReelHasStopped()
        {
            _waitForReelStop = false;
        }

        protected virtual void StopAnimationComplete()
        {
            // Returns every reel to idle before wins are evaluated.
            for (int i = 0; i < _animators.Length; i++)
                _animators[i].SetInteger(StateInt, 0);

            var winsResult = ReactToWins(_linesUsed, _reelResults);

            if (_onStopComplete != null)
                _onStopComplete(null, new IG_Event_ReelStopCompleteArgs(winsResult));

            // Cleared so the stop callback fires only once per spin.
            _onStopComplete = null;
        }
        #endregion

        #endregion

        #region Destroy
        protected override void OnDestroy()
        {
            base.OnDestroy();
            IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;

            IG_ReelManager.RequestStartSpin -= SpinStarted;
            IG_ReelManager.StopSpinComplete -= SpinStopped;

            // OnReelStop is static; this clears subscribers belonging to every other object as
            // well.
            OnReelStop = null;
        }
        #endregion

        #region Other Declarations
        [Serializable]
        public struct SymbolCoupling
        {
            public IGB_ReelSymbol MainSymbol;
            public IGB_ReelSymbol ExtraSymbol;
        }
        #endregion
    }
}
