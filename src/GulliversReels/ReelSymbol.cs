/*
 * Adds win-sound control to a reel symbol: PlayWinSound starts the symbol's win clip and marks it
 * as playing, and several game events stop it again. Handlers are attached in Awake and detached
 * in OnDestroy. Every stop goes through StopSound, which kills the clip only when this symbol
 * started it.
 */
using System;
using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels
{
	public class ReelSymbol : IGB_ReelSymbol 
	{
		protected bool _soundPlaying;

		protected virtual void Awake()
		{
			// Removing each handler before adding it keeps it from being registered twice.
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
		
		public override void PlayWinSound()
		{

			// Plays only outside the mini game, when a clip is assigned and the sound manager
			// reports a play time over 0.1 for it.
			if (IG_MainGame.GetCurrentState() != GameState.MINI_GAME && _winSound != null && IGB_SoundManager.GetSFXPlayTime(_winSound) > 0.1f)
			{
				IGB_SoundManager.PlaySFX(_winSound, -1, _winDuration , null);
				_soundPlaying = true;
			}
			
		}
		
		protected void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			// Only a symbol in its Win state reacts, and only to a switch into spinning, autoplay,
			// the paytable or the big-win animation.
			if (_currentState == ReelSymbolState.Win)
			{
				if (e.CurrentState == GameState.SPINNING_REELS || 
				    e.CurrentState == GameState.AUTOPLAY ||
				    e.CurrentState == GameState.PAYTABLE ||
				    e.CurrentState == GameState.BIG_WIN_ANIMATION)
				{
					StopSound();
				}
			}
		}
		
		private void StopSound()
		{
			
			if (_soundPlaying)
			{
				IGB_SoundManager.KillSounds(_winSound);
				_soundPlaying = false;
			}
		}

		protected virtual void HandleStartSpinRequest (object sender, IG_Event_ReelStartSpinArgs e)
		{
			StopSound();
		}

		protected virtual void HandleChangedToMainGame(object sender, EventArgs e)
		{
			StopSound();
		}

		protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs e)
		{
			// The sound stops only when the update asks for all lines to be displayed.
			if (e.DisplayAllLines)
			{
				StopSound();
			}
		}

		/// <summary>
		/// Overrides the base handler with no action, so a change to a feature leaves the win sound
		/// playing.
		/// </summary>
		protected override void HandleChangingToFeature (object sender, EventArgs e)
		{

		}

		protected override void OnDestroy()
		{
			IG_ReelManager.RequestStartSpin -= HandleStartSpinRequest;
			
			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
			
			IGB_GameStageHandler.ChangingToFeature -= HandleChangingToFeature;
			
			IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangedToMainGame;
			
			base.OnDestroy();
		}
		
	}
}
