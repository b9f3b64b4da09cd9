/*
 * After the base open, refreshes the paytable's page buttons by running
 * REMO_PT_MiscLogic.ButtonUpdate through IG_MainGame.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_ShowPaytableButton : IGB_ShowPaytableButton
	{
		[SerializeField] private REMO_PT_MiscLogic _paytableButtonUpdate = null;

		#region Protected Methods
		protected override void OpenPayTable ()
		{
			base.OpenPayTable ();

			IG_MainGame.RemoteStartCoroutine (_paytableButtonUpdate.ButtonUpdate ());
		}
		#endregion
	}
}
