/*
 * Pulses the object's scale between 1 and 1 + 2/_curveHeight every two seconds, which is 1.0 to
 * 1.1 by default.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
	public class KK_SpeechTextPulser : MonoBehaviour 
	{
		[SerializeField]
		protected float _curveHeight = 20f;

		protected void Update()
		{
			transform.localScale = Vector3.one * (1 + ((-Mathf.Cos(Time.time * Mathf.PI) + 1) / _curveHeight));
		}
	}
} // namespace LordeLix.QuaroTra
