/*
 * Lines-up button that shows its pressed sprite and plays a random press clip only while
 * CanIncreaseLines allows another line.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KAKA_Line_Up : IGB_LinesUpButton
    {
        [SerializeField]
        protected AudioClip[] _buttonPressSFX;

        protected override void MousePressed()
        {
            if (CanIncreaseLines)
            {
                SpriteChangePressed();
                IGB_SoundManager.PlaySFX(_buttonPressSFX[IG_Random.RandomInt(_buttonPressSFX.Length)]);
            }
        }
    }
}
