/*
 * Animates one letter of a big-win message. AnimateIn slides the letter from a start position to
 * an end position along an animation curve, then starts a squash-and-stretch bounce that never
 * ends on its own. JELL_BigWinText sets the text and both positions before animating, and reads
 * the letter's renderer width for layout. Disabling the object stops both coroutines and puts
 * scale and position back to the start, so the next AnimateIn begins from rest.
 */
using LordeLix.IGCommon_2_48;
using System;
using System.Collections;
using UnityEngine;

namespace LordeLix.JackpotJello {
    public class JELL_BigWinLetter : MonoBehaviour {

        //============================= TUNING VARIABLES ============================//

        [Tooltip("TextMesh component. [REQUIRED]")]
        [SerializeField] protected TextMesh _textComponent;

        [Tooltip("Move animation curve. [REQUIRED]")]
        [SerializeField] protected AnimationCurve _moveAnimationCurve;

        //============================= PUBLIC VARIABLES ============================//

        [Tooltip("Animation time for movement. [Default = 0.5f]")]
        [Space]
        [SerializeField] protected float _moveAnimationTime = 0.5f;

        //============================= DECLARE VARIABLES ============================//

        [Space]
        [SerializeField, Tooltip("Bounce scaling x limits. [Default = 0.95f, 1.07f]")] protected Vector2 _xScaleLimits = new Vector2(0.95f, 1.07f);

        [Tooltip("Bounce scaling y limits. [Default = 0.9f, 1.1f]")]
        [SerializeField] protected Vector2 _yScaleLimits = new Vector2(0.9f, 1.1f);

        [SerializeField, Tooltip("Bounce speed limits. [Default = 0.96f]")] protected float _bounceSpeed = 0.96f;

        /// <summary>
        /// The setters write only x and y, so z stays 0.
        /// </summary>
        protected Vector3 _startPosition = Vector3.zero;
        protected Vector3 _endPosition = Vector3.zero;
        
        //============================= FUNCTIONS ============================//

        protected virtual void OnDisable() {

            //  STOP ALL COROUTINES 
            StopAllCoroutines();

            //  RESET THE PARAMETERS
            transform.localScale = Vector3.one;
            // Keeps a hidden letter at its start position above its slot with normal scale.
            transform.localPosition = _startPosition;
        }

        public virtual void SetStartPosition(float x, float y) {
            _startPosition.x = x;
            _startPosition.y = y;

            // Moves the letter there at once, so it waits at the drop point until AnimateIn runs.
            transform.localPosition = _startPosition;
        }

        public virtual void SetEndPosition(float x, float y) {
            _endPosition.x = x;
            _endPosition.y = y;
        }

        public virtual void SetText(string text) {
            _textComponent.text = text;
        }

        public virtual void AnimateIn() {

            //  RESET
            transform.localPosition = _startPosition;

            //  STOP THE COROUT
            StopAllCoroutines();

            //  BOUNCE FUNCTION
            Action callback = () => {
                // Runs only after MoveTo finishes. The bounce never ends on its own and stops only
                // through StopAllCoroutines in AnimateIn or OnDisable.
                StartCoroutine(Bounce(_bounceSpeed, _xScaleLimits, _yScaleLimits));
            };

            //  START THE MOVE TO COROUTINE
            StartCoroutine(MoveTo(_startPosition, _endPosition, _moveAnimationTime, _moveAnimationCurve, callback));
        }

        protected virtual IEnumerator MoveTo(Vector3 startPosition, Vector3 endPosition, float time, AnimationCurve curve, Action callback = null) {
            float elapsedTime = 0.0f;

            // The do-while samples the curve at least once, at t = 0. Example: with time 0.5 and
            // 0.25 s elapsed, the curve is sampled at 0.5.
            do {
                //  MOVE THE LETTER
                transform.localPosition = Vector3.Lerp(startPosition, endPosition, curve.Evaluate(elapsedTime / time));

                //  UPDATE THE ELAPSED TIME
                elapsedTime += Time.deltaTime;

                //  YEILD TO CONTINUE
                yield return null;
            } while (elapsedTime < time);

            //  FORCE THE POSITION
            transform.localPosition = endPosition;

            //  EXECUTE THE CALLBACK FUNCTION IF ONE EXISTS
            if (callback != null) {
                // The bounce starts only here, so a letter never bounces while it is still moving.
                callback();
            }
        }

        protected virtual IEnumerator Bounce(float speed, Vector2 xScaleLimits, Vector2 yScaleLimits) {
            //  RANDOMISE
            float randomOffset = IG_Random.RandomFloat() + Time.time;

            // Adding a random value to Time.time keeps the letters out of step with each other.
            // randomOffset grows by frame time and is multiplied by speed, so speed sets how fast
            // the scale swings.
            while (true) {
                //  SIZE
                transform.localScale = new Vector3(PingPong(randomOffset * speed, xScaleLimits.x, xScaleLimits.y),
                                                   PingPong(randomOffset * speed, yScaleLimits.x, yScaleLimits.y),
                                                   transform.localScale.z);

                //  OFFSET
                randomOffset += Time.deltaTime;

                //  FINISH
                yield return null;
            }
        }

        public float GetLetterWidth() {
            // Full renderer width in world units. JELL_BigWinText adds these up to get the line
            // width.
            return _textComponent.GetComponent<Renderer>().bounds.size.x;
        }

        public float GetLetterSpacing() {
            Renderer _renderer = _textComponent.GetComponent<Renderer>();
            // Returns half the renderer width, so the spacings of two neighbours add up to the
            // distance between their centres.
            return _renderer.bounds.extents.x;
        }

        protected float PingPong(float t, float minLength, float maxLength) {
            // Shifts the 0..length range of Mathf.PingPong onto min..max. Example: limits 0.95 and
            // 1.07 give a length of 0.12; t = 0.2 folds to 0.04, so the scale is 0.99.
            return (Mathf.PingPong(t, maxLength - minLength) + minLength);
        }
    }
}
