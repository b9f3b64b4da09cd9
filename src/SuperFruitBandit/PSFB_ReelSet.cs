namespace LordeLix.SuperFruitBandit
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using LordeLix.IGCommon_2_48;
    using UnityEngine.Audio;

    /// <summary>
    /// Reel set for Super Fruit Bandit
    /// </summary>
    public class PSFB_ReelSet : IGB_ProceduralSpinningReelSet
    {
        /// <summary>
        /// The symbols used in this game
        /// </summary>
        public enum Symbol
        {
            NINE = 0,
            TEN = 1,
            JACK = 2,
            QUEEN = 3,
            KING = 4,
            ACE = 5,
            FREESPINS = 6,
            WILD = 7,
            SPECIAL1 = 8,
            SPECIAL2 = 9,
            JACKPOT = 10,
            MINIGAME1 = 11,
            MINIGAME2 = 12
        }

        /// <summary>
        /// Action: react to winning line.
        /// </summary>
        public static event Action<Symbol> ReactToWin;

        /// <summary>
        /// Color for the static symbols when idle
        /// </summary>
        [SerializeField]
        protected Color _dimmingTint;

        /// <summary>
        /// Color for the static symbols when not idle
        /// </summary>
        [SerializeField]
        protected Color _undimmedTint;

        #region Audio
        /// <summary>
        /// The sounds to randomly play on each reel's spin.
        /// </summary>
        [Header("Audio Settings")]
        [SerializeField]
        private AudioClip[] _spinSFX = new AudioClip[3];

        /// <summary>
        /// The sound to play for any reel that stops.
        /// </summary>
        [SerializeField]
        private AudioClip _spinStoppedSFX;

        /// <summary>
        /// The current spin sound being played (used to stop a spin sound when the current one is not used).
        /// </summary>
        private AudioClip _currentSpinSFX;

        /// <summary>
        /// The sound to play on loop for the reels spinning / speeding up.
        /// </summary>
        [SerializeField]
        private AudioClip _spinLoopingSFX;

        /// <summary>
        /// A delay before the stop sound and reel stop animation triggers.
        /// </summary>
        [SerializeField]
        private float _reelStopSFXDelay = 0.8f;

        /// <summary>
        /// A reference to the theme manager script.
        /// </summary>
        [SerializeField]
        private PSFB_ThemeManager _themeManager;
        #endregion

        #region Private Fields

        /// <summary>
        /// Win Animation Specifications: Symbol ID.
        /// </summary>
        [SerializeField]
        private int _symbolIDToOnlyPlayOnce;

        /// <summary>
        /// Win Animation Specifications: Symbol ID.
        /// </summary>
        [SerializeField]
        private int _symbolIDToReplaceSFX;

        /// <summary>
        /// Win Animation Specifications: Sound to play on loop instead.
        /// </summary>
        [Tooltip("This sound will be played when the symbol ID above is spun.")]
        [SerializeField]
        private AudioClip _soundToPlayInstead;

        /// <summary>
        /// The condition for if the player is eligible to gamble this spin.
        /// </summary>
        private bool _canGamble;

        /// <summary>
        /// The condition for if this spin is a free spin.
        /// </summary>
        private bool _isFreeSpins;

        /// <summary>
        /// Used to check if the last spin was a free spin or not.
        /// </summary>
        private bool _wasFreeSpin;

        /// <summary>
        /// Captures the number of winning lines that occured in the last win to determine anticipation period.
        /// </summary>
        private static int _numWinsInLastWin;

        #endregion

        #region Animation Methods

        /// <inheritdoc />
        protected override void AnimateWinSymbols(int line, IG_WinResult win, int reelHeight, bool soundOnly = false, bool processSound = true)
        {
            //We need to work out if this is a free spins, so that we can tell if we are going to gamble or not
            // afterwards
            _isFreeSpins = IG_FreeSpinManager.FreeSpins > 0;

            // A false processSound from the caller is never turned back on here. The checks below
            // can only suppress the win sound or swap it for another.
            if (processSound)
            {
                bool gambleEnabled = IG_GambleManager.GambleEnabled == 1;

                if (_isFreeSpins)
                {
                    //During free spins only play the sound if the win contains the
                    // symbol that plays once
                    processSound = false;
                    // During free spins the win is silent unless it contains the play-once symbol
                    // anywhere in its symbols.
                    for (int i = 0; i < win.winSymbols.Count; i++)
                    {
                        if (win.winSymbols[i].Equals(_symbolIDToOnlyPlayOnce))
                        {
                            processSound = true;
                            break;
                        }
                    }
                }
                else if (_canGamble && gambleEnabled)
                {
                    //Do Win Time Specific Sound Change
                    for (int i = 0; i < win.winSymbols.Count; i++)
                    {
                        // When the player can gamble, a win with this symbol plays the replacement
                        // clip instead of the base win sound. The clip is optional, but the base
                        // sound is suppressed either way.
                        if (win.winSymbols[i].Equals(_symbolIDToReplaceSFX))
                        {
                            if (_soundToPlayInstead != null)
                            {
                                IGB_SoundManager.PlaySFX(_soundToPlayInstead);
                            }
                            processSound = false;
                            break;
                        }
                    }
                }
            }

            base.AnimateWinSymbols(line, win, reelHeight, soundOnly, processSound);

            if (ReactToWin != null)
            {
                // Win symbol IDs are one above the Symbol values, so an ID of 8 reaches listeners
                // as WILD (7). Only the first symbol of the win is reported, so winSymbols must
                // not be empty here.
                ReactToWin((Symbol)(win.winSymbols[0] - 1));
            }
        }

        /// <inheritdoc />
        protected override void Awake()
        {
            // ReactToWin and OnPostfabricateSpin are static, so removing the handler before adding
            // it keeps this instance registered at most once.
            IG_SpinFabricator.OnPostfabricateSpin -= OnFabricateSpinResult;
            IG_SpinFabricator.OnPostfabricateSpin += OnFabricateSpinResult;

            base.Awake();
        }

        /// <summary>
        /// Clean up, clean up, everybody clean up!
        /// </summary>
        protected override void OnDestroy()
        {
            // The static event would otherwise keep calling this handler after the object is
            // destroyed.
            IG_SpinFabricator.OnPostfabricateSpin -= OnFabricateSpinResult;

            base.OnDestroy();
        }

        /// <summary>
        /// Handle the gamestate change on spin result.
        /// </summary>
        protected void OnFabricateSpinResult()
        {
            // _wasFreeSpin is set when the reels start and cleared when they stop. So this resets
            // the game stage only for a spin that began during free spins.
            if (_wasFreeSpin)
            {
                ITGNetworker.SetDummyByte("GameState_Stage", 0);
                IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(0);
            }

            // The last spin still had free spins and none are left, meaning the free spin series
            // has just ended. Gamble is switched off for that result.
            if (IG_LastSpinDetails.freeSpins > 0 && IG_FreeSpinManager.FreeSpins == 0)
            {
                ITGNetworker.SetDummyByte("GameState_GambleAvailable", 0);
            }
        }

        /// <inheritdoc />
        /// <remarks>
        /// For this game we only play sounds for single wins and not multiwins such as double and triple,
        /// and we also skip all sounds if gambling which is handled by the gambling story.
        /// </remarks>
        protected override IEnumerator CycleWinAnimation(Dictionary<int, IG_WinResult> wins,
            int reelHeight, bool soundOnly = false)
        {
            // These flags are read once per cycle and not refreshed while the loop runs.
            bool freeSpins = IG_FreeSpinManager.FreeSpins > 0;
            bool gambleEnabled = IG_GambleManager.GambleEnabled == 1;
            bool playSound = !freeSpins;
            bool onlyPlayOnce = false;

            yield return null;

            // TintStaticSymbol only changes Idle symbols, so symbols in any other state keep their
            // color.
            for (int i = 0; i < _symbols.Length; i++) { TintStaticSymbol(i, _dimmingTint); }

            foreach (var win in wins) {
                for (int i = 0; i < win.Value.winSymbols.Count; i++) {
                    // The theme is stopped once for every matching symbol, so a win with several
                    // matches calls StopTheme several times.
                    if (win.Value.winSymbols[i].Equals(_symbolIDToOnlyPlayOnce)) {
                        onlyPlayOnce = true;
                        _themeManager.StopTheme();
                    }
                }
            }

            // rather than having the first loop start without a delay, we'll run it with one first
            yield return new WaitForSeconds(_winAnimationTime);

            // The loop never ends by itself. It runs until the coroutine is stopped from outside.
            while (true)
            {
                foreach (var win in wins)
                {
                    ResetAllSymbolStates(ReelSymbolState.Idle);

                    if (!soundOnly)
                    {
                        IG_LineManager.HideWinLines();
                    }

                    if (onlyPlayOnce)
                    {
                        // Pinning the counter at the limit means the increment below always leaves
                        // playSound false.
                        _playedWinSoundCount = _winSoundPlayCount;
                    }

                    for (int i = 0; i < _symbols.Length; i++)
                    {
                        // Symbols are forced to Idle first so the tint check passes for every
                        // symbol.
                        _symbols[i].SetState(ReelSymbolState.Idle, true);
                        TintStaticSymbol(i, _dimmingTint);
                    }

                    if (!freeSpins)
                    {
                        if (_themeManager.IsPlayingBigWinTheme())
                        {
                            playSound = false;
                        }
                        else if (gambleEnabled && _canGamble)
                        {
                            playSound = false;
                        }
                        else
                        {
                            _playedWinSoundCount++;
                            // The counter is never reset here, so it carries across lines and loop
                            // passes. With _winSoundPlayCount = 3, counts 1 and 2 play a sound,
                            // and count 3 and later stay silent.
                            playSound = _playedWinSoundCount < _winSoundPlayCount;
                        }
                    }

                    AnimateWinSymbols(win.Key + 1, win.Value, reelHeight, soundOnly, playSound);
                    yield return new WaitForSeconds(_winAnimationTime);
                }
            }
        }
        #endregion

        /// <summary>
        /// Tint a symbol not part of a winning line.
        /// </summary>
        /// <param name="idx">Index for the symbol to tint.</param>
        /// <param name="newTint">The color tint to set.</param>
        public void TintStaticSymbol(int idx, Color newTint)
        {
            // Symbols that are not Idle are left with their current color.
            if (_symbols[idx].GetState() == ReelSymbolState.Idle)
            {
                // Only the first SpriteRenderer found under the symbol is tinted.
                _symbols[idx].GetComponentInChildren<SpriteRenderer>().color = newTint;
            }
        }
        
        /// <inheritdoc />
        protected override void StopWinSymbolAnimations()
        {
            base.StopWinSymbolAnimations();
            // Symbols are undimmed only after the base has stopped their win animations.
            RemoveSymbolTint();
        }

        /// <summary>
        /// Reset all symbols to idle and set them to the undimmed tint.
        /// </summary>
        public void RemoveSymbolTint()
        {
            for (int i = 0; i < _symbols.Length; i++)
            {
                // Setting Idle first lets TintStaticSymbol undim every symbol, including ones that
                // were animating.
                _symbols[i].SetState(ReelSymbolState.Idle, true);
                TintStaticSymbol(i, _undimmedTint);
            }
        }

        /// <inheritdoc />
        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            // Gamble is cleared at every spin start. It is read back into _canGamble when the
            // reels stop.
            ITGNetworker.SetDummyByte("GameState_GambleAvailable", 0);
            // Records whether this spin started inside free spins, for OnFabricateSpinResult.
            _wasFreeSpin = IG_FreeSpinManager.FreeSpins > 0;

            base.SpinReels(sender, evt);

            // Win sounds from the previous result would otherwise keep playing over the new spin.
            for (int i = 0; i < _winSymbolSounds.Length; i++)
            {
                if (IGB_SoundManager.IsSFXPlaying(_winSymbolSounds[i]))
                {
                    IGB_SoundManager.StopSFX(_winSymbolSounds[i]);
                }
            }
        }

        /// <inheritdoc/>
        protected override void SpinStarted(object sender, IG_Event_ReelStartSpinArgs args)
        {
            base.SpinStarted(sender, args);

            int spinSFXIdx = IG_Random.RandomInt(_spinSFX.Length);
            // An empty slot in _spinSFX makes the whole spin silent, including the looping sound
            // and, through the null check later, the stop sound.
            if (_spinSFX[spinSFXIdx] != null)
            {
                _currentSpinSFX = _spinSFX[spinSFXIdx];
                IGB_SoundManager.PlaySFX(_currentSpinSFX);
                IGB_SoundManager.PlaySFX(_spinLoopingSFX);
            }
            else
            {
                _currentSpinSFX = null;
            }
        }

        /// <inheritdoc/>
        protected override void StopReels(object sender, IG_Event_ReelStopEventArgs evt)
        {
            // Captured per spin when the reels stop, and used by the win sound logic for that
            // spin's wins.
            _canGamble = ITGNetworker.GetFieldByte("GameState_GambleAvailable") == 1;

            base.StopReels(sender, evt);

            // The coroutine runs on the IG_MainGame host, not on this component.
            IG_MainGame.RemoteStartCoroutine(DelayedReelStopSFX());
            _wasFreeSpin = false;
        }

        /// <summary>
        /// Process a delayed sound for the reel stopping.
        /// </summary>
        /// <returns>Returns the next IEnumerator.</returns>
        private IEnumerator DelayedReelStopSFX()
        {
            yield return new WaitForSeconds(_reelStopSFXDelay);
            // The stop sound plays only when a spin sound was started for this spin.
            if (_currentSpinSFX != null)
            {
                IGB_SoundManager.StopSFX(_currentSpinSFX);
                IGB_SoundManager.StopSFX(_spinLoopingSFX);
                IGB_SoundManager.PlaySFX(_spinStoppedSFX);
            }
        }

        /// <summary>
        /// Retrieves the sounds played for winning symbols.
        /// </summary>
        /// <returns>Returns _winSymbolSounds.</returns>
        public AudioClip[] GetWinSymbolSounds()
        {
            return _winSymbolSounds;
        }

        public bool CanGamble() { return _canGamble; }

        /// <summary>
        /// Retrieves the number of winning lines that occured in the last win.
        /// </summary>
        /// <returns>Returns _numWinsInLastWin.</returns>
        public static int GetNumWinsInLastWin()
        {
            return _numWinsInLastWin;
        }

        /// <inheritdoc />
        protected override Dictionary<int, IG_WinResult> ReactToWins(int linesUsed, int[][] reelResults)
        {
            Dictionary<int, IG_WinResult> wins = IG_WinManager.CheckForWins<IG_WinResult>(linesUsed, reelResults);
            // The wins are checked here only to count them. The count is static so PSFB_WinLine
            // can read it without a reference to the reel set.
            _numWinsInLastWin = wins.Count;
            // The base computes the wins again, and its result is what gets returned.
            return base.ReactToWins(linesUsed, reelResults);
        }
    }
}
