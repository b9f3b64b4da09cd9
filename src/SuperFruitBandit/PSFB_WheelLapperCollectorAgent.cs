/*
 * Collector agent that moves by turning a wheel. MoveTo records the target segment and asks the
 * wheel to stop there. When the wheel reports its stop, the agent lands on that segment through
 * the trail manager. The wheel subscription is added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using XboxCtrlrInput;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_WheelLapperCollectorAgent : PSFB_BaseLapperCollectorAgent
    {

        [Header(" -- EXTRA CONFIG -- ")]
        [SerializeField] protected PSFB_WheelLapperSpinner _wheel = default;

        protected virtual void Awake()
        {
            _wheel.OnStopSpin -= HandleOnStopSpin;
            _wheel.OnStopSpin += HandleOnStopSpin;
        }

        protected virtual void OnDestroy()
        {
            _wheel.OnStopSpin -= HandleOnStopSpin;
        }

        protected virtual void HandleOnStopSpin(object sender, PSFB_WheelLapper_Event_OnStopSpinEventArgs args)
        {
            // If the landed segment does not take the agent (OnLanded returns false), the
            // animations-complete event is raised straight away.
            bool allocated = PSFB_BaseLapperTrailManager.GetSegmentByIndex(_movingToSegment).OnLanded(this);
            if (!allocated)
            {
                ZZ_RizeAnimationsCompleteEvent();
            }
        }

        public override void MoveTo(byte segmentIndex, bool immediate = false)
        {
            _movingToSegment = segmentIndex;
            // Both segment fields point at the target before the wheel has moved.
            _currentSegment = _movingToSegment;

            // With immediate set, the wheel snaps without raising OnStopSpin, so HandleOnStopSpin
            // does not run for that move.
            _wheel.StopAt(segmentIndex, immediate);
        }

    }
}
