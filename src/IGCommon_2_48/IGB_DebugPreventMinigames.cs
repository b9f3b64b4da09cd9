/*
 * Debug helper that, while autospin is active, answers each game stage change above 1 and below
 * 255 by raising a stage-0 change 8 seconds later. It destroys itself once the main game state
 * becomes current.
 */
using System.Collections;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public class IGB_DebugPreventMinigames : MonoBehaviour
	{
		protected const float RETURN_DELAY = 8f;
		
		protected virtual void Awake()
		{
			// Removing before adding avoids a second subscription; OnDestroy removes both.
			IG_SlotNetworker.GameStageChanged -= HandleGameStageChanged;
			IG_SlotNetworker.GameStageChanged += HandleGameStageChanged;
			
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
			IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;
		}
		
		protected virtual void OnDestroy()
		{
			IG_SlotNetworker.GameStageChanged -= HandleGameStageChanged;
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
		}
		
		protected virtual void HandleGameStageChanged(object sender, IG_Event_GameStageChanged e)
		{
			if(IG_AutospinManager.AutospinActive && e.gameStage > 1 && e.gameStage < 255)
			{
				IG_MainGame.RemoteStartCoroutine(ReturnToMainGame());
			}
		}
		
		protected virtual void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			if(e.CurrentState == GameState.MAIN_GAME)
			{
				Destroy(gameObject);
			}
		}
		
		protected virtual IEnumerator ReturnToMainGame()
		{
			yield return new WaitForSeconds(RETURN_DELAY);
			
			IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(0);
		}
	}
}
