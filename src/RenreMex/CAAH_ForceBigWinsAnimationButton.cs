using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex 
{
	/// <summary>
	/// Dummy script to trigger big wins for testing purpouse only
	/// </summary>
	public class CAAH_ForceBigWinsAnimationButton : IGB_Button {
		
		//ID's
		// 0 = JACKPOT
		// 1 = ANY
		// 2 = SMALL
		// 3 = MEDIUM
		// 4 = LARGE
		[SerializeField]
		int _bigWinID;
		
		/// <summary>
		/// The amount shown on the forced win.
		/// </summary>
		[SerializeField]
		int _bigWinAmount = 888888;
		
		#region MonoBehaviour Callbacks
		
		protected override void MouseReleased()
		{
			base.MouseReleased();
			
			((CAAH_BigWinsManager)(IGB_BigWinsManager.instance)).ForceRequestBigWin(_bigWinID, _bigWinAmount);			
		}
		
		#endregion
	}
}
