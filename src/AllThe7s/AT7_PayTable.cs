using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    /// <summary>
    /// The paytable screen. Closing it returns to the main game the way IGB_ExitPayTable does.
    /// </summary>
    public class AT7_PayTable : IGB_Paytable
    {
        [SerializeField]
        protected GameObject _mainScreen;

        [SerializeField]
        protected Vector3 _mainScreenCameraPosition = new Vector3(0f, 0f, -10f);

        /// <summary>
        /// Hides the paytable, shows the main screen and moves the main camera back to it. A paused
        /// autospin resumes only when resumeAutospin is set.
        /// </summary>
        public void ClosePayTable(bool resumeAutospin)
        {
            IG_MainGame.DeactivateState(GameState.PAYTABLE);
            IG_MainGame.ActivateState(GameState.MAIN_GAME);
            Camera.main.transform.position = _mainScreenCameraPosition;
            _mainScreen.SetActive(true);
            gameObject.SetActive(false);
            if (resumeAutospin && IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
            {
                IG_AutospinManager.ResumeAutospin(0);
            }
        }
    }
}
