/*
 * Paged instruction panel for the cash catch feature. DisplayInfo shows page 0, enables the
 * collider and sets MINI_GAME_SPINNING or GAMBLE_SPINNING by feature type. It also hides the outro
 * sound object, deactivates the info button and shows the instructions camera. PressInfo then
 * steps through the pages. After the last page it shows the outro object, clears the same spinning
 * state, disables the collider and resets to page 0.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex {
	public class CAAH_CashCatchInstructions : IGB_FeatureInstructions
	{
		/// <summary>
		/// Looked up again from the global scene references on every DisplayInfo call.
		/// </summary>
		Camera _instructionsCamera;

		[SerializeField]
		private CAAH_CashCatchFeatureInfoButton _instructionsButton;

		[SerializeField]
		[Header("Sound Effects")]
		private GameObject _outtroSoundEffect;

		/// <summary>
		/// Displays the Instructions.
		/// </summary>
		
		protected override void DisplayInfo()
		{
			if(_infoPanelPages.Length > 0)
			{
				if(_infoPanelPages[0] != null)
				{
					_infoPanelPages[0].SetActive(true);
					_collider.enabled = true;

					if(_featureType == FeatureType.MINI_GAME)
					{
						IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);
					}
					else
					{
						IG_MainGame.ActivateState(GameState.GAMBLE_SPINNING);
					}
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

			// This runs even when the page checks above fail, because those branches only log an
			// error.
			_instructionsCamera = CAAH_GlobalReferences.instance.sceneReferences.miniGame1InstructionsCamera;

			_outtroSoundEffect.SetActive(false);
			_instructionsButton.DeactivateButton();
			_instructionsCamera.gameObject.SetActive(true);
		}

		/// <summary>
		/// Moves the information to the next page.
		/// </summary>
		
		protected override void PressInfo()
		{
			// Example with 3 pages: presses move page 0 to 1 and 1 to 2; on page 2 the test 2 > 2
			// fails, so the panel closes.
			if(_infoPanelPages.Length-1 > _currentPage)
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
				//If the feature is CashCatch, reference the Global Attraction (Outro Sound)
				_outtroSoundEffect.SetActive(true);

				if(_featureType == FeatureType.MINI_GAME)
				{
					IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
				}
				else
				{
					IG_MainGame.DeactivateState(GameState.GAMBLE_SPINNING);
				}

				_collider.enabled = false;

				_infoPanelPages[_currentPage].SetActive(false);
				_currentPage = 0;
			}
		}
	}
}
