/*
 * Drives the slide transitions between the main reel screen and the first mini-game screen,
 * building on a base stage handler. Entering mini-game 1 slides the main screen left off screen,
 * activates the mini-game screen and resumes its manager; a later MiniGameReady call slides the
 * mini-game in from the right and starts it. Returning reverses this: ChangeToMainGameActual
 * slides the mini-game out, brings the main screen back to the origin and completes the change.
 * The static entry points act through the instance stored in Awake.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using LordeLix.IGSSlots_2_48;

/* To be overriden with project specific information. */
namespace LordeLix.JackpotJello
{
    public class JELL_GameStageHandler : IGB_GameStageHandler
    {
        protected enum TransitionTo
        {
            MINI_GAME_START,
            MINI_GAME_ENTER,
            MAIN_GAME
		}

        /// <summary>
        /// Set in ExtraAwakeBehaviour; the static methods dereference it, so a handler must have
        /// woken before they are called.
        /// </summary>
        private static JELL_GameStageHandler _instance;

        [SerializeField]
        protected AudioClip _transition;

        protected override void ExtraAwakeBehaviour()
        {
            _instance = this;
        }

        protected float _moveSpeed = 5.7f;
        /// <summary>
        /// Slide targets: the main screen exits to x -3, and the mini-game screen enters from and
        /// leaves to x 3. At 5.7 units per second each 3-unit slide takes about 0.53 s.
        /// </summary>
        protected Vector3 _offScreenPositionReels = new Vector3(-3, 0, 0);
        protected Vector3 _offScreenPositionMini  = new Vector3(3, 0, 0);

        /// <summary>
        /// Only mini-game 1 is handled; any other number logs an error and starts no transition.
        /// </summary>
        protected override void ChangeToMiniGame(int number)
        {
            if (number == 1)
            {
                IGB_SoundManager.PlaySFX(_transition);
                StartCoroutine(TransitionHold(TransitionTo.MINI_GAME_START));
            }
            else
            {
                Debug.LogError("This minigame is currently not supported.");
            }
        }

        /// <summary>
        /// Numbers 0 to 3 do nothing here and leave the slide to ChangeToMainGameActual; only
        /// numbers outside that range complete the change at once.
        /// </summary>
        protected override void ChangeToMainGame(bool FromGamble, int MiniGameNumber)
        {
            if (MiniGameNumber < 0 || MiniGameNumber > 3)
                ChangeToMainComplete();
        }

        /// <summary>
        /// Runs the return slide when coming from gamble or for numbers 1 and 2; numbers 0 and 3
        /// without gamble do nothing, and the default of 1 always slides.
        /// </summary>
        public static void ChangeToMainGameActual(bool FromGamble, int MiniGameNumber = 1)
        {
            if (FromGamble || (MiniGameNumber > 0 && MiniGameNumber < 3))
                _instance.StartCoroutine(_instance.TransitionHold(TransitionTo.MAIN_GAME));
        }

        /// <summary>
        /// Each loop stops on exact equality with its target, which MoveTowards reaches because it
        /// clamps on the last step instead of overshooting.
        /// </summary>
        protected IEnumerator TransitionHold(TransitionTo state)
        {
            if (state == TransitionTo.MINI_GAME_START)
            {
                do
                {
                    _mainScreen.transform.position = Vector3.MoveTowards(_mainScreen.transform.position, _offScreenPositionReels, _moveSpeed * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                while (_mainScreen.transform.position != _offScreenPositionReels);

                // The mini-game screen is activated and given a frame before its manager resumes;
                // only then is the main screen hidden.
                _miniGameScreens[0].SetActive(true);
                yield return new WaitForEndOfFrame();
                JELL_W_Manager.ResumeMiniGame();

                _mainScreen.SetActive(false);
            }
            else if (state == TransitionTo.MINI_GAME_ENTER)
            {
                // Snaps to the right off-screen position first, so the entry slide always starts
                // from x 3.
                _miniGameScreens[0].transform.position = _offScreenPositionMini;

                do
                {
                    _miniGameScreens[0].transform.position = Vector3.MoveTowards(_miniGameScreens[0].transform.position, Vector3.zero, _moveSpeed * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                while (_miniGameScreens[0].transform.position != Vector3.zero);

                JELL_W_Manager.StartMiniGame();
            }
            else
            {
                do
                {
                    _miniGameScreens[0].transform.position = Vector3.MoveTowards(_miniGameScreens[0].transform.position, _offScreenPositionMini, _moveSpeed * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                while (_miniGameScreens[0].transform.position != _offScreenPositionMini);

                _mainScreen.SetActive(true);
                yield return new WaitForEndOfFrame();

                do
                {
                    _mainScreen.transform.position = Vector3.MoveTowards(_mainScreen.transform.position, Vector3.zero, _moveSpeed * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                while (_mainScreen.transform.position != Vector3.zero);

                // Completes with a 0.5 argument once the main screen is back at the origin, then
                // hides the mini-game screen.
                ChangeToMainComplete(.5f);
                _miniGameScreens[0].SetActive(false);
                yield return new WaitForEndOfFrame();
            }
            
        }

        /// <summary>
        /// Called when the mini-game is ready to be shown; starts the entry slide on the stored
        /// instance.
        /// </summary>
        public static void MiniGameReady()
        {
            _instance.StartCoroutine(_instance.TransitionHold(TransitionTo.MINI_GAME_ENTER));
        }
    }
}
