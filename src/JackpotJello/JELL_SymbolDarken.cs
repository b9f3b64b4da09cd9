/*
 * A reel symbol that dims its static and idle sprites to a dark colour after a spin with any win
 * or when a mini-game is entered. It turns them bright again when a spin starts, all lines are
 * shown together, a feature or the main game begins, or the autoplay panel, paytable or exit
 * opens. It listens to static events from the reel, line, main-game and stage managers,
 * subscribing in Awake and unsubscribing in OnDestroy. Colour changes walk each sprite hierarchy
 * recursively. A flag skips repeated bright passes until the next darken.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using System;

namespace LordeLix.JackpotJello
{
    public class JELL_SymbolDarken : IGB_ReelSymbol
    {
        /// <summary>
        /// True after a bright pass; Darken clears it so the next Reset does the work again, while
        /// repeated Reset calls in between do nothing.
        /// </summary>
        protected bool _previouslyReset = false;

        [SerializeField]
        protected Color _colourBright;
        [SerializeField]
        protected Color _colourDark;

        [SerializeField]
        protected bool _isEnabled = true;

        #region Delegates

        protected virtual void Awake()
        {
            // Removing each handler before adding it keeps a single subscription if Awake runs
            // again.
            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;

            IG_ReelManager.RequestStartSpin -= HandleStartSpinRequest;
            IG_ReelManager.RequestStartSpin += HandleStartSpinRequest;

            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;

            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
            IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;

            IGB_GameStageHandler.ChangingToFeature -= HandleChangingToFeature;
            IGB_GameStageHandler.ChangingToFeature += HandleChangingToFeature;

            IGB_GameStageHandler.ChangeToMainGameComplete += HandleChangedToMainGame;
        }

        protected virtual void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
        {
            if (_isEnabled)
            {
                // The test is on the spin's total win, so every enabled symbol darkens, not only
                // the winning ones.
                bool foundWinningSymbol = (e.totalWin > 0);

                if (foundWinningSymbol)
                {
                    Darken();
                }
            }
        }

        protected virtual void HandleStartSpinRequest(object sender, IG_Event_ReelStartSpinArgs e)
        {
            Reset();
        }

        protected virtual void HandleChangedToMainGame(object sender, EventArgs e)
        {
            Reset();
        }

        protected virtual void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
        {

            if (_isEnabled)
            {


                // Opening the autoplay panel, the paytable or the exit screen turns the symbols
                // bright again.
                if (e.CurrentState == GameState.AUTOPLAY_PANEL ||
                e.CurrentState == GameState.PAYTABLE ||
               e.CurrentState == GameState.EXIT_GAME)
                {
                    Reset();
                }

                // Any mini-game number from 1 up to, but not including, the no-mini-game enum
                // value darkens the symbol.
                if (e.MiniGameNumber > 0 && e.MiniGameNumber < (int)MINI_GAME_NUMBER.NO_MINI_GAME)
                {
                    Darken();
                }
            }
        }

        protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs e)
        {
            // Only showing all lines at once brightens symbols; other line updates leave the
            // colour alone.
            if (e.DisplayAllLines)
            {
                Reset();
            }
        }

        protected override void HandleChangingToFeature(object sender, EventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// Darkens whatever the flag says and clears it, so a later Reset takes effect.
        /// </summary>
        protected virtual void Darken()
        {
            if (_isEnabled)
            {
                _previouslyReset = false;

                if (_staticObject != null)
                {
                    ChangeSymbolsColour(_staticObject.transform, _colourDark);
                }

                if (_idleObject != null)
                {
                    ChangeSymbolsColour(_idleObject.transform, _colourDark);
                }
            }
        }

        /// <summary>
        /// Several events can call this in a row; the flag limits the bright pass to once per
        /// darken.
        /// </summary>
        protected virtual void Reset()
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

                _previouslyReset = true;
            }
        }

        /// <summary>
        /// Depth-first walk: sets the colour on this transform's SpriteRenderer if it has one, then
        /// repeats for each child, so nested sprites are all tinted.
        /// </summary>
        protected virtual void ChangeSymbolsColour(Transform objectToCheck, Color colour)
        {
            SpriteRenderer renderer = objectToCheck.GetComponent<SpriteRenderer>();

            if (renderer != null)
            {
                renderer.color = colour;
            }

            foreach (Transform child in objectToCheck)
            {
                ChangeSymbolsColour(child, colour);
            }
        }

        /// <summary>
        /// Detaches every handler from the static events so a destroyed symbol receives no further
        /// callbacks.
        /// </summary>
        protected override void OnDestroy()
        {
            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            IG_ReelManager.RequestStartSpin -= HandleStartSpinRequest;
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
            IGB_GameStageHandler.ChangingToFeature -= HandleChangingToFeature;
            IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangedToMainGame;
        }
	    #endregion
    }
}
