using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// One reel moved by code instead of an Animator. While it spins it keeps reporting that its
    /// symbols can be written (ReelCanUpdate) until the reel set says they were; after StopSpin it
    /// settles for _stopDuration seconds and reports ReelHasStopped.
    /// </summary>
    public class IGB_ProceduralReel : IGB_SpinningReel
    {
        /// <summary>
        /// Seconds from StopSpin until the reel has stopped.
        /// </summary>
        [SerializeField]
        protected float _stopDuration = 0.2f;

        protected SpinningAnimationState _spinState = SpinningAnimationState.Idle;
        protected bool _updated;
        protected float _stopTimer;

        public virtual void StartSpin()
        {
            _updated = false;
            _spinState = SpinningAnimationState.Spinning;
        }

        public virtual void StopSpin()
        {
            _stopTimer = 0f;
            _spinState = SpinningAnimationState.Stopping;
        }

        /// <summary>
        /// Called by the reel set once it has written this reel's symbols.
        /// </summary>
        public void ReportUpdated()
        {
            _updated = true;
        }

        protected virtual void Update()
        {
            if (_spinState == SpinningAnimationState.Spinning && !_updated)
            {
                RaiseReelCanUpdateEvent();
            }
            else if (_spinState == SpinningAnimationState.Stopping)
            {
                _stopTimer += Time.deltaTime;

                if (_stopTimer >= _stopDuration)
                {
                    _spinState = SpinningAnimationState.Idle;
                    RaiseReelHasStoppedEvent();
                }
            }
        }
    }
}
