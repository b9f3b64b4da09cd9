using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/*
	 * Message passed throught the event to notify that a new message is available from the server.
	 * 
	 * Variables:
	 * 		bool IsSpinResponded - whether a spin response has been received or not.
	 * 		bool IsCollectResponded - whether a collect response has been received or not.
	 * 		bool IsCustomResponded - whether a custom response has been received or not.
	 * 		byte SetCustomRequestID - the ID of the custom request that has been responded to.
	 * 		int CurrentMiniGameNumber - the current mini game number for the game.
	 * 		int LinesUsed - the number of lines used.
	 * 		int BetAmount - the bet amount.
	 */
	public class IG_Event_MiniGameRequestRespondedEventArgs : System.EventArgs
	{
		/// <summary>
		/// The three flags are stored independently; the constructor does not require exactly one
		/// to be true.
		/// </summary>
		public readonly bool SpinResponded;
		public readonly bool CollectResponded;
		public readonly bool CustomResponded;
		/// <summary>
		/// Byte, so only 0 to 255.
		/// </summary>
		public readonly byte CustomRequestID;
		public readonly int CurrentMiniGameNumber;
		public readonly int LinesUsed;
		public readonly int BetAmount;
		
		/// <summary>
		/// Values are stored as given with no validation; counts and bet may be zero or negative.
		/// </summary>
		public IG_Event_MiniGameRequestRespondedEventArgs(bool IsSpinResponded, bool IsCollectResponded, bool IsCustomResponded, byte SetCustomRequestID, int SetCurrentMiniGameNumber, int SetLinesUsed, int SetBetAmount)
		{
			SpinResponded = IsSpinResponded;
			CollectResponded = IsCollectResponded;
			CustomResponded = IsCustomResponded;
			CustomRequestID = SetCustomRequestID;
			CurrentMiniGameNumber = SetCurrentMiniGameNumber;
			LinesUsed = SetLinesUsed;
			BetAmount = SetBetAmount;
		}
	}
}
