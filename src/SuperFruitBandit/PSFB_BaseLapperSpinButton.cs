/*
 * A button that starts disabled. When released, it disables itself again and forwards a spin
 * request to the active minigame through PSFB_BaseMinigame.OnRequestSpin, so each press sends one
 * request until something reactivates it.
 */
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_BaseLapperSpinButton : IGB_Button
    {
        #region CACHED VALUES
        protected PSFB_BaseLapperCollectorAgent _currentAgent;
        #endregion

        #region UNITY LIFECYCLE

        protected override void Awake()
        {
            base.Awake();

            DeactivateButton();
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();

            DeactivateButton();
            PSFB_BaseMinigame.OnRequestSpin();
        }
        #endregion
    }
}
