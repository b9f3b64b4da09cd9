using UnityEngine;

namespace LordeLix.LumberjackPots {
	public class LUPO_Step7Beaver : StateMachineBehaviour {

		[SerializeField]
		private AudioClip _beaverSound;

		/// <summary>
		/// Runs on every entry into the attached state, so the sound replays whenever the state is
		/// re-entered.
		/// </summary>
		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			//called at the end of the policeman animation, when the beaver needs to fix the log crack
			//the delay parameter is not set for this audio, because of the state machine behaviour
			IGCommon_2_48.IGB_SoundManager.PlaySFX(_beaverSound);
		}
	}
}
