/*
 * A spin button reached through a static instance. Activating it also starts a two-second timer
 * that then shows the attract object. Deactivating, releasing, enabling or disabling it hides the
 * attract object and stops the timer. Releasing asks the manager to spin and deactivates the
 * button.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

using System.Collections;

namespace LordeLix.JackpotJello
{
	public class JELL_W_Button_Spin : IGB_Button
{
		[SerializeField]
		private Animator _animAttract;

		[SerializeField]
		private GameObject _attract;

		/// <summary>
		/// Holds the running enumerator so that StopCoroutine can stop that exact timer.
		/// </summary>
		private IEnumerator WaitTimer;
		private const float HOLD_TIME = 2.0f;
		public static JELL_W_Button_Spin _instance;

		protected override void Awake()
		{
			base.Awake();

			_instance = this;
		}

		private void OnEnable()
		{
			_instance._attract.SetActive(false);

			if (_instance.WaitTimer != null)
				_instance.StopCoroutine(_instance.WaitTimer);
		}

		private void OnDisable()
		{
			_instance._attract.SetActive(false);

			if (_instance.WaitTimer != null)
				_instance.StopCoroutine(_instance.WaitTimer);
		}

		private IEnumerator HoldForAttract()
		{
			yield return new WaitForSeconds(HOLD_TIME);

			_instance._attract.SetActive(true);
		}

		public static void ActivateSpinButton()
		{
			_instance.ActivateButton();

			if (_instance.WaitTimer != null)
				_instance.StopCoroutine(_instance.WaitTimer);

			// The old timer is stopped and a fresh enumerator started, so the attract delay
			// restarts from zero.
			_instance.WaitTimer = _instance.HoldForAttract();

			_instance.StartCoroutine(_instance.WaitTimer);
		}

		public static void DeactivateSpinButton()
		{
			_instance.DeactivateButton();
			_instance._attract.SetActive(false);

			if (_instance.WaitTimer != null)
				_instance.StopCoroutine(_instance.WaitTimer);
		}

		protected override void MouseReleased()
		{
			JELL_W_Manager.Spin();
			IGB_SoundManager.PlaySFX(_soundReleased);
			DeactivateButton();
			_instance._attract.SetActive(false);

			if (_instance.WaitTimer != null)
				_instance.StopCoroutine(_instance.WaitTimer);
		}
	}
}
