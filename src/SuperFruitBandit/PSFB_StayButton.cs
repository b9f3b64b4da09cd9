/*
 * Stay button that deactivates itself, closes the exit panel through its static entry point, and
 * switches the theme back to MAIN_GAME.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    ///<summary> Stay button class.</summary>
    public class PSFB_StayButton : IGB_StayButton
    {
		[SerializeField] private PSFB_ThemeManager _themeManager;
        protected override void StayInGame()
        {
            DeactivateButton();
            PSFB_ExitPanel.ClosePanel();
            _themeManager.ChangeTheme(GameState.MAIN_GAME);
        }
    }
}
