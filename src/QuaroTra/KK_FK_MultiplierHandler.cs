/*
 * Flies a multiplier object from its slot to the current-win display in three timed phases, then
 * hides it and has KK_FightKlub count up the current win. The object ends inactive and unparented,
 * so GoBackToOriginal must run before it is flown again. Each phase snaps to its end value after
 * its loop, so frame timing never leaves it short.
 */
using System.Collections;
using UnityEngine;

namespace LordeLix.QuaroTra {
    public class KK_FK_MultiplierHandler : MonoBehaviour {
        [SerializeField] protected Transform  _originalParent;
        [SerializeField] protected Transform  _targetTransform;
        [SerializeField] protected Transform  _aboveFanTransform;
        [SerializeField] protected float      _scaleDuration;
        [SerializeField] protected float      _movementDuration;
        [SerializeField] protected float      _waitAfterFanMove;
        [SerializeField] protected AnimationCurve _xCurve;
        [SerializeField] protected AnimationCurve _yCurve;
        [SerializeField] protected AnimationCurve _scaleCurve;

        [SerializeField] protected AudioClip      _multiplierMoveSFX;

        //==============================================================================
        public void StartMovementToCurrentWin() {
            // Unparenting keeps the world position, so the flight starts where the object was
            // shown and all later moves are in world space.
            transform.parent = null;
            StartCoroutine(MoveToCurrentWin());
        }


        //==============================================================================
        private IEnumerator MoveToCurrentWin() {
            Vector3 startScale = transform.localScale;
            Vector3 firstPos   = transform.position;
            float   startTime  = Time.time;
            // Phase one moves toward the above-fan point while the scale comes from _scaleCurve.
            // With a 0.5 s duration, at 0.25 s the object is halfway. A zero duration skips the
            // loop.
            while (Time.time < startTime + _scaleDuration) {
                float   normalizedTime = (Time.time - startTime) / _scaleDuration;
                Vector3 newPos            = Vector3.Lerp(firstPos, _aboveFanTransform.position, normalizedTime);
                Vector3 changingScale     = Vector3.one * _scaleCurve.Evaluate(normalizedTime);

                transform.position   = newPos;
                transform.localScale = changingScale;
                yield return null;
            }
            transform.position = _aboveFanTransform.position;
            
            Vector3 currentScale = transform.localScale;
            float   startScaleBack  = Time.time;

            // Phase two eases the scale from wherever the curve left it back to the scale held
            // before phase one.
            while (Time.time < startScaleBack + _waitAfterFanMove) {
                float   normalizedTime = (Time.time - startScaleBack) / _waitAfterFanMove;
                Vector3 newScale       = Vector3.Lerp(currentScale, startScale, normalizedTime);

                transform.localScale = newScale;
                yield return null;
            }
            transform.localScale = startScale;


            Vector3 currentPos = transform.position;
            float   movementStartTime   = Time.time;
            float   timer               = 0;
            
            // Phase three plays the sound and runs until the summed frame deltas reach
            // _movementDuration, while the fraction comes from Time.time. The two curves add world
            // x and y offsets to the straight path, and any offset left at the end is dropped by
            // the snap below.
            IGCommon_2_48.IGB_SoundManager.PlaySFX(_multiplierMoveSFX, 0, -1, null);
            while (timer < _movementDuration) {
                float   normalizedTime = (Time.time - movementStartTime) / _movementDuration;
                Vector3 newPos         = Vector3.Lerp(currentPos, _targetTransform.position, normalizedTime);

                newPos.x += _xCurve.Evaluate(normalizedTime);
                newPos.y += _yCurve.Evaluate(normalizedTime);

                transform.position = newPos;
                timer              += Time.deltaTime;
                yield return null;
            }
            transform.position = _targetTransform.position;
            gameObject.SetActive(false);
            KK_FightKlub.CountUpCurrentWin();
        }


        //==============================================================================
        public void GoBackToOriginal() {
            // Puts it back in its slot: reparented, shown, at unit scale and zero local offset,
            // whatever the flight left.
            transform.parent = _originalParent;
            gameObject.SetActive(true);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
        }
    }
}
