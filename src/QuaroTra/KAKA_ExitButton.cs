/*
 * Exit button that, on release, resets its sprite and press state, then plays a sound. The sound
 * is the free-spin clip while free spins remain and the normal release clip otherwise. It then
 * runs the exit, fades the main intro and stops the idle sounds without their outro.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KAKA_ExitButton : IGB_ExitButton
    {
        [SerializeField]
        protected AudioClip _freePressed;
        [SerializeField]
        protected KAKA_IdleSounds _idleSounds;

        protected override void MouseReleased()
        {
            if (MouseHeldDown)
            {
                SpriteChangePressed();
            }
            else
            {
                SpriteChangeActive();
            }
            MouseUp = false;
            if (_canHoldDown)
            {
                // With hold-down enabled, the press state clears only if the hold has ended or the
                // button is inactive.
                if (!MouseHeldDown || !_isActive)
                {
                    MouseDown = false;
                    CheckActive();
                }
            }
            else
            {
                MouseDown = false;
            }
            if (IG_FreeSpinManager.FreeSpins > 0)
            {
                IGB_SoundManager.PlaySFX(_freePressed);
            }
            else
            {
                IGB_SoundManager.PlaySFX(_soundReleased);
            }
            ExitButtonPressed();
            KK_GameStageHandler.FadeMainIntro();
            _idleSounds.StopIdleNoOutro();
        }
    }
}
