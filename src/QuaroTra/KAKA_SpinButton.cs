/*
 * Spin button that runs the base release handling and fades the main intro. It then plays a random
 * spin-start clip, but only if the component is still active and enabled afterwards.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;


namespace LordeLix.QuaroTra
{
    public class KAKA_SpinButton : IGB_SpinButtonSprites
    {
        [SerializeField]
        protected AudioClip[] _spinStarting;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            KK_GameStageHandler.FadeMainIntro();
            if (isActiveAndEnabled)
            {
                IGB_SoundManager.PlaySFX(_spinStarting[IG_Random.RandomInt(_spinStarting.Length)]);
            }
        }
    }
}
