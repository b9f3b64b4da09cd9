/*
 * Feature info button that clears the MINI_GAME_SPINNING game state each time it is enabled, after
 * the base enable logic.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_CashCatchFeatureInfoButton : IGB_FeatureInfoButton 
	{

		protected override void OnEnable ()
		{
			base.OnEnable();

			IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
		}
	}
}
