/*
 * Plays the first mini game's bird sound effects by name through the shared sound manager. The
 * private, parameterless methods are entry points that nothing inside this class calls. Each
 * eating sound has a ducked counterpart that is chosen while the win message sound is playing.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame1BirdSounds : MonoBehaviour
    {
        /// <summary>
        /// These are sound names passed to the sound manager. The bite and gulp names each pair
        /// with a ducked version.
        /// </summary>
        private string _eatBiteSound = "BOAW_MG1_BIRD_EAT_BITE";
        private string _duckedEatBiteSound = "BOAW_MG1_BIRD_EAT_BITE_DUCKED";
        private string _eatGulpSound = "BOAW_MG1_BIRD_EAT_GULP";
        private string _duckedEatGulpSound = "BOAW_MG1_BIRD_EAT_GULP_DUCKED";
        private string _entranceSound = "BOAW_MG1_BIRD_ENTRANCE";
        private string _exitSound = "BOAW_MG1_BIRD_EXIT";
        private string _squarkAndWingFlapSound = "BOAW_MG1_BIRD_SQUARK_AND_WING_FLAP";
        private string _birdWinSquarkSound = "BOAW_MG1_BIRD_WIN_SQUARK";
        private string _winMessageSound = "BOAW_MG1_WIN_MESSAGE";

        private void PlayEatBiteSound()
        {
            // While the win message sound is playing, the ducked bite is chosen instead of the
            // normal bite. The gulp below follows the same rule.
            IGB_SoundManager.PlaySFX(IGB_SoundManager.IsSFXPlaying(_winMessageSound) ? _duckedEatBiteSound : _eatBiteSound);
        }

        private void PlayEatGulpSound()
        {
            IGB_SoundManager.PlaySFX(IGB_SoundManager.IsSFXPlaying(_winMessageSound) ? _duckedEatGulpSound : _eatGulpSound);
        }

        /// <summary>
        /// Entrance, exit and squawk sounds always play their single variant, whatever else is
        /// playing.
        /// </summary>
        private void PlayEnteranceSound()
        {
            IGB_SoundManager.PlaySFX(_entranceSound);
        }

        private void PlayExitSound()
        {
            IGB_SoundManager.PlaySFX(_exitSound);
        }

        private void PlaySquarkAndWingFlapSound()
        {
            IGB_SoundManager.PlaySFX(_squarkAndWingFlapSound);
        }

        private void PlayBirdWinSquarkSound()
        {
            IGB_SoundManager.PlaySFX(_birdWinSquarkSound);
        }
    }
}
