/*
 * Drives the pointer's animator. UpdateUI moves it to ENTER, the spinner's stop event moves it to
 * WIN, and disabling it returns it to OFF. Each change fires the Run trigger together with the new
 * State value.
 */
using UnityEngine;

namespace LordeLix.JackpotJello
{
	[RequireComponent(typeof(Animator))]
	
	public class JELL_W_Pointer : MonoBehaviour
	{
		#region Inspector Variables
		[SerializeField] protected Animator		_aim;
		#endregion

		#region Private Data
		protected enum AnimState : int
		{
			OFF,
			ENTER,
			IDLE,
			WIN
		}
		#endregion

		#region Unity Functions
		protected void Awake()
		{
			// Falls back to this object's Animator, which RequireComponent guarantees.
			if (_aim == null)
			{
				_aim = GetComponent<Animator>();
			}

			// Subscribed in Awake and removed in OnDestroy, so events are still handled while the
			// component is disabled.
			JELL_W_Manager.UpdateUI -= HandleUIUpdated;
			JELL_W_Manager.UpdateUI += HandleUIUpdated;

			JELL_ProceduralSpinner.OnStopSpin -= WheelStop;
			JELL_ProceduralSpinner.OnStopSpin += WheelStop;
		}
		#endregion

		#region Event Handling
		protected void HandleUIUpdated(JELL_W_Event_UpdateUI evt)
		{
			_aim.ResetTrigger("Run");
			_aim.SetTrigger("Run");
            _aim.SetInteger("State", (int)AnimState.ENTER);
		}

		protected void OnDisable()
		{
			_aim.ResetTrigger("Run");
            _aim.SetInteger("State", (int)AnimState.OFF);
		}

		protected void OnDestroy()
		{
			JELL_W_Manager.UpdateUI -= HandleUIUpdated;

			JELL_ProceduralSpinner.OnStopSpin -= WheelStop;
		}
		#endregion
		
		#region Private Functions

		protected void WheelStop(object sender, JELL_W_Event_ProceduralSpinnerStop evt)
		{
			_aim.ResetTrigger("Run");
			_aim.SetTrigger("Run");
            _aim.SetInteger("State", (int)AnimState.WIN);
		}
		#endregion
	}
}
