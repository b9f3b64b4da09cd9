/*
 * Dims a reel symbol's sprites after a winning spin or on entering a mini game, and brings them
 * back to the bright colour when a spin starts, all win lines are shown, the game moves to a
 * feature or back to the main game, or certain panels open. Awake subscribes the handlers to
 * static game events and OnDestroy removes them again. Darken and Reset both recolour every
 * SpriteRenderer under the static and idle objects. _previouslyReset lets Reset skip that tree
 * walk when nothing has been darkened since the last reset, and _isEnabled gates every colour
 * change.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_DarkReelSymbol : BOAW_ReelSymbol
    {
        /// <summary>
        /// Set by Reset and cleared by Darken, so a burst of reset events recolours the sprites
        /// only once after each darkening; it starts false, so the first Reset always recolours.
        /// </summary>
        bool _previouslyReset;
        [SerializeField]
        protected Color _colourBright;
        [SerializeField]
        protected Color _colourDark;
        [SerializeField]
        protected bool _isEnabled = true;
        

        protected virtual void Awake()
        {
            // Each handler is removed before it is added, so this instance stays subscribed once
            // per event even if Awake runs more than once.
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
            IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangedToMainGame;
            IGB_GameStageHandler.ChangeToMainGameComplete += HandleChangedToMainGame;
        }

        protected virtual void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
        {
            if (_isEnabled)
            {
                // Only a positive total win darkens; a zero-win stop leaves the colours as they
                // are.
                bool hasWon = (e.totalWin > 0);
                if (hasWon)
                {
                    Darken();
                }
            }
        }

        protected virtual void HandleStartSpinRequest(object sender, IG_Event_ReelStartSpinArgs e)
        {
            Reset();
        }

        protected virtual void HandleChangedToMainGame(object sender, System.EventArgs e)
        {
            Reset();
        }

        protected virtual void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
        {
            if (_isEnabled)
            {
                if (e.CurrentState == GameState.AUTOPLAY_PANEL || e.CurrentState == GameState.PAYTABLE || e.CurrentState == GameState.EXIT_GAME)
                {
                    Reset();
                }
                // MiniGameNumber from 1 to 127 darkens, while 0, negatives and 128 or above do
                // not. Reset is checked first, so a state that matches both tests ends up dark.
                if (e.MiniGameNumber > 0 && e.MiniGameNumber < 128)
                {
                    Darken();
                }
            }
        }

        protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs e)
        {
            if (e.DisplayAllLines)
            {
                Reset();
            }
        }

        protected virtual void HandleChangingToFeature(object sender, System.EventArgs e)
        {
            Reset();
        }

        protected virtual void Darken()
        {
            if (_isEnabled)
            {
                // Cleared before recolouring so that the next Reset call does its work again.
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
        /// Restores the bright colour only while enabled and only if Darken has run since the last
        /// reset; otherwise it returns without touching any sprite.
        /// </summary>
        protected void Reset()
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
        /// Walks depth-first through the whole hierarchy, starting with objectToCheck itself, and
        /// sets the colour on every SpriteRenderer it finds; objects without one are passed through
        /// while their children are still visited.
        /// </summary>
        protected virtual void ChangeSymbolsColour(Transform objectToCheck, Color colour)
        {
            var sprites = objectToCheck.GetComponent<SpriteRenderer>();
            if (sprites != null)
            {
                sprites.color = colour;
            }
            foreach (Transform childTransform in objectToCheck)
            {
                ChangeSymbolsColour(childTransform, colour);
            }
        }

        protected override void OnDestroy()
        {
            // The base cleanup runs first, then each subscription made in Awake is removed so the
            // static events stop calling into a destroyed object.
            base.OnDestroy();
            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            IG_ReelManager.RequestStartSpin -= HandleStartSpinRequest;
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
            IGB_GameStageHandler.ChangingToFeature -= HandleChangingToFeature;
            IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangedToMainGame;
        }
    }
}
