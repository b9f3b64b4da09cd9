/*
 * Extends the base big-win listener to show one of five stage animations and enable a dedicated
 * big-win camera on each trigger. While a big win shows, a repeating coroutine silences the listed
 * symbol clips. The ending paths, animation wait ended and dismissal, stop that loop and
 * deactivate the active animation. _activeBigWinObject is the state shared between trigger and
 * teardown. ForceBigWin drives the same path with a fixed amount and pauses autospin for every
 * stage except jackpot.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_BigWinListener : IGB_BigWinListener
    {
        #region Variables
        [Header(" -- References -- ")]
        [Tooltip("The camera used to render the big wins.")]
        [SerializeField]
        private Camera _bigWinCamera;

        [Tooltip("Any win game object")]
        [SerializeField]
        private AT7_BigWinAnimation _anyWinObject;

        [Tooltip("Any win game object")]
        [SerializeField]
        private AT7_BigWinAnimation _smallWinObject;

        [Tooltip("Any win game object")]
        [SerializeField]
        private AT7_BigWinAnimation _mediumWinObject;

        [Tooltip("Any win game object")]
        [SerializeField]
        private AT7_BigWinAnimation _largeWinObject;

        [Tooltip("Any win game object")]
        [SerializeField]
        private AT7_BigWinAnimation _jackpotWinObject;

        /// <summary>
        /// TriggerWinAnimation sets this and both ending methods clear it. A null value makes a
        /// repeated ending call skip the teardown.
        /// </summary>
        private AT7_BigWinAnimation _activeBigWinObject;

        /// <summary>
        /// Holds the handle of the wait coroutine that ForceBigWin starts on IG_MainGame.
        /// </summary>
        private Coroutine _delayCoroutine;

        [SerializeField]
        protected AudioClip _verySmallWinSound;

        protected AudioSource _soundSource;

        /// <summary>
        /// Clips that KillSymbolAudio keeps stopping while a big win is showing.
        /// </summary>
        [SerializeField]
        private AudioClip[] _symbolAudio;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            // Missing references are only logged and Awake carries on. A null stage object fails
            // later, when TriggerWinAnimation reaches that stage.
            if (_anyWinObject == null)
            {
                Debug.LogError("You forgot to assign the any win animation! Please assign it in the inspector!");
            }
            if (_smallWinObject == null)
            {
                Debug.LogError("You forgot to assign the small win animation! Please assign it in the inspector!");
            }
            if (_mediumWinObject == null)
            {
                Debug.LogError("You forgot to assign the medium win animation! Please assign it in the inspector!");
            }
            if (_largeWinObject == null)
            {
                Debug.LogError("You forgot to assign the large win animation! Please assign it in the inspector!");
            }
            if (_jackpotWinObject == null)
            {
                Debug.LogError("You forgot to assign the jackpot win animation! Please assign it in the inspector!");
            }
        }

        protected override void TriggerWinAnimation(BigWinStages Win, int TotalWin, string TotalWinText)
        {
            base.TriggerWinAnimation(Win, TotalWin, TotalWinText);
            // Started by name so the ending methods can stop it with StopCoroutine using the same
            // string.
            StartCoroutine("KillSymbolAudio");

            // An unknown stage leaves nothing active and the camera as it was. The
            // symbol-silencing loop started above keeps running until an ending method stops it.
            switch (Win)
            {
                case BigWinStages.ANY_WIN:
                    _anyWinObject.ActivateWinAnimation(TotalWinText, false);
                    _activeBigWinObject = _anyWinObject;
                    _bigWinCamera.enabled = true;
                    break;
                case BigWinStages.SMALL_WIN:
                    _smallWinObject.ActivateWinAnimation(TotalWinText, false);
                    _activeBigWinObject = _smallWinObject;
                    _bigWinCamera.enabled = true;
                    break;
                case BigWinStages.MEDIUM_WIN:
                    _mediumWinObject.ActivateWinAnimation(TotalWinText, false);
                    _activeBigWinObject = _mediumWinObject;
                    _bigWinCamera.enabled = true;
                    break;
                case BigWinStages.LARGE_WIN:
                    _largeWinObject.ActivateWinAnimation(TotalWinText, false);
                    _activeBigWinObject = _largeWinObject;
                    _bigWinCamera.enabled = true;
                    break;
                case BigWinStages.JACKPOT_WIN:
                    // Jackpot is the only stage that passes true to ActivateWinAnimation.
                    _jackpotWinObject.ActivateWinAnimation(TotalWinText, true);
                    _activeBigWinObject = _jackpotWinObject;
                    _bigWinCamera.enabled = true;
                    break;
                default:
                    _activeBigWinObject = null;
                    Debug.LogError("Unknown " + Win + " type of big win! Animation will not be played!");
                    break;
            }
        }

        /// <summary>
        /// Stops the silencing loop before base handling, then tears down the active animation and
        /// turns the big-win camera off.
        /// </summary>
        protected override void OnWaitForAnimationEnded()
        {
            StopCoroutine("KillSymbolAudio");
            base.OnWaitForAnimationEnded();

            if (_activeBigWinObject != null)
            {
                _activeBigWinObject.DeactivateWinAnimation();
                _activeBigWinObject = null;
                _bigWinCamera.enabled = false;
            }
        }

        /// <summary>
        /// Dismissal stops the silencing loop, then stops the active animation's audio before
        /// deactivating it.
        /// </summary>
        public override void DismissWinAnimation()
        {
            StopCoroutine("KillSymbolAudio");
            base.DismissWinAnimation();
            if (_activeBigWinObject != null)
            {
                _activeBigWinObject.StopBigWinAudio();
            }

			if (_activeBigWinObject != null)
			{
				_activeBigWinObject.DeactivateWinAnimation();
				_activeBigWinObject = null;
			}
        }

        /// <summary>
        /// Static shortcut through the inherited _instance, so a listener must already be
        /// registered by the base class.
        /// </summary>
        public static void DismissCurrentWinAnimation()
        {
            _instance.DismissWinAnimation();
        }

        public void ForceBigWin(BigWinStages Stage)
        {
            // Enters BIG_WIN_ANIMATION first. Jackpot leaves a running autospin alone, and every
            // other stage pauses it.
            IG_MainGame.ActivateState(GameState.BIG_WIN_ANIMATION);

            if (Stage != BigWinStages.JACKPOT_WIN)
            {
                if (IG_AutospinManager.AutospinActive)
                {
                    IG_AutospinManager.PauseAutospin();
                }
            }

            // Runs on IG_MainGame rather than this behaviour, so the StopCoroutine calls in this
            // class do not affect it.
            _delayCoroutine = IG_MainGame.RemoteStartCoroutine(WaitForAnimation(Stage));

            // The shown amount is always 500, passed through FormatCurrency for the display text.
            const int testWin = 500;

            TriggerWinAnimation(Stage, testWin, IG_CreditManager.FormatCurrency(testWin, false));
        }

        /// <summary>
        /// Playing the very-small-win clip also stops the silencing loop, so symbol clips are no
        /// longer cut after this.
        /// </summary>
        protected override void PlayVerySmallWinSound()
        {
            IGB_SoundManager.PlaySFX(_verySmallWinSound);
            StopCoroutine("KillSymbolAudio");
        }

        /// <summary>
        /// Loops until stopped by name. Each pass stops every listed clip that is playing, then
        /// waits 0.5 s, so a symbol clip can sound for up to half a second before it is cut.
        /// </summary>
        private IEnumerator KillSymbolAudio()
        {
            while (true)
            {
                for (int i = 0; i < _symbolAudio.Length; i++)
                {
                    if (IGB_SoundManager.IsSFXPlaying(_symbolAudio[i]))
                    {
                        IGB_SoundManager.KillSounds(_symbolAudio[i]);
                    }
                }
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
