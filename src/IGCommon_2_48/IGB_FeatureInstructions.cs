/*
 * Shows a paged instruction panel for a feature and steps through the pages when its own 2D
 * collider is clicked. DisplayFeatureInfo opens page 0, enables the collider and activates a
 * spinning game state. Each mouse release hides the current page and shows the next one. After the
 * last page, a release hides that page, disables the collider, resets to page 0 and deactivates
 * the same state. Automatic displays are capped by _timesToDisplayMessage, while displays from the
 * info button are not.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.IGCommon_2_48
{
    [RequireComponent(typeof(Collider2D))]
    public class IGB_FeatureInstructions : MonoBehaviour
    {
        protected enum FeatureType
        {
            /// <summary>
            /// Only MINIGAME selects the mini-game spinning state in DisplayInfo and PressInfo;
            /// every other value uses the gamble spinning state.
            /// </summary>
            MINIGAME, GAMBLE, MINI_GAME, PAY_TABLE
        }

        [SerializeField]
        protected FeatureType _featureType = default;

        [SerializeField]
        protected int _timesToDisplayMessage = 3;
        /// <summary>
        /// Counts automatic displays only and is never reset here. With the default of 3, the
        /// fourth automatic call shows nothing: the counts 0, 1 and 2 pass the test, and 3 &lt; 3
        /// fails.
        /// </summary>
        protected int _displayCount = 0;

        [SerializeField]
        protected GameObject[] _infoPanelPages = default;
        protected int _currentPage = 0;

        protected Collider2D _collider = default;

        protected virtual void Awake()
        {
            _collider = GetComponent<Collider2D>();
        }

        public virtual void DisplayFeatureInfo(bool InfoButton = false)
        {
            if (InfoButton || _displayCount < _timesToDisplayMessage)
            {
                if(!InfoButton)
                {
                    _displayCount++;
                }

                DisplayInfo();
            }
        }

        protected virtual void DisplayInfo()
        {
            if(_infoPanelPages.Length > 0)
            {
                if(_infoPanelPages[0] != null)
                {
                    _infoPanelPages[0].SetActive(true);
                    // Enabling the collider lets OnMouseUp reach PressInfo while the panel is
                    // open; PressInfo disables it again after the last page.
                    _collider.enabled = true;
                    if(_featureType == FeatureType.MINIGAME)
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
        }

        protected virtual void OnMouseUp()
        {
            PressInfo();
        }

        protected virtual void PressInfo()
        {
            // Example with 3 pages: clicks on pages 0 and 1 advance to pages 1 and 2. On page 2
            // the test 2 > 2 fails, so the panel closes and the index returns to 0.
            if (_infoPanelPages.Length - 1 > _currentPage)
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
                _collider.enabled = false;
                _currentPage = 0;
                if(_featureType == FeatureType.MINIGAME)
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
}
