/*
 * Controls one Spine-animated kid character the way KK_Jerk_CharacterHandler controls its
 * character: placed on or off screen by the camera aspect in Awake, hidden with unused assets
 * released when off screen, moved by static calls through _instance, and returned to the origin
 * recorded in Awake by a delayed walk or a snap. Taps come from the static
 * KK_Kid_ClickHandler.OnPressed event and pick one of two reactions. Starting the animation named
 * at index 5 re-enables the tap button, and starting the one at index 8 plays the jump sound, so
 * that sound follows the animation rather than the tap.
 */
using System.Collections;
using LordeLix.QuaroTra.Spine.Unity;
using UnityEngine;

namespace LordeLix.QuaroTra {
    public class KK_Kid_CharacterHandler : MonoBehaviour {
        private static KK_Kid_CharacterHandler      _instance;
        [SerializeField] protected SkeletonAnimation _kidSpine;
        [SerializeField] protected MeshRenderer      _kidSpineMeshRenderer;
        [SerializeField] protected GameObject        _kidRootObject;
        [SerializeField] protected Transform         _kidOriginTargetTransform;
        /// <summary>
        /// Indexed by the integer value of KidSpineAnimations, so its order must follow that enum;
        /// indices 5 and 8 are also read directly.
        /// </summary>
        [SerializeField] protected string[]          _kidSpineAnimationNames;
        [SerializeField] protected Vector3           _offScreen;
        [SerializeField] protected Vector3           _onScreen;
        [SerializeField] protected KK_Kid_ClickHandler _kidButton;
        private Coroutine _movementCoroutine;
        /// <summary>
        /// With 1.7 as the threshold, a 16:9 screen (about 1.78) shows the kid and a 16:10 screen
        /// (1.6) does not.
        /// </summary>
        private float     _16by9 = 1.7f;

        [SerializeField] protected AudioClip _fallSFX;
        [SerializeField] protected AudioClip _jumpSFX;
        [SerializeField] protected AudioClip _stretchSFX;


        //==============================================================================
        private void Awake() {
            _instance                        = this;
            CheckAspectRatio();
            // Removing then adding leaves exactly one subscription on the static event.
            KK_Kid_ClickHandler.OnPressed    -= HandleKidPressed;
            KK_Kid_ClickHandler.OnPressed    += HandleKidPressed;
            // Recording the spot CheckAspectRatio chose makes the origin equal _onScreen or
            // _offScreen, which the hide tests rely on.
            _kidOriginTargetTransform.position = _kidRootObject.transform.position;
            if (_kidOriginTargetTransform.position == _offScreen) {
                _kidRootObject.SetActive(false);
                Resources.UnloadUnusedAssets();
                
            } else {
                _kidRootObject.SetActive(true);
                // Hooked here while visible; MoveKid hooks it when a hidden kid is shown later.
                _kidSpine.state.Start -= HandleSpineAnimationStart;
                _kidSpine.state.Start += HandleSpineAnimationStart;
            }
        }


        //==============================================================================
        private void HandleSpineAnimationStart(LordeLix.QuaroTra.Spine.AnimationState state, int trackIndex) {
            // Both checks read track 0's current entry, the only track driven here.
            if (state.GetCurrent(0).Animation.Name == _kidSpineAnimationNames[5]) {
                _kidButton.ActivateButton();
            }

            if (state.GetCurrent(0).Animation.Name == _kidSpineAnimationNames[8]) {
                IGCommon_2_48.IGB_SoundManager.PlaySFX(_jumpSFX, 0, -1, null);
            }
        }


        //==============================================================================
        private void HandleKidPressed() {
            // Above 0.5 the kid falls, rises and returns to a looping IDLE2; otherwise it
            // stretches and then loops IDLE2, so a draw of exactly 0.5 stretches.
            if (IGCommon_2_48.IG_Random.RandomFloat() > 0.5f) {
                IGCommon_2_48.IGB_SoundManager.PlaySFX(_fallSFX, 0, -1, null);
                SetKidAnimation(KidSpineAnimations.FALL, false);
                AddKidAnimation(KidSpineAnimations.RISE, false);
                AddKidAnimation(KidSpineAnimations.IDLE2, true);

            } else {
                IGCommon_2_48.IGB_SoundManager.PlaySFX(_stretchSFX, 0, -1, null);
                SetKidAnimation(KidSpineAnimations.IDLE3_STRETCH, false);
                AddKidAnimation(KidSpineAnimations.IDLE2, true);
            }
        }


        //==============================================================================
        public static void SetKidAnimation(KidSpineAnimations SpineAnimation, bool loop) {
            // SetKidAnimation replaces track 0 at once, while AddKidAnimation queues after the
            // current entry with no added delay.
            _instance._kidSpine.state.SetAnimation(0, _instance._kidSpineAnimationNames[(int)SpineAnimation], loop);
        }


        //==============================================================================
        public static void AddKidAnimation(KidSpineAnimations SpineAnimation, bool loop) {
            _instance._kidSpine.state.AddAnimation(0, _instance._kidSpineAnimationNames[(int)SpineAnimation], loop, 0);
        }


        //==============================================================================
        public static void ChangeSortingLayer(string layer, int layerOrder) {
            _instance._kidSpineMeshRenderer.sortingLayerName = layer;
            _instance._kidSpineMeshRenderer.sortingOrder     = layerOrder;
        }


        //==============================================================================
        public static void ChangeTimeScale(float timeScale) {
            _instance._kidSpine.state.TimeScale = timeScale;
        }


        //==============================================================================
        private void CheckAspectRatio() {
            if (Camera.main.aspect >= _16by9) {
                _kidRootObject.transform.position = _onScreen;
            
            } else {
                _kidRootObject.transform.position = _offScreen;
            }
        }


        //==============================================================================
        public static void MoveKid(Transform target, float speed) {
            // Showing the root and hooking the Start handler covers a kid hidden in Awake. Any
            // running walk is stopped before the teleport so it cannot pull the kid off the
            // target.
            _instance._kidRootObject.SetActive(true);
            _instance._kidSpine.state.Start -= _instance.HandleSpineAnimationStart;
            _instance._kidSpine.state.Start += _instance.HandleSpineAnimationStart;
             if (_instance._movementCoroutine != null) {
                _instance.StopCoroutine(_instance._movementCoroutine);
            }
            _instance._kidRootObject.transform.position = target.position;
            SetKidAnimation(KidSpineAnimations.IDLE2, true);
        }


        //==============================================================================
        public static void MoveKidToOrigin(float speed) {
            if (_instance._movementCoroutine != null) {
                _instance.StopCoroutine(_instance._movementCoroutine);
            }
            // The handle is kept so a later move, snap or walk can stop this one.
            _instance._movementCoroutine = _instance.StartCoroutine(_instance.Walk(_instance._kidOriginTargetTransform, speed));
        }


        //==============================================================================
        private IEnumerator Walk(Transform target, float speed) {
            // Waits a fixed 2 s, then loops WALK while MoveTowards covers speed units per second;
            // at speed 4, 2 units take about 0.5 s. Within 0.001 of the target it snaps onto it
            // and goes back to IDLE2.
            yield return new WaitForSeconds(2.0f);
            KK_Kid_CharacterHandler.SetKidAnimation(KidSpineAnimations.WALK, true);
            while (Vector3.Distance(_kidRootObject.transform.position, target.position) > 0.001f) {
                _kidRootObject.transform.position = Vector3.MoveTowards(_kidRootObject.transform.position, target.position, Time.deltaTime * speed);
                yield return null;
            }
            _kidRootObject.transform.position = target.position;
            KK_Kid_CharacterHandler.SetKidAnimation(KidSpineAnimations.IDLE2, true);
            // The kid is hidden only if the origin itself is off screen and the kid has reached
            // it.
            if (_kidOriginTargetTransform.position == _offScreen && _kidRootObject.transform.position == _offScreen) {
                _kidRootObject.SetActive(false);
                Resources.UnloadUnusedAssets();
            }
        }


        //==============================================================================
        public static void KidToOrigin() {
            if (_instance._movementCoroutine != null) {
                _instance.StopCoroutine(_instance._movementCoroutine);
            }
            // Snaps straight to the origin with no pause, applying the same off-screen hiding rule
            // as the walk.
            _instance._kidRootObject.transform.position = _instance._kidOriginTargetTransform.position;
            SetKidAnimation(KidSpineAnimations.IDLE2, true);
            if (_instance._kidOriginTargetTransform.position == _instance._offScreen) {
                _instance._kidRootObject.SetActive(false);
                Resources.UnloadUnusedAssets();
            }
        }


        //==============================================================================
        private void OnDestroy() {
            // Unhooks from the static event so it no longer calls into a destroyed instance, and
            // the Spine state is null-checked first.
            KK_Kid_ClickHandler.OnPressed -= HandleKidPressed;
        
            if (_kidSpine.state != null) {
                _kidSpine.state.Start -= HandleSpineAnimationStart;
            }
        }
    }
}
