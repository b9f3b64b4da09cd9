using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// The tick shows the inverse of the manager's _showPanel, so ticked means the pop-up is
    /// skipped.
    /// </summary>
    public class IGB_MaxBet_TickBoxButton : IGB_Button
    {
        [SerializeField]
        protected GameObject _tickBoxTick;

        /// <summary>
        /// Sets the tick boxes state
        /// </summary>
        /// <param name="state">New state</param>
        public virtual void SetTickBoxTick(bool state)
        {
            _tickBoxTick.SetActive(state);
        }

        /// <summary>
        /// Called when the mouse is relased
        /// </summary>
        protected override void MouseReleased()
        {
            // This toggles the manager's setting, and the manager then sets this tick.
            IGB_MaxBet_Manager.instance.DontShowPressed();
            base.MouseReleased();
        }
    }
}
