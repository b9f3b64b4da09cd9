/*
 * Animates the exit confirmation panel. On enable it fades an overlay in and slides two hand
 * objects from their hidden to their display positions, while a looping routine plays a bounce
 * sound and fires the animator's Attract trigger. ClosePanel reverses the slide and fade, stops
 * the sound loop, returns the game from the exit state to the main game and deactivates the panel.
 * The intro and outro run as coroutines on this component, but the sound loop runs through the
 * main game's remote coroutine calls, so StopAllCoroutines here does not end it.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;
using _MainGame = LordeLix.IGCommon_2_48.IG_MainGame;
using _SoundManager = LordeLix.IGCommon_2_48.IGB_SoundManager;
using _AutospinManager = LordeLix.IGCommon_2_48.IG_AutospinManager;

namespace LordeLix.GulliversReels
{
    public class ExitPanelProceduralAnimator : MonoBehaviour
    {
        [Tooltip("Overlay.")]
        [Header(" -- CONFIG -- ")]
        [SerializeField] protected Renderer _overlayRenderer = null;

        [Tooltip("Fade animation time. [Default = 0.5f]")]
        [SerializeField] protected float _fadeTime = 0.5f;

        [Tooltip("Exit menu hand. [REQUIRED]")]
        [Space(15)]
        [SerializeField] protected Transform _exitHand = null;

        [Tooltip("Exit hand hidden position.")]
        [SerializeField] protected Vector3 _exitHandHiddenPosition = Vector3.zero;

        [Tooltip("Exit hand display position.")]
        [SerializeField] protected Vector3 _exitHandDisplayPosition = Vector3.zero;

        [Tooltip("Stay hand. [REQUIRED]")]
        [Space(15)]
        [SerializeField] protected Transform _stayHand = null;

        [Tooltip("Stay hand hidden position.")]
        [SerializeField] protected Vector3 _stayHandHiddenPosition = Vector3.zero;

        [Tooltip("Stay hand display position.")]
        [SerializeField] protected Vector3 _stayHandDisplayPosition = Vector3.zero;

        [Tooltip("Animation curve. [REQUIRED]")]
        [Space(15)]
        [SerializeField] protected AnimationCurve _openAnimCurve = null;

        [Tooltip("Animation curve. [REQUIRED]")]
        [SerializeField] protected AnimationCurve _closeAnimCurve = null;

        [SerializeField] protected AnimationClip _idle = null;

        [SerializeField] protected AnimationClip attract = null;

        [SerializeField] protected AnimationClip press = null;

        /// <summary>
        /// Handle to the attract sound routine started through the main game, kept so it can be
        /// stopped later; it is null after ClosePanel.
        /// </summary>
        protected IEnumerator SoundLoop;

        /// <summary>
        /// White with zero alpha: the overlay's starting colour for the intro and its end colour
        /// for the outro.
        /// </summary>
        protected Color _fadedColor = new Color(1, 1, 1, 0);

        [SerializeField] protected AudioClip _bounceSound = null;

        [SerializeField] protected float _delayTime = 1f;

        [SerializeField] protected Animator _anim = null;

        protected virtual void OnEnable() {

            SetUpIntroAnim();

            // Stops the loop left over from an earlier enable so it does not keep running
            // alongside the new one.
            if (SoundLoop != null) {
                _MainGame.RemoteStopCoroutine(SoundLoop);
            }
            SoundLoop = SoundAttractLoop();
            _MainGame.RemoteStartCoroutine(SoundLoop);
        }

        /// <summary>
        /// The first Attract comes after two idle clip lengths, then repeats every four idle
        /// lengths plus one press and one attract length. With idle 1s, press 0.5s and attract
        /// 0.5s, that is at 2s and then every 5s. The loop ends when the check after a repeat finds
        /// the panel inactive, or when ClosePanel stops it.
        /// </summary>
        protected virtual IEnumerator SoundAttractLoop() {

            //First Attract
            yield return new WaitForSeconds(_idle.length * 2);

            _SoundManager.PlaySFX(_bounceSound, _delayTime);
            _anim.SetTrigger("Attract");

            do {
                yield return new WaitForSeconds(_idle.length * 4 + (press.length + attract.length));
                _SoundManager.PlaySFX(_bounceSound , _delayTime);
                _anim.SetTrigger("Attract");
            } while (gameObject.activeSelf);
				
        }

        protected virtual void SetUpIntroAnim() {

            // Stops any intro or outro still running on this component before restarting from the
            // hidden pose.
            StopAllCoroutines();
            _overlayRenderer.material.SetColor("_Color", _fadedColor);
					
            _exitHand.localPosition = _exitHandHiddenPosition;
            _stayHand.localPosition = _stayHandHiddenPosition;
				
        // The hands are placed at their hidden positions first, so the intro always covers the
        // full distance while the overlay goes from transparent to white.
        StartCoroutine(Fade(
            _exitHand.localPosition,
            _exitHandDisplayPosition,
            _stayHand.localPosition,
            _stayHandDisplayPosition,
            Color.white,
            _openAnimCurve));
        }
				
        protected virtual void SetUpOutroAnim() {

            StopAllCoroutines();
			
        // Starts from wherever the hands are now, so closing during the intro reverses from that
        // point; ResetStates runs once the fade ends.
        StartCoroutine(CloseFade(
            _exitHand.localPosition,
            _exitHandHiddenPosition,
            _stayHand.localPosition,
            _stayHandHiddenPosition,
            _fadedColor,
            _closeAnimCurve,
            ResetStates));
        }

        /// <summary>
        /// The overlay colour moves linearly with time from its current material colour, while the
        /// hands follow the curve. With _fadeTime 0.5 and 0.25s elapsed, evalTime is 0.5, the
        /// colour is halfway and each hand sits at curve(0.5) along its path. The final values are
        /// set after the loop because the last evaluated time is below 1.
        /// </summary>
        protected virtual IEnumerator Fade(Vector3 exitHandStartPos,
            Vector3 exitHandEndPos,
            Vector3 stayHandStartPos,
            Vector3 stayHandEndPos,
            Color endColor,
            AnimationCurve curve) {

            float elapsedTime = 0;
            Color _matColour = _overlayRenderer.material.GetColor("_Color");
            Color _startColour = _matColour;
            do {
                float evalTime = elapsedTime / _fadeTime;
                _matColour = Color.Lerp(_startColour, endColor, evalTime);

                _overlayRenderer.material.SetColor("_Color", _matColour);
                _exitHand.localPosition = Vector3.Lerp(exitHandStartPos, exitHandEndPos, curve.Evaluate(evalTime));
                _stayHand.localPosition = Vector3.Lerp(stayHandStartPos, stayHandEndPos, curve.Evaluate(evalTime));

                elapsedTime += Time.deltaTime;
                yield return null;
            } while (elapsedTime < _fadeTime);
				
            _overlayRenderer.material.SetColor("_Color", endColor);
            _exitHand.localPosition = exitHandEndPos;
            _stayHand.localPosition = stayHandEndPos;
        }
			
        protected virtual IEnumerator CloseFade(
            Vector3 exitHandStartPos,
            Vector3 exitHandEndPos,
            Vector3 stayHandStartPos,
            Vector3 stayHandEndPos,
            Color endColor,
            AnimationCurve curve,
            Function callback = null)
        {

            yield return Fade(exitHandStartPos,
                exitHandEndPos,
                stayHandStartPos,
                stayHandEndPos,
                endColor,
                curve);

            callback();
        }

        /// <summary>
        /// Leaves the exit state and re-enters the main game, resumes autospin only while autoplay
        /// is active, then deactivates the panel, which also stops its coroutines.
        /// </summary>
        protected virtual void ResetStates() {

            _MainGame.DeactivateState(GameState.EXIT_GAME);
            _MainGame.ActivateState(GameState.MAIN_GAME);

            if (_MainGame.IsStateActive(GameState.AUTOPLAY))
            {
                _AutospinManager.ResumeAutospin();
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops the bounce sound already playing, starts the outro, then stops the remote attract
        /// loop and clears its handle so the next OnEnable starts a fresh one.
        /// </summary>
        public virtual void ClosePanel()
        {
            _SoundManager.StopSFX(_bounceSound);
            SetUpOutroAnim();
		
            if (SoundLoop != null)
            {
                _MainGame.RemoteStopCoroutine(SoundLoop);
            }
            SoundLoop = null;
        }
    }
}
