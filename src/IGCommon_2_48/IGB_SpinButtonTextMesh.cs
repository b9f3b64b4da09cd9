/*
 * Shows the spin button's current role as text by writing the same label into every TextMesh in
 * _buttonText when the state changes. Autoplay and the autoplay panel get two-line stop and start
 * labels, and the main game and free spins get their own labels.
 */
namespace LordeLix.IGCommon_2_48
{
    using UnityEngine;
    using UnityEngine.UI;

    public class IGB_SpinButtonTextMesh : IGB_SpinButton
    {
        [SerializeField]
        protected TextMesh[] _buttonText;

        /// <summary>
        /// Change what the spin button says.
        /// </summary>
        /// <param name="newState">New game state.</param>
        protected override void ChangeButton(GameState newState)
        {
            // States not listed leave the labels unchanged, and an empty array writes nothing.
            switch (newState)
            {
                case GameState.AUTOPLAY:
                    foreach (TextMesh mesh in _buttonText)
                    {
                        mesh.text = "Stop\nAuto Spin";
                    }
                    break;
                case GameState.AUTOPLAY_PANEL:
                    foreach (TextMesh mesh in _buttonText)
                    {
                        mesh.text = "Start\nAuto Spin";
                    }
                    break;
                case GameState.MAIN_GAME:
                    foreach (TextMesh mesh in _buttonText)
                    {
                        mesh.text = "Spin";
                    }
                    break;
                case GameState.FREE_SPIN:
                    foreach (TextMesh mesh in _buttonText)
                    {
                        mesh.text = "Free Spin";
                    }
                    break;
            }
        }
    }
}
