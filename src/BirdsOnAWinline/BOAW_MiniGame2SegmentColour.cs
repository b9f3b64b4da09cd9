/*
 * Colours the board segments by type. Lap's Initialise calls SetColour for each position; the
 * colour comes from one of four inspector colours and is written to the child sprite at that
 * index.
 */
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2SegmentColour : MonoBehaviour 
	{
        #region Variables

        private static BOAW_MiniGame2SegmentColour _instance = null;

        [SerializeField] private Color _greenTrailColour = new Color();
        [SerializeField] private Color _purpleTrailColour = new Color();
        [SerializeField] private Color _spotPrizeColour = new Color();
        [SerializeField] private Color _gameOverColour = new Color();

        private SpriteRenderer[] _segmentSprites = null;

        #endregion // Variables

        #region Setup

        private void Awake ()
        {
            _instance = this;

            // Child order decides which sprite each position index reaches.
            _segmentSprites = GetComponentsInChildren<SpriteRenderer>();
        }

        #endregion // Setup

        #region Game Controls

        public static void SetColour (int positionIndex, Segment segmentType)
        {
            // Starts as new Color(), which is transparent black; any segment type outside the four
            // cases keeps it.
            Color SegmentColour = new Color();

            switch (segmentType)
            {
                case Segment.GreenTrail:
                    SegmentColour = _instance._greenTrailColour;
                    break;
                case Segment.PurpleTrail:
                    SegmentColour = _instance._purpleTrailColour;
                    break;
                case Segment.SpotPrize:
                    SegmentColour = _instance._spotPrizeColour;
                    break;
                case Segment.GameOver:
                    SegmentColour = _instance._gameOverColour;
                    break;
            }

            // The static call reads the instance's sprite array, so it needs Awake to have run
            // first.
            _instance._segmentSprites[positionIndex].color = SegmentColour;
        }

        #endregion // Game Controls
    }
}
