/*
 * Switches background music between the main game, gamble, mini-game and free-spins states.
 * SetupThemes starts several music clips at once and keeps handles to their sources; after that,
 * most changes only set volume, playback position or mixer group rather than restarting tracks.
 * ChangeTheme is the public entry point: it compares the requested state with _recentState and
 * picks a transition based on whether free spins are active or pending. HandleFreeSpinsChanged
 * starts or ends the free-spins music, and it puts off the start while a gamble is possible or a
 * mini game is running; the next ChangeTheme(MAIN_GAME) then starts it. A big-win layer fades in
 * and out through coroutines, and _isThemeDucked tracks whether it is silent.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_ThemeManager : MonoBehaviour
    {

        [SerializeField]
        private PSFB_ReelSet _reelSet;

        [Header("Theme settings")]

        [SerializeField]
        private AudioClip _mainTheme;
        [SerializeField]
        private AudioClip _gambleTheme;
        [SerializeField]
        private AudioClip _miniGameTheme;
        [SerializeField]
        private float _miniGameThemeDelay = 1.1f;
        /// <summary>
        /// Sources returned by PlaySFX in SetupThemes are kept so that later code can change their
        /// volume and time without starting the clip again.
        /// </summary>
        private AudioSource _mainThemeSource;
        private AudioSource _gambleThemeSource;
        [SerializeField]
        private AudioMixerGroup _musicGroup;

        [Header("Free spins theme settings")]

        [SerializeField]
        private AudioMixerGroup _lowPassFreeSpinGroup;
        [SerializeField]
        private AudioClip _freeSpinsIntro;
        [SerializeField]
        private AudioClip _freeSpinsLoop;
        [SerializeField]
        private AudioClip _freeSpinsOutro;
        private AudioSource _freeSpinsIntroSource;
        private AudioSource _freeSpinsLoopSource;

        [Header("Big Win theme settings")]

        [SerializeField]
        private AudioClip _bigWinTheme;
        [SerializeField]
        private AudioClip _bigWinFreeSpinsTheme;
        private AudioSource _bigWinSFXSource;
        private AudioSource _bigWinFreeSpinsSFXSource;
        [SerializeField]
        private float _duckingDuration = 0.8f;
        [SerializeField]
        private float _unduckingDuration = 0.3f;
        /// <summary>
        /// Starts false and becomes true only when SetupThemes creates a big-win source;
        /// DuckBigWinTheme sets it and UnduckBigWinTheme clears it.
        /// </summary>
        private bool _isThemeDucked = false;

        /// <summary>
        /// The last state that ChangeTheme accepted; repeat requests for the same state are
        /// ignored.
        /// </summary>
        private GameState _recentState;
        private bool _isFreeSpinsActive;
        private AudioClip[] _winSymbolSounds;

        /// <summary>
        /// The current and previous free-spin counts from FreeSpinsChanged; UnduckBigWinTheme
        /// compares them to skip the big-win layer when the count has just risen.
        /// </summary>
        private int _noFreeSpins;
        private int _previousNoFreeSpins;

        /// <summary>
        /// Set when free spins were awarded but their music was put off because a gamble or mini
        /// game came first.
        /// </summary>
        private bool _waitingToStartFreeSpins;

        [SerializeField]
        private AudioClip _miniGameTransition;

        /// <summary>
        /// Refreshed on every reel stop by SpinStopped and read when free spins are awarded.
        /// </summary>
        private bool _canGamble;
        [SerializeField]
        private AudioClip _lineWinSFX;

        /// <summary>
        /// Direction of CrossFadeMainGamble; the loop reads it every frame, so changing it mid-fade
        /// reverses the running fade.
        /// </summary>
        private bool _fadingToMain;
        /// <summary>
        /// Non-null while a crossfade runs, so that a second call only changes direction instead of
        /// starting a competing routine.
        /// </summary>
        private Coroutine _crossFadeRoutine;

        private float _crossFadeDuration = 0.5f;

        /// <summary>
        /// Cleared in OnDestroy so that ChangeTheme does nothing afterwards.
        /// </summary>
        private bool _isActive;

        private void Awake()
        {
            _isActive = true;

            // The events are static, so removing the handler before adding it keeps this instance
            // subscribed only once.
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;

            IG_ReelManager.StopSpinComplete -= SpinStopped;
            IG_ReelManager.StopSpinComplete += SpinStopped;

            _isFreeSpinsActive = false;
            _waitingToStartFreeSpins = false;

            // Cached so that KillSymbolSounds can silence these clips when the big-win layer fades
            // in.
            _winSymbolSounds = _reelSet.GetWinSymbolSounds();
            SetupThemes();

            // INTRO differs from MAIN_GAME, so the next call passes the same-state check and runs
            // the main-game branch.
            _recentState = GameState.INTRO;

            ChangeTheme(GameState.MAIN_GAME);
        }

        private void OnDestroy()
        {
            _isActive = false;
            // Without this, the static events would keep calling handlers on a destroyed object.
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_ReelManager.StopSpinComplete -= SpinStopped;
        }

        private void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
        {
            // The old count is saved before it is overwritten, for the comparison in
            // UnduckBigWinTheme.
            _previousNoFreeSpins = _noFreeSpins;
            _noFreeSpins = e.FreeSpins;

            // Acts only on the change from inactive to a positive count; later decrements during
            // free spins fall through both branches.
            if (e.FreeSpins > 0 && !_isFreeSpinsActive)
            {
                bool gambleEnabled = IG_GambleManager.GambleEnabled == 1;
                // While the win can still be gambled, only the line-win sound plays, and the
                // free-spins music waits for ChangeTheme(MAIN_GAME).
                if (gambleEnabled && _canGamble)
                {
                    IGB_SoundManager.PlaySFX(_lineWinSFX, 0f, -1f, null);
                    _waitingToStartFreeSpins = true;
                    return;
                }

                if (IG_MainGame.IsStateActive(GameState.MINI_GAME_SPINNING) || IG_MainGame.IsStateActive(GameState.MINI_GAME))
                {
                    _waitingToStartFreeSpins = true;
                    return;
                }

                // The flag is set before the coroutine starts, so events arriving during the intro
                // see free spins as active.
                _isFreeSpinsActive = true;
                IG_MainGame.RemoteStartCoroutine(ChangeToFreeSpinsTheme());
            }
            else if (e.FreeSpins <= 0 && _isFreeSpinsActive)
            {
                // Runs once the count drops to zero or below while free spins were active.
                _isFreeSpinsActive = false;
                IG_MainGame.RemoteStartCoroutine(ChangeToMainGameTheme());
            }
        }

        private IEnumerator ChangeToFreeSpinsTheme()
        {
            // Cuts off a leftover outro when free spins start again before it has finished.
            if (IGB_SoundManager.IsSFXPlaying(_freeSpinsOutro))
            {
                IGB_SoundManager.StopSFX(_freeSpinsOutro);
            }

            _mainThemeSource.volume = 0;

            _freeSpinsIntroSource = IGB_SoundManager.PlaySFX(_freeSpinsIntro, -1, -1, _musicGroup);

            // Waits the full intro length, then unmutes the loop; the loop source has been playing
            // silently all along, so it is rewound to the start together with its big-win layer.
            yield return new WaitForSeconds(_freeSpinsIntro.length);

            _freeSpinsLoopSource.volume = 1;
            ResetFreeSpinsTheme();
        }

        private IEnumerator ChangeToMainGameTheme()
        {
            // Waits until the outro, if any, has finished before restoring the base music.
            yield return EndFreeSpinsTheme();

            // Checked again because new free spins may have started during the outro.
            if (!_isFreeSpinsActive)
            {
                switch (_recentState)
                {
                    case GameState.MAIN_GAME:
                        ResetMainTheme();
                        _mainThemeSource.volume = 1;
                        break;
                    // Returning to gamble rewinds the main theme but unmutes the gamble track, so
                    // the main track stays in step for a later crossfade.
                    case GameState.GAMBLE:
                        ResetMainTheme();
                        _gambleThemeSource.volume = 1;
                        break;
                }
            }
        }

        private IEnumerator EndFreeSpinsTheme()
        {
            // If the loop is not reported as playing, the routine ends at once with no outro.
            if (IGB_SoundManager.IsSFXPlaying(_freeSpinsLoop))
            {
                _freeSpinsLoopSource.volume = 0f;
                IGB_SoundManager.PlaySFX(_freeSpinsOutro, -1f, -1f, _musicGroup);
                yield return new WaitForSeconds(_freeSpinsOutro.length);
            }
        }

        public void ChangeTheme(GameState state)
        {
            if (!_isActive)
            {
                return;
            }

            // Repeated requests for the current state are ignored, so each branch below runs only
            // on a real change.
            if (state == _recentState)
            {
                return;
            }

            if (state == GameState.MAIN_GAME)
            {
                if (_waitingToStartFreeSpins)
                {
                    // Either the gamble track or the mini-game theme may be what is playing, so
                    // both are silenced before the free-spins intro begins.
                    _gambleThemeSource.volume = 0f;
                    IGB_SoundManager.StopSFX(_miniGameTheme);
                    IG_MainGame.RemoteStartCoroutine(ChangeToFreeSpinsTheme());
                    _isFreeSpinsActive = true;
                    _waitingToStartFreeSpins = false;
                }
                else if (_isFreeSpinsActive)
                {
                    // Coming back from the mini game during free spins stops its theme and
                    // restarts the loop from the beginning.
                    if (_recentState == GameState.MINI_GAME)
                    {
                        IGB_SoundManager.StopSFX(_miniGameTheme);
                        _freeSpinsLoopSource.volume = 1;
                        ResetFreeSpinsTheme();
                    }
                    else if (_recentState == GameState.GAMBLE)
                    {
                        // Coming back from gamble moves the free-spins music from the low-pass
                        // group back to the normal music group.
                        if (_freeSpinsIntroSource != null && _freeSpinsIntroSource.isPlaying)
                        {
                            _freeSpinsIntroSource.outputAudioMixerGroup = _musicGroup;
                        }
                        _freeSpinsLoopSource.outputAudioMixerGroup = _musicGroup;
                    }
                }
                else
                {
                    if (_recentState == GameState.MINI_GAME)
                    {
                        _mainThemeSource.volume = 1;
                        ResetMainTheme();
                        IGB_SoundManager.StopSFX(_miniGameTheme);
                    }
                    else if (_recentState == GameState.GAMBLE)
                    {
                        // Copies the gamble position onto the main track so that both are at the
                        // same point when the volumes cross.
                        _mainThemeSource.time = _gambleThemeSource.time;

                        // If a crossfade is already running, only its direction changes, and it
                        // continues from its current level.
                        _fadingToMain = true;
                        if (_crossFadeRoutine == null)
                        {
                            _crossFadeRoutine = IG_MainGame.RemoteStartCoroutine(CrossFadeMainGamble());
                        }
                    }
                }
            }
            else if (_isFreeSpinsActive)
            {
                if (state == GameState.GAMBLE)
                {
                    // During free spins, gamble keeps the same music but sends it through the
                    // low-pass group.
                    if (_freeSpinsIntroSource != null && _freeSpinsIntroSource.isPlaying)
                    {
                        _freeSpinsIntroSource.outputAudioMixerGroup = _lowPassFreeSpinGroup;
                    }
                    _freeSpinsLoopSource.outputAudioMixerGroup = _lowPassFreeSpinGroup;
                }
                else if (state == GameState.MINI_GAME)
                {
                    _freeSpinsLoopSource.volume = 0;
                    StartMiniGameTheme();
                }
            }
            else
            {
                // Leaving the main game cuts off any free-spins outro still playing.
                if (IGB_SoundManager.IsSFXPlaying(_freeSpinsOutro))
                {
                    IGB_SoundManager.StopSFX(_freeSpinsOutro);
                }

                if (state == GameState.GAMBLE)
                {
                    _gambleThemeSource.time = _mainThemeSource.time;

                    _fadingToMain = false;
                    if (_crossFadeRoutine == null)
                    {
                        _crossFadeRoutine = IG_MainGame.RemoteStartCoroutine(CrossFadeMainGamble());
                    }
                }
                else if (state == GameState.MINI_GAME)
                {
                    _mainThemeSource.volume = 0;
                    StartMiniGameTheme();
                }
            }

            // Recorded even when no branch matched the new state.
            _recentState = state;
        }

        private void StartMiniGameTheme()
        {
            // The transition sound plays with no mixer group, while the theme goes to the music
            // group using the configured delay value.
            IGB_SoundManager.PlaySFX(_miniGameTransition, 0f, -1f, null);
            IGB_SoundManager.PlaySFX(_miniGameTheme, _miniGameThemeDelay, 0f, _musicGroup);
        }

        private void ResetMainTheme()
        {
            // Rewinds the main track together with its big-win layer so their positions stay
            // aligned; ResetFreeSpinsTheme does the same for the free-spins pair.
            _mainThemeSource.time = 0f;
            _bigWinSFXSource.time = 0f;
        }

        private void ResetFreeSpinsTheme()
        {
            _freeSpinsLoopSource.time = 0f;
            _bigWinFreeSpinsSFXSource.time = 0f;
        }

        private void SetupThemes()
        {
            // Play initial themes
            _mainThemeSource = IGB_SoundManager.PlaySFX(_mainTheme, -1, -1, _musicGroup);
            // Every music source starts here and keeps playing; all except the main theme begin at
            // volume zero.
            _gambleThemeSource = IGB_SoundManager.PlaySFX(_gambleTheme, -1, -1, _musicGroup);
            if (_gambleThemeSource != null)
            {
                _gambleThemeSource.volume = 0f;
            }

            if (_bigWinTheme != null)
            {
                _bigWinSFXSource = IGB_SoundManager.PlaySFX(_bigWinTheme, -1, -1, _musicGroup);
                if (_bigWinSFXSource != null)
                {
                    _bigWinSFXSource.volume = 0f;
                    // Creating either big-win source marks the layer as ducked, because it starts
                    // silent.
                    _isThemeDucked = true;
                }
            }
            if (_bigWinFreeSpinsTheme != null)
            {
                _bigWinFreeSpinsSFXSource = IGB_SoundManager.PlaySFX(_bigWinFreeSpinsTheme, -1, -1, _musicGroup);
                if (_bigWinFreeSpinsSFXSource != null)
                {
                    _bigWinFreeSpinsSFXSource.volume = 0f;
                    _isThemeDucked = true;
                }
            }

            if (_freeSpinsLoop != null)
            {
                _freeSpinsLoopSource = IGB_SoundManager.PlaySFX(_freeSpinsLoop, -1, -1, _musicGroup);
                _freeSpinsLoopSource.volume = 0;
            }
        }

        public void PlayBigWinTheme(bool enabled, float duration = 0f)
        {
            // Attempt to play the BW theme if it's not playing already
            if (enabled && _isThemeDucked)
            {
                // Fades in only from the ducked state; a positive duration also schedules an
                // automatic fade-out after that many seconds.
                IG_MainGame.RemoteStartCoroutine(UnduckBigWinTheme());
                // Check if need to automatically duck
                if (duration > 0f)
                    IG_MainGame.RemoteStartCoroutine(AutoDuckBigWinTheme(duration));
            }
            else if (!enabled && !_isThemeDucked)
            {
                IG_MainGame.RemoteStartCoroutine(DuckBigWinTheme());
            }
        }

        private IEnumerator UnduckBigWinTheme()
        {
            // Waits one frame before reading the free-spin counts.
            yield return null;

            // Skipped when free spins were just awarded; previous 3 and current 5 skips it,
            // previous 5 and current 4 fades it in.
            if (_previousNoFreeSpins >= IG_FreeSpinManager.FreeSpins)
            {
                _isThemeDucked = false;
                KillSymbolSounds();

                if (!_isFreeSpinsActive)
                {
                    // Aligns the big-win layer with the track it overlays so that it enters in
                    // time.
                    _bigWinSFXSource.time = _mainThemeSource.time;
                }
                else
                {
                    if (_bigWinFreeSpinsSFXSource != null && _freeSpinsLoopSource != null)
                    {
                        _bigWinFreeSpinsSFXSource.time = _freeSpinsLoopSource.time;
                    }
                }

                float percent = 0;
                while (percent < 1f)
                {
                    // With 0.3 s at 60 fps, each frame adds about 0.056, so the fade takes about
                    // 18 frames, and the volume is capped at 1.
                    percent += Time.deltaTime / _unduckingDuration;
                    if (_isFreeSpinsActive)
                        _bigWinFreeSpinsSFXSource.volume = percent > 1f ? 1f : percent;
                    else
                        _bigWinSFXSource.volume = percent > 1f ? 1f : percent;
                    yield return null;
                }
            }
        }

        private IEnumerator DuckBigWinTheme()
        {
            // The flag is set before the first yield, so IsPlayingBigWinTheme reports false at
            // once and PlayBigWinTheme will not start another duck.
            _isThemeDucked = true;
            yield return null;

            // Always fades down from full volume, whatever the level was before.
            float percent = 1;
            while (percent > 0f)
            {
                percent -= Time.deltaTime / _duckingDuration;
                if (_isFreeSpinsActive)
                    _bigWinFreeSpinsSFXSource.volume = percent < 0 ? 0 : percent;
                else
                    _bigWinSFXSource.volume = percent < 0 ? 0 : percent;
                yield return null;
            }

        }

        private IEnumerator AutoDuckBigWinTheme(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Does nothing if a direct call has already ducked the layer during the delay.
            if (!_isThemeDucked)
            {
                yield return DuckBigWinTheme();
            }
        }

        public void StopTheme()
        {
            // Silences only the track belonging to the last state; looping sources keep playing at
            // zero volume so that later code can raise them again.
            switch (_recentState)
            {
                case GameState.MAIN_GAME:
                    if (_isFreeSpinsActive)
                    {
                        _freeSpinsLoopSource.volume = 0;
                    }
                    else
                    {
                        _mainThemeSource.volume = 0;
                    }
                    break;
                case GameState.MINI_GAME:
                    IGB_SoundManager.StopSFX(_miniGameTheme);
                    break;
                case GameState.GAMBLE:
                    _gambleThemeSource.volume = 0;
                    break;
            }
        }

        public bool IsPlayingBigWinTheme()
        {
            return !_isThemeDucked;
        }

        private void KillSymbolSounds()
        {
            // Each cached win-symbol clip is killed so that it does not sound over the big-win
            // layer.
            for (int i = 0; i < _winSymbolSounds.Length; i++)
            {
                AudioClip clip = _winSymbolSounds[i];
                IGB_SoundManager.KillSounds(clip);
            }
        }

        protected virtual void SpinStopped(object sender, IG_Event_ReelStopCompleteArgs args)
        {
            // Recomputed from the total win multiplier on every reel stop; HandleFreeSpinsChanged
            // uses it to decide whether to put off the free-spins music.
            _canGamble = IG_GambleManager.CheckCanEnterGambleFeature(args.totalWinMultiplier);
        }

        private IEnumerator CrossFadeMainGamble()
        {
            // With the 0.5 s duration, the rate is 2 per second.
            float rate = 1f / _crossFadeDuration;
            // A fade toward main starts at 0, with main silent and gamble full, and a fade toward
            // gamble starts at 1.
            float percent = _fadingToMain ? 0 : 1f;
            while (true)
            {
                percent += rate * Time.deltaTime * (_fadingToMain ? 1 : -1);

                // The raw percent may overshoot, so a clamped copy sets the volumes, keeping the
                // two sources always summing to 1.
                float useablePercent = Mathf.Max(Mathf.Min(percent, 1f), 0f);

                _mainThemeSource.volume = useablePercent;
                _gambleThemeSource.volume = 1.0f - useablePercent;

                // Stops once percent passes the target bound, for example above 1 when fading to
                // main.
                if (_fadingToMain && percent > 1f)
                {
                    break;
                }
                else if (!_fadingToMain && percent < 0)
                {
                    break;
                }

                yield return null;
            }

            // Cleared so that the next gamble or main change can start a new crossfade.
            _crossFadeRoutine = null;
        }
    }
}
