/*
 * Controls one Spine-animated character that appears only on wide screens, reacts to taps, and can
 * be placed at a target, walked back or snapped back to its start. Awake stores the static
 * instance, puts the root at _onScreen or _offScreen by the camera's aspect, records that spot in
 * _jerkOriginTargetTransform as the origin, and hides the root when it is off screen. Taps arrive
 * through the static KK_Jerk_ClickHandler.OnPressed event and queue a random reaction, and
 * starting the animation named at index 2 re-enables the button. Every static method goes through
 * _instance, so Awake must have run first.
 */
using System.Collections;
using LordeLix.QuaroTra.Spine.Unity;
using UnityEngine;

namespace LordeLix.QuaroTra {
    public class KK_Jerk_CharacterHandler : MonoBehaviour {
        private static KK_Jerk_CharacterHandler     _instance;
        [SerializeField] protected SkeletonAnimation    _jerkSpine;
        [SerializeField] protected MeshRenderer         _jerkSpineMeshRenderer;
        [SerializeField] protected GameObject           _jerkRootObject;
        [SerializeField] protected Transform            _jerkOriginTargetTransform;
        /// <summary>
        /// Indexed by the integer value of JerkSpineAnimations, so the order of names must follow
        /// that enum.
        /// </summary>
        [SerializeField] protected string[]             _jerkSpineAnimationNames;
        [SerializeField] protected Vector3              _offScreen;
        [SerializeField] protected Vector3              _onScreen;
        [SerializeField] protected KK_Jerk_ClickHandler _jerkButton;
        private Coroutine                               _movementCoroutine;
        /// <summary>
        /// Aspect threshold: 16:9 (about 1.78) passes, while 16:10 (1.6) and 4:3 (about 1.33) do
        /// not.
        /// </summary>
        private float                                   _16by9 = 1.7f;

        [SerializeField] protected AudioClip _jumpSFX;
        [SerializeField] protected AudioClip _fallSFX;
        [SerializeField] protected AudioClip _stretchSFX;


        //==============================================================================
        private void Awake() {
            _instance = this;
            CheckAspectRatio();
            // Removing before adding keeps a single subscription on the static event even if Awake
            // runs again.
            KK_Jerk_ClickHandler.OnPressed      -= HandleJerkOnPress;
            KK_Jerk_ClickHandler.OnPressed      += HandleJerkOnPress;
            // The origin is the spot CheckAspectRatio just chose, so it equals _onScreen or
            // _offScreen exactly, which every later hide test relies on.
            _jerkOriginTargetTransform.position =  _jerkRootObject.transform.position;
            if (_jerkOriginTargetTransform.position == _offScreen) {
                _jerkRootObject.SetActive(false);
                Resources.UnloadUnusedAssets();
                
            } else {
                _jerkRootObject.SetActive(true);
                // The Start handler is hooked here while visible; MoveJerk hooks it when a hidden
                // character is shown later.
                _jerkSpine.state.Start -= HandleJerkAnimationStart;
                _jerkSpine.state.Start += HandleJerkAnimationStart;
            }
        }


        //==============================================================================
        private void HandleJerkAnimationStart(LordeLix.QuaroTra.Spine.AnimationState state, int trackIndex) {
            // Checks the current entry on track 0, the only track this class drives. When it is
            // the animation named at index 2, the tap button is re-enabled after
            // KK_Jerk_ClickHandler disabled it on release.
            if (state.GetCurrent(0).Animation.Name == _jerkSpineAnimationNames[2]) {
                _jerkButton.ActivateButton();
            }
        }


        //==============================================================================
        private void HandleJerkOnPress() {
            // The draw picks one of three reactions: below 0.33 a fall, rise and idle; from 0.33
            // to below 0.66 a stretch pose; otherwise a jump. A draw of 0.5 plays the stretch, and
            // every branch ends by queuing a looping idle.
            float rand = IGCommon_2_48.IG_Random.RandomFloat();

            if (rand < 0.33f) {
                IGCommon_2_48.IGB_SoundManager.PlaySFX(_fallSFX, 0, -1, null);
                SetJerkAnimation(JerkSpineAnimations.FALL, false);
                AddJerkAnimation(JerkSpineAnimations.RISE, false);
                AddJerkAnimation(JerkSpineAnimations.IDLE, true);

            } else if (rand >= 0.33f && rand < 0.66f) {
                IGCommon_2_48.IGB_SoundManager.PlaySFX(_stretchSFX, 0, -1, null);
                SetJerkAnimation(JerkSpineAnimations.IDLE_POSE, false);
                AddJerkAnimation(JerkSpineAnimations.IDLE, true);

            } else {
                IGCommon_2_48.IGB_SoundManager.PlaySFX(_jumpSFX, 0, -1, null);
                SetJerkAnimation(JerkSpineAnimations.IDLE_JUMP, false);
                AddJerkAnimation(JerkSpineAnimations.IDLE, true);
            }
        }


        //==============================================================================
        public static void SetJerkAnimation(JerkSpineAnimations SpineAnimation, bool loop) {
            // SetAnimation replaces whatever track 0 is playing at once, while AddJerkAnimation
            // queues behind it with no extra delay, which is how the reaction sequences chain.
            _instance._jerkSpine.state.SetAnimation(0, _instance._jerkSpineAnimationNames[(int)SpineAnimation], loop);
        }


        //==============================================================================
        public static void AddJerkAnimation(JerkSpineAnimations SpineAnimation, bool loop) {
            _instance._jerkSpine.state.AddAnimation(0, _instance._jerkSpineAnimationNames[(int)SpineAnimation], loop, 0);
        }


        //==============================================================================
        public static void ChangeSortingLayer(string layer, int layerOrder) {
            _instance._jerkSpineMeshRenderer.sortingLayerName = layer;
            _instance._jerkSpineMeshRenderer.sortingOrder     = layerOrder;
        }


        //==============================================================================
        public static void ChangeTimeScale(float timeScale) {
            _instance._jerkSpine.state.TimeScale = timeScale;
        }


        //==============================================================================
        private void CheckAspectRatio() {
            if (Camera.main.aspect >= _16by9) {
                _jerkRootObject.transform.position = _onScreen;

            } else {
                _jerkRootObject.transform.position = _offScreen;
            }
        }


        //==============================================================================
        public static void MoveJerk(Transform target, float speed) {
            // Showing the root and hooking the Start handler covers a character that Awake hid
            // without hooking it. Any walk in progress is stopped so it cannot drag the character
            // away from the target.
            _instance._jerkRootObject.SetActive(true);
            _instance._jerkSpine.state.Start -= _instance.HandleJerkAnimationStart;
            _instance._jerkSpine.state.Start += _instance.HandleJerkAnimationStart;
            if (_instance._movementCoroutine != null) {
                _instance.StopCoroutine(_instance._movementCoroutine);
            }
            _instance._jerkRootObject.transform.position = target.position;
            SetJerkAnimation(JerkSpineAnimations.IDLE, true);
        }


        //==============================================================================
        public static void MoveJerkToOrigin(float speed) {
            if (_instance._movementCoroutine != null) {
                _instance.StopCoroutine(_instance._movementCoroutine);
            }
            // Keeping the handle lets MoveJerk, JerkToOrigin or a later call stop this walk.
            _instance._movementCoroutine = _instance.StartCoroutine(_instance.Walk(_instance._jerkOriginTargetTransform, speed));
        }


        //==============================================================================
        private IEnumerator Walk(Transform target, float speed) {
            // After a fixed 2 s pause the walk animation loops while MoveTowards advances speed
            // units per second; with speed 2 and 3 units to go, the walk takes about 1.5 s. The
            // loop stops within 0.001 and snaps exactly onto the target.
            yield return new WaitForSeconds(2.0f);
            KK_Jerk_CharacterHandler.SetJerkAnimation(JerkSpineAnimations.WALK, true);
            while (Vector3.Distance(_jerkRootObject.transform.position, target.position) > 0.001f) {
                _jerkRootObject.transform.position = Vector3.MoveTowards(_jerkRootObject.transform.position, target.position, Time.deltaTime * speed);
                yield return null;
            }
            _jerkRootObject.transform.position = target.position;
            KK_Jerk_CharacterHandler.SetJerkAnimation(JerkSpineAnimations.IDLE, true);
            // The character is hidden and unused assets released only when the origin is off
            // screen and the character has arrived there, matching Awake.
            if (_jerkOriginTargetTransform.position == _offScreen && _jerkRootObject.transform.position == _offScreen) {
                _jerkRootObject.SetActive(false);
                Resources.UnloadUnusedAssets();
            }
        }
        

        //==============================================================================
        public static void JerkToOrigin() {
            // The instant counterpart of MoveJerkToOrigin: no pause or walk, and the same hiding
            // rule for an off-screen origin.
            if (_instance._movementCoroutine != null) {
                _instance.StopCoroutine(_instance._movementCoroutine);
            }
            _instance._jerkRootObject.transform.position = _instance._jerkOriginTargetTransform.position;
            SetJerkAnimation(JerkSpineAnimations.IDLE, true);
            if (_instance._jerkOriginTargetTransform.position == _instance._offScreen) {
                _instance._jerkRootObject.SetActive(false);
                Resources.UnloadUnusedAssets();
            }
        }


        //==============================================================================
        private void OnDestroy() {
            // Unhooking from the static event keeps it from invoking a handler on a destroyed
            // instance, and the Spine state is null-checked before unhooking from it.
            KK_Jerk_ClickHandler.OnPressed -= HandleJerkOnPress;
        
            if (_jerkSpine.state != null) {
                _jerkSpine.state.Start -= HandleJerkAnimationStart;
            }
        }
    }
}
