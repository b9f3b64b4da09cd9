using System;
using System.Collections;

using UnityEngine;

namespace LordeLix.LumberjackPots {
	public class LUPO_WheelManager : IGCommon_2_48.IGB_Button {

		[SerializeField]
		private LUPO_WheelSpin _wheel;

		[SerializeField]
		private LUPO_AnimateText[] _wheelNumbers;

		[SerializeField]
		private float _secondsBeforeStoppingSpin = 0.1f;

		/// <summary>
		/// The wheel stops only after two StopRotateWheel calls: the minimum-spin timer and the
		/// server response, in either order.
		/// </summary>
		private const int SERVER_RESPONSE_AND_MIN_ROTATION = 2;

		private int _wheelValue;
		private int _canStopSpinningWheel;

		protected override void OnEnable () {
			//make sure the rotation is 0 before start spin
			base.OnEnable ();
			_wheel.SetRotation ();
		}

		protected override void MouseReleased () {
			base.MouseReleased ();

			DeactivateButton ();

			_wheel.StartSpin ();
			LUPO_Minigame2Controller.WheelPressed ();

			// The event is static. Removing before adding prevents a duplicate handler when the
			// wheel is pressed again.
			LUPO_WheelSpin.SpinStoppedEvent -= HandleSpinStoppedEvent;
			LUPO_WheelSpin.SpinStoppedEvent += HandleSpinStoppedEvent;

			StartCoroutine (WaitBeforeStopWheel ());
		}

		private void HandleSpinStoppedEvent (object obj, EventArgs ev) {
			//when the wheel has stopped, a number is animated
			_wheelNumbers [_wheelValue - 1].StartAnimate ();
			LUPO_Minigame2Controller.StartAnimations ();
		}

		public void StopRotateWheel (int newWheelValue) {
			//to avoid sending the results back too quickly, there's a trigger mechanism
			//the results will be send after StartSpin + server response

			_canStopSpinningWheel++;

			//when the server response is received, the handler passes a value different than 0
			//this value will be memorized for future rotations
			if (newWheelValue != 0) {
				// The timer passes 0, so the server value is kept whichever call comes first.
				_wheelValue = newWheelValue;
			}

			if (_canStopSpinningWheel == LUPO_WheelManager.SERVER_RESPONSE_AND_MIN_ROTATION) {
				//if this condition is true, it means that we waited a bit for the server response, and, also waited a bit to meet the condition that at least 1 turn was passed

				//send the results back and stop the wheel
				_wheel.StopSpin (_wheelValue);
				// Resetting the counter makes the next spin wait for both calls again.
				_canStopSpinningWheel = 0;
			}
		}

		private IEnumerator WaitBeforeStopWheel () {
			//ensures there was at least 1 turn made
			yield return new WaitForSeconds (_secondsBeforeStoppingSpin);
			StopRotateWheel (0);
		}

		private void OnDisable () {
			// Disabling resets the wheel rotation and drops the stop handler.
			_wheel.ResetWheel ();
			LUPO_WheelSpin.SpinStoppedEvent -= HandleSpinStoppedEvent;
		}

		protected override void OnDestroy () {
			base.OnDestroy ();
			LUPO_WheelSpin.SpinStoppedEvent -= HandleSpinStoppedEvent;
		}
	}
}
