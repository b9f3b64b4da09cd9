/*
 * Drives one pooled wheel segment: it shows its multiplier, plays its idle animation from a random
 * start time, ticks a sound as it passes a fixed angle, and plays a win when the wheel stops on
 * its index. InitializeSegment must run first to set the location and multiplier that WheelStop
 * compares against and reports. The subscriptions to the spinner stop event and the manager start
 * event last from OnEnable to OnDisable. The static AnimEneded event announces each finished win
 * animation with its location and multiplier.
 */
using LordeLix.IGCommon_2_48;
using System;
using System.Collections;
using UnityEngine;

namespace LordeLix.JackpotJello {

	public class JELL_W_Segment : MonoBehaviour {

		#region Fields

		#region Constants

		protected const float _emissionRate = 7f;

		#endregion



		#region Serialized Fields

		[SerializeField]
		protected Animator _anim;

		[SerializeField]
		protected AnimationClip _idle;

		[SerializeField]
		protected AnimationClip _winAnim;

		[SerializeField]
		protected TextMesh _multi;

		#endregion



		#region Protected Fields

		protected int _location;
		protected int _multiWin;

		protected bool _pastTop;

		#endregion



		#region Public Fields

		public static event EventHandler<JELL_W_Event_SegmentAnimEnd> AnimEneded;

		#endregion



		#region Serialized Fields

		[SerializeField]
		protected AudioClip _tick;

		[SerializeField]
		protected AudioClip _winSound;

		[SerializeField]
		protected ParticleSystem _sparkles;

		#endregion



		#region Protected Fields

		protected Vector3 _offScreenPos = new Vector3(99f, 99f, 0f);

		#endregion



		#region Serialized Fields

		// size of text when using a single character 
		[SerializeField]
		protected float _baseSize = 0.005f;

		// size of text at minimum size 
		[SerializeField]
		protected float _minSize = 0.0033f;

		// number of characters that will (nearly) fit on the segment, Ie 2,500x = 5 characters 
		[SerializeField]
		protected int _fittingCharacterCount = 2;

		#endregion



		#region Protected Fields

		protected float _scale = 0.00055f;
		protected float _segmentSize = 45f;

		#endregion

		#endregion



		#region Methods

		#region Unity Methods

		protected void OnEnable() {
			// With the defaults this gives 0.005 / 2 = 0.0025. JELL_W_SegmentManager activates the
			// tile before calling InitializeSegment, so this value is already set when ScaleText
			// reads it.
			_scale = _baseSize / _fittingCharacterCount;
		
			// Removing the handler before adding it keeps a single subscription even if the
			// handler is still attached.
			JELL_ProceduralSpinner.OnStopSpin -= WheelStop;
			JELL_ProceduralSpinner.OnStopSpin += WheelStop;

			JELL_W_Manager.StartSpin -= HandleStartSpin;
			JELL_W_Manager.StartSpin += HandleStartSpin;

			_sparkles.SetEmissionRate(0f);
		}

		protected void Update() {
			// The tick window ends at half a segment (22.5 degrees) and starts earlier the faster
			// the spinner turns, so larger frame steps still land inside it. For example, a speed
			// times deltaTime of 0.05 opens the window from 17.5 degrees.
			if (transform.eulerAngles.z > _segmentSize * 0.5 - JELL_ProceduralSpinner.GetCurrentSpeed * Time.deltaTime * 100f) {
				if (transform.eulerAngles.z < _segmentSize * 0.5 && !_pastTop) {
					IGB_SoundManager.PlaySFX(_tick);
					_pastTop = true;
				}
			}
			// _pastTop is re-armed only once the angle wraps above 300 degrees, which limits the
			// tick to once per pass.
			if (transform.eulerAngles.z > 300f) {
				_pastTop = false;
			}
		}

		protected virtual void HandleStartSpin(object sender, JELL_W_Event_StartSpin e) {
			_sparkles.SetEmissionRate(_emissionRate);
		}

		protected void WheelStop(object sender, JELL_W_Event_ProceduralSpinnerStop evt) {
			// Only the segment whose location matches the stopped index plays the win.
			if (evt.index == _location) {
				_anim.SetInteger("State", 1);
				StartCoroutine(HoldForAnim());

				IGB_SoundManager.PlaySFX(_winSound);
			}
		}

		private IEnumerator HoldForAnim() {
			// Waits for the length of the win clip before raising AnimEneded, which JELL_W_UI uses
			// to start counting up the win.
			yield return new WaitForSeconds(_winAnim.length);
			if (AnimEneded != null) {
				AnimEneded(this, new JELL_W_Event_SegmentAnimEnd(_location, _multiWin));
			}
		}

		#endregion



		#region Public Methods

		public void InitializeSegment(int location, int multi) {
			_location = location;
			_multiWin = multi;
			_multi.text = string.Format("{0}\nx", multi);
			_sparkles.SetEmissionRate(0f);

			_multi.ScaleText(_baseSize, _minSize, _scale, _fittingCharacterCount);

			// play a random time through the animation to randomize 
			_anim.Play(_idle.name, 0, IG_Random.RandomRangeFloat(0f, _idle.length));
		}

		protected void OnDisable() {
			JELL_ProceduralSpinner.OnStopSpin -= WheelStop;
			JELL_W_Manager.StartSpin -= HandleStartSpin;
		}

		public void ResetTile() {
			_anim.SetInteger("State", 0);
			transform.position = _offScreenPos;
			_sparkles.SetEmissionRate(0f);
		}

		#endregion

		#endregion

	}

}
