/*
 * Spins a decorative object all the time it is enabled, and speeds it up each time the button is
 * released. A coroutine started in OnEnable turns the object every frame by a base speed plus a
 * boost that decays over time. MouseReleased adds to that boost, up to a cap. OnEnable restores
 * the starting angle captured in Awake, so each showing begins from the same pose.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.JackpotJello {

	public class JELL_PT_GambleSpinner : IGB_Button {

		#region Fields

		#region Serialized Fields

		[SerializeField]
		protected GameObject _spinner;


		// Speed the spinner rotates 
		[SerializeField]
		protected float _baseSpeed = 1.5f;

		// Multiplier for the reduce speed as time increases 
		[SerializeField]
		protected float _reduceSpeed = 1.5f;

		// Speed added when the button is clicked 
		[SerializeField]
		protected float _addOnSpeed = 10.5f;

		// Maximum speed the spinner can spin at  
		[SerializeField]
		protected float _cappedSpeed = 300f;

		#endregion



		#region Protected Fields

		/// <summary>
		/// Z angle read once in Awake and restored on every enable.
		/// </summary>
		protected float _baseZrotation;

		protected float _boostSpeed;

		// Slowness at the top speed of the spinner 
		protected float _reduxShift = 0.3f;

		protected IEnumerator UpdateLooper;

		#endregion

		#endregion



		#region Methods

		#region Unity Methods

		protected override void Awake() {
			_baseZrotation = _spinner.transform.eulerAngles.z;
			_boostSpeed = 0f;
			base.Awake();
		}

		protected override void OnEnable() {
			_spinner.transform.eulerAngles = new Vector3(0f, 0f, _baseZrotation);
			_boostSpeed = 0f;

			// A loop left over from an earlier enable is stopped first, so a second loop is not
			// stacked on top of it.
			if (UpdateLooper != null) {
				StopCoroutine(UpdateLooper);
				UpdateLooper = null;
			}

			UpdateLooper = UpdateLoop();
			StartCoroutine(UpdateLooper);
			base.OnEnable();
		}

		protected void OnDisable() {
			if (UpdateLooper != null)
				StopCoroutine(UpdateLooper);

			UpdateLooper = null;
		}

		protected IEnumerator UpdateLoop() {
			do {
				_spinner.transform.eulerAngles = new Vector3(0f, 0f, _spinner.transform.eulerAngles.z - 
																	(_baseSpeed + _boostSpeed) * Time.deltaTime);

				if (_boostSpeed > 0f) {
					// The decay grows with the boost itself, so fast spins slow quickly. With a
					// boost of 10.5 and a 0.02 s frame, the boost drops by 0.02 * (1.5 + 10.5 *
					// 0.3) = 0.093.
					_boostSpeed -= Time.deltaTime * (_reduceSpeed + _boostSpeed * _reduxShift);
				} else if (_boostSpeed < 0f) {
					// A decay step that overshoots below zero is cleared here on the next frame.
					_boostSpeed = 0f;
				}

				yield return new WaitForEndOfFrame();
			} while (gameObject.activeSelf == true);
		}

		#endregion



		#region Protected Methods

		protected override void MouseReleased() {
			base.MouseReleased();
			_boostSpeed += _addOnSpeed;

			if (_boostSpeed > _cappedSpeed) {
				_boostSpeed = _cappedSpeed;
			}
		}

		#endregion

		#endregion

	}

}
