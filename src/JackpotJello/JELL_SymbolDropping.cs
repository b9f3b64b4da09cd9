/*
 * Extends the darkening symbol by tracking its win sound. The sound is skipped during mini-games,
 * stopped when spinning, autoplay or the paytable begins while the symbol is in its win state, and
 * stopped on reset. A flag records that a win sound was requested, so Reset stops the clip only in
 * that case.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
    public class JELL_SymbolDropping : JELL_SymbolDarken
    {
        protected bool _soundPlaying = false;

        public override void Initialize(int symbolIndex, GameObject staticPrefab, GameObject idlePrefab, GameObject winPrefab, AudioClip winSound = null, float winVolume = 1, float winDuration = -1)
        {
            base.Initialize(symbolIndex, staticPrefab, idlePrefab, winPrefab, winSound, winVolume, winDuration);
            // Clears the sound flag for the newly assigned symbol after the base setup.
            _soundPlaying = false;
        }

        public override void PlayWinSound()
        {
            if (IG_MainGame.GetCurrentState() != GameState.MINI_GAME)
            {

                // Plays only when a clip is set and the sound manager reports a play time above
                // 0.1 for it; the flag is set either way.
                if (_winSound != null && IGB_SoundManager.GetSFXPlayTime(_winSound) > .1f)
                {
                    IGB_SoundManager.PlaySFX(_winSound, -1, _winDuration);
                }

                _soundPlaying = true;
            }
        }

        protected override void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
        {
            base.HandleCurrentStateHasChanged(sender, e);

            // Only symbols currently in the win state stop their clip on these state changes.
            if (_isEnabled && _currentState == ReelSymbolState.Win)
            {
                if (e.CurrentState == GameState.SPINNING_REELS ||
                    e.CurrentState == GameState.AUTOPLAY ||
                    e.CurrentState == GameState.PAYTABLE)
                {
                    IGB_SoundManager.StopSFX(_winSound);
                    _soundPlaying = false;
                }
            }
        }

        /// <summary>
        /// Repeats the base bright pass instead of calling it, and adds the sound stop before the
        /// flags are updated.
        /// </summary>
        protected override void Reset()
        {
            if (_isEnabled && !_previouslyReset)
            {
                if (_staticObject != null)
                {
                    ChangeSymbolsColour(_staticObject.transform, _colourBright);
                }

                if (_idleObject != null)
                {
                    ChangeSymbolsColour(_idleObject.transform, _colourBright);
                }

                if (_soundPlaying)
                    IGB_SoundManager.StopSFX(_winSound);

                _soundPlaying = false;

                _previouslyReset = true;
            }
        }
    }
}
