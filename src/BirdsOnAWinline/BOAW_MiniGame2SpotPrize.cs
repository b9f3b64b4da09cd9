/*
 * A single spot prize marker. SetValues gives it a board position and a multiplier and shows the
 * multiplier as text. IncreaseMultiplier adds that multiplier to the mini-game's spot prize total
 * and shows it.
 */
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2SpotPrize : MonoBehaviour 
	{
        #region Variables

        private const string X_TEXT = "X";

        /// <summary>
        /// The board position matched by Lap.IncreaseSpotPrizeMultiplier; int.MinValue while unset
        /// or after the marker is disabled.
        /// </summary>
        [System.NonSerialized] public int position = int.MinValue;

        private int _multiplier = int.MinValue;

        private TextMesh[] _texts = null;

        #endregion // Variables


        #region Setup

        private void Awake ()
        {
            _texts = GetComponentsInChildren<TextMesh>();
        }

        public void SetValues (int position, int multiplier)
        {
            this.position = position;
            this._multiplier = multiplier;

            // For a multiplier of 5, every text mesh reads "X5".
            string multiplierString = X_TEXT + multiplier.ToString();

            for (int i = 0; i < _texts.Length; i++)
            {
                _texts[i].text = multiplierString;
            }

            // Only positions above zero switch the object on; at position 0 the object keeps its
            // current active state.
            if (position > 0)
            {
                gameObject.SetActive(true);
            }
        }

        #endregion // Setup


        #region Game Controls

        public void IncreaseMultiplier ()
        {
            BOAW_MiniGame2.IncreaseSpotPrizeTotal(_multiplier);
            BOAW_MiniGame2ShowMultiplier.ShowMultiplier(_multiplier, transform.position);
        }

        private void OnDisable ()
        {
            // Clearing the position on disable keeps a hidden prize from matching any board
            // position.
            position = int.MinValue;
        }
        #endregion // Game Controls
    }
}
