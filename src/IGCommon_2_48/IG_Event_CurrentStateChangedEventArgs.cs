/*
 * Event data for a game state change: the new state, the state it replaced and a mini-game number,
 * all readonly once the constructor assigns them.
 */
using System;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Event args class for current state changed event.
	/// </summary>
	public class IG_Event_CurrentStateChangedEventArgs : EventArgs
	{
		public readonly GameState CurrentState;
		public readonly GameState PreviousState;
		public readonly int MiniGameNumber;
		
		public IG_Event_CurrentStateChangedEventArgs(GameState currentState, GameState previousState, int miniGameNumber)
		{
			this.CurrentState = currentState;
			this.PreviousState = previousState;
			this.MiniGameNumber = miniGameNumber;
		}
	}
}
