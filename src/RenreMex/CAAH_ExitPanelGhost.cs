/*
 * Shows the exit panel when the main screen animator enters "HideMainScreen" and hides it when
 * that animator exits "HideExitPanel". Other animators and other states are ignored. The handlers
 * are attached only while this component is enabled, so transitions that occur while it is
 * disabled are missed.
 */
using UnityEngine;

namespace LordeLix.RenreMex 
{
	public class CAAH_ExitPanelGhost : MonoBehaviour 
	{
		
		[SerializeField]
		private GameObject _exitPanel;
		
		void OnEnable()
		{
			// Removing before adding keeps a single handler if OnEnable runs again without
			// OnDisable.
			CAAH_StateEventsLogic.OnStateEntered -= NewStateEntered;
			CAAH_StateEventsLogic.OnStateEntered += NewStateEntered;

			CAAH_StateEventsLogic.OnStateExited -= NewStateExited;
			CAAH_StateEventsLogic.OnStateExited += NewStateExited;
		}

		void OnDisable()
		{
			CAAH_StateEventsLogic.OnStateEntered -= NewStateEntered;
			CAAH_StateEventsLogic.OnStateExited -= NewStateExited;
		}

		private void NewStateEntered(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if(animator == CAAH_GlobalReferences.instance.sceneReferences.mainScreenAnimator)
			{
				string showState = "HideMainScreen";
				if(stateInfo.IsName(showState))
				{
					_exitPanel.SetActive(true);
				}
			}
		}

		private void NewStateExited(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if(animator == CAAH_GlobalReferences.instance.sceneReferences.mainScreenAnimator)
			{
				string showState = "HideExitPanel";
				if(stateInfo.IsName(showState))
				{
					_exitPanel.SetActive(false);
				}
			}
		}
	}
	
}
