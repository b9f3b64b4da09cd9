using UnityEngine;

namespace LordeLix.IGCommon_2_48 {
    /**
     *  Example of a single button script for the Example Screen in the miniGame
     *  Derives from IGB_Button, so see this script for further documentation on the features of the button class 
     */
	public class IGB_Example_MiniGame2PickButton : IGB_Button {
		[SerializeField]
		protected byte BasketID;
		/// <summary>
		/// Set by the picker once this basket is taken. While true, ActivateButton does nothing, so
		/// later responses keep the basket disabled.
		/// </summary>
		public bool BasketPicked = false;

		protected override void Awake() {
			base.Awake();

			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
		}

		/// <summary>
		/// Re-enables on every answered request outside the main game. The ActivateButton override
		/// filters out picked baskets.
		/// </summary>
		private void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e) {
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

			// BasketID indexes the picker's button and value arrays, so it must match this
			// basket's place in the holder list.
			IGB_Example_MiniGame2Picker.PickBasket(BasketID);

			// Here we just want to deactivate the button instead of toggling it off.
			DeactivateButton();
		}

		/// <summary>
		/// The guard means a picked basket can only be reopened by clearing BasketPicked first, as
		/// ResumeMiniGame2 does.
		/// </summary>
		public override void ActivateButton() {

			if (BasketPicked == false) {
				base.ActivateButton();
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
		}
	}
}
