/*
 * Moves the second mini game's bird around a loop of target points. On resume it reads the
 * starting wheel index, waits until the delay started in OnEnable has passed, then glides to that
 * target and raises OnMovedPosition and OnFirstPosition. Move then steps it forward one target at
 * a time, wrapping past the last. Each new position is reported halfway through its step, step
 * sounds play in order, and OnFinishedMoving is raised with the final index.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame2Bird : MonoBehaviour
    {
        private const string WHEEL_INDEX_FIELD = "BirdsOnAWinline_Lapper_WheelIndex";

        [SerializeField] private AnimationCurve _moveCurve;

        [SerializeField] private Transform[] _targets;
        [SerializeField] private AudioClip[] _stepSounds;
        [SerializeField] private AudioClip _transitionSound;

        [SerializeField] private float _timeToMove = .5f;
        [SerializeField] private float _timeToBegining = 1f;
        [SerializeField] private float _waitToStartDelay = 2f;

        private static BOAW_MiniGame2Bird _instance;

        /// <summary>
        /// The local position captured in Awake; every enable puts the bird back here.
        /// </summary>
        private Vector3 _startPosition;
        private int _targetIndex;
        /// <summary>
        /// This becomes true only once the wait that follows each enable has finished.
        /// MoveToBeginning polls it.
        /// </summary>
        private bool _atStartPosition;
        private bool _hidStartText;

        public delegate void FinishedMoving(int position);
        public static event FinishedMoving OnFinishedMoving;

        public delegate void MovedPosition(int position);
        public static event MovedPosition OnMovedPosition;

        public delegate void FirstPosition();
        public static event FirstPosition OnFirstPosition;

        private void Awake()
        {
            _instance = this;
            _startPosition = transform.localPosition;

            BOAW_MiniGame2.OnResumeStarted -= Resume;
            BOAW_MiniGame2.OnResumeStarted += Resume;
        }

        private void OnEnable()
        {
            transform.localPosition = _startPosition;

            // Each enable restarts the wait that gates MoveToBeginning.
            IG_MainGame.RemoteStartCoroutine(WaitToStart());

            IGB_SoundManager.PlaySFX(_transitionSound);
            // Clearing this lets the first step after each enable hide the start text again.
            _hidStartText = false;
        }

        private IEnumerator WaitToStart()
        {
            _atStartPosition = false;

            yield return new WaitForSeconds(_waitToStartDelay);

            _atStartPosition = true;
        }

        private void Resume()
        {
            // The wheel index arrives as a byte and indexes _targets directly, so it must be below
            // the number of targets.
            _targetIndex = IG_MiniGameClient.GetData<byte>(WHEEL_INDEX_FIELD);
            IG_MainGame.RemoteStartCoroutine(MoveToBeginning());
        }

        private IEnumerator MoveToBeginning()
        {
            // Polls once per frame until the start delay has passed. If Resume comes after the
            // delay, the move begins at once.
            while (!_atStartPosition)
            {
                yield return new WaitForEndOfFrame();
            }

            float time = 0f;
            Vector3 startPosition = transform.position;
            Vector3 endPosition = _targets[_targetIndex].position;

            while (time < _timeToBegining)
            {
                time += Time.deltaTime;
                // Progress is elapsed time over the duration, passed through the curve, so the
                // curve shapes the easing from the current spot to the target.
                transform.position = Vector3.Lerp(startPosition, endPosition, _moveCurve.Evaluate(time / _timeToBegining));
                yield return new WaitForEndOfFrame();
            }

            if (OnMovedPosition != null)
            {
                OnMovedPosition(_targetIndex);
            }

            if (OnFirstPosition != null)
            {
                OnFirstPosition();
            }
        }

        public static void Move(int distance)
        {
            IG_MainGame.RemoteStartCoroutine(_instance.UpdateMovement(distance));
        }

        private IEnumerator UpdateMovement(int distance)
        {
            int stepSoundIndex = 0;

            // Each pass is one step to the next target. For example, from index 12 with 16 targets
            // and a distance of 5, the bird visits 13, 14, 15, 0 and 1, and ends on 1.
            while (distance > 0)
            {
                distance--;

                float time = 0f;
                Vector3 startPosition = _targets[_targetIndex].position;
                Vector3 finishPosition = _targets[(_targetIndex + 1) % _targets.Length].position;

                bool highlightUpdated = false;

                while (time < _timeToMove)
                {
                    time += Time.deltaTime;
                    transform.position = Vector3.Lerp(startPosition, finishPosition, _moveCurve.Evaluate(time / _timeToMove));

                    // Halfway through each step, this runs once. The new position is announced,
                    // the start text is hidden on the first step since enable, and the next step
                    // sound plays. Once the step sounds run out, the remaining steps are silent.
                    if (time > _timeToMove / 2f && !highlightUpdated)
                    {
                        highlightUpdated = true;

                        if (!_hidStartText)
                        {
                            _hidStartText = true;
                            BOAW_MiniGame2StartText.HideStartText(true);
                        }

                        if (OnMovedPosition != null)
                        {
                            OnMovedPosition((_targetIndex + 1) % _targets.Length);
                        }

                        if (stepSoundIndex < _stepSounds.Length)
                        {
                            IGB_SoundManager.PlaySFX(_stepSounds[stepSoundIndex++]);
                        }
                    }

                    yield return new WaitForEndOfFrame();
                }

                // The index advances only after the step's movement ends, so the announced
                // position runs half a step ahead of it.
                _targetIndex = (_targetIndex + 1) % _targets.Length;
            }

            // This is raised even for a distance of zero or less, carrying the unchanged index.
            if (OnFinishedMoving != null)
            {
                OnFinishedMoving(_targetIndex);
            }
        }

        private void OnDestroy()
        {
            BOAW_MiniGame2.OnResumeStarted -= Resume;
        }
    }
}
