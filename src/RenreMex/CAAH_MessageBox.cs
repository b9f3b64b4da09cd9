/*
 * Hides the _outtro object while a message box is shown and reactivates it when the box is
 * dismissed, each after the base behaviour.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_MessageBox : IGB_MessageBox
	{

		#region FIELDS 

		[SerializeField, Header ("Sound Effects")] GameObject _outtro;
		#endregion

		#region METHODS 

		protected override void ActivateMessageBox ()
		{
			base.ActivateMessageBox ();
			_outtro.SetActive (false);
		}

		protected override void DeactivateMessageBox ()
		{
			base.DeactivateMessageBox ();
			_outtro.SetActive (true);
		}

		#endregion
	}
}
