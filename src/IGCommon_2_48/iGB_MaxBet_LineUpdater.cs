using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// This is the line count counterpart of IGB_MaxBet_BetUpdater, with the same order of
    /// subscription and injection.
    /// </summary>
    public class IGB_MaxBet_LineUpdater : MonoBehaviour
    {
        /// <summary>
        /// Called when start
        /// </summary>
        protected virtual void Start()
        {
            if (IGB_MaxBet_Manager.isEnabled)
            {
                IG_SlotNetworker.SpinResponded -= HandleSpinResponded;
                IG_SlotNetworker.SpinResponded += HandleSpinResponded;

                IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameResponse;
                IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameResponse;

                IG_SlotNetworker.GambleCollected -= HandleGambleCollected;
                IG_SlotNetworker.GambleCollected += HandleGambleCollected;

                IG_SlotNetworker.GambleResponded -= HandleGambleResponded;
                IG_SlotNetworker.GambleResponded += HandleGambleResponded;

                // This is only set while the feature is on. Server line counts then reach the
                // manager through InjectLineCount below.
                IG_LineManager.AllowImmediateUpdateFromServer = false;
            }
        }

        /// <summary>
        /// Handle gamble has responded
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleGambleResponded(object _sender, IG_Event_GambleResponded _evt)
        {
            // The cast to byte keeps only the low 8 bits, so 300 becomes 44.
            UpdateLinesFromServer((byte)_evt.linesUsed);
        }

        /// <summary>
        /// Handle gamble has been collected
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleGambleCollected(object _sender, IG_Event_GambleCollected _evt)
        {
            UpdateLinesFromServer((byte)_evt.linesUsed);
        }

        /// <summary>
        /// Respond to a mini game response
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleMiniGameResponse(object _sender, IG_Event_MiniGameRequestRespondedEventArgs _evt)
        {
            UpdateLinesFromServer((byte)_evt.LinesUsed);
        }

        /// <summary>
        /// Handle spin has responded
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleSpinResponded(object _sender, IG_Event_SpinResponded _evt)
        {
            UpdateLinesFromServer((byte)_evt.linesUsed);
        }

        /// <summary>
        /// Checks lines amount to update autospins
        /// </summary>
        /// <param name="lines">Server line amount</param>
        protected virtual void UpdateLinesFromServer(byte lines)
        {
            // Inject first, so the stored reset lines follow the server even when the active line
            // count already matches.
            IGB_MaxBet_Manager.instance.InjectLineCount(lines);
            // Autoplay ends only when the server line count differs from the active win lines.
            if (IG_LineManager.GetActiveWinLines() == lines)
                return;

            if (IG_AutospinManager.AutospinActive)
                IGB_MaxBet_Manager.instance.EndAutoSpin();
        }

        /// <summary>
        /// Called when being destroyed
        /// </summary>
        protected virtual void OnDestroy()
        {
            // The events are static, so they must be removed before this object goes away.
            IG_SlotNetworker.SpinResponded -= HandleSpinResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameResponse;
            IG_SlotNetworker.GambleResponded -= HandleGambleResponded;
            IG_SlotNetworker.GambleCollected -= HandleGambleCollected;
        }
    }
}
