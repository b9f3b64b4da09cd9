/*
 * Paytable close button that, on release, updates its sprite and press flags, exits the paytable,
 * stops the paytable music through the linked page-sound component, and plays the release sound
 * only outside free spins.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.QuaroTra
{
    public class KAKA_PaytableCloseButton : IGB_ExitPayTable
    {
        protected override void ExitPayTable()
        {
            base.ExitPayTable();

            _changeSoundPaytable.StopPaytableMusic();
        }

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
                // While hold-down is allowed, the pressed state stays set if the button is still
                // held and active.
                if (!(MouseHeldDown && _isActive))
                {
                    MouseDown = false;
                    CheckActive();
                }
            }
            else
            {
                MouseDown = false;
            }

            ExitPayTable();

            if (IG_FreeSpinManager.FreeSpins <= 0)
            {
                IGB_SoundManager.PlaySFX(_soundReleased);
            }
        }

        [SerializeField]
        protected KAKA_PaytableChangePageSound _changeSoundPaytable;
    }
}
