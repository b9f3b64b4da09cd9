/*
 * Button that forces the chosen big-win stage through BigWinListener and hides the force menu.
 * After _animationLength seconds it hides the given win object and stops the big-win theme.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! PSFB_ForceBigWins
        public class PSFB_ForceBigWins : IGB_Button {
          [SerializeField]
          private BigWinStage _bigWin;
          [SerializeField]
          private GameObject _bigWinObject;
          [SerializeField]
          private float _animationLength;
          private IEnumerator _turnOffEnumerator;
          private IEnumerator _particleEndDelay;
          protected override void MouseReleased() {
            base.MouseReleased();
            BigWinListener.ForceBigWin(_bigWin);
            PSFB_ForceBigWinsMenu.HideMenu();
            // Both timers restart on each press, so only the latest press's timers fire. For
            // example, two presses one second apart with a 5-second length hide the object 5
            // seconds after the second press.
            if (_turnOffEnumerator != null) {
              IG_MainGame.RemoteStopCoroutine(_turnOffEnumerator);
            }//..if
            _turnOffEnumerator = TurnOffAnimation();
            IG_MainGame.RemoteStartCoroutine(_turnOffEnumerator);
            if (_particleEndDelay != null) {
              IG_MainGame.RemoteStopCoroutine(_particleEndDelay);
            }//..if
            _particleEndDelay = PSFB_BigWinMessages.ParticleEndDelay(_animationLength);
            IG_MainGame.RemoteStartCoroutine(_particleEndDelay);
          }//..fn MouseReleased
          private IEnumerator TurnOffAnimation() {
            yield return new WaitForSeconds(_animationLength);
            _bigWinObject.SetActive(false);
          }//..IE TurnoffAnimation
        }
}
