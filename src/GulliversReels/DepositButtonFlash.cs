/*
 * Flashes a deposit button by swapping two child state objects every _swapPeriod seconds. Enabling
 * it always starts in the up state.
 */
using UnityEngine;

namespace LordeLix.GulliversReels
{
	public class DepositButtonFlash : MonoBehaviour
	{
		#region Attributes
		[Header(" -- CONFIG -- ")]
		[SerializeField]
		[Tooltip("Up state. [REQUIRED]")]
		protected GameObject _upState;

		[Tooltip("Down state. [REQUIRED]")]
		[SerializeField]
		protected GameObject _downState;

		protected float _elapsedTime;

		[Tooltip("Swap periot. [Default = 0.3f]")]
		[SerializeField]
		protected float _swapPeriod = 0.3f;
		#endregion


		#region MonoBehaviour Functions
		protected virtual void OnEnable()
		{
			_upState.SetActive(true);
			_downState.SetActive(false);
		}

		protected virtual void Update()
		{
			// accumulate time
			_elapsedTime += Time.deltaTime;

			// ready to swap
			if (_elapsedTime >= _swapPeriod)
			{
				// Each object is toggled from its own current state, so the pair stays opposite
				// only because OnEnable sets them opposite.
				_upState.SetActive(!_upState.activeInHierarchy);
				_downState.SetActive(!_downState.activeInHierarchy);

				_elapsedTime = 0f;
			}
		}
		#endregion
	}
}
