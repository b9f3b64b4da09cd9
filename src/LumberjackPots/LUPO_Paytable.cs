/*
 * After each base page change, writes a one-based label to _pageText, so _currentPage 0 shows
 * "PAGE 1".
 */
using UnityEngine;

namespace LordeLix.LumberjackPots {
	public class LUPO_Paytable : IGCommon_2_48.IGB_Paytable {

		[SerializeField]
		private TextMesh _pageText;

		private string _prefix = "PAGE ";

		protected override void ChangePageUpdate () {
			base.ChangePageUpdate ();

			_pageText.text = _prefix + (_currentPage + 1).ToString ();
		}
	}
}
