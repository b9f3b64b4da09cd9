using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/*
	 * Message containing message box ID and parameters.
	 */
	public class IG_MessageBoxMessage
	{
		#region Variables

		/// <summary>
		/// Readonly fields set once in the constructor, so an instance never changes. Any field may
		/// be null if passed so.
		/// </summary>
		public readonly string ID;
		public readonly string Title;
		public readonly string Message;
		public readonly string Instruction;

		#endregion

		#region Constructor & Setup

		/*
		 * Constructor.
		 * 
		 * Parameters:
		 * 		string SetID - the ID of the message box.
		 * 		string SetTitle - the Title of the message box.
		 * 		string SetMessage - the message of the message box.
		 * 		string SetInstruction - the instruction of the message box.
		 */
		public IG_MessageBoxMessage(string SetID, string SetTitle, string SetMessage, string SetInstruction)
		{
			ID = SetID;
			Title = SetTitle;
			Message = SetMessage;
			Instruction = SetInstruction;
		}

		#endregion
	}
}
