/*
 * Paytable button that keeps the base release behaviour, then fades the main intro and stops the
 * idle sounds without their outro.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KAKA_OpenPaytableButton : IGB_ShowPaytableButton
    {
        [SerializeField]
        protected KAKA_IdleSounds _idleSounds;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            KK_GameStageHandler.FadeMainIntro();
            _idleSounds.StopIdleNoOutro();
        }
    }
}
