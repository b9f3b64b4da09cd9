using System;
using UnityEngine;
using LordeLix.IGCommon_2_48.IG_QD;

namespace LordeLix.IGCommon_2_48 {
	/// <summary>
	/// Static front for the quick-deposit panel. It creates the panel on first use and re-raises
	/// the web-view handler's events with this namespace's event args.
	/// </summary>
	public class IG_QuickDeposit {
	
		static private IG_QD.UIRoot _qdRoot = null;

		/// <summary>
		/// The first access loads and instantiates the "QuickDeposit" resource, caches its root and
		/// hooks the relays. If the instance is null, nothing is cached, so the next access tries
		/// again.
		/// </summary>
		static private IG_QD.UIRoot qdRoot {
			get {
				if( _qdRoot != null ) return _qdRoot;
				GameObject go;

				UnityEngine.Object panel = Resources.Load("QuickDeposit");
				go = (GameObject)UnityEngine.Object.Instantiate(panel);

				if ( go == null ) {
					Debug.Log("Error instantiating QuickDeposit panel, make sure you imported according to documented instructions.");
					return null;
				}

				_qdRoot = go.GetComponent<LordeLix.IGCommon_2_48.IG_QD.UIRoot>();
				InitInternalListeners();
				return _qdRoot;
			}
		}


		/// <summary>
		/// Shows QuickDeposit panel. This is exactly what it sounds. Please check your info page from LobbyWeb for details on your QuickDeposit contracts with your casino.
		/// </summary>
		public static void ShowPanel () {
			// Without a quick-deposit URL, only an error is logged and the panel is not created.
			if(IsDepositAllowed()) {
				qdRoot.Show();
			} else {
				Debug.LogError("IG_QuickDeposit > attempt to show the QD panel without permission to deposit.");
			}
		}


		/// <summary>
		///  This hides the QuickDeposit panel. Any unsaved input will be lost.
		/// </summary>
		public static void HidePanel() {
			// Reading qdRoot creates the panel if it does not exist yet. The same applies in
			// IsShowing.
			qdRoot.Hide();
		}

		/** <summary> Is a QuickDeposit available? </summary>
		* <para>Use this to check if the UI to allow a player to perform a deposit should be shown in the game. </para>
		* 
		* This does not check against player account information, but rather overall QuickDeposit contracts.
		*/
		static public bool IsDepositAllowed() {
			// A null or empty URL means no deposit is offered.
			return !string.IsNullOrEmpty (IG_LobbyWeb.LobbyAddress.quickDepositURL);
		}

		
		/// <summary>
		/// Determines whether this panel is currently showing.
		/// </summary>
		/// <returns><c>true</c> if this instance is showing; otherwise, <c>false</c>.</returns>
		public static bool IsShowing () {
			return qdRoot.gameObject.activeSelf;
		}


		public static event EventHandler<Event_CreditUpdated> CreditUpdated;
		public static event EventHandler<Event_Dismissed> Dismissed;
		public static event EventHandler<Event_ExitToMenu> ExitToMenu;
		public static event EventHandler<IG_Event_ConnectionError> ConnectionError;



		/// <summary>
		/// Removing before adding keeps one subscription per relay even if this runs again.
		/// </summary>
		protected static void InitInternalListeners () {

			IG_LobbyWeb.QuickDepositWebViewHandler.CreditUpdated -= RelayCreditUpdated;
			IG_LobbyWeb.QuickDepositWebViewHandler.CreditUpdated += RelayCreditUpdated;

			IG_LobbyWeb.QuickDepositWebViewHandler.ExitToMenu -= RelayExitToMenu;
			IG_LobbyWeb.QuickDepositWebViewHandler.ExitToMenu += RelayExitToMenu;

			IG_LobbyWeb.QuickDepositWebViewHandler.Dismissed -= RelayDismissed;
			IG_LobbyWeb.QuickDepositWebViewHandler.Dismissed += RelayDismissed;

			IG_LobbyWeb.QuickDepositWebViewHandler.ConnectionError -= RelayConnectionError;
			IG_LobbyWeb.QuickDepositWebViewHandler.ConnectionError += RelayConnectionError;
		}


		/// <summary>
		/// The relays pass null as sender. With no subscriber, the event is dropped with a warning.
		/// </summary>
		protected static void RelayConnectionError() {
			if( ConnectionError != null ) {
				ConnectionError(null, new IG_Event_ConnectionError());
			} else {
				Debug.LogWarning("IG_QuickDeposit > Warning: no listener for ConnectionError.");
			}
		}

		protected static void RelayExitToMenu(string lobbyDestination) {
			if( ExitToMenu != null ) {
				ExitToMenu(null, new Event_ExitToMenu(lobbyDestination));
			} else {
				Debug.LogWarning("IG_QuickDeposit > Warning: no listener for ExitToMenu.");
			}
		}

		protected static void RelayCreditUpdated(int cashCredit, int bonusCredit) {
			if( CreditUpdated != null ) {
				CreditUpdated(null, new Event_CreditUpdated(cashCredit, bonusCredit));
			} else {
				Debug.LogWarning("IG_QuickDeposit > Warning: no listener for CreditUpdated.");
			}
		}

		protected static void RelayDismissed() {
			Debug.Log ("IG_QuickDeposit > Dismissed called.");
			// The panel is hidden before listeners are told, so IsShowing already returns false
			// inside their handlers.
			HidePanel();
			if( Dismissed != null ) {
				Dismissed(null, new Event_Dismissed());

			} else {
				Debug.LogWarning ("IG_QuickDeposit > Warning: no listener for Dismissed.");
			}
		}
	}
}

namespace LordeLix.IGCommon_2_48.IG_QD {

	public class Event_CreditUpdated : System.EventArgs
	{
		public readonly int cashCredit;
		public readonly int bonusCredit;

		public Event_CreditUpdated(int cash, int bonus) {
			cashCredit = cash;
			bonusCredit = bonus;
		}
	}

	public class Event_Dismissed : System.EventArgs
	{
		public Event_Dismissed() {
		}
	}

	public class Event_ExitToMenu : System.EventArgs
	{
		public readonly string lobbyDestination;

		public Event_ExitToMenu(string s) {
			lobbyDestination = s;
		}
	}

	public class IG_Event_ConnectionError : System.EventArgs {
		public IG_Event_ConnectionError() {
		}
	}
}
