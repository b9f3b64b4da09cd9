/*
 * Exit button that, after the base release handling, switches the theme manager to the gamble
 * state's theme.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! PSFB_ExitButton
        public class PSFB_ExitButton : IGB_ExitButton {
          [SerializeField]
          private PSFB_ThemeManager _themeManager;
          protected override void MouseReleased() {
            base.MouseReleased();
            _themeManager.ChangeTheme(GameState.GAMBLE);
          }//..fn MouseReleased
        }
}
