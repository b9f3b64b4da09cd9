/*
 * Shows a big-win message object with its total-win text and hides it again. A click on the object
 * dismisses the current win through PSFB_BigWinMessages, except while a jackpot is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! PSFB_BigWinMessageController
        public class PSFB_BigWinMessageController : MonoBehaviour {
          #region prefields
          [Tooltip("Info text.")]
          [Header(" -- References -- ")]
          #endregion
          [SerializeField]
          private TextMesh _textMesh;
          private bool _isJackpot;
          public void ActivateWinAnimation(string totalWinText, bool isJackpot=false) {
            _isJackpot = isJackpot;
            gameObject.SetActive(true);
            _textMesh.text = totalWinText;
          }//..fn ActivateWinAnimation
          public void DeactivateWinAnimation() {
            gameObject.SetActive(false);
          }//..fn DeactivateWinAnimation
          /// <summary>
          /// Unity sends OnMouseDown only when the object has a collider; wins activated as
          /// jackpots ignore the click.
          /// </summary>
          private void OnMouseDown() {
            if( _isJackpot == false) {
              PSFB_BigWinMessages.DismissCurrentWinAnimation();
            }//..if
          }//..fn OnMouseDown
        }
}
