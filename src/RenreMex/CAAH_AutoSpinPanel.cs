/*
 * The _outtro object is hidden while the autospin panel is open and shown again when it closes,
 * each time after the base panel logic runs.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_AutoSpinPanel : IGB_AutospinPanel
	{
		#region FIELDS 

		[SerializeField, Header ("Sound Effects")] GameObject _outtro;

		#endregion

		#region METHODS 
		public override void OpenPanel ()
		{
			base.OpenPanel ();
			_outtro.SetActive (false);
		}

		public override void ClosePanel (bool hideCount)
		{
			base.ClosePanel (hideCount);
			_outtro.SetActive (true);
		}
		#endregion
	}
}
