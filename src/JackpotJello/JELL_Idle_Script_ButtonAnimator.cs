/*
 * Pulses the object's scale during the first idle stage. A timer cycles from 0 to 1 every second
 * and is mapped through _curve times _curveScale. The result is clamped between _scaleMin and
 * _scaleMax and applied to all three axes.
 */
using UnityEngine;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// Be warned this will only work with the Spin Button.
    /// </summary>
    public sealed class JELL_Idle_Script_ButtonAnimator : JELL_Idle_ScriptTrigger
	{
		
		[SerializeField]
		private float _pulseSpeed = 10f;
		private float _time;
		[SerializeField]
		private float _scaleMax = 1.4f;
		[SerializeField]
		private float _scaleMin = 0.7f;
		[SerializeField]
		private float _curveScale = 1;
		
		[SerializeField]
		private AnimationCurve _curve;
		protected override void StageOne ()
		{
			_time += Time.deltaTime;
			
			// The timer wraps after 1 second, so only the part of the curve between times 0 and 1
			// is sampled.
			if( _time > 1f)
			{
				_time = 0;
			}
			
			// For example, a curve value of 1.6 with _curveScale 1 clamps to 1.4, and 0.5 clamps
			// to 0.7.
			float _scale = Mathf.Clamp (_curve.Evaluate(_time) * _curveScale , _scaleMin, _scaleMax);
			
			transform.localScale = new Vector3(_scale, _scale, _scale);
		}
	}
}
