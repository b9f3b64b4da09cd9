/*
 * Autospin toggle button that plays an open or close sound on release and swaps which group of
 * text objects is visible. It subscribes to IG_MainGame.CurrentStateHasChanged in Awake and
 * unsubscribes in OnDestroy. Every game state change re-runs SwitchText, so the text follows
 * whether AUTOPLAY_PANEL is active.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using UnityEngine.Events;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48.IntegrationModule;
using LordeLix.IGCommon_2_48.Scanner;
using LordeLix.IGCommon_2_48.GameVisualEffects;
using LordeLix.IGCommon_2_48.Scanner.NewGeneration;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_AutospinPanelButton : IGB_AutospinPanelButton
    {
        [SerializeField]
        [Header("Use the below values for auto spin text! Not the ones above this!")]
        protected GameObject[] _closeAutospinTextObjects = null;

        [SerializeField]
        protected GameObject[] _openAutospinTextObjects = null;

        [SerializeField]
        private AudioClip _openASPSFX = null;
        [SerializeField]
        private AudioClip _closeASPSFX = null;

        protected override void Awake()
        {

            base.Awake();

            // Removing before adding keeps exactly one subscription even if Awake runs again.
            IG_MainGame.CurrentStateHasChanged -= HandleStateHasChanged;
            IG_MainGame.CurrentStateHasChanged += HandleStateHasChanged;

        }

        protected virtual void OnDestroy()
        {

            // The event is reached through the IG_MainGame type. Without this, a destroyed button
            // would still be called on state changes.
            IG_MainGame.CurrentStateHasChanged -= HandleStateHasChanged;

        }

        protected virtual void HandleStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs eventArgs)
        {

            SwitchText();

        }

        protected override void MouseReleased()
        {
            // The sound is chosen before base.MouseReleased runs, so it reflects the state at
            // release time: the close sound if the autoplay panel is active, the open sound
            // otherwise.
            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
            {
                IGB_SoundManager.PlaySFX(_closeASPSFX);
            }
            else
            {
                IGB_SoundManager.PlaySFX(_openASPSFX);
            }

            base.MouseReleased();
        }

        protected override void SwitchText()
        {
            // While AUTOPLAY_PANEL is active, the "close" texts show and the "open" texts hide;
            // otherwise it is the reverse. A null array is skipped.
            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
            {
                if (_closeAutospinTextObjects != null)
                {
                    for (int i = 0; i < _closeAutospinTextObjects.Length; i++)
                    {
                        _closeAutospinTextObjects[i].SetActive(true);
                    }
                }

                if (_openAutospinTextObjects != null)
                {
                    for (int i = 0; i < _openAutospinTextObjects.Length; i++)
                    {
                        _openAutospinTextObjects[i].SetActive(false);
                    }
                }
            }
            else
            {
                if (_closeAutospinTextObjects != null)
                {
                    for (int i = 0; i < _closeAutospinTextObjects.Length; i++)
                    {
                        _closeAutospinTextObjects[i].SetActive(false);
                    }
                }

                if (_openAutospinTextObjects != null)
                {
                    for (int i = 0; i < _openAutospinTextObjects.Length; i++)
                    {
                        _openAutospinTextObjects[i].SetActive(true);
                    }
                }
            }
        }
    }
}
