/*
 * Switches the scene into and out of free-spin presentation: kite, bet/lines cover and count
 * panels, a sky fade to red, and free-spin loop music. Three static events drive it. A resume
 * response or a positive free-spin count starts the visuals and may ring the gong, and a zero
 * count ends them. Entering MINI_GAME while the loop plays sends the panels out and fades the
 * music. Starting and ending both restart one shared sky coroutine, so only the latest fade runs.
 * _count tracks starts since the last end so the gong rings only on the first.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KK_FreeSpinChanges : MonoBehaviour
    {
        [SerializeField]
        private GameObject _freeSpinsLeftKite;
        /// <summary>
        /// Animators are cached in Awake from the matching GameObjects; every Exit trigger and
        /// Rebind call goes through these.
        /// </summary>
        private Animator _freeSpinsLeftKiteAnimator;
        [SerializeField]
        private GameObject _freeSpinsRightKite;
        private Animator _freeSpinsRightKiteAnimator;
        [SerializeField]
        private GameObject _freeSpinsBetLinesCover;
        private Animator _freeSpinsBetLinesCoverAnimator;
        [SerializeField]
        private GameObject _freeSpinsCount;
        private Animator _freeSpinsCountAnimator;
        [SerializeField]
        private SpriteRenderer _backgroundSky;
        [SerializeField]
        private SpriteRenderer _backgroundCoverSky;
        [SerializeField]
        private Color _redSky;
        [SerializeField]
        private Color _originalSky;
        /// <summary>
        /// Used both as the sky fade length and as the wait before panels are hidden or rebound, so
        /// changing it retimes both.
        /// </summary>
        [SerializeField]
        private float _FSKiteExitDuration = 0.75f;

        /// <summary>
        /// Handle of the running sky fade, kept so a new fade can stop the old one before both
        /// write the colour.
        /// </summary>
        private Coroutine _changingSkyRoutine;

        /// <summary>
        /// Guards StartFreeSpinMusic so repeated starts in one run don't replay the kites-in clip;
        /// cleared by StopFreeSpinMusic and by the mini-game path.
        /// </summary>
        private bool _isFreeSpinMusicPlaying;
        /// <summary>
        /// Exposed through GetPlayFreeSpinBigWins; true from StartFreeSpinVisuals until the panels
        /// are sent out.
        /// </summary>
        private bool _playFreeSpinBigWins = false;

        [SerializeField]
        protected AudioClip _freeSpinLoop;
        [SerializeField]
        protected AudioClip _freeSpinOutro;
        [SerializeField]
        protected AudioClip _freeSpinGong;
        [SerializeField]
        protected AudioClip _kitesIn;
        [SerializeField]
        protected AudioClip _kitesOut;
        protected MixedAudioClip _mixedFreeSpinLoop;
        private Coroutine _introWait;
        /// <summary>
        /// Number of StartFreeSpinVisuals calls since the last FreeSpinsEnded; PlayFreeSpinGong
        /// needs it to be exactly 1.
        /// </summary>
        private int _count = 0;
        private void Awake()
        {
            // Removing before adding leaves exactly one subscription per handler even if Awake
            // runs again; the events are static, so OnDestroy must undo them.
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;

            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;

            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateChanged;
            IG_MainGame.CurrentStateHasChanged += HandleCurrentStateChanged;

            _freeSpinsLeftKiteAnimator = _freeSpinsLeftKite.GetComponent<Animator>();
            _freeSpinsRightKiteAnimator = _freeSpinsRightKite.GetComponent<Animator>();
            _freeSpinsBetLinesCoverAnimator = _freeSpinsBetLinesCover.GetComponent<Animator>();
            _freeSpinsCountAnimator = _freeSpinsCount.GetComponent<Animator>();
        }

        protected void HandleCurrentStateChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
        {
            //If in mini game and playing main Free Spin Loop Audio stop it
            if (IG_MainGame.IsStateActive(GameState.MINI_GAME) && IGB_SoundManager.IsSFXPlaying(_freeSpinLoop))
            {
                // Called without the free-spin check, so the panels are hidden after the delay
                // although spins remain, while the sky stays red; StartFreeSpinVisuals re-enables
                // them on returning to FREE_SPIN.
                FreeSpinsStopAllButSky();
                _mixedFreeSpinLoop = IGB_SoundManager.GetMixedAudioClip(_freeSpinLoop);
                _mixedFreeSpinLoop.fadeOutTime = 1f;
                IGB_SoundManager.StopSFX(_mixedFreeSpinLoop);
                _isFreeSpinMusicPlaying = false;
            }

            // Returning to FREE_SPIN with spins left restarts the visuals but not the gong, so
            // _count grows past 1.
            if (e.CurrentState == GameState.FREE_SPIN && IG_FreeSpinManager.FreeSpins > 0)
            {
                StartFreeSpinVisuals();
            }
        }

        protected virtual void HandleResumeResponded(object sender, IG_Event_ResumeResponded evt)
        {
            if (IG_FreeSpinManager.FreeSpins > 0)
            {
                StartFreeSpinVisuals();
                PlayFreeSpinGong();
            }
        }
        private void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
        {
            // Example: a first award (0 → 10) makes _count 1 and rings the gong; a later change to
            // 9 makes _count 2, re-shows the panels and skips the gong.
            if (e.FreeSpins > 0)
            {
                StartFreeSpinVisuals();
                PlayFreeSpinGong();
            }
            else
            {
                FreeSpinsEnded();
            }
        }
        public void StartFreeSpinVisuals()
        {
            _count++;
            _playFreeSpinBigWins = true;
            StartFreeSpinMusic();
            _freeSpinsLeftKite.SetActive(true);
            _freeSpinsRightKite.SetActive(true);
            _freeSpinsBetLinesCover.SetActive(true);
            _freeSpinsCount.SetActive(true);
            // Stops a fade still in progress so it can't overwrite the new target colour.
            if ((object)_changingSkyRoutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_changingSkyRoutine);
            }
            _changingSkyRoutine = IG_MainGame.RemoteStartCoroutine(SkyChange(true));
        }

        private void PlayFreeSpinGong()
        {
            // Rings only on the first start since the last end, and never on top of a gong already
            // playing.
            if (_count == 1 && !IGB_SoundManager.IsSFXPlaying(_freeSpinGong))
            {
                IGB_SoundManager.PlaySFX(_freeSpinGong);
            }
        }

        protected void FreeSpinsEnded()
        {
            // Passing true means that if spins are re-awarded during the exit delay, the panels
            // are rebound instead of hidden.
            FreeSpinsStopAllButSky(true);
            StopFreeSpinMusic();
            // Reset so the next award rings the gong again.
            _count = 0;
            if ((object)_changingSkyRoutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_changingSkyRoutine);
            }
            _changingSkyRoutine = IG_MainGame.RemoteStartCoroutine(SkyChange(false));
        }
        protected void FreeSpinsStopAllButSky(bool checkFreeSpins = false)
        {
            _playFreeSpinBigWins = false;

            _freeSpinsRightKiteAnimator.SetTrigger("Exit");
            // Kills the kites-in clip so it doesn't overlap the kites-out clip.
            IGB_SoundManager.KillSounds(_kitesIn);
            IGB_SoundManager.PlaySFX(_kitesOut);
            _freeSpinsLeftKiteAnimator.SetTrigger("Exit");
            _freeSpinsBetLinesCoverAnimator.SetTrigger("Exit");
            _freeSpinsCountAnimator.SetTrigger("Exit");
            // Hides or rebinds the panels once the exit duration has passed.
            IG_MainGame.RemoteStartCoroutine(WaitForFSPanelsToExit(checkFreeSpins));
        }

        private System.Collections.IEnumerator SkyChange(bool _toRed)
        {
            Color targetColor;
            if (_toRed)
            {
                targetColor = _redSky;
            }
            else
            {
                targetColor = _originalSky;
            }
            // Fades from the sky's current colour, so an interrupted fade continues from where it
            // stopped; e.g. at duration 0.75, 0.3 s in gives normalizedTime 0.4.
            Color currentColour = _backgroundSky.color;

            float startTime = Time.time;
            while (Time.time < startTime + _FSKiteExitDuration)
            {
                float normalizedTime = (Time.time - startTime) / _FSKiteExitDuration;
                Color changingColor = Color.Lerp(currentColour, targetColor, normalizedTime);
                _backgroundSky.color = changingColor;
                _backgroundCoverSky.color = changingColor;
                yield return new WaitForEndOfFrame();
            }
            // Sets the exact target after the loop, since the last frame inside it stops short of
            // t = 1.
            _backgroundSky.color = targetColor;
            _backgroundCoverSky.color = targetColor;
        }

        private System.Collections.IEnumerator WaitForFSPanelsToExit(bool checkFreeSpins)
        {
            yield return new WaitForSeconds(_FSKiteExitDuration);
            // Hides when no check is asked or no spins remain; otherwise spins were re-awarded, so
            // the panels stay active and Rebind returns their animators out of the Exit state.
            if (!checkFreeSpins || IG_FreeSpinManager.FreeSpins.Equals(0))
            {
                _freeSpinsLeftKite.SetActive(false);
                _freeSpinsRightKite.SetActive(false);
                _freeSpinsBetLinesCover.SetActive(false);
                _freeSpinsCount.SetActive(false);
            }
            else
            {
                _freeSpinsLeftKiteAnimator.Rebind();
                _freeSpinsRightKiteAnimator.Rebind();
                _freeSpinsBetLinesCoverAnimator.Rebind();
                _freeSpinsCountAnimator.Rebind();
            }
        }

        private void StartFreeSpinMusic()
        {
            // Needs spins remaining, so a call with zero spins plays nothing.
            if (IG_FreeSpinManager.FreeSpins > 0 && !_isFreeSpinMusicPlaying)
            {
                _isFreeSpinMusicPlaying = true;
                // Avoids stacking a second copy of the loop if one is still playing.
                if (!IGB_SoundManager.IsSFXPlaying(_freeSpinLoop))
                {
                    IGB_SoundManager.PlaySFX(_freeSpinLoop);
                }
                IGB_SoundManager.PlaySFX(_kitesIn);
            }
        }

        private void StopFreeSpinMusic()
        {
            if ((object)_introWait != null)
            {
                 IG_MainGame.RemoteStopCoroutine(_introWait);
            }
            // Kills the loop outright and plays the outro, with no fade, unlike the mini-game
            // path.
            IGB_SoundManager.KillSounds(_freeSpinLoop);
            IGB_SoundManager.PlaySFX(_freeSpinOutro);
            _isFreeSpinMusicPlaying = false;
        }

        /// <summary>
        /// Returns true while free-spin panels are shown, between StartFreeSpinVisuals and
        /// FreeSpinsStopAllButSky.
        /// </summary>
        public bool GetPlayFreeSpinBigWins()
        {
            return _playFreeSpinBigWins;
        }

        /// <summary>
        /// The static events hold a reference to this instance, so the handlers are removed here to
        /// stop them running on a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateChanged;
        }
    }
}
