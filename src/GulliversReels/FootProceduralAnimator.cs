/*
 * Drives a foot object through three procedural motions: a looping hover at its start position, a
 * smash down to an impact marker and back up, and a lift upward. A shadow made once in Init sits
 * under the impact marker, and Update narrows it as the foot moves away. Every motion is a
 * coroutine and each entry point calls StopAllCoroutines first, so only one motion runs at a time;
 * an optional callback fires at impact or when the lift ends. Init must run before the component
 * is enabled, since Update reads the shadow Init creates.
 */
using System;
using System.Collections;
using UnityEngine;
using LordeLix.GulliversReels.AppCommon;
using LordeLix.GulliversReels.Collections;

namespace LordeLix.GulliversReels
{
    public class FootProceduralAnimator : MonoSingleton<FootProceduralAnimator>
    {
        [Header(" -- CONFIG -- ")]

        [Tooltip("Wating animation offset. [Default = 0.05f]"),
        Range(0.01f, 1f)]
        [SerializeField] protected float _waitingAnimationOffset = 0.05f;

        [Tooltip("Waiting animation time for a whole loop. [Default = 3f]"),
        Range(1, 15)]
        [SerializeField] protected float _waitingAnimationTime = 3f;

        [Tooltip("_fightAnimationTime. [Default = 1f]"),
        Range(1, 5)]
        [SerializeField] protected float _fightAnimationTime = 1f;



        [Tooltip("Hit down animation time. [Default = 0.07f]"),
        Range(0.01f, 1f)]
        [SerializeField] protected float _hitDownAnimationTime = 0.07f;

        [Tooltip("Hit Up animation time. [Default = 1f]"),
        Range(0.05f, 3f)]
        [SerializeField] protected float _hitUpAnimationTime = 1f;

        [Tooltip("Waiting animation curve.")]
        [Space(15)]
        [SerializeField] protected AnimationCurve _waitingAnimationCurve;

        [Tooltip("Hit down animation curve.")]
        [Space(15)]
        [SerializeField] protected AnimationCurve _hitDownAnimationCurve;

        [Tooltip("Hit up animation curve.")]
        [SerializeField] protected AnimationCurve _hitUpAnimationCurve;

        [Tooltip("Foot render. [REQUIRED]")]
        [SerializeField] protected Renderer _renderer;

        [Tooltip("Shadow prefab. [REQUIRED]")]
        [SerializeField] protected GameObject _shadowPrefab;

        [Tooltip("Particle prefab. [REQUIRED]")]
        [SerializeField] protected GameObject _particlePrefab;

        [Tooltip("Impact marker. [REQURED]")]
        [SerializeField] protected Transform _impactMarker;

        protected GameObject _shadow;
        protected Renderer _shadowRenderer;

        protected Vector3 _defaultPosition;
        protected Vector3 _impactPointShadowScale;

        protected float _maxShadowExtendX;

        protected AppCommon.Function _callback;

        public static event FeetSmashEvent OnGulliverGroundSmash;

        protected virtual void Awake()
        {
            // The start position is the rest point that Init, the hover and the rise after a smash
            // all return to; Update stays off until Init has built the shadow.
            _defaultPosition = transform.position;

            enabled = false;
        }

        protected virtual void Update()
        {
            // Shadow width falls linearly with distance. With _maxShadowExtendX of 1, distance is
            // clamped to 0..4 and scaleX = 1 - distance / 4: at the marker the shadow keeps its
            // full impact scale, at distance 2 it is half as wide, and at 4 or more it has zero
            // width.
            var distance = Vector3.Distance(transform.position, _impactMarker.position);
            distance = Mathf.Clamp(distance, 0, _maxShadowExtendX * 4);

            var scaleX = 1 - (distance / _maxShadowExtendX / 4);

            _shadow.transform.localScale = new Vector3(_impactPointShadowScale.x * scaleX, _shadow.transform.localScale.y, _shadow.transform.localScale.z);
        }

        public virtual void Init()
        {
            transform.position = _defaultPosition;

            // The shadow is built only once; later Init calls just reset the position and restart
            // the hover.
            if (_shadow == null)
            {
                _shadow = Instantiate(_shadowPrefab, _impactMarker.position, _shadowPrefab.transform.localRotation);
                _shadow.transform.SetParent(_impactMarker, true);

                _shadowRenderer = _shadow.GetComponent<Renderer>();

                // Uses the world-space max x of both renderers' bounds and the foot's scale.
                // Example: shadow max x 2, foot max x 4, foot scale 1 gives 1 / (0.5 * 1) = 2.
                var relativeSize = 1 / (_shadowRenderer.bounds.max.x / _renderer.bounds.max.x * transform.localScale.x);

                _impactPointShadowScale = new Vector3(relativeSize, _shadow.transform.localScale.y, _shadow.transform.localScale.z);
                _shadow.transform.localScale = _impactPointShadowScale;

                // Read after the new scale is applied; Update treats four times this value as the
                // distance at which the shadow vanishes.
                _maxShadowExtendX = _shadowRenderer.bounds.max.x;
            }

            enabled = true;

            PlayWaitingLoop();
        }

        public virtual void Smash()
        {
            // Clearing the field keeps a callback stored by an earlier Smash or Quit from firing
            // on this one.
            _callback = null;

            // Halts the hover loop or any motion in progress, so the hit starts from wherever the
            // foot is now.
            StopAllCoroutines();
            StartCoroutine(DoHitAnimation());
        }

        public virtual void Smash(AppCommon.Function callback)
        {
            _callback = callback;

            StopAllCoroutines();
            StartCoroutine(DoHitAnimation());
        }

        public virtual void Quit()
        {
            _callback = null;
            
            StopAllCoroutines();
            StartCoroutine(DoQuitAnimation());
        }

        public virtual void Quit(AppCommon.Function callback)
        {
            _callback = callback;

            StopAllCoroutines();
            StartCoroutine(DoQuitAnimation());
        }

        protected virtual void PlayWaitingLoop()
        {
            StopAllCoroutines();
            StartCoroutine(DoWaitingLoop());
        }

        protected virtual void OnSmashGround(float force)
        {
            // The dust effect comes from the object pool, is placed at the foot and then parented
            // to the impact marker, keeping its world position.
            var particle = ObjectPoolManager.instance.GetObject(_particlePrefab);
            particle.transform.position = transform.position;
            particle.transform.SetParent(_impactMarker, true);
            particle.SetActive(true);

            if (OnGulliverGroundSmash != null)
            {
                // Listeners get the distance the foot fell as the force, plus a fixed 0.02f second
                // value.
                OnGulliverGroundSmash(force, 0.02f);
            }
        }

        protected virtual IEnumerator DoWaitingLoop()
        {
            var halfTime = _waitingAnimationTime / 2;

            var startPosition = transform.position;
            // The hover peak is _waitingAnimationOffset above the rest height rather than the
            // current height; each half of the loop takes half of _waitingAnimationTime.
            var endPosition = new Vector3(transform.position.x, _defaultPosition.y + _waitingAnimationOffset, transform.position.z);

            yield return transform.MoveToPosition(startPosition, endPosition, halfTime, _waitingAnimationCurve);
            yield return transform.MoveToPosition(endPosition, startPosition, halfTime, _waitingAnimationCurve);

            // Starts a fresh copy of itself instead of looping, so the hover only ends when
            // StopAllCoroutines runs.
            StartCoroutine(DoWaitingLoop());
        }

        protected virtual IEnumerator DoHitAnimation()
        {
            var startPosition = transform.position;
            var endPosition = _impactMarker.position;
            // Measured before moving; this distance is the force reported at impact.
            var distanceToImpactMarker = Vector3.Distance(startPosition, endPosition);

            yield return transform.MoveToPosition(startPosition, endPosition, _hitDownAnimationTime, _hitDownAnimationCurve);
            OnSmashGround(distanceToImpactMarker);

            // The callback runs at the moment of impact, before the foot rises back to rest and
            // resumes hovering.
            if (_callback != null)
            {
                _callback();
            }

            yield return transform.MoveToPosition(endPosition, _defaultPosition, _hitUpAnimationTime, _hitUpAnimationCurve);

            PlayWaitingLoop();
        }

        protected virtual IEnumerator DoQuitAnimation()
        {
            var startPosition = transform.position;
            // The target height mirrors the impact marker above the rest point: with rest y 5 and
            // marker y 1 the foot rises to 9. This motion passes no curve and does not restart the
            // hover afterwards.
            var offScreenPos = new Vector3(transform.position.x, _defaultPosition.y + Mathf.Abs(_impactMarker.position.y - _defaultPosition.y), transform.position.z);
            yield return transform.MoveToPosition(startPosition, offScreenPos, _hitUpAnimationTime);

            if (_callback != null)
            {
                _callback();
            }
        }
    }
}
