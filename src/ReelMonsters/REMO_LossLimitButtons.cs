/*
 * Replaces the base button's Flash coroutine with a pulse. While highlighted, each frame eases the
 * scale toward the start scale times a sine-driven factor, with the phase offset by world position
 * so buttons in different places pulse out of step. When the highlight ends, it restores the start
 * scale, updates the sprite and fades the button in or out depending on whether it is active.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_LossLimitButtons : IGB_AutospinLimitsButton
	{
		[SerializeField] private Vector3 _startScale = Vector3.zero;

		[Header("Animation Settings")]
		[SerializeField] private float _xPositionOffset = 0;
		[SerializeField] private float _yPositionOffset = 0;
		[SerializeField] private float _cycleOffset = 0;
		[SerializeField] private float _scaleMin = 0f;
		[SerializeField] private float _pulseSize = 0.4f;
		[SerializeField] private float _pulseSpeed = 10f;
		[SerializeField] private float _lerpSpeed = 20f;
		[SerializeField] private float _scaleMax = 1f;

		#region Protected Methods
		protected override IEnumerator Flash (float timer = 0.3f)
		{
			while (_highlight)
			{
				float _offset = _cycleOffset
				    + (transform.position.x * _xPositionOffset)
				    + (transform.position.y * _yPositionOffset);

				// Example with the default settings: a sine of 1 gives 1 + clamp(0.4, 0, 1) = 1.4
				// times the start scale. Negative sine values clamp to 0, so the button never
				// drops below its start scale.
				transform.localScale = Vector3.Lerp (transform.localScale, _startScale * (1f +  Mathf.Clamp ((Mathf.Sin ((_offset + Time.time) * _pulseSpeed) * _pulseSize), _scaleMin, _scaleMax)), Mathf.Clamp01 (Time.deltaTime * _lerpSpeed));
				yield return null;
			}

			transform.localScale = _startScale;

			SpriteChangeActive();

			if (_isActive) {
				FadeInButton();
			} else {
				FadeOutButton();
			}
		}
		#endregion
	}
}
