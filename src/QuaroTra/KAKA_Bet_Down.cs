/*
 * Bet-down button that, on each press, shows its pressed sprite and plays one clip picked at
 * random from its inspector-assigned array.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    /// <summary>
    /// For decreasing current bet.
    /// </summary>
    public class KAKA_Bet_Down : IGB_BetDownButton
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
