/*
 * Animator state behaviour that, on entering its state, passes the isOpen flag to
 * KK_AutospinPanel.SetIsFanOpen, so the panel's fan state follows the animation.
 */
using UnityEngine;

namespace LordeLix.QuaroTra {
        public class KK_AutospinFanOpen : StateMachineBehaviour {

            [Tooltip("Set this to true if this is to be triggered when the auto spin panel is opened")]
            public bool isOpen;

            override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                    KK_AutospinPanel.SetIsFanOpen(isOpen);
            }
        }
    }
