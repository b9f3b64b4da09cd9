/*
 * Closes the exit panel. The static ClosePanel reaches the single instance recorded in Awake, so
 * that Awake must have run first, and starts WaitForPanelToClose through IG_MainGame. The
 * coroutine fires the Close trigger and waits the length of the close clip. It then swaps
 * EXIT_GAME for MAIN_GAME, resumes autospin with no delay if AUTOPLAY is active, and hides the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    ///<summary>Slot Exit Panel Class.</summary>
    public class PSFB_ExitPanel : MonoBehaviour
    {
        /// <summary>The PSFB Exit Panel instance</summary>
        public static PSFB_ExitPanel _instance;
        
        [SerializeField] protected Animator _exitPanelAnimator;
        [SerializeField] protected AnimationClip _panelCloseAnimation;
        
        protected virtual void Awake()
        {
            _instance = this;
        }
        
        public static void ClosePanel()
        {
            IG_MainGame.RemoteStartCoroutine(_instance.WaitForPanelToClose());
        }

        protected virtual IEnumerator WaitForPanelToClose()
        {
            _exitPanelAnimator.SetTrigger("Close");
            yield return new WaitForSeconds(_panelCloseAnimation.length);
            
            IG_MainGame.DeactivateState(GameState.EXIT_GAME);
            IG_MainGame.ActivateState(GameState.MAIN_GAME);

            if(IG_MainGame.IsStateActive(GameState.AUTOPLAY))
                IG_AutospinManager.ResumeAutospin(0);

            gameObject.SetActive(false);
        }
    }
}
