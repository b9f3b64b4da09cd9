/*
 * Writes the spin button's label into every TextMeshPro in _buttonText when the state changes,
 * with two-line stop and start labels for autoplay and the autoplay panel.
 */
namespace LordeLix.IGCommon_2_48
{
    using UnityEngine;
    using UnityEngine.UI;

    using TMPro;

    public class IGB_SpinButtonTextMeshPro : IGB_SpinButton
    {
        [SerializeField]
        protected TextMeshPro[] _buttonText;

        /// <summary>
        /// Change what the spin button says.
        /// </summary>
        /// <param name="newState">New game state.</param>
        protected override void ChangeButton(GameState newState)
        {
            switch (newState)
            {
                case GameState.AUTOPLAY:
                    foreach (TextMeshPro mesh in _buttonText)
                    {
                        mesh.text = "Stop\nAuto Spin";
                    }
                    break;
                case GameState.AUTOPLAY_PANEL:
                    foreach (TextMeshPro mesh in _buttonText)
                    {
                        mesh.text = "Start\nAuto Spin";
                    }
                    break;
                case GameState.MAIN_GAME:
                // Free spins share the main game's label here, unlike the TextMesh version, and
                // any state not listed keeps the previous text.
                case GameState.FREE_SPIN:
                    foreach (TextMeshPro mesh in _buttonText)
                    {
                        mesh.text = "Spin";
                    }
                    break;
            }
        }
    }
}
