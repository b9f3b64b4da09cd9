/*
 * Static entry points that fire the mini-game UI animator's Enter, Exit and First Win triggers on
 * the last instance to wake.
 */
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2UI : MonoBehaviour 
	{
        #region Variables

        private const string ENTER_TRIGGER = "Enter";
        private const string EXIT_TRIGGER = "Exit";
        private const string FIRST_WIN_TRIGGER = "First Win";

        private static BOAW_MiniGame2UI _instance = null;

        private Animator _animator = null;

        #endregion // Variables


        #region Setup

        private void Awake ()
        {
            _instance = this;

            // The static trigger methods read this animator, so they must not be called before
            // Awake has run.
            _animator = GetComponent<Animator>();
        }

        #endregion // Setup


        #region Game Controls

        public static void Enter ()
        {
            _instance._animator.SetTrigger(ENTER_TRIGGER);
        }

        public static void Exit ()
        {
            _instance._animator.SetTrigger(EXIT_TRIGGER);
        }

        public static void FirstWin ()
        {
            _instance._animator.SetTrigger(FIRST_WIN_TRIGGER);
        }

        #endregion // Game Controls
    }
}
