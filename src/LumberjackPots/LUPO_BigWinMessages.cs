/*
 * Connects the big-win stages raised by the base listener to five message objects, a dedicated
 * camera and the character manager. Awake stores this instance in a static field, turns off the
 * camera and hides every message. TriggerWinAnimation shows the message for the stage, remembers
 * it as active, turns on the camera and starts the character's big-win animation. Both the end of
 * the base class's wait and an explicit dismissal hide the active message and turn the camera off
 * again. Static helpers let a clicked message dismiss the current win and let testing mode start a
 * win by stage.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_BigWinMessages : IGB_BigWinListener
    {

        /// <summary>
        /// Static handle used by DismissCurrentWinAnimation and StartWinAnimation. It is set in
        /// Awake, cleared in OnDestroy, and separate from the base class's _instance.
        /// </summary>
        private static LUPO_BigWinMessages _instanceLP = null;

        [Tooltip("The camera used to render the big wins."), Header(" -- References -- "), SerializeField]
        private Camera _bigWinCamera;

        [Tooltip("Any win game object"), SerializeField]
        private LUPO_BigWinMessageController _anyWinObject;

        [Tooltip("Small win game object"), SerializeField]
        private LUPO_BigWinMessageController _smallWinObject;

        [Tooltip("Medium win game object"), SerializeField]
        private LUPO_BigWinMessageController _mediumWinObject;

        [Tooltip("Large win game object"), SerializeField]
        private LUPO_BigWinMessageController _largeWinObject;

        [Tooltip("Jackpot win game object"), SerializeField]
        private LUPO_BigWinMessageController _jackpotWinObject;

        [SerializeField]
        private LUPO_JackCharacterManager _jackManager;

        [SerializeField]
        private AudioClip _verySmallWinSound;

        /// <summary>
        /// The message now on screen, or null; it is cleared when hidden, so later dismissals and
        /// wait endings leave it alone.
        /// </summary>
        private LUPO_BigWinMessageController _activeBigWinObject;

        protected override void Awake()
        {
            _instanceLP = this;

            base.Awake();
            _bigWinCamera.enabled = false;
            _anyWinObject.DeactivateWinAnimation();
            _smallWinObject.DeactivateWinAnimation();
            _mediumWinObject.DeactivateWinAnimation();
            _largeWinObject.DeactivateWinAnimation();
            _jackpotWinObject.DeactivateWinAnimation();
        }

        /// <summary>
        /// Each known stage runs the same four steps with its own message object. Only JACKPOT_WIN
        /// passes true, which makes its message ignore clicks. TotalWin is not used in this method.
        /// </summary>
        protected override void TriggerWinAnimation(BigWinStages Win, int TotalWin, string TotalWinText)
        {
            switch (Win)
            {
                case BigWinStages.ANY_WIN:
                    _anyWinObject.ActivateWinAnimation(TotalWinText);
                    _activeBigWinObject = _anyWinObject;
                    _bigWinCamera.enabled = true;
                    _jackManager.BigWinAnim(false);
                    break;
                case BigWinStages.SMALL_WIN:
                    _smallWinObject.ActivateWinAnimation(TotalWinText);
                    _activeBigWinObject = _smallWinObject;
                    _bigWinCamera.enabled = true;
                    _jackManager.BigWinAnim(false);
                    break;
                case BigWinStages.MEDIUM_WIN:
                    _mediumWinObject.ActivateWinAnimation(TotalWinText);
                    _activeBigWinObject = _mediumWinObject;
                    _bigWinCamera.enabled = true;
                    _jackManager.BigWinAnim(false);
                    break;
                case BigWinStages.LARGE_WIN:
                    _largeWinObject.ActivateWinAnimation(TotalWinText);
                    _activeBigWinObject = _largeWinObject;
                    _bigWinCamera.enabled = true;
                    _jackManager.BigWinAnim(false);
                    break;
                case BigWinStages.JACKPOT_WIN:
                    _jackpotWinObject.ActivateWinAnimation(TotalWinText, true);
                    _activeBigWinObject = _jackpotWinObject;
                    _bigWinCamera.enabled = true;
                    _jackManager.BigWinAnim(false);
                    break;
                default:
                    // An unknown stage leaves no active message and does not change the camera.
                    _activeBigWinObject = null;
                    Debug.LogError("Unknown " + Win + " type of big win! Animation will not be played!");
                    break;
            }
        }

        protected override void OnWaitForAnimationEnded()
        {
            base.OnWaitForAnimationEnded();

            // The null check makes a second hide, after a dismissal, do nothing.
            if (_activeBigWinObject != null)
            {
                _activeBigWinObject.DeactivateWinAnimation();
                _activeBigWinObject = null;
            }

            _bigWinCamera.enabled = false;
        }

        public override void DismissWinAnimation()
        {
            base.DismissWinAnimation();

            if (_activeBigWinObject != null)
            {
                _activeBigWinObject.DeactivateWinAnimation();
                _activeBigWinObject = null;
            }

            // The camera is turned off even when no message was active.
            _bigWinCamera.enabled = false;
        }

        public static void DismissCurrentWinAnimation()
        {
            // Dismisses through the base class's static _instance, then turns off the camera
            // through _instanceLP.
            IGB_BigWinListener._instance.DismissWinAnimation();
            _instanceLP._bigWinCamera.enabled = false;
        }

        public static void StartWinAnimation(BigWinStages Win)
        {
            // Acts only when demo mode and testing mode are both on, and passes a fixed amount and
            // label to PrepareWinAnimation.
            if (IG_MainGame.DemoMode && ITGGameAttributes.isTestingMode)
            {
                _instanceLP.PrepareWinAnimation(Win, 10000, "£100.00");
            }
        }

        protected override void PlayVerySmallWinSound()
        {
            IGB_SoundManager.PlaySFX(_verySmallWinSound);
        }

        protected override void OnDestroy()
        {
            // Clears both static handles so the static helpers no longer reach this destroyed
            // object.
            base.OnDestroy();
            _instanceLP = null;
            IGB_BigWinListener._instance = null;
        }
    }
}
