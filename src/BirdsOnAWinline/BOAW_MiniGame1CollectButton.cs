/*
 * A button that forwards each release to the first mini game's collect step and deactivates itself
 * every time it is enabled.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame1CollectButton : IGB_Button
    {
        protected override void MouseReleased()
        {
            base.MouseReleased();
            BOAW_MiniGame1.Collect();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            DeactivateButton();
        }
    }
}
