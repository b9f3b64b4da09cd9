/*
 * Moves a decorative fly around a middle point. It flies to a random spot near that point, bobs
 * there, waits 0.5 to 1.5 seconds and picks another spot, looping while the object is active.
 * FlyToTarget sends it to a given point instead, and while the in-magnify flag is set it stays
 * there bobbing until MagnifierGone clears the flag. One random hat is shown on each enable and
 * hidden on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {

        public class KK_InstructionFly : MonoBehaviour {

            [SerializeField]
            private float _maxDistance = 0.25f;
            [SerializeField]
            private float _speed = 0.5f;
            [SerializeField]
            private float _floatRate = 10.00f;
            [SerializeField]
            private float _floatSpeed = 5.00f;
            [SerializeField]
            private float _yOffset;	//The distance above the hand which the fly will fly to.
            [SerializeField]
            private float _floatOffset;	//The distance that the fly will float up and down whilst at the position above the magnify glass.
            [SerializeField]
            private Transform _middlePoint;

            /// <summary>
            /// Point the next flight starts from; MoveFly snaps the fly here first.
            /// </summary>
            private Vector3 _currentPosition;

            private bool _timeToBob;

            private bool _inMagnify;

            private Coroutine _flyCoroutine;

            [SerializeField]
            private GameObject[] _hats;

            private int _randomInt;

            private void Awake() {
	        _currentPosition = transform.position;
            }

            protected void OnEnable() {

	        // The hats should start inactive, since only the chosen one is switched on here and
	        // then off in OnDisable.
	        _randomInt = IG_Random.RandomInt(_hats.Length);
	        _hats[_randomInt].SetActive(true);

	        FindNewPosition();
            }

            public void FindNewPosition() {
	        _currentPosition = transform.position;
	        // The random offset lies within _maxDistance of the middle point and is then pushed a
	        // further _maxDistance outward, so the target ends up between _maxDistance and twice
	        // that from the middle before _yOffset raises it. For example, _maxDistance 0.25 with
	        // a random offset of 0.1 gives a target 0.35 away.
	        Vector3 targetPosition = _middlePoint.position + (Vector3)(Random.insideUnitCircle * _maxDistance);
	        targetPosition = targetPosition + (Vector3.Normalize(targetPosition - _middlePoint.position) * _maxDistance);
	        targetPosition = targetPosition + (Vector3.up * _yOffset);

	        // Stops any running flight so that two coroutines never move the fly at once.
	        if(_flyCoroutine != null) {
		    StopCoroutine(_flyCoroutine);
	        }

	        _flyCoroutine = StartCoroutine(MoveFly(_currentPosition, targetPosition));
            }

            private IEnumerator MoveFly(Vector3 startPosition, Vector3 targetPosition) {

	        transform.position = _currentPosition;

	        _timeToBob = false;

	        float travelTime = Vector3.Distance(startPosition, targetPosition) / _speed;

	        Vector3 tempPosition = Vector3.zero;

	        // Moves _speed units per second toward the target until within 0.05 units of it. The
	        // fly turns to face right (y 180) when moving in +x and left (y 0) otherwise.
	        while(Vector3.Distance(transform.position, targetPosition) > 0.05f) {
		    Vector3 tempTarget = (Vector3.Normalize(targetPosition - transform.position) * Time.deltaTime * _speed) + transform.position;
		    if(Vector3.Normalize(targetPosition - transform.position).x > 0) {
		        Vector3 tempRotation = transform.eulerAngles;
		        tempRotation.y = 180;
		        transform.eulerAngles = tempRotation;
		    }
		    else {
		        Vector3 tempRotation = transform.eulerAngles;
		        tempRotation.y = 0;
		        transform.eulerAngles = tempRotation;
		    }

		    transform.position = tempTarget;
		    yield return null;
	        }

	        // The arrival point becomes the start of the next flight, and bobbing begins.
	        _currentPosition = transform.position;
	        _timeToBob = true;

	        yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));

	        // While it is at the magnifier, the fly stays here until MagnifierGone is called.
	        while(_inMagnify) {
		    yield return null;
	        }

	        FindNewPosition();
            }

            private void Update() {
	        if(_timeToBob) {
		    //Bob Up Down

		    float currentY = transform.position.y;
		    // Adds a sine offset to the height every frame, with _floatOffset shifting the phase.
		    // With _floatSpeed 5 the sine repeats every 0.4 s, and with _floatRate 10 the fly
		    // moves at most 0.1 units per frame.
		    float floatRate = Mathf.Sin((_floatOffset + Time.time) * (Mathf.PI * _floatSpeed)) / _floatRate;

		    currentY = currentY + floatRate;

		    Vector3 tempPosition = new Vector3(transform.position.x, currentY, transform.position.z);

		    transform.position = tempPosition;
	        }
            }

            /// <summary>
            /// The new flight starts from _currentPosition, which is the last arrival point or the
            /// point where FindNewPosition was called. A fly that is mid-flight therefore jumps
            /// back there before heading to the target.
            /// </summary>
            public void FlyToTarget(Vector3 _target, bool inMagnify) {

	        _inMagnify = inMagnify;

	        if(_flyCoroutine != null) {
		    StopCoroutine(_flyCoroutine);
	        }

	        _flyCoroutine = StartCoroutine(MoveFly(_currentPosition, _target));
            }

            public void MagnifierGone() {
	        _inMagnify = false;
            }

            private void OnDisable() {
	        _hats[_randomInt].SetActive(false);
            }
        }
    }
