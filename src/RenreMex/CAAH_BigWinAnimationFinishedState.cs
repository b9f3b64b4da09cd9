/*
 * Animator state behaviour that deactivates the animator's whole GameObject as soon as the state
 * it is attached to is exited.
 */
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_BigWinAnimationFinishedState : StateMachineBehaviour
    {

        #region Functions

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.gameObject.SetActive(false);
        }

        #endregion Functions
    }
}
