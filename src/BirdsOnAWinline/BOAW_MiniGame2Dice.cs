/*
 * Animates a vertical strip of dice numbers through three spin phases, lands on a result, then
 * moves the bird by that number. StartSpin starts the Spinning coroutine and asks the mini-game
 * client for a spin. In demo mode it first rolls the result locally and stores it in the client
 * data. When the client responds, the stored byte becomes _result, and after _resultDelay _canSpin
 * is cleared. From then on the looping middle phase stops as soon as the face shown equals
 * _result. _number carries the face shown from one spin to the next and is reset by Resume.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2Dice : MonoBehaviour 
	{
        #region Variables

        /// <summary>
        /// Key under which the dice result is written to and read back from the mini-game client
        /// data as a single byte.
        /// </summary>
        private const string DICE_RESULT_FIELD = "BirdsOnAWinline_Lapper_DiceResult";

        /// <summary>
        /// The number objects scrolled by the spin; their count is the number of dice faces, and
        /// _number runs from 1 up to that count.
        /// </summary>
        [SerializeField] private GameObject[] _numbers = null;

        
        [SerializeField] private int _startNumber = 1;
        /// <summary>
        /// Half the height of the wrap band: a number pushed below minus this value jumps up by
        /// twice it. With the defaults the band is 0.16, which is four gaps of 0.04.
        /// </summary>
        [SerializeField] private float _cutOffPosition = 0.08f;
        /// <summary>
        /// Vertical spacing between neighbouring numbers; each pass of the middle phase moves one
        /// gap, while the start and finish phases move one gap per number.
        /// </summary>
        [SerializeField] private float _gap = 0.04f;
        [SerializeField] private float _gapTime = 0.1f;
        [SerializeField] private float _startTime = 0.5f;
        [SerializeField] private float _finishTime = 1.5f;
        [SerializeField] private float _moveBirdDelay = 0.5f;
        [SerializeField] private float _resultDelay = 1;
        /// <summary>
        /// A number is shown only while the absolute value of its local y is below this.
        /// </summary>
        [SerializeField] private float _hideCuttoff = 0.4f;

        [SerializeField] private AnimationCurve _startCurve = null;
        [SerializeField] private AnimationCurve _finishCurve = null;

        [SerializeField] private AudioClip _spinClickSound = null;
        /// <summary>
        /// Set in Awake and used by the static StartSpin and GameEnded, so those calls reach the
        /// last instance to wake.
        /// </summary>
        private static BOAW_MiniGame2Dice _instance = null;

        /// <summary>
        /// While true, a locally generated result is rerolled whenever it lands on a GameOver
        /// segment.
        /// </summary>
        private bool _isFirstSpin = false;
        /// <summary>
        /// True from the start of a spin until _resultDelay after the response; while it is true
        /// the middle phase keeps looping.
        /// </summary>
        private bool _canSpin = false;
        
        private int _number = int.MinValue;
        /// <summary>
        /// int.MinValue never equals a face, so the middle phase cannot stop before a real result
        /// arrives.
        /// </summary>
        private int _result = int.MinValue;

        /// <summary>
        /// Rest positions captured once in Awake, so OnEnable can put the strip back before every
        /// showing.
        /// </summary>
        private Vector3[] _startPositions = null;

        #endregion // Variables


        #region Setup

        private void Awake ()
        {
            _instance = this;

            BOAW_MiniGame2.OnResumeStarted -= Resume;
            BOAW_MiniGame2.OnResumeStarted += Resume;




            _startPositions = new Vector3[_numbers.Length];
            for (int i = 0; i < _numbers.Length; i++)
            {
                _startPositions[i] = _numbers[i].transform.localPosition;
            }
        }

        /// <summary>
        /// Runs on each resume. It removes and re-adds the response handler so only one
        /// subscription exists, shows _startNumber again and re-arms the first-spin reroll.
        /// </summary>
        private void Resume ()
        {
            // Subscribe to delegate events

            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;


            _number = _startNumber;
            _isFirstSpin = true;
        }

        private void OnEnable ()
        {
            for (int i = 0; i < _numbers.Length; i++)
            {
                _numbers[i].transform.localPosition = _startPositions[i];
                _numbers[i].SetActive(Mathf.Abs(_startPositions[i].y) < _hideCuttoff);
            }
        }

        #endregion // Setup


        #region Game Controls

        /// <summary>
        /// The animation starts before the request so that the middle phase is already looping
        /// while the response is awaited. In demo mode the result is stored before RequestSpin is
        /// called.
        /// </summary>
        public static void StartSpin ()
        {
            IG_MainGame.RemoteStartCoroutine(_instance.Spinning());

            if (IG_MainGame.DemoMode)
            {
                _instance.GenerateResult();
            }

            
            IG_MiniGameClient.RequestSpin();
        }

        private void GenerateResult ()
        {
            int result;
            do
            {
                // Adds one to the roll so that it lines up with faces counted from 1, the same
                // numbering as _number.
                result = IG_Random.RandomInt(_numbers.Length) + 1;
            }
            while (_isFirstSpin && BOAW_MiniGame2Lap.GetSegment(result) == Segment.GameOver);
            _isFirstSpin = false;

            // A forced state from the test button replaces the rolled result, including a rerolled
            // one.
            MiniGame2ForceState forceState = BOAW_MiniGame2ForceButton.GetState();
            if (forceState != MiniGame2ForceState.None)
            {
                result = (int)forceState;
            }

            IG_MiniGameClient.SetData(DICE_RESULT_FIELD, (byte)result);
        }

        private void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            // Only spin responses carry a dice result; other responses are ignored.
            if (e.SpinResponded)
            {
                _result = IG_MiniGameClient.GetData<byte>(DICE_RESULT_FIELD);
                IG_MainGame.RemoteStartCoroutine(StopSpin());
            }
        }

        private IEnumerator StopSpin ()
        {
            // Keeps the middle phase looping a little longer after the response, so the strip does
            // not stop the moment the answer arrives.
            yield return new WaitForSeconds(_resultDelay);

            _canSpin = false;
        }

        private IEnumerator Spinning ()
        {
            _canSpin = true;

            // The phases run in order: a curved start across the whole strip, a linear loop of one
            // gap per pass until the result shows, then a curved finish.
            yield return Spin(_startTime, _startCurve, false);
            yield return Spin(_gapTime, null, true);
            yield return Spin(_finishTime, _finishCurve, false);

            yield return new WaitForSeconds(_moveBirdDelay);

            // The bird moves by the face left showing, which equals _result once the loop has
            // ended.
            BOAW_MiniGame2Bird.Move(_number);
        }

        /// <summary>
        /// Moves every number down and wraps it within the band. With loopSpin the whole body
        /// repeats, one gap per pass, until spinning is stopped and _number equals _result;
        /// otherwise it runs once, moving each number by one gap per number.
        /// </summary>
        private IEnumerator Spin (float spinTime, AnimationCurve spinCurve, bool loopSpin)
        {
            do
            {
                float time = 0;
                int numbersMoved = 0;

                // Taken afresh on each pass, so every pass continues from where the previous one
                // ended.
                Vector3[] startPosition = new Vector3[_numbers.Length];
                for (int i = 0; i < startPosition.Length; i++)
                {
                    startPosition[i] = _numbers[i].transform.localPosition;
                }

                if (loopSpin)
                {
                    IGB_SoundManager.PlaySFX(_spinClickSound);
                }

                while (time < spinTime)
                {
                    time += Time.deltaTime;

                    for (int i = 0; i < _numbers.Length; i++)
                    {
                        Vector3 newPosition = startPosition[i];
                        if (loopSpin)
                        {
                            // The linear middle movement: at half of _gapTime a number has moved
                            // half a gap.
                            newPosition.y -= _gap * time / _gapTime;
                        }
                        else
                        {
                            // For example, with four numbers and a gap of 0.04, a curve value of 1
                            // moves each number 0.16, the full band, so each one ends where it
                            // started.
                            newPosition.y -= _gap * _numbers.Length * spinCurve.Evaluate(time / spinTime);
                        }

                        if (newPosition.y < -_cutOffPosition)
                        {
                            // Wrap example with the defaults: a number at -0.06 moved by 0.04
                            // reaches -0.10, which is below -0.08, so it becomes 0.06.
                            newPosition.y += _cutOffPosition * 2;
                        }

                        // Plays one click each time the elapsed fraction passes another 1/N of the
                        // phase. The check sits inside the per-number loop, so a long frame can
                        // catch up, and all N clicks fire.
                        if (!loopSpin && time / spinTime > ((float)numbersMoved / (float)_numbers.Length))
                        {
                            numbersMoved++;
                            IGB_SoundManager.PlaySFX(_spinClickSound);
                        }


                        _numbers[i].transform.localPosition = newPosition;
                        _numbers[i].SetActive(Mathf.Abs(newPosition.y) < _hideCuttoff);
                    }
                    yield return new WaitForEndOfFrame();
                }



                // Snaps to the exact end offset, because the last frame usually overshoots the
                // phase time.
                for (int i = 0; i < _numbers.Length; i++)
                {
                    Vector3 newPosition = startPosition[i];
                    if (loopSpin)
                    {
                        newPosition.y -= _gap;
                    }
                    else
                    {
                        newPosition.y -= _gap * _numbers.Length;
                    }
                    if (newPosition.y < -_cutOffPosition)
                    {
                        newPosition.y += _cutOffPosition * 2;
                    }
                    _numbers[i].transform.localPosition = newPosition;
                    _numbers[i].SetActive(Mathf.Abs(newPosition.y) < _hideCuttoff);
                }

                if (loopSpin)
                {
                    // Moving down one gap shows the previous face; counting down wraps from 1 to
                    // the face count, for example 1 becomes 4 with four numbers.
                    _number--;
                    if (_number == 0)
                    {
                        _number = _numbers.Length;
                    }
                }
            }
            while (loopSpin && (_canSpin || _result != _number));

        }

        public static void GameEnded ()
        {
            // Stops responding to spin results after the game ends; Resume subscribes the handler
            // again.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= _instance.HandleMiniGameRequestResponded;
        }

        private void OnDestroy ()
        {
            BOAW_MiniGame2.OnResumeStarted -= Resume;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= _instance.HandleMiniGameRequestResponded;
        }


        #endregion // Game Controls

    }
}
