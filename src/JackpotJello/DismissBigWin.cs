/*
 * Plays a win sound when its object is enabled. On click it asks BigWinListener to dismiss the
 * current win, which only works for dismissable wins.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {

    public class DismissBigWin : MonoBehaviour {

        [SerializeField]
        protected bool _isJackpot = false;

        [SerializeField]
        protected AudioClip _clip;


        protected virtual void OnEnable() {
            if (_isJackpot) {
                // Jackpot sounds play with ducking and keep playing on click. Other clips are
                // stopped when clicked.
                IGB_SoundManager.DuckAndPlaySFX(_clip);
            } else {
                IGB_SoundManager.PlaySFX(_clip, 0.0f, -1.0f);
            }
        }

        protected virtual void OnMouseDown() {
            if (!_isJackpot) {
                IGB_SoundManager.StopSFX(_clip);
            }

            BigWinListener.instance.DismissWinAnimation();
        }
    }
}
