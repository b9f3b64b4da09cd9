/*
 * Switches the free-spins guard's animator state in response to game events. Gulliver's ground
 * smash makes it angry, the start of a win animation puts it in its win state, and a completed
 * reel stop returns it to idle unless it is in the win state. Each handler is removed before being
 * added, so a repeated Awake does not subscribe twice, and all three are removed on destroy.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;
using _ReelManager = LordeLix.IGCommon_2_48.IG_ReelManager;

namespace LordeLix.GulliversReels
{
    public class FreeSpinsGuard : MechanimStateController
    {
        [System.Serializable]
        public enum GuardState
        {
            NULL = -1,
            IDLE = 0,
            ANGRY = 1,
            WIN = 2
        }

        protected virtual void Awake()
        {
            GulliverProceduralAnimator.OnGulliverGroundSmash -= HandleOnGulliverGroundSmash;
            GulliverProceduralAnimator.OnGulliverGroundSmash += HandleOnGulliverGroundSmash;

            _ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            _ReelManager.StopSpinComplete += HandleStopSpinComplete;

            GulliversReelSet.WinAnimationStarted -= HandleWinAnimationStarted;
            GulliversReelSet.WinAnimationStarted += HandleWinAnimationStarted;

            PlayState((int)GuardState.IDLE);
        }

        protected virtual void OnDestroy()
        {
            GulliverProceduralAnimator.OnGulliverGroundSmash -= HandleOnGulliverGroundSmash;
            _ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            GulliversReelSet.WinAnimationStarted -= HandleWinAnimationStarted;
        }

        protected virtual void HandleOnGulliverGroundSmash(float impactForce,
            float duration)
        {
            PlayState((int)GuardState.ANGRY);
        }

        protected virtual void HandleStopSpinComplete(object sender,
            IG_Event_ReelStopCompleteArgs arg)
        {
            // The win state survives the end of a spin; the next ground smash, raised after every
            // Gulliver swing including the one started by a spin request, moves the guard out of
            // it.
            if (_currentState != (int)GuardState.WIN)
            {
                PlayState((int)GuardState.IDLE);
            }
        }

        protected virtual void HandleWinAnimationStarted()
        {
            PlayState((int)GuardState.WIN);
        }
    }
}
