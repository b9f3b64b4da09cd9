/*
 * An info panel that opens by itself the first three times the bird reaches its first position,
 * and blocks spinning while it is open. Opening plays a sound, deactivates the spin button and
 * activates the info button. Closing happens either by a press on the panel or through the
 * auto-show limit. It plays the close sound and reactivates the spin button.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2InfoPanel : IGB_Button 
	{
        #region Variables

        /// <summary>
        /// CheckAutoShow shows the panel while the count is below this: with 3, the first three
        /// calls show it and every later call keeps it hidden.
        /// </summary>
        private int _infoPanelTimesOpenMax = 3;

        [SerializeField] private BOAW_MiniGame2SpinButton _spinButton = null;
        [SerializeField] private BOAW_MiniGame1InfoButton _infoButton = null;

        [SerializeField] private AudioClip _openSound = null;
        [SerializeField] private AudioClip _closeSound = null;

        private int _infoPanelTimesOpen = 0;

        #endregion // Variables

        protected override void Awake ()
        {
            base.Awake();

            BOAW_MiniGame2Bird.OnFirstPosition -= CheckAutoShow;
            BOAW_MiniGame2Bird.OnFirstPosition += CheckAutoShow;

            // The panel starts hidden; the close sound is stopped right after, in case
            // deactivating here played it.
            gameObject.SetActive(false);

            IGB_SoundManager.StopSFX(_closeSound);
        }

        private void CheckAutoShow ()
        {
            if (_infoPanelTimesOpen < _infoPanelTimesOpenMax)
            {
                gameObject.SetActive(true);
                OnEnable();                
            }
            else
            {
                // Setting an already inactive object inactive does not make Unity call OnDisable.
                // So OnDisable is called directly to reactivate the spin button, and its close
                // sound is stopped straight away.
                gameObject.SetActive(false);
                OnDisable();
                IGB_SoundManager.StopSFX(_closeSound);
            }

            // Counts every call, whether or not the panel was shown.
            _infoPanelTimesOpen++;
        }

        protected override void OnEnable ()
        {
            base.OnEnable();
            IGB_SoundManager.PlaySFX(_openSound);

            _spinButton.DeactivateButton();
            _infoButton.ActivateButton();
        }

        private void OnDisable ()
        {
            IGB_SoundManager.PlaySFX(_closeSound);

            _spinButton.ActivateButton();
        }

        protected override void MouseReleased ()
        {
            base.MouseReleased();

            // Deactivating makes Unity call OnDisable, which plays the close sound and re-enables
            // spinning.
            gameObject.SetActive(false);
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy();

            BOAW_MiniGame2Bird.OnFirstPosition -= CheckAutoShow;
        }
    }
}
