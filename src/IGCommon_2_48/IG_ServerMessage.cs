namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// The text message a server response may carry for the player (GameData_SpinMsg). It is kept
	/// by SetMessage and shown in a message box by AutoDisplay, after the spin or after the quick
	/// deposit, when IG_MainGame asked for it to be shown.
	/// </summary>
	public static class IG_ServerMessage
	{
		public const string SPIN_MESSAGE_FIELD = "GameData_SpinMsg";

		static bool _autoShow;
		static string _message;

		public static void Initialise(bool autoShow)
		{
			_autoShow = autoShow;
			_message = null;

			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
			IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;
		}

		/// <summary>
		/// Keeps the message of the last response; null when it had none.
		/// </summary>
		public static void SetMessage()
		{
			_message = ITGNetworker.GetFieldString(SPIN_MESSAGE_FIELD);
		}

		/// <summary>
		/// Shows the kept message once.
		/// </summary>
		public static void AutoDisplay()
		{
			if (_autoShow && !string.IsNullOrEmpty(_message))
			{
				IG_MessageBoxManager.NewMessageBox("ServerMessage", _message);
				_message = null;
			}
		}

		static void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
		{
			AutoDisplay();
		}
	}
}
