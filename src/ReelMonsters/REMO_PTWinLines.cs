/*
 * Animates a row of counter sprites as a repeating wave. Each enable caches each counter's
 * SpriteRenderer and restarts a looping coroutine. That coroutine starts one bounce per counter,
 * half a bounce apart, then pauses before the next cycle. Each bounce drives scale from the bounce
 * curve and colour from the gradient across the curve's length.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_PTWinLines : MonoBehaviour
	{
		#region Inspector Variables
		[SerializeField] protected Transform[] _counters = null;
		[SerializeField] protected AnimationCurve _bounceCurve = AnimationCurve.Linear(0f, 1f, 0.2f, 1f);
		[SerializeField] protected float _cycleDelayTime = 1f;
		[SerializeField] protected Gradient _gradient = null;
		#endregion

		#region Private Variables.
		protected SpriteRenderer[] _renderers;
		#endregion

		#region Monobehaviour Methods.
		protected void OnEnable()
		{
			// The cache is rebuilt only when it is missing or the counter count has changed. Each
			// counter is expected to carry a SpriteRenderer, because AnimateSingleCounter sets its
			// colour.
			if ((_renderers == null) || (_renderers.Length != _counters.Length))
			{
				_renderers = new SpriteRenderer[_counters.Length];
				for (int ind = 0; ind < _renderers.Length; ind++)
				{
					_renderers[ind] = _counters[ind].GetComponent<SpriteRenderer>();
				}
			}

			// Stopping all coroutines first means a repeated enable never leaves an earlier wave
			// loop or bounce running alongside the new one.
			StopAllCoroutines();
			StartCoroutine("AnimateCounters");
		}
		#endregion

		#region Animation Methods.
		protected IEnumerator AnimateCounters()
		{
			// Set initial scales.
			foreach (Transform counter in _counters)
			{
				counter.localScale = Vector3.one * _bounceCurve.Evaluate(0);
			}

			// The cycle length is the time of the curve's last key. With the default curve that is
			// 0.2 s, so counters start 0.1 s apart.
			float totalTime = _bounceCurve.keys[_bounceCurve.length - 1].time;

			// Example: with three counters and the default curve, bounces start at 0, 0.1 and 0.2
			// s; the loop then waits another 0.1 s plus the 1 s cycle delay, so the next cycle
			// starts at 1.3 s.
			while (enabled)
			{
				// Start each counter's animation, staggered by half the cycle, with a pause between cycles.
				for (int ind = 0; ind < _counters.Length; ind++)
				{
					StartCoroutine(AnimateSingleCounter(_counters[ind], _renderers[ind], totalTime));
					yield return new WaitForSeconds(totalTime / 2);
				}
				yield return new WaitForSeconds(_cycleDelayTime);
			}
		}

		protected IEnumerator AnimateSingleCounter(Transform counter, SpriteRenderer renderer, float totalTime)
		{
			float time = 0;
			// The do-while samples at time 0 before advancing. The closing lines pin the exact end
			// values, because frame steps rarely land exactly on totalTime.
			do
			{
				counter.localScale = Vector3.one * _bounceCurve.Evaluate(time);
				renderer.color = _gradient.Evaluate(time / totalTime);
				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			} while (time <= totalTime);

			counter.localScale = Vector3.one * _bounceCurve.Evaluate(totalTime);
			renderer.color = _gradient.Evaluate(1);
		}
		#endregion
	}
}
