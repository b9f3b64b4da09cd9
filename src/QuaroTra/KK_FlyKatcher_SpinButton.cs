/*
 * Fly pick button: on release it sets the mini game spinning state, tells KK_FlyKatcher to catch
 * its set fly and deactivates itself.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {
        public class KK_FlyKatcher_SpinButton : IGB_Button {

            [SerializeField]
            protected byte _flyNumber;

            protected override void MouseReleased() {
	        base.MouseReleased();

	        IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);

	        KK_FlyKatcher.SpinWheel(_flyNumber);
	        DeactivateButton();
            }
        }
    }
