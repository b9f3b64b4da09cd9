/*
 * Opens the exit panel behind a log transition. OpenExitPanel puts the game into the
 * MINI_GAME_SPINNING state, subscribes to the transition's middle and stop events, pauses autoplay
 * or closes its panel, and then starts the transition. At the midpoint the exit panel is shown and
 * the camera jumps to it. When the motion stops, EXIT_GAME replaces the spinning state. Each
 * handler unsubscribes itself, so it runs once per opening.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_ExitButton : IGB_ExitButton
    {
        [SerializeField]
        private Transform _exitPanelTransform;
        [SerializeField]
        private LUPO_MoveTransitionLogs _transitionLogs;
        private Transform _cameraTransform;
        private GameObject _exitPanelGameObject;

        /// <summary>
        /// Set in Awake to the panel's local x with the camera's own local y and z, so the jump
        /// moves the camera only horizontally.
        /// </summary>
        private Vector3 _exitPanelCameraPosition = new Vector3(0, 0, 0);

        protected override void Awake()
        {
            base.Awake();
            _cameraTransform = Camera.main.transform;
            _exitPanelGameObject = _exitPanelTransform.gameObject;

            _exitPanelCameraPosition = new Vector3(_exitPanelTransform.localPosition.x, _cameraTransform.localPosition.y, _cameraTransform.localPosition.z);
        }

        protected override void OpenExitPanel()
        {
            IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);

            // Removing before adding stops repeated openings from stacking handlers.
            LUPO_MoveTransitionLogs.MiddlePositionEvent -= HandleMiddlePositionEvent;
            LUPO_MoveTransitionLogs.MiddlePositionEvent += HandleMiddlePositionEvent;

            LUPO_MoveTransitionLogs.StopMovingEvent -= HandleStopMovingEvent;
            LUPO_MoveTransitionLogs.StopMovingEvent += HandleStopMovingEvent;

            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
            {
                IG_AutospinManager.PauseAutospin();
            }

            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
            {
                IGB_AutospinPanel.instance.ClosePanel(true);
            }

            _transitionLogs.StartTransition();
        }

        private void HandleMiddlePositionEvent(object sender, System.EventArgs e)
        {
            _exitPanelGameObject.SetActive(true);
            _cameraTransform.localPosition = _exitPanelCameraPosition;

            // During free spins a low-pass filter is added; LUPO_ExitPayTable is one place that
            // removes it.
            if (IG_FreeSpinManager.FreeSpins > 0)
            {
                LUPO_FilterManager.AddLowPassFilter();
            }

            LUPO_MoveTransitionLogs.MiddlePositionEvent -= HandleMiddlePositionEvent;
        }

        private void HandleStopMovingEvent(object sender, System.EventArgs e)
        {

            // MINI_GAME_SPINNING is cleared before EXIT_GAME is activated.
            IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
            IG_MainGame.ActivateState(GameState.EXIT_GAME);

            LUPO_MoveTransitionLogs.StopMovingEvent -= HandleStopMovingEvent;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Also detaches the handlers here in case the object is destroyed in the middle of a
            // transition.
            LUPO_MoveTransitionLogs.MiddlePositionEvent -= HandleMiddlePositionEvent;
            LUPO_MoveTransitionLogs.StopMovingEvent -= HandleStopMovingEvent;
        }
    }
}
