/*
 * Animates Gulliver's two legs and the line marker animators in step with reel and idle events. A
 * spin request stops all running animation, sets the markers moving and plays one large swing. The
 * idle manager's idle event starts a loop that sways the markers and plays a small swing at a
 * fixed interval, and the idle end event plays one small swing. Each swing lifts the legs and
 * brings them down, then plays a stomp sound and raises the static ground-smash event with a force
 * taken from how far the impact markers moved.
 */
using System.Collections;
using UnityEngine;
using LordeLix.GulliversReels.AppCommon;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.Collections;
using _ReelManager = LordeLix.IGCommon_2_48.IG_ReelManager;
using _IdleManager = LordeLix.IGCommon_2_48.IGB_IdleManager;
using _SoundManager = LordeLix.IGCommon_2_48.IGB_SoundManager;
using _Random = LordeLix.IGCommon_2_48.IG_Random;

namespace LordeLix.GulliversReels
{
    public class GulliverProceduralAnimator : MonoBehaviour
    {
        /// <summary>
        /// Static, so subscribers hear a smash from any instance; handlers receive the impact force
        /// and a fixed duration of 0.02.
        /// </summary>
        public static event FeetSmashEvent OnGulliverGroundSmash;

        [Tooltip("Left leg. [REQUIRED]")]
        [Header(" -- CONFIG -- ")]
        [SerializeField] protected Transform _leftLeg = null;

        [Tooltip("Left impact marker. [REQUIRED]")]
        [SerializeField] protected Transform _leftImpactMarker = null;

        [Tooltip("Right leg. [REQUIRED]")]
        [Space(15)]
        [SerializeField] protected Transform _rightLeg = null;

        [Tooltip("Right impact marker. [REQUIRED]")]
        [SerializeField] protected Transform _rightImpactMarker = null;

        [Tooltip("Spin offset degrees. [Default = 50f]")]
        [Range(0,55)]
        [SerializeField] protected float _spinLeftLegZOffset = 50;

        [Tooltip("Idle offset degrees. [Default = 10f]")]
        [Range(0, 55)]
        [SerializeField] protected float _idleLeftLegZOffset = 10;

        /// <summary>
        /// The right-leg offsets are zero or negative, the mirror of the left leg's positive ones,
        /// so the legs swing in opposite directions.
        /// </summary>
        [Tooltip("Spin offset degrees. [Default = -50f]")]
        [Range(0, -55)]
        [SerializeField] protected float _spinRightLegZOffset = -50;

        [Tooltip("Idle offset degrees. [Default = -10f]")]
        [Range(0, -55)]
        [SerializeField] protected float _idleRightLegZOffset = -10;

        [Tooltip("Swing curve.")]
        [Space(15)]
        [SerializeField] protected AnimationCurve _swingCurve = null;

        [Tooltip("Swing lift animation time. [Default = 0.2f]")]
        [Range(0.05f, 1f)] [SerializeField] protected float _swingLiftAnimationTime = 0.2f;

        [Tooltip("Swing hit animation time. [Default = 0.1f]")]
        [SerializeField]
        [Range(0.05f, 1f)]
        protected float _swingHitAnimationTime = 0.1f;

        [Tooltip("Idle animation loop time. [Default = 5f]")]
        [SerializeField]
        [Space(15)]
        [Range(2f, 20f)]
        protected float _idleAnimationLoopTime = 5f;

        [Tooltip("Line animator for the left line marker set")]
        [Header("Line Animators")]
        [SerializeField] protected Animator _leftAnim = null;

        [Tooltip("Line animator for the right line marker set")]
        [SerializeField] protected Animator _rightAnim = null;
					
					
        /// <summary>
        /// Rest rotations captured in Awake; each swing targets the rest z angle plus an offset and
        /// ends by snapping back to these.
        /// </summary>
        protected Quaternion _leftLegTRot;
        protected Quaternion _rightLegTRot;

        [SerializeField] protected AudioClip[] _stompSounds = null;

        [SerializeField] protected AudioClip _ropePull = null;
			
        protected virtual void Awake()
        {
            // Handlers are removed before being added so a repeated Awake cannot register them
            // twice.
            _ReelManager.RequestStartSpin -= HandleRequestStartSpin;
            _ReelManager.RequestStartSpin += HandleRequestStartSpin;

            _IdleManager.OnIdleAnimationEvent -= HandleIdleAnimationEvent;
            _IdleManager.OnIdleAnimationEvent += HandleIdleAnimationEvent;

            _IdleManager.OnIdleAnimationEnd -= HandleIdleAnimationEnd;
            _IdleManager.OnIdleAnimationEnd += HandleIdleAnimationEnd;

            _leftLegTRot = _leftLeg.localRotation;
            _rightLegTRot = _rightLeg.localRotation;
        }

        protected virtual void PlayStompSound()
        {
            // Picks one stomp clip by a random index in the range 0 to the array length.
            _SoundManager.PlaySFX(_stompSounds[_Random.RandomRangeInt(0, _stompSounds.Length)]);
        }

        protected virtual void OnDestroy()
        {
            _ReelManager.RequestStartSpin -= HandleRequestStartSpin;
            _IdleManager.OnIdleAnimationEvent -= HandleIdleAnimationEvent;
            _IdleManager.OnIdleAnimationEnd -= HandleIdleAnimationEnd;
        }

        /// <summary>
        /// In the lift phase each leg turns from its current rotation to rest plus its offset over
        /// _swingLiftAnimationTime, eased by _swingCurve. In the hit phase it turns back to that
        /// starting rotation over _swingHitAnimationTime. For a spin, offsets of 50 and -50 swing
        /// the legs 50 degrees apart from rest in opposite directions and back. The end rotation is
        /// set after each loop because the last evaluated time is below 1.
        /// </summary>
        protected virtual IEnumerator DoSwingAnimation(float swingLeftLeg,
            float swingRightLeg)
        {
            float elapsedTime = 0;
            float alphaProportion = 1f - (Mathf.Abs(swingLeftLeg) + Mathf.Abs(swingRightLeg)) / 110f;

            Quaternion leftLegStartLocalRot = _leftLeg.localRotation;
            Quaternion leftLegEndLocalRot = Quaternion.Euler(new Vector3(0, 0,
                _leftLegTRot.eulerAngles.z + swingLeftLeg));

            Quaternion rightLegStartLocalRot = _rightLeg.localRotation;
            Quaternion rightLegEndLocalRot = Quaternion.Euler(new Vector3(0, 0,
                _rightLegTRot.eulerAngles.z + swingRightLeg));
				
            _SoundManager.PlaySFX(_ropePull);

            do
            {
                float evalTime = elapsedTime / _swingLiftAnimationTime;
					
                _leftLeg.localRotation = Quaternion.Lerp(leftLegStartLocalRot,
                    leftLegEndLocalRot, _swingCurve.Evaluate(evalTime));

                _rightLeg.localRotation = Quaternion.Lerp(rightLegStartLocalRot,
                    rightLegEndLocalRot, _swingCurve.Evaluate(evalTime));

                elapsedTime += Time.deltaTime;
                yield return null;
            } while (elapsedTime < _swingLiftAnimationTime);

            _leftLeg.localRotation = leftLegEndLocalRot;
            _rightLeg.localRotation = rightLegEndLocalRot;

            elapsedTime = 0;
            // The marker positions are sampled after the lift, so the force below measures only
            // movement during the hit phase.
            Vector3 rightImpactStart = _rightImpactMarker.position;
            Vector3 leftImpactStart = _leftImpactMarker.position;
				
            do
            {
                float evalTime = elapsedTime / _swingHitAnimationTime;


                _leftLeg.localRotation = Quaternion.Lerp(leftLegEndLocalRot,
                    leftLegStartLocalRot, _swingCurve.Evaluate(evalTime));

                _rightLeg.localRotation = Quaternion.Lerp(rightLegEndLocalRot,
                    rightLegStartLocalRot, _swingCurve.Evaluate(evalTime));

                elapsedTime += Time.deltaTime;
                yield return null;
            } while (elapsedTime < _swingHitAnimationTime);

            // If this swing began partway through an interrupted one, the hit phase returns to
            // that partial pose, so the legs are snapped to rest here.
            _leftLeg.localRotation = _leftLegTRot;
            _rightLeg.localRotation = _rightLegTRot;

            // The average world-space distance the two impact markers moved during the hit phase.
            float impactForce = ((rightImpactStart - _rightImpactMarker.position).magnitude + (leftImpactStart - _leftImpactMarker.position).magnitude) / 2f;
            PlayStompSound();

            if (OnGulliverGroundSmash != null)
            {
                OnGulliverGroundSmash(impactForce, 0.02f);
            }
        }

        protected virtual IEnumerator DoIdleLoop()
        {
            while (true)
            {
                SwayLineMarkers();
                // The swing runs as a separate coroutine, so the wait measures the interval from
                // the start of one swing to the start of the next.
                StartCoroutine(DoSwingAnimation(_idleLeftLegZOffset, _idleRightLegZOffset));
                yield return new WaitForSeconds(_idleAnimationLoopTime);
            }
        }

        protected virtual void HandleRequestStartSpin(object sender,
            IG_Event_ReelStartSpinArgs args)
        {
            // Stops the idle loop and any swing in progress, so the spin swing starts from the
            // legs' current pose.
            StopAllCoroutines();
            SpinLineMarkers();
            StartCoroutine(DoSwingAnimation(_spinLeftLegZOffset, _spinRightLegZOffset));
        }

        protected virtual void HandleIdleAnimationEvent(IG_Event_IdleAnimationEvent args)
        {

            // Only the IDLE_ANIMATION event type starts the loop; other idle event types are
            // ignored.
            if (args.EventType == IG_IdleEventType.IDLE_ANIMATION)
            {
                StopAllCoroutines();
                StartCoroutine(DoIdleLoop());
            }
        }

        protected virtual void HandleIdleAnimationEnd(IG_Event_IdleAnimationEvent args)
        {
            // Ends the idle loop and plays a single small swing without changing the marker
            // triggers.
            StopAllCoroutines();
            StartCoroutine(DoSwingAnimation(_idleLeftLegZOffset, _idleRightLegZOffset));
        }


        protected virtual void SwayLineMarkers()
        {
            ResetLineMarkerTriggers();

            _leftAnim.SetTrigger("Idle Sway");
            _rightAnim.SetTrigger("Idle Sway");
        }

        protected virtual void StopLineMarkers()
        {
            ResetLineMarkerTriggers();

            _leftAnim.SetTrigger("Idle");
            _rightAnim.SetTrigger("Idle");
        }

        protected virtual void SpinLineMarkers()
        {
            ResetLineMarkerTriggers();

            _leftAnim.SetTrigger("Move");
            _rightAnim.SetTrigger("Move");
        }

        /// <summary>
        /// Clears every pending trigger on both animators before a new one is set, so an earlier
        /// trigger that was not yet used cannot fire after the new one.
        /// </summary>
        protected virtual void ResetLineMarkerTriggers()
        {
            _leftAnim.ResetTrigger("Idle");
            _leftAnim.ResetTrigger("Move");
            _leftAnim.ResetTrigger("Idle Sway");
            _rightAnim.ResetTrigger("Idle");
            _rightAnim.ResetTrigger("Move");
            _rightAnim.ResetTrigger("Idle Sway");
        }
    }
}
