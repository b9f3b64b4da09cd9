/*
 * Passes Animator state enter and exit callbacks to static events, so listeners need no reference
 * to the animator behaviour. CAAH_StateEvents sits on animator states and forwards each callback
 * to CAAH_StateEventsLogic. CAAH_StateEventsLogic raises OnStateEntered or OnStateExited with the
 * animator, the state info and the layer index.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace LordeLix.RenreMex
{
	public class CAAH_StateEvents : StateMachineBehaviour
	{
		/// <summary>
		/// Overrides the enter overload that takes an AnimatorControllerPlayable; the controller is
		/// not passed on to listeners.
		/// </summary>
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex, controller);

			CAAH_StateEventsLogic.FireStateEnteredEvent(animator, stateInfo, layerIndex);
		}
		
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);

			CAAH_StateEventsLogic.FireStateExitEvent(animator, stateInfo, layerIndex);
		}
	}

	public static class CAAH_StateEventsLogic
	{
		public delegate void StateEventHandler (Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
		public static event StateEventHandler OnStateEntered;
		public static event StateEventHandler OnStateExited;
		public static void FireStateEnteredEvent(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// The null check skips raising the event when no listener is subscribed. Listeners on
			// these static events must unsubscribe themselves.
			if (OnStateEntered != null) {
				OnStateEntered(animator, stateInfo, layerIndex);
			}
		}
		public static void FireStateExitEvent(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (OnStateExited != null) {
				OnStateExited(animator, stateInfo, layerIndex);
			}
		}
	}
}
