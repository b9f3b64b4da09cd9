/*
 * Reel set that darkens a referenced material while wins animate, plays one random clip as the
 * reels stop one by one, and picks a line-win sound by win type and game state. ReactToWins gets
 * wins from the win manager and passes them through each reel module. It then plays sounds,
 * animates each win line and restarts the win-cycling coroutine.
 */
namespace LordeLix.QuaroTra {
    using LordeLix.IGCommon_2_48;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class KK_ProceduralReelSet : IGB_ProceduralSpinningReelSet {

        [SerializeField] protected Material _staticMaterial;
        [SerializeField] protected Color _darkenedColour;
        [SerializeField] protected AudioClip[] _reelsStopping;
        [SerializeField] protected AudioClip[] _winLineSFX;
        /// <summary>
        /// Index into _winLineSFX that advances after each regular line-win sound and wraps to 0;
        /// with 3 clips the order is 0, 1, 2, 0.
        /// </summary>
        private int _sfxCount = 0;

        [SerializeField] protected AudioClip _mg1Intro;
        [SerializeField] protected AudioClip _mg2Intro;
        [SerializeField] protected AudioClip _freeSpinLineWin;

        protected override void ResetAllSymbolStates(ReelSymbolState state) {
            base.ResetAllSymbolStates(state);
            // Changing a referenced Material affects every renderer that uses it, so this reset
            // and the one in OnDestroy undo the darkening from AnimateWinSymbols.
            _staticMaterial.color = Color.white;
        }

        protected override void AnimateWinSymbols(int line, IG_WinResult win, int reelHeight, bool soundOnly = false, bool processSound = true) {
            base.AnimateWinSymbols(line, win, reelHeight, soundOnly, processSound);
            // Applied after the base animation, so anything drawn with the material stays dimmed
            // while wins show.
            _staticMaterial.color = _darkenedColour;
        }


        protected override void OnDestroy() {
            _staticMaterial.color = Color.white;
            base.OnDestroy();
        }

        /// <summary>
        /// Iterates through all the reels in the set, stopping them all, while waiting for them to stop
        /// </summary>
        /// <returns>IEnumerator for Unity</returns>
        protected override IEnumerator StopRoutine() {
            // Removing before adding keeps exactly one subscription even if an earlier stop
            // routine ended without unsubscribing.
            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;
            IGB_SpinningReel.ReelHasStopped += HandleReelHasStopped;

            if (_reelsStopping != null) {
                IGB_SoundManager.PlaySFX(_reelsStopping[IG_Random.RandomInt(_reelsStopping.Length)], 0, -1);
            }

            for (int i = 0; i < _reels.Length; ++i) {
                _reels[i].StopSpin();
                // Reels stop strictly in order: the loop polls once per frame until
                // _waitForReelStop is cleared, which this routine does not do itself.
                _waitForReelStop = true;
                while (_waitForReelStop) {
                    yield return new WaitForEndOfFrame();
                }

                // After each reel stops, a still-playing reel start sound is faded out over 0.3
                // seconds rather than cut.
                if (_reelStart != null && IGB_SoundManager.IsSFXPlaying(_reelStart)) {
                    MixedAudioClip temp = IGB_SoundManager.GetMixedAudioClip(_reelStart);
                    temp.fadeOutTime = 0.3f;
                    IGB_SoundManager.StopSFX(temp);
                }

                RaiseOnReelStop();
            }

            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;
            yield return new WaitForSeconds(_delayForWinEvents);
            StopAnimationComplete();
        }

        /// <summary>
        /// React to a set of wins by cycling through the winning symbols to draw the line on the reels
        /// </summary>
        /// <param name="reelResults">2 dimensional array of symbol the reels stopped on</param>
        /// <returns>The win results as a dictionary, where each entry is the line index, and its win details</returns>
        protected override Dictionary<int, IG_WinResult> ReactToWins(int linesUsed, int[][] reelResults) {
            // A positive line count from the last spin details overrides the linesUsed argument.
            if (IG_LastSpinDetails.linesUsed > 0) {
                linesUsed = IG_LastSpinDetails.linesUsed;
            }
            Dictionary<int, IG_WinResult> wins = IG_WinManager.CheckForWins<IG_WinResult>(linesUsed, reelResults);

            _playedWinSoundCount = 0;

            // Each module receives the previous module's result, so modules apply in array order
            // and each can replace the win set.
            if (Modules.Length > 0) {
                foreach (IGB_ReelModule module in Modules) {
                    wins = module.WinsCalculated(wins);
                }
            }

            // In debug mode, logs one block per win symbol of each line; line keys are 0-based and
            // printed plus one.
            if (IG_MainGame.DebugMode && wins.Count > 0) {
                Debug.Log("=====BEGIN=====");
                foreach (KeyValuePair<int, IG_WinResult> win in wins) {
                    for (int i = 0; i < win.Value.winSymbols.Count; ++i) {
                        Debug.Log("WINLINE: " + (win.Key + 1));
                        Debug.Log("INDEXES: " + win.Value.indexes.ToListString());
                        Debug.Log("SYMBOL: " + win.Value.winSymbols[i]);
                        Debug.Log("NUMBER: " + win.Value.nSymbols[i]);
                        Debug.Log("=========");
                    }
                }
                Debug.Log("=====END=====");
            }

            if (wins.Count > 0) {
                // Sums winAmount over all lines; line wins of 2 and 3 at a current bet of 1 give
                // 5, which passes the threshold when total bet is 3 (5 ≥ 4.5).
                int win = 0;
                foreach (IG_WinResult result in wins.Values) {
                    win = win + result.winAmount;
                }

                //Play reduced credits win sfx
                if (win * IG_BetManager.CurrentBet >= (1.5f * IG_BetManager.TotalBet)) {
                    // Stays true unless a type 11 or 12 win is present; each of those plays its
                    // own intro clip if it is not already playing.
                    bool otherSound = true;
                    if (CheckForWinOfType(11)) {
                        //SFX MG1 Intro
                        if (!IGB_SoundManager.IsSFXPlaying(_mg1Intro)) {
                            IGB_SoundManager.PlaySFX(_mg1Intro, 0, -1);                            
                        }

                        otherSound = false;
                    }

                    if (CheckForWinOfType(12)) {
                        //SFX MG2 Intro
                        if (!IGB_SoundManager.IsSFXPlaying(_mg2Intro)) {
                            IGB_SoundManager.PlaySFX(_mg2Intro, 0, -1);                            
                        }

                        otherSound = false;
                    }

                    // A type 6 win forces the free-spin line sound even outside free spins.
                    bool playFreespinSound = false;
                    if (CheckForWinOfType(6)) {
                        playFreespinSound = true;
                    }

                    if (otherSound) {
                        if (IG_FreeSpinManager.FreeSpins > 0 || IG_MainGame.IsStateActive(GameState.FREE_SPIN) || playFreespinSound) {
                            if (!IGB_SoundManager.IsSFXPlaying(_freeSpinLineWin)) {
                                IGB_SoundManager.PlaySFX(_freeSpinLineWin, 0, -1);                                
                            }
                        } else {
                            IGB_SoundManager.PlaySFX(_winLineSFX[_sfxCount], 0, -1);
                            _sfxCount++;
                            if (_sfxCount >= _winLineSFX.Length) {
                                _sfxCount = 0;
                            }
                        }
                    }
                }

                // Each win line is animated with its 1-based line number and the length of the
                // first entry of reelResults.
                foreach (KeyValuePair<int, IG_WinResult> entry in wins) {
                    AnimateWinSymbols(entry.Key + 1, entry.Value, reelResults[0].Length);
                }

                // Any running win-cycle coroutine is stopped first so only one cycles the wins;
                // the last argument is true when there is a single win line.
                if (_winAnimationCoroutine != null) {
                    IG_MainGame.RemoteStopCoroutine(_winAnimationCoroutine);
                }
                _winAnimationCoroutine = IG_MainGame.RemoteStartCoroutine(CycleWinAnimation(wins, ReelHeight, wins.Count == 1));
            } else {
                Debug.Log("No wins found...");
            }

            return wins;
        }

        protected override IEnumerator StartRoutine(bool Autospin) {
            // Before spinning, each win symbol sound is killed and, where not null, also stopped;
            // then the base start routine is returned as the iterator.
            for (int i = 0; i < _winSymbolSounds.Length; i++) {
                IGB_SoundManager.KillSounds(_winSymbolSounds[i]);
                if (_winSymbolSounds[i] != null) {
                    IGB_SoundManager.StopSFX(_winSymbolSounds[i]);
                }
            }
            return base.StartRoutine(Autospin);
        }
    }
}
