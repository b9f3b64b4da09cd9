using UnityEngine;

namespace LordeLix.LumberjackPots {
	/// <summary>
	/// Moves the character one multiplier per jump until it reaches the target index. Update runs
	/// only while the component is enabled.
	/// </summary>
	public class LUPO_PolicemanManager : MonoBehaviour {

		private string _jumpAnim = "Jump";
		private const int LOG_TRAP_INDEX = 6;

		[SerializeField]
		private Animator _policemanAnimator;

		[SerializeField]
		private ScaleInterval[] _scaleInterval;

		[SerializeField]
		private AnimInfo[] _trapAnim;

		[SerializeField]
		private AudioClip[] _jumpSounds;

		private int _targetIndex;
		private int _currentMultiplierIndex = -1;
		private int _intervalIndex;
		private int _currentSoundIndex;

		private float _waitForAnim = 2.4f;
		private float _lerpSpeed = 5f;
		private float _delayBeforeFirstJump = 0.24f;
		private float _delayBetweenJumps = 0.25f;
		private float _timer1;
		private float _timer2;
		private float _timer;

		private Vector3 _targetPosition;
		private Vector3 _startPosition;
		private Transform _transform;

		private bool _lerpPosition;
		private bool _firstMove = true;

		private float _faceLeftRotation = 180f;

		private void Awake () {
			// Update stays off until MovePolicemanToMultiplier enables it. The component disables
			// itself again when the target is reached or a trap ends the move.
			enabled = false;

			if (_policemanAnimator == null) {
				_policemanAnimator = GetComponent<Animator> ();
			}

			_transform = transform;
		}

		public void MovePolicemanToMultiplier (int index) {
			//start moving the policeman towards the multiplier at the given index

			_targetIndex = index;
			// The index advances before the first jump, so the first step aims at the multiplier
			// after the one the character stands on.
			_currentMultiplierIndex++;
			_timer1 = 0f;
			// Starting _timer2 at the delay means the first Update already passes the check, so
			// the first jump does not wait a full gap.
			_timer2 = _delayBetweenJumps;
			_lerpPosition = false;
			_firstMove = true;
			enabled = true;
		}

		public void SetPolicemanPositionToMultiplier (int index, Vector3 multiplierPosition) {
			//call when a new game starts, to put the character back to start position

			_currentMultiplierIndex = index;
			_transform.localPosition = multiplierPosition;

			// Facing is set from the next multiplier, so the character looks toward its first
			// jump.
			CheckAndChangeRotation (LUPO_Minigame2Controller.GetMultiplierPosition (_currentMultiplierIndex + 1, true));

			for (int i = 0; i < _scaleInterval.Length; i++) {
				// Interval end positions are cached here because GetT measures progress between
				// them. They must be set before any scale interpolation.
				_scaleInterval [i]._startMultiplierPosition = LUPO_Minigame2Controller.GetMultiplierPosition (_scaleInterval [i]._startMultiplierIndex, false);
				_scaleInterval [i]._endMultiplierPosition = LUPO_Minigame2Controller.GetMultiplierPosition (_scaleInterval [i]._endMultiplierIndex, false);
			}

			_intervalIndex = GetInterval (_currentMultiplierIndex);

			if (_intervalIndex < 0) {
				_transform.localScale = Vector3.one;
			} else {
				// Scale follows distance along the interval. For example, halfway between the ends
				// with scales 1 and 0.5 gives 0.75.
				_transform.localScale = Vector3.Lerp (Vector3.one * _scaleInterval [_intervalIndex]._startScale, Vector3.one * _scaleInterval [_intervalIndex]._endScale, GetT ());
			}
		}

		private void MoveToNextStepAnim () {
			//set the trigger and call the animation based on policeman and trap anims 

			bool reelstock = LUPO_Minigame2Controller.GetNumberOfMultipliers () - 1 == _currentMultiplierIndex;

			bool isTrap = LUPO_Minigame2Controller.IsTrap (_currentMultiplierIndex);
							
			// A trap or the last multiplier plays its own animation only when it is the target.
			// Traps that are passed over use the normal jump.
			if ((_currentMultiplierIndex == _targetIndex) && (isTrap||reelstock)) {
				// _trapAnim is indexed by multiplier index, so it needs an entry for every trap
				// index and for the last index.
				_policemanAnimator.SetTrigger (_trapAnim [_currentMultiplierIndex]._animaName);
				IGCommon_2_48.IGB_SoundManager.PlaySFX (_trapAnim [_currentMultiplierIndex]._animSound, _trapAnim [_currentMultiplierIndex]._soundDelay);
				LUPO_Minigame2Controller.StartTrapAnim (_currentMultiplierIndex, false, true);

				if (reelstock) {
					LUPO_Minigame2Controller.PolicemanHasStopped (false);
				}

				if (!_trapAnim [_currentMultiplierIndex]._moveCharacter) {
					// A trap animation that does not move the character ends the movement here,
					// before the landing code runs.
					enabled = false;
				}

				IGCommon_2_48.IG_MainGame.RemoteStartCoroutine (WaitForAnim ());
			} 

			else {
				//otherwise continue moving with the normal jump animation
				_policemanAnimator.SetTrigger (_jumpAnim);

			
			// The last jump clip is kept for the log trap step. Other steps pick from the
			// remaining clips with RandomInt.
			_currentSoundIndex = (_currentMultiplierIndex == LOG_TRAP_INDEX) ? (_jumpSounds.Length - 1) : IGCommon_2_48.IG_Random.RandomInt (_jumpSounds.Length - 1);
				IGCommon_2_48.IGB_SoundManager.PlaySFX(_jumpSounds[_currentSoundIndex]);
			}
		}

		private System.Collections.IEnumerator WaitForAnim () {
			//enable the buttons when the policeman stops
			yield return new WaitForSeconds (_waitForAnim);
			LUPO_Minigame2Controller.PolicemanHasStopped (true);
		}

		private void Update () {
			//it is called only when the policeman is moving, to give the movement effect

			_timer2 += Time.deltaTime;
			// _timer2 is reset to 0 on each landing, so jumps are spaced by _delayBetweenJumps.
			if (_timer2 > _delayBetweenJumps) {
				//time between 2 jumps, to give a delay between each policeman movement

				if (!_lerpPosition) {
					// The step setup runs once per jump. _lerpPosition blocks it until the landing
					// clears the flag.
					_targetPosition = LUPO_Minigame2Controller.GetMultiplierPosition (_currentMultiplierIndex, true);

					_startPosition = _transform.localPosition;
					_timer = 0f;

					MoveToNextStepAnim ();

					_intervalIndex = GetInterval (_currentMultiplierIndex);

					// A trap that is passed over starts its trigger animation. When this jump is
					// onto the target, the controller is told one step early.
					if ((_currentMultiplierIndex != _targetIndex) && (LUPO_Minigame2Controller.IsTrap (_currentMultiplierIndex))) {
						LUPO_Minigame2Controller.StartTrapAnim (_currentMultiplierIndex, true, false);
					}

					else if (_currentMultiplierIndex == _targetIndex) {
						LUPO_Minigame2Controller.OneStepBeforePolicemanStops (_currentMultiplierIndex);
					}

					_lerpPosition = true;
				} 

				else if (_timer1 > _delayBeforeFirstJump) {
					//delay before first jump - to wait while the character is in the start pose and prepares to jump
					_transform.localPosition = Vector3.Lerp (_startPosition, _targetPosition, Mathf.Clamp01 (_timer));

					// With _lerpSpeed 5, _timer reaches 1 after about 0.2 s, which sets the jump
					// length.
					_timer += Time.deltaTime * _lerpSpeed;
					
					if (_firstMove) {
						//if the character just started the jump, enable the previously collected multiplier
						_firstMove = false;
						// _firstMove is reset only by MovePolicemanToMultiplier, so this runs once
						// per move, for the multiplier the move started from.
						LUPO_Minigame2Controller.EnableCollectedMultiplier (_currentMultiplierIndex - 1);
					}

					if ((_intervalIndex >= 0) && (_scaleInterval [_intervalIndex]._changeScale)) {
						//change the character scale based on current jump and the start and end jump index and scale
						_transform.localScale = Vector3.Lerp (Vector3.one * _scaleInterval [_intervalIndex]._startScale, Vector3.one * _scaleInterval [_intervalIndex]._endScale, GetT ());
					}

					if (_timer > 1f) {
						//jump reached multiplier

						if (!LUPO_Minigame2Controller.IsTrap (_currentMultiplierIndex) || _currentMultiplierIndex != _targetIndex) {
							CheckAndChangeRotation (LUPO_Minigame2Controller.GetMultiplierPosition (_currentMultiplierIndex + 1, true));
						}

						_transform.localPosition = _targetPosition;
						_lerpPosition = false;

						_timer2 = 0f;
						_currentMultiplierIndex++;
						_timer1 = 0f;
						_timer = 0f;

						// Passing the target clamps the index back. A non-trap target reports the
						// stop here; a trap target reports it later from WaitForAnim.
						if (_currentMultiplierIndex > _targetIndex) {
							//policeman reached target index
							_currentMultiplierIndex = _targetIndex;
					
							if (!LUPO_Minigame2Controller.IsTrap (_currentMultiplierIndex)) {
								LUPO_Minigame2Controller.PolicemanHasStopped (true);
							}

							enabled = false;
						}

						else {
							//policeman didn't reached the end, the multiplier is no longer collected
							LUPO_Minigame2Controller.MultiplierNotCollected (_currentMultiplierIndex - 1);
						}
					}
				}

				else {
					//wait before first jump
					_timer1 += Time.deltaTime;
				}
			}
		}

		private void CheckAndChangeRotation (Vector3 nextPosition) {
			//if the next position is on the left change the character rotation

			if (_transform.localPosition.x < nextPosition.x) {
				//going to the right
				if (_transform.rotation.eulerAngles.y > 0f) {
					_transform.rotation = Quaternion.identity;
				}
			}

			else if (_transform.localPosition.x > nextPosition.x) {
				//going to the left
				if ((_transform.rotation.eulerAngles.y < _faceLeftRotation) && (_currentMultiplierIndex < _scaleInterval [_scaleInterval.Length - 1]._endMultiplierIndex)) {
					_transform.rotation = Quaternion.identity;
					_transform.Rotate (Vector3.up * _faceLeftRotation);
					LUPO_Minigame2Controller.ChangeElementsLayering ();	//change some elements layering, to not cover the policeman if going to the left
				}
			}
		}

		/// <summary>
		/// Returns the first interval whose inclusive bounds contain the index. Returns -1 when
		/// none matches or the array is empty.
		/// </summary>
		private int GetInterval (int multiplierIndex) {
			//get the interval value if multiplierIndex received is inside an interval, else return -1 as an error number

			bool found = false;
			int index = -1;

			while ((index < _scaleInterval.Length - 1) && !found) {
				index++;
				if ((multiplierIndex >= _scaleInterval [index]._startMultiplierIndex) && (multiplierIndex <= _scaleInterval [index]._endMultiplierIndex)) {
					found = true;
				}
			}

			if (!found) {
				index = -1;
			}

			return index;
		}

		private float GetT () {
			float value = Vector3.Distance (_scaleInterval [_intervalIndex]._startMultiplierPosition, _transform.position) / Vector3.Distance (_scaleInterval [_intervalIndex]._startMultiplierPosition, _scaleInterval [_intervalIndex]._endMultiplierPosition);
		
			return value;
		}
	} 
}
