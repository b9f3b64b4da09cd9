/*
 * Tints a symbol's sprites with a darker colour after the reels stop with a win, or at any stop in
 * the mini game. It sets them back to white when a spin starts or when the reel set stops its win
 * symbol animations. The handlers are attached to static events in Awake and detached in
 * OnDestroy.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
namespace LordeLix.LumberjackPots
{
    public class LUPO_DarkenSymbol : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer[] _symbolElements;
        [SerializeField]
        private Color _darkenColor;

        private void Awake()
        {
            // Removing each handler before adding it keeps at most one subscription per handler
            // for this object.
            IG_ReelManager.StopSpinComplete -= HandleReelsStopped;
            IG_ReelManager.StopSpinComplete += HandleReelsStopped;

            IG_ReelManager.RequestStartSpin -= HandleStartSpin;
            IG_ReelManager.RequestStartSpin += HandleStartSpin;

            LUPO_ReelSet.StopWinSymbolAnimationsEvent -= HandleStopWinSymbolAnimationsEvent;
            LUPO_ReelSet.StopWinSymbolAnimationsEvent += HandleStopWinSymbolAnimationsEvent;
        }

        private void HandleReelsStopped(object obj, IG_Event_ReelStopCompleteArgs e)
        {
            // In the mini game the symbol is darkened even when the total win is zero.
            bool isMiniGameState = IG_MainGame.GetCurrentState() == GameState.MINI_GAME;
            if (e.totalWin > 0 || isMiniGameState)
            {
                ChangeElementsColor(_darkenColor);
            }
        }

        private void HandleStopWinSymbolAnimationsEvent(object obj, System.EventArgs e)
        {
            ChangeElementsColor(Color.white);
        }

        private void HandleStartSpin(object obj, IG_Event_ReelStartSpinArgs e)
        {
            ChangeElementsColor(Color.white);
        }

        private void ChangeElementsColor(Color newColor)
        {
            // If the array is null, nothing changes; each entry must be assigned, or setting its
            // colour fails.
            if (_symbolElements != null)
            {
                for (int i = 0; i < _symbolElements.Length; i++)
                {
                    _symbolElements[i].color = newColor;
                }
            }
        }

        private void OnDestroy()
        {
            // The events are static, so without this they would keep calling handlers on the
            // destroyed object.
            IG_ReelManager.StopSpinComplete -= HandleReelsStopped;
            IG_ReelManager.RequestStartSpin -= HandleStartSpin;
            LUPO_ReelSet.StopWinSymbolAnimationsEvent -= HandleStopWinSymbolAnimationsEvent;
        }
    }
}
