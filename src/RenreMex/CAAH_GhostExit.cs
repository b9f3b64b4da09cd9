/*
 * Shrinks a ghost when an idle animation ends and restores it when one begins, together with a
 * free-spin ghost taken from global scene references. At idle end, a coroutine run through
 * IG_MainGame scales _ghostChild to zero, and when it finishes the free-spin ghost is scaled back
 * up to one. At idle begin, the StopAnimation trigger on the scene's idle ghost is reset, the
 * free-spin ghost shrinks to zero and _ghostChild snaps back to its Awake scale. The free-spin
 * ghost is only scaled outside EXIT_GAME and while free spins remain.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_GhostExit : CAAH_IdleAnimationResponder
    {
        Vector3 _startingScale;
        [SerializeField]
        Transform _ghostChild;
        [SerializeField]
        float _exitScaleTime = 1f;
        bool _ghostEnabled;
        public bool ghostEnabled
        {
            get { return _ghostEnabled;}
            set { _ghostEnabled = value;}
        }


        protected override void Awake()
        {
            base.Awake();

            // Captured once here and restored by ResetScale whenever an idle animation begins.
            _startingScale = _ghostChild.localScale;
        }

        void OnEnabled()
        {
            _ghostEnabled = true;
        }

        protected override void IdleAnimationBegin()
        {
            base.IdleAnimationBegin();
            CAAH_GlobalReferences.instance.sceneReferences.idleGhost.ResetTrigger("StopAnimation");
            ScaleFreeSpinGhost(Vector3.zero);
            _ghostEnabled = true;
            ResetScale();
        }

        void FinishedScalingOutGhost()
        {
            ScaleFreeSpinGhost(Vector3.one);
        }

        protected override void IdleAnimationEnd()
        {
            base.IdleAnimationEnd();
            StartScalingIdleGhost();
        }

        public void StartScalingIdleGhost()
        {
            // StopAllCoroutines only affects coroutines started on this component itself.
            StopAllCoroutines();
            IG_MainGame.RemoteStartCoroutine(Scale(_exitScaleTime, _ghostChild.gameObject, Vector3.zero, FinishedScalingOutGhost));
            _ghostEnabled = false;
        }

        void ScaleFreeSpinGhost(Vector3 targetVector, System.Action callback = null)
        {
            // When either check fails nothing is scaled and the callback is never invoked.
            if (IG_MainGame.GetCurrentState() != GameState.EXIT_GAME)
            {
                var freeSpinGhost = CAAH_GlobalReferences.instance.sceneReferences.freeSpinGhost;
                if(IG_FreeSpinManager.FreeSpins > 0)
                {
                    IG_MainGame.RemoteStartCoroutine(Scale(_exitScaleTime, freeSpinGhost, targetVector, callback));
                }
            }
        }

        void ResetScale()
        {
            _ghostChild.localScale = _startingScale;
        }

        IEnumerator Scale(float time, GameObject ghost, Vector3 targetScale, System.Action callback)
        {
            var originalScale = ghost.transform.localScale;
            float originalTime = time;
            // time counts down, so the blend factor time / originalTime falls from 1 to 0. With a
            // time of 1 second, after 0.25 seconds the scale is 75% of the original. The last
            // frame drives time negative, and Vector3.Lerp clamps this so the scale lands exactly
            // on the target. If time starts at zero or less, the loop is skipped and only the
            // callback runs.
            while (time > 0)
            {
                time -= Time.deltaTime;
                ghost.transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
                yield return null;
            }

            if (callback != null)
            {
                callback();
            }
        }
    }
}
