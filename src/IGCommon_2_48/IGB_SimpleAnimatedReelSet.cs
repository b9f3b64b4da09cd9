using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// A basic reel set that performs a simple animation -> swap -> animation reels.
    /// Compared to the IGB_Anticipation_ReelSet, this script does not have suspense/anticipation built in.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class IGB_SimpleAnimatedReelSet : IGB_AnimatedReelSet
    {
        /// <summary>
        /// Set on every new spin and again by ReelsCanChange; results are swapped in only after
        /// both that call and StopReels have happened, whichever arrives last.
        /// </summary>
        protected bool _reelsCanChange = false;

        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            _reelsCanChange = false;
            base.SpinReels(sender, evt);
        }

        protected override void StopReels(object sender, IG_Event_ReelStopEventArgs evt)
        {
            this._reelResults = evt.results;
            this._linesUsed = evt.linesUsed;
            this._onStopComplete = evt.onComplete;

            // Applies nothing unless ReelsCanChange has already been called for this spin;
            // otherwise the later ReelsCanChange call applies the stored results.
            ChangeReels();

            _animator.SetInteger(StateInt, 2);
        }

        /// <summary>
        /// Call this method to indicate that reels can be changed to the results.
        /// </summary>
        public void ReelsCanChange()
        {
            _reelsCanChange = true;
            ChangeReels();
        }

        protected void ChangeReels()
        {
            if (_reelsCanChange)
            {
                ApplyReelResults(_reelResults, ReelSymbolState.Idle);
            }
        }
    }
}
