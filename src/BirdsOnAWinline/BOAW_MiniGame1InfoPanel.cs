/*
 * The info panel itself acts as a button: releasing it hides it. Its enable and disable hooks play
 * the open and close sounds and tell the first mini game whether the panel is showing.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame1InfoPanel : IGB_Button
    {
        [SerializeField] private AudioClip _openSound;
        [SerializeField] private AudioClip _closeSound;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            IGB_SoundManager.PlaySFX(_openSound);
            BOAW_MiniGame1.InfoPanelActive(true);
        }

        /// <summary>
        /// This runs whether the panel is clicked closed or toggled off by the info button, so the
        /// mini game is told in either case.
        /// </summary>
        private void OnDisable()
        {
            IGB_SoundManager.PlaySFX(_closeSound);
            BOAW_MiniGame1.InfoPanelActive(false);
        }
    }
}
