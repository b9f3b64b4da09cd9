/*
 * Builds the lap board from a wheel structure array and answers which segment and world position
 * belong to a lap index. On the OnInitialised event it takes the array from the client data in
 * demo mode, or from the wheel structure loader otherwise. For each entry it derives a Segment,
 * has the segment colour component colour it, and picks the active and win sprites. The dice, the
 * bird and the spot prizes then query the board through static methods on the last instance to
 * wake.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2Lap : MonoBehaviour 
	{
        #region Variables

        /// <summary>
        /// Client data key for the wheel structure used in demo mode.
        /// </summary>
        private const string WHEEL_STRUCTURE_FIELD = "BirdsOnAWinline_Lapper_WheelStructure";

        private static BOAW_MiniGame2Lap _instance = null;

        /// <summary>
        /// Indexed by lap index, so both sprite arrays need an entry for every wheel structure
        /// entry.
        /// </summary>
        [SerializeField] private SpriteRenderer[] _activeSprites = null;
        [SerializeField] private SpriteRenderer[] _winSprites = null;

        [SerializeField] private Sprite _greenTrailActiveSprite = null;
        [SerializeField] private Sprite _purpleTrailActiveSprite = null;
        [SerializeField] private Sprite _gameOverActiveSprite = null;

        [SerializeField] private Sprite _greenTrailWinSprite = null;
        [SerializeField] private Sprite _purpleTrailWinSprite = null;
        [SerializeField] private Sprite _gameOverWinSprite = null;

        private Segment[] _segments = null;
        /// <summary>
        /// Child spot prize components, found once in Awake and indexed by lap index in Initialise.
        /// </summary>
        private BOAW_MiniGame2SpotPrize[] _spotPrizes = null;

        private int[][] _wheelStructure = null;

        #endregion // Variables

        #region Setup

        private void Awake ()
        {
            _instance = this;

            _spotPrizes = GetComponentsInChildren<BOAW_MiniGame2SpotPrize>();

            BOAW_MiniGame2.OnInitialised -= Initialise;
            BOAW_MiniGame2.OnInitialised += Initialise;
        }

        private void Initialise ()
        {
            // Hides every spot prize except the first; SetValues switches back on those on spot
            // prize segments whose position is above zero.
            for (int i = 1; i < _spotPrizes.Length; i++)
            {
                _spotPrizes[i].gameObject.SetActive(false);
            }

            int[] wheelStructure;
            if (IG_MainGame.DemoMode)
            {
                wheelStructure = IG_MiniGameClient.GetData<int[]>(WHEEL_STRUCTURE_FIELD);
            }
            else
            {
                wheelStructure = BOAW_LoadWheelStructureData.GetData();
            }

            _segments = new Segment[wheelStructure.Length];
            for (int i = 0; i < wheelStructure.Length; i++)
            {
                _segments[i] = (Segment)Mathf.Min(wheelStructure[i], 0);
                // The colour component receives the same index, so its child sprites must line up
                // with this board's entries.
                BOAW_MiniGame2SegmentColour.SetColour(i, _segments[i]);

                switch (_segments[i])
                {
                    case Segment.GreenTrail:
                        _activeSprites[i].sprite = _greenTrailActiveSprite;
                        _winSprites[i].sprite = _greenTrailWinSprite;
                        break;
                    case Segment.PurpleTrail:
                        _activeSprites[i].sprite = _purpleTrailActiveSprite;
                        _winSprites[i].sprite = _purpleTrailWinSprite;
                        break;
                    case Segment.SpotPrize:
                        // The raw structure value goes to the prize as its multiplier, and the
                        // active sprite is cleared; the win sprite keeps whatever it held.
                        _spotPrizes[i].SetValues(i, wheelStructure[i]);
                        _activeSprites[i].sprite = null;
                        break;
                    case Segment.GameOver:
                        _activeSprites[i].sprite = _gameOverActiveSprite;
                        _winSprites[i].sprite = _gameOverWinSprite;
                        break;
                }
            }
        }

        #endregion // Setup

        #region Controls

        public static Segment GetSegment (int lapIndex)
        {
            // The lap index is used directly as an array index; the dice pass values from 1 up to
            // its face count.
            return _instance._segments[lapIndex];
        }

        public static Vector3 GetPosition (int lapIndex)
        {
            return _instance._activeSprites[lapIndex].gameObject.transform.position;
        }

        /// <summary>
        /// Matches on each prize's stored position, not on its array index; disabled prizes hold
        /// int.MinValue and never match. Every matching prize adds its multiplier to the total and
        /// shows it.
        /// </summary>
        public static void IncreaseSpotPrizeMultiplier (int position)
        {
            for (int i = 0; i < _instance._spotPrizes.Length; i++)
            {
                if (_instance._spotPrizes[i].position == position)
                {
                    _instance._spotPrizes[i].IncreaseMultiplier();
                }
            }
        }
        #endregion // Controls

        private void OnDestroy ()
        {
            BOAW_MiniGame2.OnInitialised -= Initialise;
        }
    }
}
