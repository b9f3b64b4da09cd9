/*
 * Builds and runs a prize wheel. Init creates the segment ring on first use, labels each segment
 * with its multiplier or "LOSS", shows a tooltip with the highest multiplier and turns the spinner
 * to start on that segment. PopUpMultipliersAndSpin hides the tooltip, shows the pointer and pops
 * the segments in one by one, then starts the spinner and calls MFCore.RequestSpin. StopSpin hands
 * the landing index to the spinner. Once the spinner stops, OnWheelStopped fires, the winner is
 * attracted, the rest are dimmed, and HighlightComplete fires after _displayDelay.
 */
namespace LordeLix.GulliversReels {

    using System.Collections;

    using UnityEngine;
    using LordeLix.GulliversReels.AppCommon;
    using LordeLix.GulliversReels.Collections;
    using LordeLix.IGCommon_2_48;

    public class Wheel : MonoBehaviour {
        #region DELEGATES

        /// <summary>
        /// Raised with the landing index as soon as the spinner stops, before the highlight
        /// sequence begins.
        /// </summary>
        public event WheelStopEvent OnWheelStopped = null;

        public event System.Action HighlightComplete = null;

        #endregion


        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Segment Prefab. [REQUIRED]")]
        protected GameObject _segmentPrefab = null;

        [SerializeField]
        [Tooltip("Container. [REQUIRED]")]
        protected Transform _container = null;

        [SerializeField]
        [Tooltip("Procedural spinner. [REQUIRED]")]
        protected ProceduralSpinner _spinner = null;

        [SerializeField]
        [Tooltip("Wheel pointer. [REQUIRED]")]
        protected WheelPointer _pointer = null;
        
        [SerializeField]
        [Space(15f)]
        [Tooltip("Tooltip game object. [REQUIRED]")]
        protected GameObject _toolTip = null;

        [SerializeField]
        [Tooltip("Tooltip text mesh. [REQUIRED]")]
        protected TextMesh _toolTipTextMesh = null;

        // Wheel segments [auto generate]
        protected WheelSegment[] _segments = null;

        // Segment structure.
        protected byte[] _segmentsStructure = null;

        [SerializeField]
        protected AudioClip _multiPopin;

        /////////////////////////////////////////ANIMATION SPECS///////////////////////////////////////////////
        /// <summary>
        /// SHRINK SCALE (Starting Point_
        /// EXPANDED_SCALE
        /// ANIMATION TIME
        /// ANIMATION TIME OFFSET
        /// 
        /// SEGMENT ANIMATION
        /// ANIMATED SCALE
        /// ANIMATION TIME
        /// TIME PERIOD
        /// </summary>

        [SerializeField]
        [Tooltip("Shrinked scale. [Default = (0.2f, 0.2f, 0.2f)]")]
        [Space(15f)]
        protected Vector3 _shrinkedScale = new Vector3(0.2f, 0.2f, 0.2f);

        [SerializeField]
        [Tooltip("Expanded scale. [Default = (1.2f, 1.2f, 1.2f)]")]
        protected Vector3 _expandedScale = new Vector3(1.2f, 1.2f, 1.2f);

        [SerializeField]
        [Range(0f, 1f)]
        [Space(15f)]
        [Tooltip("Hide animation time. [Default = 0.1f]")]
        protected float _hideAnimationTime = 0.11f;

        [SerializeField]
        [Range(0f, 1f)]
        [Tooltip("Expanded scale period. [Default = 0.03f]")]
        protected float _scaledTimePeriod = 0.03f;

        [SerializeField]
        [Range(0f, 0.3f)]
        [Tooltip("Segment animation time offset [Default = 0.06f]")]
        protected float _segmentAnimationTimeOffset = 0.06f;

        /// <summary>
        /// Seconds between segment pop-ups. The wait also follows the last one, so 8 segments at
        /// 0.1 delay the spin by about 0.8 seconds.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        [Tooltip("Segment pop up animation time offset [Default = 0.1f]")]
        protected float _segmentPopUpAnimationTimeOffset = 0.1f;

        /// <summary>
        /// Hold after the highlight sweep. For example, 8 segments at 0.06 plus 1.5 gives about
        /// 1.98 seconds before HighlightComplete.
        /// </summary>
        [SerializeField]
        [Range(0f, 5f)]
        [Tooltip("Display time for the multiplier. [Default = 1.5f]")]
        protected float _displayDelay = 1.5f;

        protected virtual void OnDestroy() {
            // Removing a handler that was never added does nothing, so this holds whether or not a
            // spin ran.
            _spinner.OnStopSpin -= HandleOnStopSpin;
        }

        public virtual void Init(byte[] newStructure, int[] multipliers) {

            // Segments are built once, sized from the first structure, so later structure and
            // multiplier arrays need at least as many entries.
            if (_segments == null) { CreateSegments(newStructure.Length); }


            _segmentsStructure = newStructure;

            AssignSegmentValues(newStructure, multipliers);

            ////// Hide the wheel pointer.
            _pointer.transform.localScale = Vector3.zero;

            // Fades each background back from the previous round's tint. The text colour was
            // already reset by SetType inside AssignSegmentValues above.
            for (int i = 0; i < _segments.Length; i++) {
                _segments[i].UnDim();
            }
        }

        public virtual void PopUpMultipliersAndSpin() {
            _toolTip.SetActive(false);           // The tooltips should be hidden when the game is in effect.
            _pointer.Display();
            StartCoroutine(DoPopUpMultipliersAnimation()); 
        }

        /// <summary>
        /// landIndex must be within the spinner's anchors or StopSpinning throws. If the spinner is
        /// still speeding up, the stop waits until it reaches full speed.
        /// </summary>
        public virtual void StopSpin(int landIndex) {
            IGB_SoundManager.StopSFX("GR_MG_WHEEL_ROTATE_CLICK_LOOP");
            IGB_SoundManager.PlaySFX("GR_MG_WHEEL_ROTATE_CLICK_SLOW_DOWN");
            _spinner.StopSpinning(landIndex);
        }

        // Spin and get result.
        protected virtual void StartSpin() {

            // Removing before adding leaves a single subscription however often StartSpin runs.
            _spinner.OnStopSpin -= HandleOnStopSpin;
            _spinner.OnStopSpin += HandleOnStopSpin;

            IGB_SoundManager.PlaySFX("GR_MG_WHEEL_ROTATE_CLICK_LOOP");
            // StartSpinning clears the spinner's index and stop flag, so it must come before any
            // StopSpin for this round.
            _spinner.StartSpinning();

            MonoSingleton<MFCore>.instance.RequestSpin();
        }

        protected virtual void HandleOnStopSpin (object sender, ProceduralSpinnerEventArgs args) {

            // Unsubscribing here means each StartSpin yields one stop notification.
            _spinner.OnStopSpin -= HandleOnStopSpin;

            if (OnWheelStopped != null) { OnWheelStopped(args.index); }

            StartCoroutine(DoHighlightAnimation(args.index));
        }

        #region PRIVATE FUNCTIONS

        // Assigns values that have been passed in with a few additions.
        // Tooltip will go over the highest multi value.
        protected virtual void AssignSegmentValues(byte[] structure, int[] multipliers) {

            // Only a strictly larger value replaces the leader, so ties keep the earliest segment.
            // For example, {2, 5, 5, 0} gives index 1, tooltip "X5" and labels "x2", "x5", "x5",
            // "LOSS".
            int highestIndex = 0;
            int highestMulti = multipliers[0];

            // Loop through and assign each structure value.
            for (int i = 0; i < _segments.Length; i++) {

                // Each structure value indexes WheelSegment's type configs, so it must be in range
                // there.
                _segments[i].SetType(structure[i]);

                if (multipliers[i] != 0) {

                    _segments[i].SetText(string.Format("{0}{1}", "x", multipliers[i]));                
                }
                else {

                    _segments[i].SetText("LOSS");
                }

                if (multipliers[i] > highestMulti) {

                    highestMulti = multipliers[i];
                    highestIndex = i;
                }
            }

            // Assign the tooltip value, the default for this is just the highest value that can be achieved.
            _toolTipTextMesh.text = string.Format("{0}{1}", "X", highestMulti);
            _toolTip.SetActive(true);


            // Spinner Transform Func.
            _spinner.startIndex = highestIndex;
            _spinner.ApplyStartIndex();
        }

        protected virtual void CreateSegments (int amount) {

            _segments = new WheelSegment[amount];

            // Segments are spaced evenly at negative angles. For example, 8 segments sit 45
            // degrees apart, with segment 3 at -135 degrees.
            float distBtwObj = 360.0f / _segments.Length;

            for (int i = 0; i < amount; i++) {

                _segments[i] = MonoBehaviourExtension.InstantiateObjectAndGetComponent<WheelSegment>(this, _segmentPrefab, _container);
                _segments[i].transform.position = transform.position;
                _segments[i].transform.eulerAngles = new Vector3(0f, 0f, -i * distBtwObj);
            }
        }

        protected virtual IEnumerator DoPopUpMultipliersAnimation() {

            IGB_SoundManager.PlaySFX(_multiPopin);

            // Go around each wheel and pop them up at a normal time offset.
            for (int i = 0; i < _segments.Length; i++) {
                _segments[i].PopUp();
                yield return new WaitForSeconds(_segmentPopUpAnimationTimeOffset);
            }

            StartSpin();
        }

        protected virtual IEnumerator DoHighlightAnimation (int index) {

            // Highlight the winning wheel.
            for (int i = 0; i < _segments.Length; i++) {

                // The winner is attracted and every other segment is dimmed in index order, one
                // step per _segmentAnimationTimeOffset.
                if(i == index) {
                    _segments[i].Attract();
                }
                else {
                    _segments[i].Dim();
                }

                // Time to the next anim time.
                yield return new WaitForSeconds(_segmentAnimationTimeOffset);
            }

            yield return new WaitForSeconds(_displayDelay);

            // Post-delegate event for the winner.
            if (HighlightComplete != null) { HighlightComplete(); }
        }

        #endregion PRIVATE FUNCTIONS
    }
}
