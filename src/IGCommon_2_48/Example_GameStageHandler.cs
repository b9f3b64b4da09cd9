using UnityEngine;

/**
 *	Gamestagehandler that handles when a feature should be displayed in the plugin. This template is mostly to have an example
 *	on how to handle multiple minigame screens etc. If you are just starting to develop your own game plugin, please keep this class and
 *	replace the contents in the overriden functions with your own content. 
 *
 *	For more instructions read the documentation on how to handle features.
 */

namespace LordeLix.IGCommon_2_48 {

	/// <summary>
	/// Swaps the active screen, sound theme and camera position for each stage the base handler
	/// switches to.
	/// </summary>
	public class Example_GameStageHandler : IGB_GameStageHandler {

		[Header("Assign your info panel here")]
		[SerializeField]
		protected IGB_FeatureInstructions _gambleInfoPanel;
		[SerializeField]
		protected IGB_FeatureInstructions _trailMinigameInfoPanel;

		[SerializeField]
		[Header( "Allows you to choose whether or not the example stage handler changes to features:" )]
        protected bool[] _changeToMinigames;
        [SerializeField]
        protected bool _changeToGamble;

		/**
		*	Function for changing to the gamble stage in the plugin. For this example we just toggle on the different gamble objects.
		*/
        protected override void ChangeToGamble() {

            _mainScreen.SetActive(false);
            _gambleScreen.SetActive(true);

            // Each screen sits at its own x offset: gamble at -10, main at 0, minigame 1 at 10 and
            // minigame 2 at 20. Z stays at -10.
            Camera.main.transform.position = new Vector3(-10, 0, -10);

			_gambleInfoPanel.DisplayFeatureInfo( false );

            IGB_SoundManager.StartTheme("Gamble");
        }

		/**
		*	Function for changing to the a minigame. Keep in mind that we are using the minigame number to select which instance of screen to activate.
		*/
        protected override void ChangeToMiniGame(int number) {

            _mainScreen.SetActive(false);
			// Minigame numbers start at 1, so number 1 activates element 0 of _miniGameScreens.
			_miniGameScreens[number - 1].SetActive(true);

            if (number == 1) {

                IGB_SoundManager.StartTheme("MiniGame1");

                if (IG_MainGame.DebugMode)
                    Debug.Log("Resuming Trail Game");

                Camera.main.transform.position = new Vector3(10, 0, -10);
                // Loads the saved trail state into the trail game before its info panel is shown.
                IGB_Example_MiniGame1Trail.ResumeMiniGame1();

				_trailMinigameInfoPanel.DisplayFeatureInfo( false );

            } else if (number == 2) {
                IGB_SoundManager.StartTheme("MiniGame2");

                if (IG_MainGame.DebugMode)
                    Debug.Log("Resuming Picker Game");

                Camera.main.transform.position = new Vector3(20, 0, -10);
                IGB_Example_MiniGame2Picker.ResumeMiniGame2();
            } else {
                Debug.LogError("This minigame is currently not supported.");
            }
        }

		/**
		*	Function for changing back to the main game. Parameter "FromGamble" tells us if the function is coming back from a gamble
		*	game since that might change which part of the plugin we want to disable.
		*/
        protected override void ChangeToMainGame(bool FromGamble, int MiniGameNumber) {

            _mainScreen.SetActive(true);

            IGB_SoundManager.StartTheme("MainGame");

            Camera.main.transform.position = new Vector3(0, 0, -10);
            
            // Coming back from a minigame hides every minigame screen. Coming back from gamble
            // hides only the gamble screen, which may be unassigned.
            if (!FromGamble) {
                foreach (GameObject miniGame in _miniGameScreens) {
                    miniGame.SetActive(false);
				}
            } else if (_gambleScreen != null ) {
                _gambleScreen.SetActive(false);
            }

            // Note! It is important to call the function ChangeToMainComplete in the base class after all actions have
            // been completed here!
            IGB_GameStageHandler.ChangeToMainComplete(0f);
        }
	}
}
