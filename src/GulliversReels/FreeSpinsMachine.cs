/*
 * Moves the free-spins counter object along a path and turns its wheel as it moves. It starts
 * hidden and listens for changes in the free-spin count. The first award activates it and moves
 * the traverser to the end of the path, and reaching zero moves it back to the start and then
 * hides it. Every change updates the counter text. Update turns the wheel by the horizontal
 * distance travelled so that it appears to roll.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;
using _FreeSpinManager = LordeLix.IGCommon_2_48.IG_FreeSpinManager;

namespace LordeLix.GulliversReels
{
    public class FreeSpinsMachine : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Free spins indicator. [REQUIRED]")]
        [Header(" -- CONFIG -- ")]
        protected TextScaler _freeSpinsIndicator = null;
		[SerializeField] [Tooltip("Movement time. [Default = 1f]")] protected float _movementTime = 1f;
        [Tooltip("Wheel. [REQUIRED]")]
        [SerializeField] protected Transform _wheel = null;

        [Tooltip("Movement curve. [REQUIRED]")]
        [SerializeField] protected AnimationCurve _curve = null;

        [Tooltip("Traverser. [REQUIRED]")]
        [SerializeField] protected Traverser _traverser = null;

        protected Vector3 _lastPosition;
        /// <summary>
        /// Pi times the wheel renderer's half-width on x, used as the distance that maps to one
        /// full turn.
        /// </summary>
        protected float _wheelCircumference;

        protected virtual void Awake()
        {
            _traverser.t = 0;
            _lastPosition = transform.position;
            _wheelCircumference = Mathf.PI *
            _wheel.GetComponent<Renderer>().bounds.extents.x;
				

            // The object is deactivated right away, but the static event subscription below still
            // reaches it, and the handler reactivates it before starting a coroutine, which an
            // inactive object cannot run.
            gameObject.SetActive(false);

            _FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            _FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;
        }

        protected virtual void Update()
        {
            // hasChanged is cleared at the end, so the wheel turns only on frames when this
            // transform has moved.
            if (!transform.hasChanged)
                return;

            float dx = _lastPosition.x - transform.position.x;
            _lastPosition = transform.position;
            // With a circumference value of 3.14, moving 0.785 to the left gives dx 0.785 and a 90
            // degree turn; moving right gives a negative angle.
            float rotDegrees = 360 * (dx / _wheelCircumference);

            _wheel.eulerAngles = new Vector3(0, 0,
                _wheel.eulerAngles.z + rotDegrees);
            transform.hasChanged = false;
        }

        protected virtual void OnDestroy()
        {
            _FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
        }

        protected void OnDisable() {
            if (_FreeSpinManager.FreeSpins > 0) {
                // If free spins remain when the object is hidden, the traverser is placed at the
                // end so the object reappears in place.
                _traverser.t = 1;
            }
        }

        protected virtual void HandleFreeSpinsChanged(object sender,
            IG_Event_FreeSpinChangedArgs args)
        {
            _freeSpinsIndicator.text = args.FreeSpins.ToString();

            // Only the change from zero to a non-zero count shows the machine; other non-zero
            // changes only update the text.
            if (_FreeSpinManager.PreviousFreeSpins == 0 && args.FreeSpins != 0)
            {
                gameObject.SetActive(true);

                StopAllCoroutines();
                StartCoroutine(MoveOnLine(1, _movementTime, _curve));
            }
            else if (args.FreeSpins == 0)
            {
                StopAllCoroutines();
                StartCoroutine(MoveOnLine(0, _movementTime, _curve, OnHideComplete));
            }
        }

        protected virtual IEnumerator MoveOnLine(float t,
            float movementTime,
            AnimationCurve curve,
            Function callback = null)
        {
            float elapsedTime = 0;
            float startT = _traverser.t;

            do
            {
                _traverser.t = Mathf.Lerp(startT, t, _curve.Evaluate(elapsedTime / movementTime));
                elapsedTime += Time.deltaTime;
                yield return null;
            } while (elapsedTime < movementTime);
            _traverser.t = t;

            if (callback != null)
            {
                callback();
            }
        }

        protected virtual void OnHideComplete()
        {
            gameObject.SetActive(false);
        }
    }
}
