/*
 * Autospin select button that skips the base pressed-sprite change while _spriteHighlight is
 * active.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_AutoSpinButton : IGB_AutospinSelectButton
	{
        public override void SpriteChangePressed()
        {
            if (_spriteHighlight.active)
                return;
            base.SpriteChangePressed();
        }
	}
}
