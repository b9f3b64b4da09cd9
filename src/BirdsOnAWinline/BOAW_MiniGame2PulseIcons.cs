/*
 * Makes the icons of the segment the bird stops on pulse for four seconds. On the bird's
 * OnFinishedMoving event it sets the Pulse animator bool on the sprite and text animators at that
 * position. A coroutine clears the bool again after four seconds.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2PulseIcons : MonoBehaviour 
	{
        #region Variables

        private const string PULSE_ANIMATION_BOOL = "Pulse";

        /// <summary>
        /// Indexed by position. Entries may be null where a position has no icon, but both arrays
        /// need an entry for every position the bird reports.
        /// </summary>
        [SerializeField] private Animator[] _spriteAnimators = null;
        [SerializeField] private Animator[] _textAnimators = null;

        #endregion // Variables


        #region Setup

        private void Awake ()
        {
            BOAW_MiniGame2Bird.OnFinishedMoving -= PulseSegment;
            BOAW_MiniGame2Bird.OnFinishedMoving += PulseSegment;
        }

        #endregion // Setup


        #region Game Controls

        private void PulseSegment (int position)
        {
            if (_spriteAnimators[position] != null)
            {
                _spriteAnimators[position].SetBool(PULSE_ANIMATION_BOOL, true);
            }
            if (_textAnimators[position] != null)
            {
                _textAnimators[position].SetBool(PULSE_ANIMATION_BOOL, true);
            }

            IG_MainGame.RemoteStartCoroutine(StopPulsing(position));
        }

        private IEnumerator StopPulsing (int position)
        {
            // A fixed pulse length in seconds, not set from the inspector.
            yield return new WaitForSeconds(4);

            if (_spriteAnimators[position] != null)
            {
                _spriteAnimators[position].SetBool(PULSE_ANIMATION_BOOL, false);
            }
            if (_textAnimators[position] != null)
            {
                _textAnimators[position].SetBool(PULSE_ANIMATION_BOOL, false);
            }
        }

        #endregion // Game Controls

        private void OnDestroy ()
        {
            BOAW_MiniGame2Bird.OnFinishedMoving -= PulseSegment;
        }
    }
}
