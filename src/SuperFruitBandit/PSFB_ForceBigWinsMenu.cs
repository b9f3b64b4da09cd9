/*
 * Button that toggles a menu object on each release; Awake starts the menu hidden. HideMenu lets
 * other buttons close the menu through the last awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! PSFB_ForceBigWinsMenu
        public class PSFB_ForceBigWinsMenu : IGB_Button {
          [SerializeField]
          private GameObject _menu;
          private static PSFB_ForceBigWinsMenu _instance;
          protected override void Awake() {
            base.Awake();
            _instance = this;
            _menu.SetActive(false);
          }//..fn Awake
          protected override void MouseReleased() {
            base.MouseReleased();
            _menu.SetActive(!_menu.activeSelf);
          }//..fn MouseReleased
          public static void HideMenu () {
            // Works only after Awake has run; until then _instance is null.
            _instance._menu.SetActive(false);
          }//..fn HideMenu
        }
}
