using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;
using YamlDotNet.RepresentationModel;
using System.IO;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Contains variables accessed by all Gamble functionality.
	/// </summary>
	public static class IG_GambleManager
	{
		#region Variables
		/// <summary>
		/// This is the selected threshold index. Defaults to last threshold found unless the game data gives a default index.
		/// </summary>
		public static byte ThresholdIndex;

		/// <summary>
		/// This is a reference to whether or not Gamble should be active by default in AutoGamble mode.
		/// </summary>
		public static bool DefaultTriggerGamble;

		/// <summary>
		/// This is a reference to a boolean representing whether the Gamble feature is available
		/// If you are calling yourself, you should use IG_GambleManager.HasGamble
		/// </summary>
		public static bool HasGamble { get; private set; }

		/// <summary>
		/// This is a reference to an int representing the stake the player will gamble with. This is usually the amount of in-game cash the player has won.
		/// In the ITG base game and when in Autogamble, this value is updated on the IG_Event_ReelStopCompleteArgs event - If you are calling yourself, you should call IG_GambleManager.Stake
		/// </summary>
		public static int Stake{ get; private set; }

		/// <summary>
		/// This is a reference to an int representing the limit of the gamble feature.
		/// If you are calling yourself, you should call IG_GambleManager.GambleLimit
		/// </summary>
		public static int GambleLimit { get; private set; }

		/// <summary>
		/// This is a reference to a float representing the house edge.
		/// If you are calling yourself, you should call IG_GambleManager.GambleHouseEdge
		/// </summary>
		public static float GambleHouseEdge{ get; private set; }

		/// <summary>
		/// This is a reference to a float representing the maximum gamble multiplier available
		/// If you are calling yourself, you should call IG_GambleManager.MaxGambleMultiplier.
		/// </summary>
		public static float MaxGambleMultiplier{ get; private set; }

		/// <summary>
		/// This is the array of thresholds
		/// If you are calling yourself, you should call IG_GambleManager.GambleThresholds.
		/// </summary>
		public static int[] GambleThresholds { get; private set; }

		/// <summary>
		/// This is the array of multipliers
		/// If you are calling yourself, you should call IG_GambleManager.GambleSettings.
		/// </summary>
		public static float[] GambleSettings { get; private set; }

		/// <summary>
		/// This is a reference to whether or not the player has picked a Gamble multiplier
		/// If you want to delay the chosen gamble multiplier, you should set this to false until the multiplier is chosen.
		/// </summary>
		public static bool IsGambleMultiplierSelected = false;

		/// <summary>
		/// Represents the position in the Gamble multiplier array, which is set by the player to tell the server what multiplier thay have chosen.
		/// </summary>
		public static byte CurrentGambleMultiplierPosition { get; private set; }

		/// <summary>
		/// Represents whether we should activate the trigger/auto gamble feature, or the remote gamble feature
		/// </summary>
		public static int GambleTrigger{ get; private set; }

		/// <summary>
		/// Represents whether the decor is currently recieveing an enable/disable event for the trigger gamble button or not
		/// </summary>
		public static byte GambleEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Represents whether the decor is curerntly recieveing a show/hide gamble button or not
		/// </summary>
		public static byte GambleAvailable
		{
			get;
			set;
		}
		#endregion

		#region Events
		/// <summary>
		/// This event triggers when the gamble panel is opened or closed.
		/// Register to this function using IG_GambleManager.GamblePanelOpenClose += Handler;
		/// </summary>
		public static event EventHandler<IG_Event_GamblePanelOpenCloseEventArgs> GamblePanelOpenClose;

		/// <summary>
		/// This event triggers when a gamble multiplier is selected.
		/// Register to this function using IG_GambleManager.GambleMutiplierSelected += Handler;
		/// </summary>
		public static event EventHandler<IG_Event_GambleMultiplierSelectedEventArgs> GambleMutiplierSelected;
		#endregion

		#region Functions
		/// <summary>
		/// Resets the gamble state, reads the gamble-feature block from WinData and hooks the reel
		/// and network events. It can be called again, because every subscription is removed before
		/// it is added.
		/// </summary>
		public static void Initialise(string WinData)
		{
			// Reset before ReadGambleData, which then sets ThresholdIndex from
			// default-threshold-index or to the last threshold.
			ThresholdIndex = 0;
			DefaultTriggerGamble = false;
			GambleTrigger = 0;
			ITGNetworker.SetDummyByte("GameState_AutoGambleTrigger", 0);
			ITGNetworker.SetDummyByte("GameState_GambleAvailable", 0);
			
			HasGamble = ReadGambleData(WinData);
			
			// Open/close panel events stay muted until HandleResumeResponded sets this to true.
			CanRaiseOpenCloseGamble = false;
			
			if(HasGamble)
			{
				// Removing before adding keeps one subscription per handler however often
				// Initialise runs.
				IG_SlotNetworker.GambleThresholdsUpdated -= GambleThresholdsUpdated;
				IG_SlotNetworker.GambleThresholdsUpdated += GambleThresholdsUpdated;

				IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
				IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;

				IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
				IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
				
				IsGambleMultiplierSelected = false;
			}

			// GambleTrigger comes from the trigger-button entry; 1 selects the trigger/auto gamble
			// button flow.
			if(GambleTrigger == 1)
			{
				//We only need these two lines in a demo mode situation
				//The server should be setting the initial button state
				if(IG_MainGame.DemoMode)
				{
					ITGNetworker.SetDummyByte("GameState_AutoGambleTrigger", DefaultTriggerGamble ? (byte)1 : (byte)0);
					ITGNetworker.SetDummyByte("GameState_GambleAvailable", 0);
				}

				GambleEnabled = ITGNetworker.GetFieldByte("GameState_AutoGambleTrigger");
				GambleAvailable = ITGNetworker.GetFieldByte("GameState_GambleAvailable");
				IGB_TriggerGambleButton.UpdateTriggerGambleButton();
				IG_ReelManager.StopSpinComplete -= HandleReelsStopped;
				IG_ReelManager.StopSpinComplete += HandleReelsStopped;
			}
		}

		/// <summary>
		/// Runs once per Initialise because it unsubscribes itself at the end. The stake is
		/// restored only when the resumed game is at stage 1.
		/// </summary>
		private static void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
		{
			if (ITGNetworker.GetFieldByte("GameState_Stage") == 1)
			{
				Stake = ITGNetworker.GetFieldInt("GameState_AmountWonOnReels", 0);
			}

			if(GambleTrigger == 1)
			{
				//We only need these two lines in a demo mode situation
				//The server should be setting the initial button state
				if(IG_MainGame.DemoMode)
				{
					ITGNetworker.SetDummyByte("GameState_AutoGambleTrigger", DefaultTriggerGamble ? (byte)1 : (byte)0);
					ITGNetworker.SetDummyByte("GameState_GambleAvailable", 0);
				}
				GambleEnabled = ITGNetworker.GetFieldByte("GameState_AutoGambleTrigger");
				GambleAvailable = ITGNetworker.GetFieldByte("GameState_GambleAvailable");
				IGB_TriggerGambleButton.UpdateTriggerGambleButton();
			}

			// The server's index replaces the one read from game data.
			ThresholdIndex = e.gambleIndex;

			CanRaiseOpenCloseGamble = true;

			if(ThresholdIndex < GambleThresholds.Length)
			{
				IGB_Gamble.UpdateGambleValue(GambleThresholds[ThresholdIndex]);
			}
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
		}
		
		/// <summary>
		/// Returns whether gamble is offered. When gamble-feature is present, the thresholds and
		/// settings keys are required: the dictionary indexer throws if either is absent. Other
		/// keys are optional.
		/// </summary>
		private static bool ReadGambleData(string WinData)
		{	
			if(IG_MainGame.DebugMode)
			{
				Debug.Log("IG_GambleManager: Begin parsing gamble data from yaml file");
			}
			
			bool HasGamble = false;
			// Setup the input
			StringReader Input = new StringReader(WinData); 
			// Create the yaml stream
			YamlStream Stream = new YamlStream();
			// Loads the input into the stream
			Stream.Load(Input);

			
			// Examine the stream
			YamlMappingNode Mapping = (YamlMappingNode)Stream.Documents[0].RootNode;
			if(Mapping.Children.ContainsKey(new YamlScalarNode("gamble-feature")))
			{
				YamlMappingNode Gamble = (YamlMappingNode)Mapping.Children[new YamlScalarNode("gamble-feature")];

				YamlScalarNode GambleHouseEdgeNode = null;
				YamlScalarNode GambleLimitNode = null;
				YamlScalarNode GambleMaxMultiplierNode = null;
				YamlScalarNode GambleTriggerTypeNode = null;
				YamlScalarNode DefaultTriggerNode = null;
				YamlScalarNode DefaultThresholdIndex = null;
				YamlSequenceNode GambleThresholdNode = (YamlSequenceNode)Gamble.Children[new YamlScalarNode("thresholds")];
				YamlSequenceNode GambleSettingsNode = (YamlSequenceNode)Gamble.Children[new YamlScalarNode("settings")];

				// Unknown keys are ignored; only the listed optional keys are captured.
				foreach (KeyValuePair<YamlNode, YamlNode> Entry in Gamble) //foreach Entry in our found nodes - yamlTag becomes key, then node. 
				{
					string key = Entry.Key.ToString(); //set our key string to yamlnode that has our tag
					switch(key) //check if we are calling the correct settings
					{
					case "house-edge":
						GambleHouseEdgeNode = (YamlScalarNode)Gamble.Children[new YamlScalarNode(key)]; //return from our Gamble node, delving into "Children"
						break;
						
					case "limit":
						GambleLimitNode = (YamlScalarNode)Gamble.Children[new YamlScalarNode(key)];
						break;
						
					case "max-multiplier":
						GambleMaxMultiplierNode = (YamlScalarNode)Gamble.Children[new YamlScalarNode(key)];
						break;
						
					case "trigger-button":
						GambleTriggerTypeNode = (YamlScalarNode)Gamble.Children[new YamlScalarNode(key)];
						break;

					case "trigger-default":
						DefaultTriggerNode = (YamlScalarNode)Gamble.Children[new YamlScalarNode(key)];
						break;

					case "default-threshold-index":
						DefaultThresholdIndex = (YamlScalarNode)Gamble.Children[new YamlScalarNode(key)];
						break;
					}
				}

				if(DefaultThresholdIndex != null)
				{
					// byte.Parse throws for values outside 0-255.
					ThresholdIndex = byte.Parse(DefaultThresholdIndex.Value);
				}

				if(DefaultTriggerNode != null)
				{
					// Only the value 1 enables the default trigger; any other integer disables it.
					DefaultTriggerGamble = int.Parse(DefaultTriggerNode.Value) == 1 ? true : false;
				}

				int[] ThresholdsHolder = new int[GambleThresholdNode.Children.Count];

				for(int i = 0; i < GambleThresholdNode.Children.Count; i++) //loop through and fill thresholds array
				{
					string ThresholdString = (GambleThresholdNode.Children[i] as YamlScalarNode).Value;

					// MAX becomes int.MaxValue. A win multiplier can only reach that value by
					// being int.MaxValue, so selecting it rejects every smaller multiplier in
					// CheckCanEnterGambleFeature.
					if(ThresholdString != "MAX")
					{
						ThresholdsHolder[i] = int.Parse(ThresholdString);
					}
					else
					{
						ThresholdsHolder[i] = int.MaxValue;
					}
				}

				GambleSettings = new float[GambleSettingsNode.Children.Count];
				
				for(int i = 0; i < GambleSettingsNode.Children.Count; i++)//loop through and fill the chosen gamble multipliers array
				{
					GambleSettings[i] = float.Parse((GambleSettingsNode.Children[i] as YamlScalarNode).Value, CultureInfo.InvariantCulture);
				}
				//If any of the settings are missing, they'll keep their previous value.
				if(GambleHouseEdgeNode != null)
				{
					GambleHouseEdge = float.Parse(GambleHouseEdgeNode.Value, CultureInfo.InvariantCulture);
				}
					
				if(GambleLimitNode != null)
				{
					GambleLimit = int.Parse(GambleLimitNode.Value);
				}
					
				if(GambleMaxMultiplierNode != null)
				{
					// Parsed as an integer, so a fractional value here throws FormatException even
					// though the property is a float.
					MaxGambleMultiplier = int.Parse(GambleMaxMultiplierNode.Value);
				}
					
				GambleTrigger = 0;
					
				if(GambleTriggerTypeNode != null)
				{
					GambleTrigger = int.Parse(GambleTriggerTypeNode.Value);
				}
				
				// Thresholds are cut after the first MAX, so the length checks below use the
				// truncated array.
				ReadGambleThresholds(ThresholdsHolder);

				// Gamble is offered when there is more than one threshold and the first multiplier
				// is non-zero, or when trigger mode is on. For example, thresholds [5, 10, MAX]
				// with settings [2] give true.
				if((GambleThresholds.Length > 1 && GambleSettings[0] != 0) || GambleTrigger == 1)
				{
					HasGamble = true;
				}

				if (DefaultThresholdIndex == null)
				{
					// Defaults to the last threshold. With [5, 10, MAX] this is index 2.
					ThresholdIndex = (byte)(GambleThresholds.Length - 1);
				}
				
				if(IG_MainGame.DebugMode)
				{
					Debug.Log("IG_GambleManager: Finished parsing gamble data from yaml file. HasGamble returning " + HasGamble);
				}
			}
			else
			{
				Debug.Log("IG_GambleManager: 'gamble-feature' not in YAML.");
			}
			// clean up
			Input.Close();

			return HasGamble;
		}

		public static bool TriggerGambleAvailable()
		{
			if(ITGNetworker.GetFieldByte("GameState_GambleAvailable") == 1)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Copies thresholds up to and including the first int.MaxValue and drops the rest. For
		/// example, [5, MAX, 20] becomes [5, MAX].
		/// </summary>
		private static void ReadGambleThresholds(int[] thresholds)
		{
			int i;
			List<int> productLists = new List<int>();
			for(i = 0; i < thresholds.Length; i++)
			{
				productLists.Add(thresholds[i]);
				
				if(thresholds[i] == int.MaxValue)
				{
					break;
				}
			}
			
			GambleThresholds = productLists.ToArray();
		}

		/// <summary>
		/// AmountWonMultiplier is the win in multiples of the bet. Thresholds and
		/// MaxGambleMultiplier are compared in multiples, while GambleLimit is compared in money.
		/// For example, with bet 20 and multiplier 10, amountWon is 200: threshold 5 passes, but
		/// limit 150 rejects it. A limit or max of 0 means no cap.
		/// </summary>
		public static bool CheckCanEnterGambleFeature(int AmountWonMultiplier)
		{	
			if(!IG_GambleManager.HasGamble)
				return false;
			
			int amountWon = AmountWonMultiplier * IG_BetManager.CurrentBet;

			if(IG_LastSpinDetails.freeSpins > 0 || IGB_GameStageHandler.CurrentStage > 1)
			{
				if(IG_MainGame.DebugMode)
				{
					Debug.Log("IG_GambleManager: Not going into gamble because of minigame or freespins.");
				}
				return false;
			}
			
			// An index one past the last threshold is the gamble-none option.
			if(ThresholdIndex == GambleThresholds.Length)
			{
				if(IG_MainGame.DebugMode)
				{
					Debug.Log("IG_GambleManager: Not going into gamble because of gamble option being gamble none.");
				}
				return false;
			}
			
			if(AmountWonMultiplier < GambleThresholds[ThresholdIndex])
			{
				if(IG_MainGame.DebugMode)
				{
					Debug.Log("IG_GambleManager: Not going into gamble because win (" + amountWon + ") was lower than selected gamble threshold: " + GambleThresholds[ThresholdIndex] * IG_BetManager.CurrentBet);
				}
				return false;
			}
			
			if(GambleLimit != 0 && amountWon > GambleLimit)
			{
				if(IG_MainGame.DebugMode)
				{
					Debug.Log("IG_GambleManager: Not going into gamble because amount won (" + amountWon + ") is greater than the gamble limit: " + GambleLimit);
				}
				return false;
			}
			
			if(MaxGambleMultiplier != 0 && AmountWonMultiplier > MaxGambleMultiplier)
			{
				if(IG_MainGame.DebugMode)
				{
					Debug.Log("IG_GambleManager: Not going into gamble because multiplier won (" + AmountWonMultiplier + ") is above the max gamble multiplier: " + MaxGambleMultiplier);
				}
				return false;
			}
			
			if(IG_MainGame.DebugMode)
			{
				Debug.Log("IG_GambleManager: Entering gamble.");
			}
			
			return true;
		}

		private static void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
		{
			// The stake is the total win of the spin that just stopped.
			Stake = e.totalWin;
		}

		/// <summary>
		/// In demo mode this mirrors the player's toggle into the dummy field, so
		/// HandleReelsStopped reads it back.
		/// </summary>
		public static void DemoGambleEnabledChanged()
		{
			if(IG_MainGame.DemoMode)
			{
				ITGNetworker.SetDummyByte("GameState_AutoGambleTrigger", GambleEnabled);
			}
		}

		/// <summary>
		/// The match is an exact float comparison, and with duplicate values the last match wins.
		/// With no match, the position and flag are unchanged, but the event is still raised.
		/// </summary>
		public static void PickGambleMultiplier(float Multiplier)
		{
			for(int i = 0; i < GambleSettings.Length; i++)
			{
				if(GambleSettings[i] == Multiplier)
				{
					CurrentGambleMultiplierPosition = (byte)i;
					IsGambleMultiplierSelected = true;
				}
			}

			if(GambleMutiplierSelected != null)
			{
				GambleMutiplierSelected(null, new IG_Event_GambleMultiplierSelectedEventArgs(Multiplier));
			}
		}
		
		/// <summary>
		/// Force and Win only take effect in demo mode with testing mode on. After a live request
		/// the selection flag is cleared here; in demo mode FinishGambleSpin clears it.
		/// </summary>
		public static void RequestGambleSpin(bool Force = false, bool Win = false, IEnumerator CustomDemoSpinBehaviour = null)
		{

			//Safety in case we do not have a multiplier select step - we choose the only multiplier automatically.
			if(GambleSettings.Length == 1)
			{
				CurrentGambleMultiplierPosition = 0;
				IsGambleMultiplierSelected = true;
			}

			if(IsGambleMultiplierSelected)
			{
				IG_MainGame.ActivateState(GameState.GAMBLE_SPINNING);

				if(IG_MainGame.DebugMode)
				{
					Debug.Log("IG_GambleManager: Sending gamble spin request.");
				}
				
				if(!IG_MainGame.DemoMode)
				{
					IG_SlotNetworker.RequestGamble(CurrentGambleMultiplierPosition);
					IsGambleMultiplierSelected = false;
				}
				else
				{
					if(CustomDemoSpinBehaviour == null)
						IG_MainGame.RemoteStartCoroutine(DemoGambleSpin(Force,Win));
					else
						IG_MainGame.RemoteStartCoroutine(CustomDemoSpinBehaviour);
				}
			}
			else
			{
				Debug.LogError("You cannot request a gamble spin without choosing a multiplier");
			}
		}

		/// <summary>
		/// The trigger button is offered only when the server marks gamble available, auto gamble
		/// is off and there is a positive win.
		/// </summary>
		private static void HandleReelsStopped(object sender, IG_Event_ReelStopCompleteArgs e)
		{
			GambleEnabled = ITGNetworker.GetFieldByte("GameState_AutoGambleTrigger");
			GambleAvailable = ITGNetworker.GetFieldByte("GameState_GambleAvailable");
			int winAmount = e.totalWin;

			if(IG_MainGame.DemoMode) //In demo mode the gamble stake is held by the demo client
			{
				winAmount = IG_DemoClient.gambleStakeHeld;
			}

			if(GambleAvailable == 1 && GambleEnabled == 0 && winAmount > 0)
			{
				IGB_GambleButton.ActivateTriggerButton(winAmount);
			}
		}
		
		/// <summary>
		/// Win chance is (1 - edge/100) / multiplier; for example, edge 5 with multiplier 2 gives
		/// 0.475. The payout rounds up: a stake of 15 at 1.5 gives 22.5, which becomes 23.
		/// </summary>
		private static IEnumerator DemoGambleSpin(bool Force = false, bool Win = false)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 1.5f));
			
			int AmountWon = 0;
			float HouseEdgePercentage = GambleHouseEdge / 100.0f;

			float WinValue = (1.0f - HouseEdgePercentage) / GambleSettings[(int)CurrentGambleMultiplierPosition];
			float RandomGambleValue = (float)IG_Random.RandomDouble();
			
			// Can't win > stake * multiplier
			
			if(RandomGambleValue < WinValue)
			{
				// A random win is skipped only when forcing in testing mode, because the forced
				// outcome below replaces it.
				if(!Force || !ITGGameAttributes.isTestingMode)
				{
					AmountWon = (int)System.Math.Ceiling((float)Stake * GambleSettings[(int)CurrentGambleMultiplierPosition]);
				}
			}
			
			if(Force && ITGGameAttributes.isTestingMode)
			{
				if(Win)
				{
					AmountWon = (int)System.Math.Ceiling((float)Stake * GambleSettings[(int)CurrentGambleMultiplierPosition]);
				}
				else
				{
					AmountWon = 0;
				}
			}
			
			FinishGambleSpin(AmountWon);
		}
		
		/// <summary>
		/// Has no effect outside demo mode; live results arrive through the server.
		/// </summary>
		public static void FinishGambleSpin(int AmountWon)
		{
			if(IG_MainGame.DemoMode)
			{
				IsGambleMultiplierSelected = false;
				IG_FakeServer.SetupGambleSpin(AmountWon);
			}
		}

		public static void RequestGambleCollect()
		{
			IG_MainGame.ActivateState(GameState.GAMBLE_SPINNING);
			
			// Set before the request goes out, so the stage handler already knows a collect is
			// pending when the response arrives.
			IGB_GameStageHandler.GambleCollectRequested = true;
			
			if(IG_MainGame.DebugMode)
			{
				Debug.Log("IG_GambleManager: Sending gamble collect request.");
			}
			
			if(!IG_MainGame.DemoMode)
			{
				IG_SlotNetworker.RequestGambleCollect();
			}
			else
			{
				IG_MainGame.RemoteStartCoroutine(DemoGambleCollect());
			}
		}

		private static IEnumerator DemoGambleCollect()
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 1.5f));
			
			IG_FakeServer.SetupGambleCollect();
		}
		
		/// <summary>
		/// Server thresholds replace the game-data ones, with the same truncation after the first
		/// MAX.
		/// </summary>
		private static void GambleThresholdsUpdated(object sender, IG_Event_GambleThresholdsUpdated evt)
		{
			ReadGambleThresholds(evt.gambleThresholds);
			IGB_Gamble.UpdateGambleThresholds();
		}
		
		static bool CanRaiseOpenCloseGamble = false;
		
		/// <summary>
		/// Panel events are dropped until the resume response has arrived and while there are no
		/// subscribers.
		/// </summary>
		private static void RaiseGamblePanelOpenCloseEvent(bool isOpen)
		{
			if(CanRaiseOpenCloseGamble && GamblePanelOpenClose != null)
				GamblePanelOpenClose(null, new IG_Event_GamblePanelOpenCloseEventArgs(isOpen));
		}
		
		public static void OpenGamblePanel()
		{
			RaiseGamblePanelOpenCloseEvent(true);
		}
		
		public static void CloseGamblePanel()
		{
			RaiseGamblePanelOpenCloseEvent(false);
		}
		
		private static void OnDestroy()
		{
			IG_ReelManager.StopSpinComplete -= HandleReelsStopped;
		}
		#endregion
	}
}
