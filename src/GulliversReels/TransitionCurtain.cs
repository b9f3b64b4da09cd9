/*
 * Plays a dust-cloud transition: each cloud in _dustParticles fades in, spins, grows and pulses,
 * then shrinks away, and the container is hidden once the last cloud has finished. DoAnimation
 * starts the clouds one by one with small random gaps and calls the callback once all are started.
 * After half of _transitionLength it sets _isStopping, which the cloud coroutines poll to begin
 * their exit. _completedAnimation counts finished clouds and is reset on each Play.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
	public class TransitionCurtain : MonoBehaviour
	{
		[Header(" -- CONFIG -- ")]

		[Tooltip("Effect length. [Defaul = 0.9f]"),
		Range(0, 1.5f)]
		[SerializeField] protected float _transitionLength = 0.9f;

		[Tooltip("Scale lenght. [Default = 0.15f]"),
		Range(0, 0.5f)]
		[SerializeField] protected float _scaleLength = 0.15f;

		[Tooltip("Scale start offset lenght. [Default = 0.03f]"),
		Range(0, 0.05f)]
		[SerializeField] protected float _scaleStartOffsetMax = 0.03f;

		[Tooltip("Pulse lenght. [Default = 0.03f]"),
		Range(0, 0.5f)]
		[SerializeField] protected float _pulseLength = 0.03f;

		[Tooltip("Particle expanded scale. [Default = 7f]"),
		Range(1, 10)]
		[SerializeField] protected float _particleExpandedScale = 7f;

		[Tooltip("Particle shrinked scale. [Default = 4.7f]"),
		Range(1, 5)]
		[SerializeField] protected float _particleShrinkedScale = 4.7f;

		[Tooltip("Container. [REQUIRED]")]
		[SerializeField] protected GameObject _container;

		[Tooltip("Dust Paticles. [REQUIRED]")]
		[SerializeField] protected Renderer[] _dustParticles;

		protected AppCommon.Function _callback;

		protected bool _isStopping;

		protected int _completedAnimation;

		[SerializeField]	protected AudioClip _transitionOut;

		protected Color _fullColor = new Color(1, 1, 1, 1);
		protected Color _fadedColor = new Color(1, 1, 1, 0);

		public virtual void Play(AppCommon.Function callback)
		{
			_callback = callback;
			_isStopping = false;
			_completedAnimation = 0;

			_container.SetActive(true);

			// A new Play cancels the previous run, including any cloud coroutines still pulsing.
			StopAllCoroutines();
			StartCoroutine(DoAnimation());
		}

		protected virtual IEnumerator DoAnimation()
		{
			IGB_SoundManager.PlaySFX(_transitionOut);
			
			var elapsedTime = 0f;

			var halfTime = _transitionLength / 2;

			var expandedScale = new Vector3(_particleExpandedScale, _particleExpandedScale, _particleExpandedScale);
			var shrinkedScale = new Vector3(_particleShrinkedScale, _particleShrinkedScale, _particleShrinkedScale);

			// Hide all particle
			for (int i = 0; i < _dustParticles.Length; i++)
				_dustParticles[i].gameObject.SetActive(false);

			// Animate individual particle separatedly
            for (int i = 0; i < _dustParticles.Length; i++)
            {
                StartCoroutine(AnimateIndividualCloud(_dustParticles[i], expandedScale, shrinkedScale, _scaleLength));
                // Each gap is random between 0 and _scaleStartOffsetMax and counts towards
                // elapsedTime.
                var randomStartTime = IG_Random.RandomRangeFloat(0, _scaleStartOffsetMax);
                elapsedTime += randomStartTime;
                yield return new WaitForSeconds(randomStartTime);
            }

			_callback();

			// Stagger time counts towards the half. With _transitionLength 0.9, halfTime is 0.45,
			// so gaps totalling 0.1 leave about 0.35 s of frame-by-frame waiting. The loop runs at
			// least one frame even if halfTime has already passed.
			do
			{
				elapsedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			} while (elapsedTime < halfTime);

			_isStopping = true;
		}

		protected virtual IEnumerator AnimateIndividualCloud(Renderer cloud, Vector3 expandedScale, Vector3 shrinkedScale, float scaleTime)
		{
			StartCoroutine(cloud.LerpColor("_Color", _fadedColor, _fullColor, scaleTime));

			StartCoroutine(cloud.transform.ContantRotateOverTime(IG_Random.RandomRangeFloat(-360, 360),
				_transitionLength));

			cloud.gameObject.SetActive(true);

			yield return cloud.transform.ScaleAnimate(Vector3.zero, expandedScale, scaleTime);

			// _isStopping is checked only after a full shrink-and-expand pair, so a cloud may keep
			// pulsing for up to twice _pulseLength after the flag is set.
			do {
				yield return cloud.transform.ScaleAnimate(expandedScale, shrinkedScale, _pulseLength);
				yield return cloud.transform.ScaleAnimate(shrinkedScale, expandedScale, _pulseLength);
			}
			while (_isStopping == false);
			
			StartCoroutine(cloud.LerpColor("_Color", _fullColor, _fadedColor, scaleTime));



			yield return cloud.transform.ScaleAnimate(expandedScale, Vector3.zero, scaleTime);

			// Scale is forced to exactly zero once the shrink finishes.
			cloud.transform.localScale = Vector3.zero;

			_completedAnimation++;

			cloud.gameObject.SetActive(false);

			// Whichever cloud brings the count up to the number of clouds hides the container.
			if (_completedAnimation == _dustParticles.Length)
			{
				_container.SetActive(false);
			}
		}
	}
}
