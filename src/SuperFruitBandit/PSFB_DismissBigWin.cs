/*
 * Passes a click on this object's collider to the big-win listener's dismissal, which acts only on
 * dismissable wins.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! PSFB_DismissBigWin
        public class PSFB_DismissBigWin : MonoBehaviour {
          protected virtual void OnMouseDown () {
            BigWinListener.instance.DismissWinAnimation();
          }//..fn OnMouseDown
        }
}
