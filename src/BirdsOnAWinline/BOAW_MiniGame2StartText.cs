/*
 * Chooses between the start text and the spot prize display when the mini-game initialises. It
 * reads the spot prize value and the current green and purple trail indexes from the client data.
 * It hides the start text once their adjusted sum is above zero.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2StartText : MonoBehaviour 
	{
        #region Variables

        private const string SPOT_PRIZES_FIELD = "BirdsOnAWinline_Lapper_SpotPrizes";

        private const string GREEN_INDEX_FIELD = "BirdsOnAWinline_Lapper_CurrentGreenIndex";
        private const string PURPLE_INDEX_FIELD = "BirdsOnAWinline_Lapper_CurrentPurpleIndex";

        private static BOAW_MiniGame2StartText _instance = null;

        [SerializeField] private GameObject _startText = null;
        [SerializeField] private GameObject _spotPrize = null;

        #endregion // Variables


        #region Setup

        private void Awake ()
        {
            BOAW_MiniGame2.OnInitialised -= Initialise;
            BOAW_MiniGame2.OnInitialised += Initialise;

            _instance = this;
        }

        private void Initialise()
        {
            int spotPrizeIndex = IG_MiniGameClient.GetData<int>(SPOT_PRIZES_FIELD);
            int greenTrailIndex = IG_MiniGameClient.GetData<byte>(GREEN_INDEX_FIELD);
            int purpleTrailIndex = IG_MiniGameClient.GetData<byte>(PURPLE_INDEX_FIELD);

            // A byte of 255 is treated as -1, so after the increment below it counts as zero; any
            // other index i counts as i + 1.
            if (greenTrailIndex == 255)
            {
                greenTrailIndex = -1;
            }
            if (purpleTrailIndex == 255)
            {
                purpleTrailIndex = -1;
            }

            greenTrailIndex++;
            purpleTrailIndex++;

            // Example: spot prizes 0, green 255 and purple 2 give 0 + 0 + 3, so the start text
            // hides; spot prizes 0 with both indexes at 255 give 0, and the start text shows.
            HideStartText((spotPrizeIndex + greenTrailIndex + purpleTrailIndex) > 0);
        }
        #endregion // Setup


        #region Game Controls

        /// <summary>
        /// true hides the start text and shows the spot prize object; false does the reverse.
        /// </summary>
        public static void HideStartText (bool hideStart)
        {
            _instance._startText.SetActive(!hideStart);
            _instance._spotPrize.SetActive(hideStart);
        }
        #endregion // Game Controls

        private void OnDestroy()
        {
            BOAW_MiniGame2.OnInitialised -= Initialise;
        }
    }
}
