using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Passes the bet from each server response to the max bet manager. It subscribes only if the
    /// feature is enabled by the time Start runs, so IGB_MaxBet_Manager.Initialise must read the
    /// yaml first.
    /// </summary>
    public class IGB_MaxBet_BetUpdater : MonoBehaviour
    {
        /// <summary>
        /// Called when start
        /// </summary>
        protected virtual void Start()
        {
            if (IGB_MaxBet_Manager.isEnabled)
            {
                // Each pair removes the handler before adding it, so running Start again leaves a
                // single subscription.
                IG_SlotNetworker.SpinResponded -= HandleSpinResponded;
                IG_SlotNetworker.SpinResponded += HandleSpinResponded;

                IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameResponse;
                IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameResponse;

                IG_SlotNetworker.GambleResponded -= HandleGambleResponded;
                IG_SlotNetworker.GambleResponded += HandleGambleResponded;

                IG_SlotNetworker.GambleCollected -= HandleGambleCollected;
                IG_SlotNetworker.GambleCollected += HandleGambleCollected;
                // This is only set while the feature is on. The server bet then reaches the
                // manager through InjectBetValue below.
                IG_BetManager.allowImmediateUpdateFromServer = false;
            }
        }

        /// <summary>
        /// Handle gamble has been collected
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleGambleCollected(object _sender, IG_Event_GambleCollected _evt)
        {
            UpdateBetFromServer(_evt.betAmount);
        }

        /// <summary>
        /// Handle gamble has responded
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleGambleResponded(object _sender, IG_Event_GambleResponded _evt)
        {
            UpdateBetFromServer(_evt.betAmount);
        }

        /// <summary>
        /// Handle a mini game response
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleMiniGameResponse(object _sender, IG_Event_MiniGameRequestRespondedEventArgs _evt)
        {
            UpdateBetFromServer(_evt.BetAmount);
        }

        /// <summary>
        /// Handle spin has responded
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleSpinResponded(object _sender, IG_Event_SpinResponded _evt)
        {
            UpdateBetFromServer(_evt.betAmount);
        }

        /// <summary>
        /// Checks bet amount to update auto spins
        /// </summary>
        /// <param name="bet">Server bet amount</param>
        protected virtual void UpdateBetFromServer(int bet)
        {
            // This injection comes before the comparison, so the stored reset bet follows the
            // server even when it already matches the current bet.
            IGB_MaxBet_Manager.instance.InjectBetValue(bet);

            // Autoplay ends only when the server bet differs from the client bet.
            if (IG_BetManager.CurrentBet == bet)
                return;

            if (IG_AutospinManager.AutospinActive)
                IGB_MaxBet_Manager.instance.EndAutoSpin();
        }

        /// <summary>
        /// Called when being destroyed
        /// </summary>
        protected virtual void OnDestroy()
        {
            // The events are static and keep this component referenced, so they must be removed
            // here or the handlers would run after destruction.
            IG_SlotNetworker.SpinResponded -= HandleSpinResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameResponse;
            IG_SlotNetworker.GambleResponded -= HandleGambleResponded;
            IG_SlotNetworker.GambleCollected -= HandleGambleCollected;
        }
    }
}
