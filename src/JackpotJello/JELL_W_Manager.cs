/*
 * Runs the wheel mini-game. ResumeMiniGame loads the multipliers, stake and layout, sets up the
 * segments and raises UpdateUI; StartMiniGame turns on the spin button. Spin raises StartSpin,
 * lets the demo server pick a result in demo mode, waits a frame and then requests the spin. The
 * response handler reads the result index and win amount and raises StopSpin, which stops the
 * spinner and fills in the big-win text. BigWinEnd hands control back to the main game.
 */
using System.Collections;
using UnityEngine;
using System;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
	public class JELL_W_Manager : MonoBehaviour
	{
		#region Public Events
		public static event Event_W_UpdateUI<JELL_W_Event_UpdateUI> UpdateUI;
		public static event EventHandler<JELL_W_Event_StartSpin> StartSpin;
        public static event EventHandler<JELL_W_Event_StopSpin> StopSpin;
		#endregion

		#region Private Constants
		protected const string YAML_PREFIX = "JackpotJello_JelloWheel_";
		#endregion

		#region Private Statics
		public static JELL_W_Manager _instance;
		#endregion

		#region Inspector Variables

		[SerializeField]
		protected JELL_W_DemoServer _demoServer;

		[SerializeField]
		protected JELL_W_SegmentManager _segmentManager;

		[SerializeField]
		protected JELL_W_Button_Spin _spinButton;
		#endregion

		#region Private Variables
		protected int[] _multipliers;

		protected int _winAmount;

		protected byte _multiplierIndex;

		/// <summary>
		/// Default layout, replaced by the loaded wheel structure in LoadResumeData.
		/// </summary>
		protected byte[] _layout = new byte[] { 0, 3, 0, 1, 2, 1, 2, 1 };
		#endregion

		#region Public Variables
		public static int[] GetMultipliers { get { return _instance._multipliers; } }

		public static int GetWinAmount { get { return _instance._winAmount; } }

		public static byte[] GetLayout { get { return _instance._layout; } }

		public static string GetYamlPrefix { get { return YAML_PREFIX; } }
		#endregion

		#region Private Functions
        protected void Awake()
        {
            _instance = this;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
        }

        protected void OnDestroy()
        {
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
        }
		#endregion

		#region Public Functions
		public static void ResumeMiniGame()
		{
			_instance.LoadResumeData();

			_instance._segmentManager.InitializeSpinner(_instance._layout, _instance._multipliers);
			JELL_W_Button_Spin.DeactivateSpinButton();

			if (UpdateUI != null) {
				UpdateUI(new JELL_W_Event_UpdateUI(_instance._winAmount, _instance.GetLargestMulti()));
			}

			JELL_GameStageHandler.MiniGameReady();
		}

		/// <summary>
		/// Returns the first index that holds the largest multiplier, or -1 when the array is
		/// empty. Example: {2, 5, 5} gives 1, because the strict comparison keeps the first match.
		/// </summary>
		protected int GetLargestMulti()
		{
			int res = -1;
			int toBeat = -1;
			for (int element = 0; element < _multipliers.Length; element++) {
				if (_multipliers[element] > toBeat) {
					toBeat = _multipliers[element];
					res = element;
				}
			}

			return res;
		}

		protected void LoadResumeData()
		{
			_multipliers = IG_MiniGameClient.GetData<int[]>("JackpotJello_JelloWheel_Multipliers");

			// In demo mode the demo server writes the stake key, so it must run before the read
			// below.
			if (IG_MainGame.DemoMode) {
				_demoServer.ResumeMiniGame();
			}

			byte baseAmount = IG_MiniGameClient.GetData<byte>("JackpotJello_JelloWheel_Stake");

            _layout = IG_MiniGameClient.GetData<byte[]>("JackpotJello_JelloWheel_WheelStructure");

			// The base amount before any multiplier. Example: bet 10 and stake 2 give 20.
			_winAmount = IG_BetManager.CurrentBet * baseAmount;
		}

		public static void StartMiniGame()
		{
			JELL_W_Button_Spin.ActivateSpinButton();
		}
		#endregion

		#region Coroutines
		public static void Spin()
		{
			_instance.StartCoroutine(_instance.HoldForSpin());
		}

		protected IEnumerator HoldForSpin()
		{
			// Listeners get StartSpin before the result is requested, so the wheel is already
			// turning.
			if (StartSpin != null) {
				StartSpin(_instance, new JELL_W_Event_StartSpin());
			}

			// The demo result is written into the client data here, before RequestSpin reads it.
			if (IG_MainGame.DemoMode) {
				_demoServer.Spin();
				yield return null;
			}
			else {
				yield return new WaitForFixedUpdate();
			}

			IG_MiniGameClient.RequestSpin();
		}

		private void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
		{
            // Only the response for mini-game 1 that carries a spin answer is handled.
            if (e.CurrentMiniGameNumber == 1 && e.SpinResponded == true)
			{
				GetResponseData();

                IGB_GameStageHandler.UpdateAmountWonOnFeature(_winAmount, 0);

				if (StopSpin != null) {
                    StopSpin(_instance, new JELL_W_Event_StopSpin(_winAmount, _multiplierIndex));
				}

				if (IG_MainGame.DemoMode) {
					// In demo mode the mini-game ends here, straight after the stop event.
					IG_MiniGameClient.EndMiniGame();
				}
			}
		}

		private void GetResponseData()
		{
			_multiplierIndex = IG_MiniGameClient.GetData<byte>("JackpotJello_JelloWheel_MultiplierIndex");

            _winAmount = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");

			if (IG_MainGame.DebugMode) {
				Debug.Log(" == GetResponseData == ");
				Debug.Log("Wheel Result: " + _multiplierIndex);
				Debug.Log("Win Amount: " + _winAmount);
				Debug.Log(" == GetResponseData == ");
			}

		}

		public static void BigWinEnd()
		{
			JELL_GameStageHandler.ChangeToMainGameActual(false, 1);
		}
		#endregion

	}
}
