using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Splat-a-Guard is minigame 1. The way in runs behind the transition curtain and resumes
    /// MFCore once the minigame screen is up. The stage returns to the main game as soon as the
    /// spin is answered (the demo ends it there), so the way back waits for MFCore's
    /// RequestEndMiniGame, after the result has been shown: the foot leaves, then the curtain
    /// covers the swap back.
    /// </summary>
    public class GameStageHandler : IGB_GameStageHandler
    {
        [SerializeField]
        [Tooltip("Transition curtain. [REQUIRED]")]
        protected TransitionCurtain _curtain;

        protected bool _miniGameEnded;
        protected int _returnFromMiniGame;

        protected override void ExtraAwakeBehaviour()
        {
            MFCore.RequestEndMiniGame -= HandleRequestEndMiniGame;
            MFCore.RequestEndMiniGame += HandleRequestEndMiniGame;
        }

        protected override void OnDestroy()
        {
            MFCore.RequestEndMiniGame -= HandleRequestEndMiniGame;

            base.OnDestroy();
        }

        protected override void ChangeToMiniGame(int number)
        {
            _miniGameEnded = false;

            _curtain.Play(() =>
            {
                base.ChangeToMiniGame(number);

                MonoSingleton<MFCore>.instance.Resume();
            });
        }

        protected override void ChangeToMainGame(bool FromGamble, int MiniGameNumber)
        {
            // The first stage shown (the resume) and a return from the gamble switch at once.
            if (FromGamble || MiniGameNumber < 1)
            {
                base.ChangeToMainGame(FromGamble, MiniGameNumber);
                return;
            }

            _returnFromMiniGame = MiniGameNumber;

            if (_miniGameEnded)
            {
                ReturnToMainGame();
            }
        }

        protected virtual void HandleRequestEndMiniGame()
        {
            _miniGameEnded = true;

            if (_returnFromMiniGame > 0)
            {
                ReturnToMainGame();
            }
        }

        protected virtual void ReturnToMainGame()
        {
            int miniGameNumber = _returnFromMiniGame;
            _returnFromMiniGame = 0;

            MonoSingleton<FootProceduralAnimator>.instance.Quit(() =>
                _curtain.Play(() => base.ChangeToMainGame(false, miniGameNumber)));
        }
    }
}
