/*
 * A button that, when released, opens its assigned instruction panel and passes true, so the panel
 * ignores its show-count limit. It also listens for mini-game request responses and deactivates
 * itself if the game stage is BASIC when a response arrives.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    public class IGB_FeatureInfoButton : IGB_Button
    {
        [SerializeField]
        protected IGB_FeatureInstructions _instructionPanel = default;

        protected override void Awake()
        {
            base.Awake();

            //Remove before adding so no duplicates
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            // The event is static and outlives this object, so OnDestroy must remove the handler
            // again or it would keep firing on a destroyed button.
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
        }

        protected virtual void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            if(IGB_GameStageHandler.CurrentStage == IGB_GameStageHandler.Stage.BASIC)
            {
                DeactivateButton();
            }
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            _instructionPanel.DisplayFeatureInfo(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
        }
    }
}
