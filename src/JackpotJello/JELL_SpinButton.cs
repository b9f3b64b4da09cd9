/*
 * After the base spin-button release handling, plays one spin sound chosen at random from the
 * configured clips.
 */
using UnityEngine;
using LordeLix.IGSSlots_2_48;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
    public class JELL_SpinButton : IGB_SpinButtonSprites
    {
        [SerializeField]
        private AudioClip[] _spinSounds;

        protected override void MouseReleased()
        {
            base.MouseReleased();

            int random = IG_Random.RandomRangeInt(0, _spinSounds.Length);
            IGB_SoundManager.PlaySFX(_spinSounds[random]);
        }
    }
}
