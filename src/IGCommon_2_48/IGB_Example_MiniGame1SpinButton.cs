using UnityEngine;

namespace LordeLix.IGCommon_2_48 {
    /**
     *  Example of a single button script for the Example Screen in the miniGame
     *  Derives from IGB_Button, so see this script for further documentation on the features of the button class 
     */
    public class IGB_Example_MiniGame1SpinButton : IGB_Button {


		protected override void Awake() {
			base.Awake();

			// Removing before adding keeps a single subscription if Awake runs again. OnDestroy
			// removes it.
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
		}

		/// <summary>
		/// Any answered request re-enables the button outside the main game. After a click it stays
		/// off until the spin is answered.
		/// </summary>
		protected virtual void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e) {
			if( IGB_GameStageHandler.CurrentStage == IGB_GameStageHandler.Stage.MainGame ) {
				// Keep button disabled while in the main game
				return;
			}

			ActivateButton();
		}

        /**
         *  Function that is called when mouse is released after a click that started on this button
         */
		protected override void MouseReleased() {

			base.MouseReleased();

			IGB_Example_MiniGame1Trail.SpinWheel();
			
			// Here we just want to deactivate the button instead of toggling it off.
			DeactivateButton();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
		}
    }
}
