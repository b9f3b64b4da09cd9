/*
 * Toggles a panel object around a quick deposit web view: Show activates it then loads the view,
 * Hide hides the view then deactivates it.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48.IG_QD {
	public class UIRoot : MonoBehaviour {


		[SerializeField]
		private IG_LobbyWeb.QuickDepositWebViewHandler webViewHandler;

		/// <summary>
		/// Forwards a touch outside the panel to the loaded page as a script call.
		/// </summary>
		public void TouchOutside () {
			webViewHandler.RunJS("quickDeposit.touchOutside();");
		}

		internal void Hide () {
			webViewHandler.Hide();
			gameObject.SetActive(false);
		}

		internal void Show() {
			gameObject.SetActive(true);
			webViewHandler.Load();
		}


	}

}
