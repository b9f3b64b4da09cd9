/*
 * A spin button that stays disabled until the mini-game reports it is ready to spin. Pressing it
 * starts the dice spin and disables the button again. Activating or deactivating it does the same
 * to the linked info button.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2SpinButton : IGB_Button 
	{
        [SerializeField] private BOAW_MiniGame1InfoButton _infoButton = null;

        protected override void Awake ()
        {
            base.Awake();

            BOAW_MiniGame2.OnReadyToSpin -= ActivateButton;
            BOAW_MiniGame2.OnReadyToSpin += ActivateButton;
        }

        protected override void MouseReleased ()
        {
            base.MouseReleased();
            BOAW_MiniGame2Dice.StartSpin();
            // Disabled after starting the spin, until OnReadyToSpin enables it again.
            DeactivateButton();
        }

        public override void ActivateButton ()
        {
            base.ActivateButton();

            _infoButton.ActivateButton();
        }

        public override void DeactivateButton ()
        {
            base.DeactivateButton();
            _infoButton.DeactivateButton();
        }

        protected override void OnEnable ()
        {
            base.OnEnable();
            // Starts disabled every time it is enabled, and waits for OnReadyToSpin.
            DeactivateButton();
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy();

            BOAW_MiniGame2.OnReadyToSpin -= ActivateButton;
        }
    }
}
