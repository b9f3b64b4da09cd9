/*
 * Turns a wheel one anchor at a time from the last target to a new index, then raises OnStopSpin
 * with that index. StopAt measures the forward distance in trail segments, wrapping by the trail
 * size. It then picks one of three per-segment animation lengths by that distance, and either
 * snaps to the target or starts StopSpinRoutine. The routine eases across each anchor with
 * _rotationCurve and signals the trail manager given through SetTrailManager. _targetIndex carries
 * over between calls as the next starting point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XboxCtrlrInput;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
    [Serializable]
    public class SpinnerAnchorPoint
    {
        /// <summary>
        /// Angle in degrees at which the wheel can rest; deviance is the random spread allowed
        /// either side of it.
        /// </summary>
        [Range(0f, 360f), Tooltip("The center point that the spinner can stop")]
        public float rotation;
        [Tooltip("This is the maximum distance it can be from the center point.")]
        public float deviance;
    }


    public class PSFB_WheelLapperSpinner : MonoBehaviour
    {

        public event EventHandler<PSFB_WheelLapper_Event_OnStopSpinEventArgs> OnStopSpin;

        #region PUBLIC STATIC VARIABLES

        public const float FULL_CIRCLE = 360.0f;

        #endregion

        [Header(" -- CONFIG -- ")]
        [Tooltip("Animation curve.")]
        [SerializeField] protected AnimationCurve _rotationCurve = null;
        [Tooltip("Animation lenght per segment. [Default = 3f]")]
        [SerializeField] protected float[] _animationLengthsPerSegment = null;
        protected float _animationLengthPerSegment = 0.5f;
        [Tooltip("Indexes.")]
        [SerializeField] protected SpinnerAnchorPoint[] _points = null;

        [SerializeField] protected AudioClip _spinClickSFX = default;

        protected int _targetIndex;
        protected int _lastAnchoredIndex;
        protected int _indexedDistance;

        private PSFB_BaseLapperTrailManager _trailManager = null;

        public virtual void StopAt(int index, bool immediate = false)
        {
            // The previous target becomes the starting anchor. For example, with a trail size of
            // 12, a previous target of 10 and a new index of 2, the distance is 2 − 10 = −8, then
            // +12 = 4, so the wheel steps four anchors forward.
            _lastAnchoredIndex = _targetIndex;

            _targetIndex = index;

            _indexedDistance = index - _lastAnchoredIndex;

            if (_indexedDistance < 0)
            {
                _indexedDistance += PSFB_BaseLapperTrailManager.GetTrailSize();
            }

            // Distances 1–2 use entry 0 and 3–4 use entry 1. Anything else, including 0 or more
            // than 6, uses entry 2, so the array needs at least three entries.
            switch (_indexedDistance)
            {
                case 1:
                case 2:
                    _animationLengthPerSegment = _animationLengthsPerSegment[0];
                    break;
                case 3:
                case 4:
                    _animationLengthPerSegment = _animationLengthsPerSegment[1];
                    break;
                case 5:
                case 6:
                default:
                    _animationLengthPerSegment = _animationLengthsPerSegment[2];
                    break;
            }

            if (!immediate)
            {
                IG_MainGame.RemoteStartCoroutine(StopSpinRoutine());
            }
            else
            {
               // Snapping sets the angle directly and raises no OnStopSpin.
               transform.eulerAngles = new Vector3(0f, 0f, _points[_targetIndex].rotation);
            }

        }

        protected virtual IEnumerator StopSpinRoutine()
        {
            // This final index wraps once by the number of points and is passed to SemiLightUp on
            // every step.
            int targetIndex = _lastAnchoredIndex + _indexedDistance;
            if (targetIndex >= _points.Length)
            {
                targetIndex -= _points.Length;
            }

            bool hasAllowedLastSymbolToReset = false;

            // With a distance of 0 the loop does not run, and the stop event is raised without any
            // rotation.
            for (int i = 1; i <= _indexedDistance; i++)
            {
                if (_spinClickSFX != null)
                {
                    IGB_SoundManager.PlaySFX(_spinClickSFX);
                }
                float elapsedTime = 0f;

                int currentTargetIndex = _lastAnchoredIndex + i;
                if (currentTargetIndex >= _points.Length)
                {
                    currentTargetIndex -= _points.Length;
                }
                float desiredAngle;
                // If the next anchor is at or behind the current angle, 360 is added so the lerp
                // always increases. For example, current 350 and anchor 10 give a desired angle of
                // 370.
                if (_points[currentTargetIndex].rotation - transform.eulerAngles.z <= 0f)
                {
                    desiredAngle = _points[currentTargetIndex].rotation + FULL_CIRCLE;
                }
                else
                {
                    desiredAngle = _points[currentTargetIndex].rotation;
                }
                desiredAngle += IG_Random.RandomRangeFloat(-_points[currentTargetIndex].deviance, _points[currentTargetIndex].deviance);
                float startAngle = transform.eulerAngles.z;

                bool semiLitUp = false;

                // The do-while runs at least one frame per step. Percent is the curve evaluated at
                // the fraction of this step's length elapsed.
                do
                {
                    float percent = _rotationCurve.Evaluate(elapsedTime / _animationLengthPerSegment);
                    float angleZ = Mathf.Lerp(startAngle, desiredAngle, percent);

                    // Once per spin, 20% into the first step, the segment being left shows its
                    // collect text.
                    if(!hasAllowedLastSymbolToReset && percent > 0.2f)
                    {
                        _trailManager.DoGetSegmentByIndex((byte)_lastAnchoredIndex).GetItem().DisplayCollectText(true);
                        hasAllowedLastSymbolToReset = true;
                    }

                    // At 90% of each step, the trail manager semi-lights the anchor being reached,
                    // with the final target passed alongside.
                    if(!semiLitUp && percent > 0.9f)
                    {
                        _trailManager.SemiLightUp(currentTargetIndex, targetIndex);
                        semiLitUp = true;
                    }

                    transform.localRotation = Quaternion.Euler(0f, 0f, angleZ);

                    elapsedTime += Time.deltaTime;

                    yield return null;
                } while (elapsedTime < _animationLengthPerSegment);

                // Snaps to the exact desired angle, jitter included, because the last frame may
                // stop short. The next step measures its start from here.
                transform.eulerAngles = new Vector3(0f, 0f, desiredAngle);

            }
            // Raised only after every step has finished, carrying _targetIndex.
            ZZ_RiseStopSpinEvent();
        }

        protected virtual void ZZ_RiseStopSpinEvent()
        {
            if (OnStopSpin != null)
            {
                OnStopSpin(this, new PSFB_WheelLapper_Event_OnStopSpinEventArgs(_targetIndex));
            }
        }

        public void SetTrailManager(PSFB_BaseLapperTrailManager trailManager)
        {
            _trailManager = trailManager;
        }
    }

    #region EVENT ARGS

    public class PSFB_WheelLapper_Event_OnStopSpinEventArgs : EventArgs
    {
        public int index { get; protected set; }
        public PSFB_WheelLapper_Event_OnStopSpinEventArgs(int index)
        {
            this.index = index;
        }
    }

    #endregion events

}
