/*
 * Drives a hue and saturation shift on one sprite's material during free spins. When free spins
 * start, it raises saturation and eases the hue from 0 up to a start offset. It then keeps turning
 * the hue in each pass of the inherited loop, wrapping after 360. When free spins end, saturation
 * returns to base and the hue is eased back to 0; a plain spin just resets both. The state enum
 * decides which step OnLoop takes.
 */
using System.Collections;
using UnityEngine;

namespace LordeLix.JackpotJello {

    public class JELL_FreeSpin_JelloHills : JELL_FreeSpins_Looping {

        //================================ ENUMS ================================//
        protected enum State {
            START,
            RUNNING,
            END
        }

        //================================ TUNING VARIABLES ================================//

        [SerializeField] protected SpriteRenderer _changeSprite;

        //================================ PUBLIC VARIABLES ================================//

        [Space]
        [SerializeField] protected float _hueShiftSpeed = 8.0f;

        /// <summary>
        /// Saturation outside free spins; _freeStaturation is used while they run.
        /// </summary>
        [SerializeField] protected float _baseStaturation = 1.0f;
        [SerializeField] protected float _freeStaturation = 1.25f;

        //================================ DECLARE VARIABLES ================================//
        protected float _huePosition;
        /// <summary>
        /// The Lerp factor grows by this much per second, so each ease takes 1 / 2.2, about 0.45 s.
        /// </summary>
        protected float _moveSpeed = 2.2f;

        [SerializeField]
        protected float _startOffset;
        protected State _state;

        protected float _currentHue;
        protected float _currentTime;

        //================================ OVERRIDES ================================//         

        protected virtual void Awake() {
            base.Awake();
            // Calls the looping base Awake, which creates the loop and subscribes to the free-spin
            // events.
            SetSaturationShift(_baseStaturation);
        }

        protected override void HasFreeSpins() {
            _huePosition = _startOffset;
            _state = State.START;

            _currentHue = 0.0f;
            _currentTime = 0.0f;

            SetSaturationShift(_freeStaturation);

            // The base call starts the loop coroutine after the state and values have been reset.
            base.HasFreeSpins();
        }

        protected override void OnLoop() {
            switch (_state) {
                case State.START:

                    //  TIME INCREMENT
                    _currentTime += Time.deltaTime * _moveSpeed;

                    //  FIND THE POSITION
                    _currentHue = Mathf.Lerp(0.0f, _huePosition, _currentTime);

                    //  SET THE HUE VALUE
                    SetHueShift(_currentHue);

                    //  CHANGE STATE
                    if (_currentHue == _huePosition) {
                        // Mathf.Lerp clamps its factor at 1, so this exact equality is reached
                        // once the ease completes.
                        _state = State.RUNNING;
                    }

                    break;
                case State.RUNNING:
                    // At the default 8 per second, a full turn to 360 takes 45 s before the hue
                    // wraps to 0.
                    _huePosition += Time.deltaTime * _hueShiftSpeed;
                    SetHueShift(_huePosition);

                    if (_huePosition > 360.0f) {
                        _huePosition = 0.0f;
                    }
                    break;
            }
        }

        protected IEnumerator ResetHue() {
            _currentTime = 0.0f;

            do {
                _currentTime += Time.deltaTime * _moveSpeed;

                // Eases from the current hue position down to 0. The loop ends when the clamped
                // factor reaches 1 and the hue is exactly 0.
                _currentHue = Mathf.Lerp(_huePosition, 0.0f, _currentTime);

                SetHueShift(_currentHue);

                yield return new WaitForEndOfFrame();
            } while (_currentHue != 0.0f);
        }

        protected override void FreeSpinsEnd() {
            // The base call stops the loop first, so OnLoop no longer writes the hue.
            base.FreeSpinsEnd();

            SetHueShift(0.0f);
            SetSaturationShift(_baseStaturation);

            StartCoroutine(ResetHue());

            // In the END state, any later OnLoop call does nothing.
            _state = State.END;
        }

        protected override void NoFreeSpins() {
            base.NoFreeSpins();

            SetHueShift(0.0f);
            SetSaturationShift(_baseStaturation);

            _state = State.END;
        }

        //============================ FUNCTIONS ===============================//

        protected void SetHueShift(float value) {
            // Renderer.material gives this renderer its own material instance, so other sprites
            // that share the asset are not shifted.
            _changeSprite.material.SetFloat("_HueShift", value);
        }

        protected void SetSaturationShift(float value) {
            _changeSprite.material.SetFloat("_Saturation", value);
        }
    }
}
