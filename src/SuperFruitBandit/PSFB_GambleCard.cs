/*
 * Shows either a glow or a fade overlay on one gamble card. Resume clears both overlays.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleCard : MonoBehaviour
    {
        [SerializeField]
        private GameObject _glow;
        [SerializeField]
        private GameObject _fade;

        public void Resume()
        {
            // ToggleGlow(false) shows the fade, so the fade is hidden afterwards to leave the card
            // plain.
            ToggleGlow(false);
            _fade.SetActive(false);
        }

        public void ToggleGlow(bool showGlow)
        {
            _glow.SetActive(showGlow);
            _fade.SetActive(!showGlow);
        }
    }
}
