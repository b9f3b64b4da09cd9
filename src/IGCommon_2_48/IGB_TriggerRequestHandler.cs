using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_TriggerRequestHandler.
	/// Handles the button press that activates the gamble on the server.
	/// </summary>
	public class IGB_TriggerRequestHandler : IG_RequestHandler
	{
		#region Members

		/// <summary>
		/// Passed to SetRequestType before each trigger request.
		/// </summary>
		protected const int SERVER_GAMBLE_REQUEST_ID = 16;			///< This is the ID of the trigger gamble request on the server
		#endregion

		#region Public Methods

		/// <summary>
		/// Requests to trigger gamble event.
		/// </summary>
		public virtual void RequestTriggerGamble()
		{
			// Demo mode has no server. Stage 1 is set locally, the GAMBLE state is entered at
			// once, and the held stake is reset.
			if (IG_MainGame.DemoMode)
			{
				ITGNetworker.SetDummyByte(DEFAULT_FIELD_GAME_STATE_STAGE, 1);
				IG_MainGame.ActivateState(GameState.GAMBLE);
				IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(1);
				IG_DemoClient.gambleStakeHeld = 0;
			}
			else
			{
				// GAMBLE_SPINNING covers the wait until RespondTriggerGamble runs.
				IG_MainGame.ActivateState(GameState.GAMBLE_SPINNING);
				SetRequestType(SERVER_GAMBLE_REQUEST_ID);
				ITGNetworker.Request(RespondTriggerGamble, false, 2, 20f);
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Handler for the triggerGamble response. If response = OK then Gamble state is activated
		/// </summary>
		/// <param name="responseCode">Response code.</param>
		protected virtual void RespondTriggerGamble(ITGNetworker._responseCodes responseCode)
		{
			// A failed response is only logged; game states are left unchanged.
			if (!ResponseOK(responseCode))
			{
				Debug.Log("Triggered gamble response = "+responseCode);
			}
			else
			{			
				Debug.Log("Triggered gamble response OK! and is = "+responseCode);
				// The stage is checked before GAMBLE_SPINNING is swapped for GAMBLE.
				IGB_GameStageHandler.CheckStage();
				IG_MainGame.DeactivateState(GameState.GAMBLE_SPINNING);
				IG_MainGame.ActivateState(GameState.GAMBLE);
				
			}			
		}
		#endregion

	}
}
