/*
 * Steps through instruction pages, one per press. On the last page it hides the page, plays a
 * close sound, disables the collider and goes back to page 0. It then deactivates a game state
 * chosen by feature type: MINI_GAME_SPINNING for PAY_TABLE, GAMBLE_SPINNING otherwise.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
	public class KAKA_InfoBox : IGB_FeatureInstructions 
	{
		[SerializeField]
		protected AudioClip _panelCloseSFX;

		protected override void PressInfo()
		{
			if (_infoPanelPages.Length-1 > _currentPage)
			{
				_infoPanelPages[_currentPage].SetActive(false);
				_currentPage++;
				if(_infoPanelPages[_currentPage] != null)
				{
					_infoPanelPages[_currentPage].SetActive(true);
				}
				else
				{
					Debug.LogError("IGB_FeatureInstructions: No info panel has been assigned at position " + _currentPage + " in " + transform.name.ToString());
				}
			}
			else
			{
				_infoPanelPages[_currentPage].SetActive(false);
				IGB_SoundManager.PlaySFX(_panelCloseSFX);
				_collider.enabled = false;
				_currentPage = 0;
				if(_featureType == FeatureType.PAY_TABLE)
				{
					IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
				}
				else
				{
					IG_MainGame.DeactivateState(GameState.GAMBLE_SPINNING);
				}
			}
		}
	}
} // namespace LordeLix.QuaroTra
