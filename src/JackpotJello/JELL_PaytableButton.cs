/*
 * Opening the paytable runs the base open behaviour, then tells the music manager that the
 * paytable is now showing so it can react.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {

	public class JELL_PaytableButton : IGB_ShowPaytableButton {

		#region Variables

		#region Serialized Variables

		[SerializeField]
		private JELL_MusicManager _music;

		#endregion
		#endregion

		#region Methods

		protected override void OpenPayTable() {
			base.OpenPayTable();
			_music.PayTableChanged(true);
		}
		#endregion
	}
}
