/*
 * Moves a game piece around a looping trail one segment at a time and tells listeners when its
 * turn's animations have finished. MoveTo either jumps straight to the target segment or starts
 * MovementRoutine toward the next segment. Each finished hop calls ZZ_OnMovementComplete. On an
 * intermediate segment it calls OnVisit and starts the next hop; on the target it parents the
 * agent, calls OnLanded, and raises OnAgentAnimationsCompleted unless the segment reports special
 * items. Segment indices wrap modulo PSFB_BaseLapperTrailManager.GetTrailSize(), and items report
 * back through OnAvailableToCollect and PassMultiplier, which also raises the completion event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_BaseLapperCollectorAgent : MonoBehaviour
    {
        public event EventHandler<EventArgs> OnAgentAnimationsCompleted;

        [Tooltip("Animation curve.")]
        [SerializeField]
        protected AnimationCurve _movementCurve;
        protected delegate void MovementRoutineCallback();

        [Tooltip("Movement time. [Default = 1f]")]
        [SerializeField]
        protected float _movementTime = 1f;

        [Tooltip("Should the agent use the movement target as a parent? [Default = true]")]
        [SerializeField]
        protected bool _useTargetAsParent = true;


        /// <summary>
        /// Index of the segment the agent occupies, kept in the range 0 to trail size minus 1 by
        /// the wrap steps below.
        /// </summary>
        protected byte _currentSegment;
        /// <summary>
        /// Target segment of the current move; ZZ_OnMovementComplete compares _currentSegment
        /// against it after every hop.
        /// </summary>
        protected byte _movingToSegment;
        protected bool _isMoving;

        /// <summary>
        /// Moves the agent from its current location to a targetted segment.
        /// </summary>
        public virtual void MoveTo(byte segmentIndex, bool immediate = false)
        {
            _movingToSegment = segmentIndex;

            if (!immediate)
            {
                // The first hop always goes to the segment after the current one, wrapping at the
                // end (trail size 12, current 11 gives 12, then 0). Asking for the current segment
                // without immediate therefore makes the agent run a full lap.
                byte next = (byte)(_currentSegment + 1);
                if (next >= PSFB_BaseLapperTrailManager.GetTrailSize())
                {
                    next -= PSFB_BaseLapperTrailManager.GetTrailSize();
                }

                // Hops start from the agent's present world position, and ZZ_OnMovementComplete is
                // chained as the callback so the walk continues segment by segment.
                StartCoroutine(MovementRoutine(PSFB_BaseLapperTrailManager.GetSegmentByIndex(next).GetAgentContainerTransfom(), transform.position, _movementTime, _movementCurve, ZZ_OnMovementComplete));
            }
            else
            {
                // An immediate move skips OnVisit and OnLanded entirely and goes straight to
                // parenting and the completion event.
                _currentSegment = _movingToSegment;
                ZZ_OnImmediateComplete();
            }
        }

        /// <summary>
        /// Returns the segment the agent is currently at.
        /// </summary>
        public virtual byte GetCurrentSegment()
        {
            return _currentSegment;
        }

        /// <summary>
        /// Checks if the agent is currently in motion.
        /// </summary>
        public virtual bool IsMoving()
        {
            return _isMoving;
        }


        //
        // COROUTINES
        //

        protected virtual IEnumerator MovementRoutine(Transform targetTransform, Vector3 startPosition, float movementTime, AnimationCurve curve, MovementRoutineCallback callback)
        {
            _isMoving = true;
            float elapsedTime = 0.0f;
            do
            {
                // The curve is sampled at the fraction of time elapsed, so the first frame stays
                // at the start. The last sample is taken just before elapsed reaches movementTime,
                // so the exact snap onto the target happens only in ZZ_OnMovementComplete when
                // _useTargetAsParent is set.
                transform.position = Vector3.Lerp(startPosition, targetTransform.position, curve.Evaluate(elapsedTime / movementTime));
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            while (elapsedTime < movementTime);

            // The segment counter advances once per hop and wraps the same way MoveTo computes the
            // next index.
            _currentSegment++;
            if (_currentSegment >= PSFB_BaseLapperTrailManager.GetTrailSize())
            {
                _currentSegment -= PSFB_BaseLapperTrailManager.GetTrailSize();
            }

            // Every hop parents the agent to the container it just reached, regardless of
            // _useTargetAsParent; SetParent keeps the world position by default.
            transform.SetParent(targetTransform);

            //Callback if assigned.
            if (callback != null)
            {
                callback();
            }
        }

        protected virtual void ZZ_OnMovementComplete()
        {
            if (_currentSegment == _movingToSegment)
            {
                //ARRIVED AND STOPPED
                _isMoving = false;
                if (_useTargetAsParent)
                {
                    transform.SetParent(PSFB_BaseLapperTrailManager.GetSegmentByIndex(_currentSegment).GetAgentContainerTransfom());
                    transform.position = transform.parent.position;
                }

                // A true return from OnLanded means the landed items will finish the turn
                // themselves, for example through PassMultiplier, so the event is not raised here.
                bool areItemSpecial = PSFB_BaseLapperTrailManager.GetSegmentByIndex(_currentSegment).OnLanded(this);
                if (!areItemSpecial)
                {
                    ZZ_RizeAnimationsCompleteEvent();
                }
            }
            else
            {
                // Every segment passed on the way receives OnVisit before the next hop begins; the
                // target segment gets OnLanded instead.
                PSFB_BaseLapperTrailManager.GetSegmentByIndex(_currentSegment).OnVisit(this);
                //PASSED 1 SEGMENT AND CONTINUE TO MOVE.
                byte next = (byte)(_currentSegment + 1);
                if (next >= PSFB_BaseLapperTrailManager.GetTrailSize())
                {
                    next -= PSFB_BaseLapperTrailManager.GetTrailSize();
                }

                StartCoroutine(MovementRoutine(PSFB_BaseLapperTrailManager.GetSegmentByIndex(next).GetAgentContainerTransfom(), transform.position, _movementTime, _movementCurve, ZZ_OnMovementComplete));
            }
        }

        protected virtual void ZZ_OnImmediateComplete()
        {
            _isMoving = false;
            if (_useTargetAsParent)
            {
                transform.SetParent(PSFB_BaseLapperTrailManager.GetSegmentByIndex(_currentSegment).GetAgentContainerTransfom());
                transform.position = transform.parent.position;
            }

            ZZ_RizeAnimationsCompleteEvent();
        }

        protected virtual void ZZ_RizeAnimationsCompleteEvent()
        {
            if (OnAgentAnimationsCompleted != null)
            {
                OnAgentAnimationsCompleted.Invoke(this, new EventArgs());
            }
        }

        protected virtual void OnCollectComplete() { }

        /// <summary>
        /// Used for non-permanent items: collection then completion. In the base item, completion
        /// calls PassMultiplier, which raises the completion event.
        /// </summary>
        internal virtual void OnAvailableToCollect(PSFB_BaseLapperItem item)
        {
            item.OnCollect(this);
            item.OnCollectComplete(this);
        }

        /// <summary>
        /// The base version ignores the multiplier and only signals that the agent's animations are
        /// done.
        /// </summary>
        internal virtual void PassMultiplier(int multiplier)
        {
            ZZ_RizeAnimationsCompleteEvent();
        }
    }
}
