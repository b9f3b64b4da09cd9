using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// Shows the bowl picker (mini game 1) or the lap (mini game 2) and brings the main game back
    /// once the mini game raises OnGameEnded. In demo mode the stage returns to the main game
    /// before the mini game's closing animations, so the return waits for that event.
    /// </summary>
    public class BOAW_GameStageHandler : IGB_GameStageHandler
    {
        /// <summary>
        /// Set in ExtraAwakeBehaviour; the static ToggleMainScreen uses it.
        /// </summary>
        private static BOAW_GameStageHandler _boawInstance;

        private bool _miniGameEnded;

        protected override void ExtraAwakeBehaviour()
        {
            _boawInstance = this;

            BOAW_MiniGame1.OnGameEnded -= HandleMiniGameEnded;
            BOAW_MiniGame1.OnGameEnded += HandleMiniGameEnded;
            BOAW_MiniGame2.OnGameEnded -= HandleMiniGameEnded;
            BOAW_MiniGame2.OnGameEnded += HandleMiniGameEnded;
        }

        /// <summary>
        /// Shows or hides the main game screen under a mini game.
        /// </summary>
        public static void ToggleMainScreen(bool visible)
        {
            _boawInstance._mainScreen.SetActive(visible);
        }

        /// <summary>
        /// The screen is shown first so its objects wake and subscribe before the mini game starts.
        /// The picker hides the main screen itself after its begin delay.
        /// </summary>
        protected override void ChangeToMiniGame(int number)
        {
            _miniGameEnded = false;

            if (number == 1)
            {
                _miniGameScreens[0].SetActive(true);
                IGB_SoundManager.StartTheme("MiniGame1");
                BOAW_MiniGame1.Resume();
            }
            else if (number == 2)
            {
                _miniGameScreens[1].SetActive(true);
                _mainScreen.SetActive(false);
                IGB_SoundManager.StartTheme("MiniGame2");
                BOAW_MiniGame2.Initialise();
                BOAW_MiniGame2.Resume();
            }
            else
            {
                Debug.LogError("This minigame is currently not supported.");
            }
        }

        protected override void ChangeToMainGame(bool FromGamble, int MiniGameNumber)
        {
            if (MiniGameNumber == 1 || MiniGameNumber == 2)
            {
                IG_MainGame.RemoteStartCoroutine(WaitForMiniGameEnd(MiniGameNumber));
            }
            else
            {
                _mainScreen.SetActive(true);
                IGB_SoundManager.StartTheme("MainGame");
                ChangeToMainComplete();
            }
        }

        private IEnumerator WaitForMiniGameEnd(int miniGameNumber)
        {
            while (!_miniGameEnded)
            {
                yield return null;
            }

            _mainScreen.SetActive(true);
            _miniGameScreens[miniGameNumber - 1].SetActive(false);
            IGB_SoundManager.StartTheme("MainGame");
            ChangeToMainComplete();
        }

        private void HandleMiniGameEnded()
        {
            _miniGameEnded = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            BOAW_MiniGame1.OnGameEnded -= HandleMiniGameEnded;
            BOAW_MiniGame2.OnGameEnded -= HandleMiniGameEnded;
        }
    }
}
