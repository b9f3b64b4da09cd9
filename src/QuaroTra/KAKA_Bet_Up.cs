/*
 * Bet-up button that shows its pressed sprite and plays a random press clip only while
 * CanIncreaseBet is true, so a press at the bet limit gives no feedback.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
/// <summary>
/// For dictating the current player bet
/// </summary>
namespace LordeLix.QuaroTra
{
    public class KAKA_Bet_Up : IGB_BetUpButton
    {
        [SerializeField]
        protected AudioClip[] _buttonPressSFX;

        protected override void MousePressed()
        {
            if (CanIncreaseBet)
            {
                SpriteChangePressed();
                IGB_SoundManager.PlaySFX(_buttonPressSFX[IG_Random.RandomInt(_buttonPressSFX.Length)]);
            }
        }
    }
}
