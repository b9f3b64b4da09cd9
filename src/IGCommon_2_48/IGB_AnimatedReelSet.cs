using System;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Reel set played by one Animator whose integer "SpinState" is 0 idle, 1 spinning and 2
    /// stopping. The stop animation calls StopAnimationComplete (an animation event) when the
    /// reels have settled.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public abstract class IGB_AnimatedReelSet : IGB_ReelSet
    {
        protected static readonly int StateInt = Animator.StringToHash("SpinState");

        protected Animator _animator;
        protected int _linesUsed;
        protected int[][] _reelResults;
        protected EventHandler<IG_Event_ReelStopCompleteArgs> _onStopComplete;

        protected override void Awake()
        {
            base.Awake();

            _animator = GetComponent<Animator>();
            _animator.SetInteger(StateInt, 0);
        }

        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            _animator.SetInteger(StateInt, 1);
            base.SpinReels(sender, evt);
        }

        /// <summary>
        /// Keeps the results and plays the stop animation. The results are shown by the derived
        /// set while the reels are hidden by the animation.
        /// </summary>
        protected override void StopReels(object sender, IG_Event_ReelStopEventArgs evt)
        {
            _reelResults = evt.results;
            _linesUsed = evt.linesUsed;
            _onStopComplete = evt.onComplete;

            _animator.SetInteger(StateInt, 2);
        }

        /// <summary>
        /// Animation event at the end of the stop animation: back to idle, then the wins are
        /// reported once.
        /// </summary>
        public virtual void StopAnimationComplete()
        {
            _animator.SetInteger(StateInt, 0);

            Dictionary<int, IG_WinResult> wins = ReactToWins(_linesUsed, _reelResults);

            if (_onStopComplete != null)
            {
                _onStopComplete(null, new IG_Event_ReelStopCompleteArgs(wins));
            }
            _onStopComplete = null;
        }
    }
}
