/*
 * Closing the paytable runs the base exit behaviour, then tells the music manager that the
 * paytable is no longer showing.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {

	public class JELL_ExitPaytableButton : IGB_ExitPayTable {

		#region Variables

		#region Serialized Variables

		[SerializeField]
		private JELL_MusicManager _music;

		#endregion

		#endregion

		#region Methods

		protected override void ExitPayTable() {
			base.ExitPayTable();
			_music.PayTableChanged(false);
		}
		#endregion
	}
}
