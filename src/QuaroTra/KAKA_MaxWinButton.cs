using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {
        //\brief Class for the MaxWinButton
        public class KAKA_MaxWinButton : IGB_AutospinLimitsButton {
            [SerializeField]
            protected AudioClip[] _buttonPressSFX;

            ///\brief changes the sprite to pressed and plays a random sound
            protected override void MousePressed() {
	        // Replaces the base press handling. One clip is chosen at random per press.
	        SpriteChangePressed();
	        // The random index is used directly, so _buttonPressSFX must hold at least one clip.
	        IGB_SoundManager.PlaySFX(_buttonPressSFX[IG_Random.RandomInt(_buttonPressSFX.Length)]);
            }
        }
    }
