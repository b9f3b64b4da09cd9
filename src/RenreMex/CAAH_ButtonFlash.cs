/*
 * Pulses a button's local scale every frame around the scale it had in Awake. IdleAnimationBegin
 * switches to a strong pulse and IdleAnimationEnd snaps back to the start scale with a gentler
 * pulse. Until one of them runs, size and speed are zero, so the scale eases to _startScale times
 * 1 plus the zero offset clamped to [_scaleMin, _scaleMax].
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_ButtonFlash : IGB_IdleAnimationResponder
	{
		protected Vector3 _startScale;
		
		[SerializeField]
		protected float _pulseSize = 0.4f;
		[SerializeField]
		protected float _pulseSpeed = 10f;
		
		[SerializeField]
		protected float _idlePulseSize = 0.2f;
		[SerializeField]
		protected float _idlePulseSpeed = 5f;
		
		[SerializeField]
		protected float _lerpSpeed = 20f;

		[SerializeField] [Header ("Animation Settings")]
		protected float _xPositionOffset;
		[SerializeField]
		protected float _yPositionOffset;
		[SerializeField]
		protected float _cycleOffset;
		[SerializeField]
		protected float _scaleMax = 1f;


		protected float _currentPulseSpeed;
		protected float _currentPulseSize;
		[SerializeField]
		protected float _scaleMin;
		
		private bool _start = true;
		private float _offset;


		protected override void Awake () {
			base.Awake ();
			_startScale = transform.localScale;
		}

		protected virtual void OnEnable () {
		}
		
		protected override void IdleAnimationBegin () {
			_currentPulseSize = _pulseSize;
			_currentPulseSpeed = _pulseSpeed;
		}

		protected override void IdleAnimationEnd () {
			transform.localScale = _startScale;
			_currentPulseSize = _idlePulseSize;
			_currentPulseSpeed = _idlePulseSpeed;
		}

		protected virtual void Update () {
			// The offset depends on world position, so buttons at different places pulse out of
			// step with each other.
			_offset = _cycleOffset + (transform.position.x * _xPositionOffset) + (transform.position.y * _yPositionOffset);
			// Example: offset 0, speed 10, size 0.4, clamp [0, 1]. The sine term swings from -0.4
			// to 0.4, the clamp cuts it to 0 to 0.4, so the target scale runs from 1x to 1.4x with
			// the lower half flattened. The Lerp factor is deltaTime times 20 capped at 1, about
			// 0.33 per frame at 60 fps.
			transform.localScale = Vector3.Lerp (transform.localScale, _startScale * (1f + Mathf.Clamp (Mathf.Sin ((_offset + Time.time) * _currentPulseSpeed) * _currentPulseSize, _scaleMin, _scaleMax)), Mathf.Clamp01 (Time.deltaTime * _lerpSpeed));
		}
	}

}
