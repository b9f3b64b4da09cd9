/*
 * Line button whose valid states add big-win animation to the main game and free spins. It stays
 * active only after the resume response, and only for lines within the active win-line count.
 */
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_LineButton : IGB_LineButton
    {
        protected override void Awake()
        {
            base.Awake();
            _validStates = new System.Collections.Generic.List<LordeLix.IGCommon_2_48.GameState>
            {
                LordeLix.IGCommon_2_48.GameState.MAIN_GAME,
                LordeLix.IGCommon_2_48.GameState.FREE_SPIN,
                LordeLix.IGCommon_2_48.GameState.BIG_WIN_ANIMATION
            };
        }

        /// <summary>
        /// Outside those conditions the button is deactivated without base handling. In spinning,
        /// autoplay, paytable and autoplay-panel states it still shows its active sprite after base
        /// handling. Example: with 5 active win lines, line ID 6 is deactivated while line ID 5
        /// goes through the base path.
        /// </summary>
        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            if (_resumeResponded)
            {
                if (_line.GetID() <= IG_LineManager.GetActiveWinLines())
                {
                    base.StateChanged(sender, evt);
                    if (evt.CurrentState == LordeLix.IGCommon_2_48.GameState.SPINNING_REELS ||
                        evt.CurrentState == LordeLix.IGCommon_2_48.GameState.AUTOPLAY ||
                        evt.CurrentState == LordeLix.IGCommon_2_48.GameState.PAYTABLE ||
                        evt.CurrentState == LordeLix.IGCommon_2_48.GameState.AUTOPLAY_PANEL)
                    {
                        SpriteChangeActive();
                    }
                }
                else
                {
                    DeactivateButton();
                }
            }
            else
            {
                DeactivateButton();
            }
        }
    }
}
