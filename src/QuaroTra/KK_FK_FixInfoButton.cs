/*
 * Shows the feature info button only while the inherited CheckStates accepts the game state and
 * the _infoPage object is hidden. Both the direct check and each state-change event apply this,
 * and they turn the button off whenever the state is rejected.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {
    public class KK_FK_FixInfoButton : IGB_FeatureInfoButton {
        [SerializeField] protected GameObject _infoPage;

        
        protected override void CheckActive() {
            if (CheckStates(IG_MainGame.GetCurrentState()) && !_infoPage.activeSelf) {
                ActivateButton();

            } else {
                DeactivateButton();
            }
        }


        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt) {
            ResetButtonPhase();
            // An accepted state with the page open leaves the button as it is.
            if (CheckStates(evt.CurrentState) && !_isActive && !_infoPage.activeSelf) {
                ActivateButton();
                
            }

            if (!CheckStates(evt.CurrentState) && _isActive && _infoPage.activeSelf) {
                DeactivateButton();
            }
            if (!CheckStates(evt.CurrentState) && _isActive && !_infoPage.activeSelf) {
                DeactivateButton();
            }
        }
    }
}
