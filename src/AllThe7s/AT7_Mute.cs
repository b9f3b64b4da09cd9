/*
 * Mute button that also swaps two pressed-state objects. When muted, SoundOff and SoundOnPressed
 * are shown and SoundOn and SoundOffPressed are hidden; unmuted, it is the reverse.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_Mute : IGB_MuteButton
    {
        [SerializeField]
        protected GameObject SoundOffPressed;

        [SerializeField]
        protected GameObject SoundOnPressed;

        protected override void UpdateMuteButton()
        {
            if (IG_MainGame.Mute)
            {
                // The pressed objects are toggled only inside the SoundOff and SoundOn null checks
                // and are not null-checked themselves.
                if (SoundOff != null)
                {
                    SoundOff.SetActive(true);
                    SoundOnPressed.SetActive(true);
                }
                if (SoundOn != null)
                {
                    SoundOn.SetActive(false);
                    SoundOffPressed.SetActive(false);
                }
            }
            else
            {
                if (SoundOff != null)
                {
                    SoundOff.SetActive(false);
                    SoundOnPressed.SetActive(false);
                }
                if (SoundOn != null)
                {
                    SoundOn.SetActive(true);
                    SoundOffPressed.SetActive(true);
                }
            }
        }
    }
}
