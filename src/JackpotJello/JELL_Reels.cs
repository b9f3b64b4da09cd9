/*
 * Adds sound to the procedural reel set. A looping spin clip starts when the reels spin, and on
 * the first reel-stop event after that the loop stops and a randomly chosen stop clip plays.
 */
using UnityEngine;
using LordeLix.IGSSlots_2_48;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
    public class JELL_Reels : IGB_ProceduralSpinningReelSet
    {
        [SerializeField]
        protected AudioClip _spinLoop;
        [SerializeField]
        protected AudioClip[] _stopSounds;

        protected bool _spinning = false;

        override protected void RaiseOnReelStop()
        {
            base.RaiseOnReelStop();

            // The flag lets only the first stop event after each spin stop the loop and play a
            // stop sound.
            if (_spinning)
            {
                _spinning = false;
                IGB_SoundManager.StopSFX(_spinLoop);
                PlayRandomStop();
            }
        }

        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            IGB_SoundManager.PlaySFX(_spinLoop);
            _spinning = true;
            base.SpinReels(sender, evt);
        }

        private void PlayRandomStop()
        {
            int random = IG_Random.RandomRangeInt(0, _stopSounds.Length);
            IGB_SoundManager.PlaySFX(_stopSounds[random]);
        }
    }
}
