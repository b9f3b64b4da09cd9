/*
 * Leaving the paytable clears PAYTABLE, reactivates the main game and its screen animator, plays
 * the stage handler's transition sound and pans the camera back from the left panel.
 * CAAH_GameStageHandler.instance must already be set.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_LeavePaytableButton : IGB_Button
	{
		const string _moveToCenterFromLeftPanel = "MoveToCenterFromLeftPanel";

		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			IG_MainGame.DeactivateState (GameState.PAYTABLE);
			CAAH_GlobalReferences.instance.sceneReferences.mainGame.SetActive (true);
			CAAH_GlobalReferences.instance.sceneReferences.mainScreenAnimator.gameObject.SetActive (true);
			IGB_SoundManager.PlaySFX (CAAH_GameStageHandler.instance._transitionSound);
			CAAH_GlobalReferences.instance.sceneReferences.mainCameraAnimator.SetTrigger (_moveToCenterFromLeftPanel);
		}
	}
}
