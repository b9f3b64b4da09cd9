/*
 * Lines-down button that, on each press, shows its pressed sprite and plays one randomly chosen
 * clip from its array.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KAKA_Line_Down : IGB_LinesDownButton
    {
        [SerializeField]
        protected AudioClip[] _buttonPressSFX;

        protected override void MousePressed()
        {
            SpriteChangePressed();
            IGB_SoundManager.PlaySFX(_buttonPressSFX[IG_Random.RandomInt(_buttonPressSFX.Length)]);
        }
    }
}
