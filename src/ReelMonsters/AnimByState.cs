/*
 * Animator state exit hooks that advance REMO_GameStageHandler: leaving the begin state calls
 * TransitionMiddle, and leaving the ending state calls TransitionOver.
 */
using UnityEngine;

namespace LordeLix.ReelMonsters {
	public class REMO_Transition_BeginEnd : StateMachineBehaviour {

		public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			REMO_GameStageHandler.TransitionMiddle ();
		}
	}

	public class REMO_Transition_EndingEnd : StateMachineBehaviour {

		public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			REMO_GameStageHandler.TransitionOver ();
		}
	}
}
