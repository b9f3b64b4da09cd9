using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_LogoIdleAnim : IGB_IdleAnimationResponder
    {
        private Animator _buttonAnimator;

        private string _startAnim = "Start";

        private string _stopAnim = "End";

        protected override void Awake()
        {
            base.Awake();
            _buttonAnimator = GetComponent<Animator>();
        }

        /// <summary>
        /// The idle music loop plays only outside free spins.
        /// </summary>
        protected override void IdleAnimationBegin()
        {
            _buttonAnimator.SetTrigger(_startAnim);
            // check fs because this will be called, although the idle will not happen
            if (IG_FreeSpinManager.FreeSpins == 0)
            {
                IGB_SoundManager.PlaySFX(LUPO_GameStageHandler.IdleMusicLoop);
            }
        }

        protected override void IdleAnimationEnd()
        {
            _buttonAnimator.SetTrigger(_stopAnim);
            // check fs because this will be called, although the idle will not happen
            if (IG_FreeSpinManager.FreeSpins == 0)
            {
                // The loop is stopped before the end clip so the two never overlap.
                IGB_SoundManager.StopSFX(LUPO_GameStageHandler.IdleMusicLoop);
                IGB_SoundManager.PlaySFX(LUPO_GameStageHandler.IdleMusicEnd);
            }
        }
    }
}
