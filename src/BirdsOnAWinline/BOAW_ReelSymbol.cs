/*
 * Builds and animates one bird symbol cell. Initialize subscribes to the feature-change event,
 * stores the win data, destroys the old children and instantiates static, idle and win objects
 * from prefabs. A missing idle or win prefab falls back to the static one, and each object's
 * BOAW_Symbol is cached. The reel calls PlayCrushed at spin start and GoOffScreen when the birds
 * leave. At the stop it calls FlyIntoSpot, which runs FlightPath to move the cell along a randomly
 * chosen curve to its row position and switches the animation to landing late in the flight.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_ReelSymbol : IGB_ReelSymbol
    {
        [SerializeField]
        protected Transform _startingPosition;
        [SerializeField]
        protected float _flightDuration;
        [SerializeField]
        protected AnimationCurve[] _flightCurves;
        /// <summary>
        /// If both flags are set, _isTop wins; if neither is set, the cell lands in the middle row.
        /// </summary>
        [SerializeField]
        protected bool _isTop;
        [SerializeField]
        protected bool _isBottom;

        [SerializeField]
        protected BOAW_Symbol _static;
        [SerializeField]
        protected BOAW_Symbol _idle;
        [SerializeField]
        protected BOAW_Symbol _win;

        /// <summary>
        /// Fixed local target positions for the top, middle and bottom rows.
        /// </summary>
        Vector3 _topPosition = new Vector3(0, 0.3905f, 0);
        Vector3 _middlePosition = new Vector3(0, -0.0072f, 0);
        Vector3 _bottomPosition = new Vector3(0, -0.4f, 0);

        public override void Initialize(
        int symbolIndex, 
        GameObject staticPrefab, 
        GameObject idlePrefab, 
        GameObject winPrefab, 
        AudioClip winSound, 
        float winVolume = 1, 
        float winDuration = -1)
        {
            // Initialize runs for every result, so the handler is removed before it is added to
            // keep a single subscription.
            IGB_GameStageHandler.ChangingToFeature -= HandleChangingToFeature;
            IGB_GameStageHandler.ChangingToFeature += HandleChangingToFeature;

            _symbolIndex = symbolIndex;
            _winSound = winSound;
            _winVolume = winVolume;
            _winDuration = winDuration;

            // First, clear out any old GameObjects that might be left-over from a previous game
            for (var i = 0; i < transform.childCount; ++i)
            {
                // Destroy is deferred until later in the frame, so childCount stays fixed during
                // this loop and every old child is removed. The new objects below sit beside the
                // old ones until then.
                Destroy(transform.GetChild(i).gameObject);
            }

            if (staticPrefab == null)
            {
                Debug.LogError("The static prefab (" + symbolIndex + ") is used by default and cannot be null. Method will return." +
                "\nPlease fix this before continuing or override this method for different functionality.", this);
                // The early return leaves _hasInitialized and the cached objects untouched while
                // the old children are still destroyed.
                return;
            }

            // Without an idle or win prefab, that state shows a separate copy of the static
            // prefab.
            if (idlePrefab == null)
            {
                idlePrefab = staticPrefab;
            }

            if (winPrefab == null)
            {
                winPrefab = staticPrefab;
            }

            var mat = SpriteMask.GetSpriteMaskMaterial(transform);
            var rotation = Quaternion.Euler(Vector3.zero);

            _staticObject = Instantiate(staticPrefab);
            _staticObject.transform.SetParent(transform, false);
            _staticObject.transform.localPosition = Vector3.zero;
            _staticObject.transform.localRotation = rotation;
            _static = _staticObject.GetComponent<BOAW_Symbol>();

            _idleObject = Instantiate(idlePrefab);
            _idleObject.transform.SetParent(transform, false);
            _idleObject.transform.localPosition = Vector3.zero;
            _idleObject.transform.localRotation = rotation;
            _idle = _idleObject.GetComponent<BOAW_Symbol>();

            _winObject = Instantiate(winPrefab);
            _winObject.transform.SetParent(transform, false);
            _winObject.transform.localPosition = Vector3.zero;
            _winObject.transform.localRotation = rotation;
            _win = _winObject.GetComponent<BOAW_Symbol>();

            _hasInitialized = true;
        }

        public void GoOffScreen()
        {
            // Jumps the cell to the starting position, which FlightPath later uses as its start
            // point.
            gameObject.transform.localPosition = _startingPosition.localPosition;
        }

        public void PlayCrushed()
        {
            _static.SetStateWithTrigger(BOAW_Anim_States.CRUSH);
        }

        public void FlyIntoSpot()
        {
            // Picks one of the configured flight curves at random for each flight.
            var curve = _flightCurves[IG_Random.RandomRangeInt(0, _flightCurves.Length)];
            
            _static.SetStateWithTrigger(BOAW_Anim_States.FLIGHT);

            StartCoroutine(FlightPath(curve));
        }

        IEnumerator FlightPath(AnimationCurve curve)
        {
            var currentPos = gameObject.transform.localPosition;
            Vector3 targetPos;

            if (_isTop)
            {
                targetPos = _topPosition;
            }
            else if (_isBottom)
            {
                targetPos = _bottomPosition;
            }
            else
            {
                targetPos = _middlePosition;
            }

            float time = 0;
            bool landing = false;
            while (time < _flightDuration)
            {
                time += Time.deltaTime;
                var normalizedTime = time / _flightDuration;

                // Fires the landing trigger once, after 70% of the flight: with a _flightDuration
                // of 1 second, that is after 0.7 seconds.
                if (normalizedTime > 0.7f && !landing)
                {
                    _static.SetStateWithTrigger(BOAW_Anim_States.LANDING);
                    landing = true;
                }

                // The curve maps normalised time to a blend factor, and Vector3.Lerp clamps that
                // factor to 0..1, so curve values above 1 cannot carry the bird past its target.
                var newPos = Vector3.Lerp(currentPos, targetPos, curve.Evaluate(normalizedTime));
                gameObject.transform.localPosition = newPos;
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact row position after the last frame, and also when _flightDuration
            // is zero or less.
            gameObject.transform.localPosition = targetPos;
          
        }
    }
}
