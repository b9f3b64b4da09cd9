/*
 * Shows instruction pages behind an info button. DisplayInfo opens page 0, enables the collider
 * and deactivates the info button; it logs an error if the array is empty or its first slot is
 * unassigned. Each press advances one page. A press on the last page closes it, plays the close
 * sound, disables the collider, returns to page 0 and reactivates the info button.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
	public class KK_FightKlub_Instructions : IGB_FeatureInstructions 
	{
		[SerializeField]
		protected IGB_FeatureInfoButton _infoButton;

		[SerializeField]
		protected AudioClip _panelCloseSFX;

		protected override void DisplayInfo()
		{
			if(_infoPanelPages.Length > 0)
			{
				if(_infoPanelPages[0] != null)
				{
					_infoPanelPages[0].SetActive(true);
					_collider.enabled = true;
					_infoButton.DeactivateButton();
				}
				else
				{
					Debug.LogError("IGB_FeatureInstructions: No info panel has been assigned at position 0 in " + transform.name.ToString());
				}
			}
			else
			{
				Debug.LogError("IGB_FeatureInstructions: The info panels array has no lengh in " + transform.name.ToString());
			}
		}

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
				
				_infoButton.ActivateButton();
			}
		}
	}
} // namespace LordeLix.QuaroTra
