/*
 * Keeps a pair of on and off gamble buttons in step with IG_GambleManager.GambleEnabled, where 1
 * means gamble all and any other value counts as off. The buttons are rechecked on enable, after
 * initialization finishes, and 0.1 seconds after a resume response, each time through
 * CheckButtonState. Pressing either PSFB_GambleButtons calls ChangeState, which flips the flag,
 * refreshes the buttons and shows a scrolling message.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    ///<summary> Configurable Gamble Script For Gamble All button.</summary>
    public class PSFB_GambleManager : IGB_TriggerGambleButton
    {
        [SerializeField] private PSFB_GambleButtons _onButton;
        [SerializeField] private PSFB_GambleButtons _offButton;

        protected override void Awake()
        {
            base.Awake();
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
            IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            CheckButtonState(); 
        }

        private void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
        {
            // Invoke calls the method by name after 0.1 seconds, and its bool result is discarded.
            Invoke("CheckButtonState", 0.1f);
        }

        protected override void HandleInitializationHasFinished (object sender, System.EventArgs e)
        {
            base.HandleInitializationHasFinished(sender, e);
			CheckButtonState();
        }

        /// <summary>
        /// Starts the button refresh with the flag's current value and returns whether it equals 1;
        /// the result is read now, while the buttons change later.
        /// </summary>
        private bool CheckButtonState()
        {
            bool gambleEnabled = IG_GambleManager.GambleEnabled == 1;

            IG_MainGame.RemoteStartCoroutine(UpdateButtonState(gambleEnabled));

            return IG_GambleManager.GambleEnabled == 1;
        }

        private IEnumerator UpdateButtonState(bool isGambleEnabled)
        {
            // Holds the swap until the inherited CheckStates accepts the current game state; the
            // value captured at call time is what gets shown.
            yield return new WaitUntil(() => CheckStates(IG_MainGame.GetCurrentState()));
            _onButton.gameObject.SetActive(isGambleEnabled);
            _offButton.gameObject.SetActive(!isGambleEnabled);

            if (isGambleEnabled)
            {
                _onButton.ActivateButton();
            }
            else
            {
                _offButton.ActivateButton();
            }
        }

        public void ChangeState()
        {
            // Maps 0 to 1 and any other value to 0, so e.g. 2 becomes 0.
            IG_GambleManager.GambleEnabled = (byte)(IG_GambleManager.GambleEnabled == 0 ? 1 : 0);

            if (CheckButtonState())
            {
                IG_AlphaManager.SetNewAlphaMessage("Your set Gamble amount is gamble all.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2.0f);
            }
            else
            {
                IG_AlphaManager.SetNewAlphaMessage("Your set Gamble amount is gamble none.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2.0f);
            }

            // In demo mode the change is also reported to IG_GambleManager.
            if (IG_MainGame.DemoMode)
            {
				IG_GambleManager.DemoGambleEnabledChanged();
            }
        }
    }
}
