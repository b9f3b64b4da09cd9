/*
 * Loads big-win tiers from YAML text, or from built-in defaults when the big-wins key is absent,
 * and indexes them by ID and by threshold. The stop-spin event stores the jackpot, total win and
 * bet used in the last-win data. On the amount-won update, a jackpot fires the jackpot tier;
 * otherwise the highest main-game threshold multiple of the bet that was reached fires its tier.
 * Firing activates the big-win animation state and raises RequestPlayBigWin, or runs the callback
 * at once if nothing listens. Dismissal clears that state and resumes a paused autospin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using YamlDotNet.RepresentationModel;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public class IGB_BigWinsManager : MonoBehaviour
	{
		protected static IGB_BigWinsManager _instance;

		/// <summary>
		/// Searches the scene on first access only; after a failed search it keeps returning null
		/// until Decommission allows the search again.
		/// </summary>
		public static IGB_BigWinsManager instance
		{
			get
			{
				if (_instance == null && _checkForInstance)
				{
					_instance = FindObjectOfType<IGB_BigWinsManager>();
					if (_instance == null)
					{
						Debug.Log("Failed to find IGB_BigWinsManager in the scene. Using old big win system.");
					}
					_checkForInstance = false;
				}
				return _instance;
			}
		}

		#region SDK Events
		// Raised when requesting a big win
		public static event EventHandler<IG_Event_RequestPlayBigWin> RequestPlayBigWin;
		#endregion
		/// <summary>
		/// Holds only main-game-stage thresholds above zero, read as multiples of the bet and
		/// sorted high to low by Initialize.
		/// </summary>
		[HideInInspector]
		public List<float> sortedThresholds = new List<float>();

		// Keyed by ID
		public Dictionary<int, IG_BigWinDescriptor> bigWinsMapByID = new Dictionary<int, IG_BigWinDescriptor>();
		// Keyed by threshold
		public Dictionary<float, IG_BigWinDescriptor> bigWinsMapByThreshold = new Dictionary<float, IG_BigWinDescriptor>();

		protected static bool _checkForInstance = true;

		public static bool hasBigWinManager
		{
			get
			{
				if (instance == null)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Lets the next instance access search the scene again instead of returning the cached
		/// result.
		/// </summary>
		public static void Decommission()
		{
			_checkForInstance = true;
			_instance = null;
		}

		protected virtual void OnDestroy()
		{
			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
			IG_SlotNetworker.AmountWonUpdated -= HandleAmountWonUpdated;
		}

		/// <summary>
		/// Needs the first YAML document's root to be a mapping, and each big-win item needs id,
		/// stage, message, animation, threshold and dismissible entries. A duplicate ID or
		/// threshold, within one load or across repeated calls, makes RegisterBigWin throw.
		/// </summary>
		public virtual void Initialize(string yamlData)
		{
			// Load the big wins into the big win YAML map
			var tempStringReader = new StringReader (yamlData);
			var yaml = new YamlStream ();
			yaml.Load (tempStringReader);
			var root = yaml.Documents [0].RootNode;
			var mapping = root as YamlMappingNode;

			if (mapping.Children.ContainsKey (new YamlScalarNode (IG_DefaultBigWinMessages.yamlScalarNodeName)))
			{
				var bigWins = mapping.Children [new YamlScalarNode (IG_DefaultBigWinMessages.yamlScalarNodeName)] as YamlSequenceNode;
				foreach (YamlNode child in bigWins.Children)
				{
					var desc = new IG_BigWinDescriptor ();
					var bigWinEntryNode = child as YamlMappingNode;

					var bigWinEntryID = LoadEntry (bigWinEntryNode, IG_DefaultBigWinMessages.yamlIDEntryName);
					desc.id = int.Parse (bigWinEntryID.Value);

					var bigWinEntryStage = LoadEntry (bigWinEntryNode, IG_DefaultBigWinMessages.yamlStageEntryName);
					desc.stage = byte.Parse (bigWinEntryStage.Value);

					var bigWinEntryMessage = LoadEntry (bigWinEntryNode, IG_DefaultBigWinMessages.yamlMessageEntryName);
					desc.message = bigWinEntryMessage.Value.ToString ();

					var bigWinEntryAnim = LoadEntry (bigWinEntryNode, IG_DefaultBigWinMessages.yamlAnimationEntryName);
					desc.animation = int.Parse (bigWinEntryAnim.Value);

					var bigWinEntryThreshold = LoadEntry (bigWinEntryNode, IG_DefaultBigWinMessages.yamlThresholdEntryName);
					// Invariant culture makes a value such as 2.5 parse the same whatever the
					// device's decimal separator.
					desc.threshold = float.Parse (bigWinEntryThreshold.Value, CultureInfo.InvariantCulture);

					var bigWinEntryDismiss = LoadEntry (bigWinEntryNode, IG_DefaultBigWinMessages.yamlDismissibleEntryName);
					desc.dismissable = byte.Parse (bigWinEntryDismiss.Value) == 0 ? false : true;

					RegisterBigWin (desc);
				}
			}
			else
			{
				//Load default big wins if game yaml file is missing
				for (int i=0; i<IG_DefaultBigWinMessages.defaultIDs.Length; i++)
				{
					IG_BigWinDescriptor desc = new IG_BigWinDescriptor ();
					desc.id = IG_DefaultBigWinMessages.defaultIDs[i];
					desc.stage = IG_DefaultBigWinMessages.defaultStage[i];
					desc.message = IG_DefaultBigWinMessages.defaultMessages[i];
					desc.animation = IG_DefaultBigWinMessages.defaultAnimations[i];
					desc.threshold = IG_DefaultBigWinMessages.defaultThresholds[i];
					desc.dismissable = IG_DefaultBigWinMessages.defaultDismissible[i];
					RegisterBigWin(desc);
				}
			}

			// Sorted ascending and then reversed, so 5, 10, 2 becomes 10, 5, 2: the amount-won
			// handler meets the largest tier first, and the last element is the smallest.
			sortedThresholds.Sort();
			// Have them sorted high to low
			sortedThresholds.Reverse();
			// Close the tempory reader
			tempStringReader.Close ();

			// Handlers are subscribed only once the tiers exist, and removed first so there is
			// never a second subscription.
			IG_SlotNetworker.AmountWonUpdated -= HandleAmountWonUpdated;
			IG_SlotNetworker.AmountWonUpdated += HandleAmountWonUpdated;

			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
			IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;
		}

		// If you need to trigger a big win manually use this function to determine whether it is the right time in the winning sequence to do so
		public virtual bool ConfirmBigWinOnSpinStop()
		{
			// With no listener no big win can play, so this returns false even for a large win.
			if(RequestPlayBigWin == null) {
				return false;
			}

			// Uses the smallest tier, truncated: a threshold of 7.5 and a TotalBet of 3 give 22.5,
			// which becomes 22.
			var lowestBigWinAmount = (int)(sortedThresholds[sortedThresholds.Count - 1] * IG_BetManager.TotalBet);

			if (IG_LastWinData.jackpotWin > 0 || IG_LastWinData.totalWin >= lowestBigWinAmount) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Never returns null: an unknown ID gives a new default descriptor, logged only in debug
		/// mode.
		/// </summary>
		public virtual IG_BigWinDescriptor GetDescriptor(int ID)
		{
			IG_BigWinDescriptor desc = null;
			if (bigWinsMapByID.TryGetValue(ID, out desc)) {
				return desc;
			} else {
				if(IG_MainGame.DebugMode) {
					Debug.LogError (""+this+" : failed to find big win: "+ID+"");
				}
			}

			return new IG_BigWinDescriptor ();
		}

		/// <summary>
		/// The key is an exact float, so the value must be the one registered, as the values in
		/// sortedThresholds are.
		/// </summary>
		public virtual IG_BigWinDescriptor GetDescriptor(float threshold)
		{
			IG_BigWinDescriptor desc = null;
			if (bigWinsMapByThreshold.TryGetValue(threshold, out desc)) {
				return desc;
			} else {
				if(IG_MainGame.DebugMode) {
					Debug.LogError (""+this+" : failed to find big win: "+threshold+"");
				}
			}

			return new IG_BigWinDescriptor ();
		}

		public virtual void RequestTriggerBigWinMessage(int ID, int winAmount, System.Action callback = null)
		{
			RaiseRequestPlayBigWin (GetDescriptor (ID), winAmount, callback);
		}

		public virtual void RequestTriggerBigWinMessage(IG_BigWinDescriptor descriptor, int winAmount, System.Action callback = null)
		{
			RaiseRequestPlayBigWin (descriptor, winAmount, callback);
		}

		/// <summary>
		/// Logs and returns null when the key is missing or its value is not a scalar.
		/// </summary>
		protected virtual YamlScalarNode LoadEntry(YamlMappingNode node, string entry)
		{
			if (node.Children.ContainsKey (new YamlScalarNode (entry))) {
				var desc = node.Children [new YamlScalarNode (entry)] as YamlScalarNode;
				if (desc != null) {
					return desc;
				}
				Debug.LogError (""+this+" : failed to find entry: "+entry+"");
			} else {
				Debug.LogError (""+this+" : failed to find entry: "+entry+"");
			}

			return null;
		}

		protected virtual void RegisterBigWin(IG_BigWinDescriptor descriptor)
		{
			bigWinsMapByID.Add (descriptor.id, descriptor);
			bigWinsMapByThreshold.Add (descriptor.threshold, descriptor);

			// Other stages and zero thresholds can still be looked up, but they never fire on
			// their own.
			if (descriptor.stage == IG_DefaultBigWinMessages.yamlMainGameStage && descriptor.threshold > 0) {
				sortedThresholds.Add (descriptor.threshold);
			}
		}

		/// <summary>
		/// Reads the figures last stored by HandleStopSpinComplete, not the event arguments.
		/// </summary>
		protected virtual void HandleAmountWonUpdated(object sender, IG_Event_AmountWonUpdated args)
		{
			// If required trigger the relevant big win - order is important
			if (IG_LastWinData.jackpotWin > 0) {
				// A jackpot outranks every threshold, and the amount reported is the jackpot win,
				// not the total win.
				RaiseRequestPlayBigWin (GetDescriptor (IG_DefaultBigWinMessages.yamlJackpotBigWinID), IG_LastWinData.jackpotWin, OnBigWinDismissed);
			} else {
				var state = IG_MainGame.GetCurrentState();
				if( state == GameState.AUTOPLAY ||
				   state == GameState.FREE_SPIN ||
				   state == GameState.MAIN_GAME )
				{
					// Breaks at the first tier reached, so only the highest plays. With tiers 20,
					// 10, 5 and a totalBet of 10, a win of 150 fails 20 (200 needed) and fires 10
					// (100 needed).
					foreach (var threshold in sortedThresholds) {
						if (IG_LastWinData.totalWin >= (int)(threshold * IG_LastWinData.totalBet)) {
							// Pause autospin
							if (IG_AutospinManager.AutospinActive) {
								// Paused before the request so autospin waits for the animation;
								// OnBigWinDismissed resumes it.
								IG_AutospinManager.PauseAutospin ();
							}
							// Request play big win
							RaiseRequestPlayBigWin (GetDescriptor (threshold), IG_LastWinData.totalWin, OnBigWinDismissed);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// The bet is taken from the last spin details, not the current bet, so a bet changed after
		/// the spin does not move the thresholds.
		/// </summary>
		protected virtual void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs args)
		{
			IG_LastWinData.jackpotWin = args.jackpotWin;
			IG_LastWinData.totalWin =	args.totalWin;
			IG_LastWinData.totalWinText = IG_CreditManager.FormatCurrency(args.totalWin, false);
			IG_LastWinData.totalBet = IG_LastSpinDetails.totalBetUsed;
		}

		/// <summary>
		/// Without a listener the state is never activated and the callback runs at once, so a
		/// paused autospin can still resume.
		/// </summary>
		protected virtual void RaiseRequestPlayBigWin(IG_BigWinDescriptor descriptor, int winAmount, System.Action callback)
		{
			if(IG_MainGame.DebugMode) {
				Debug.Log(string.Format("Request Big Win:ID = {0},Message = {1},Animation = {2},Threshold = {3},Dismiss = {4},Win = {5}",
										descriptor.id, descriptor.message, descriptor.animation, descriptor.threshold, descriptor.dismissable, winAmount));
			}

			if (RequestPlayBigWin != null) {
				IG_MainGame.ActivateState (GameState.BIG_WIN_ANIMATION);
				RequestPlayBigWin (this, new IG_Event_RequestPlayBigWin (descriptor.id, descriptor.message, descriptor.animation, descriptor.threshold, descriptor.dismissable, winAmount, callback));
			} else {
				if(callback != null) {
					callback();
				}
			}

		}

		/// <summary>
		/// Passes the stored total win to ResumeAutospin; while the paytable, exit or in-game UI
		/// state is current, autospin stays paused.
		/// </summary>
		protected virtual void OnBigWinDismissed()
		{
			IG_MainGame.DeactivateState (GameState.BIG_WIN_ANIMATION);
			if (IG_MainGame.GetCurrentState () != GameState.PAYTABLE &&
			    IG_MainGame.GetCurrentState () != GameState.EXIT_GAME &&
			    IG_MainGame.GetCurrentState () != GameState.IN_GAME_UI) {
				if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused) {
					IG_AutospinManager.ResumeAutospin (IG_LastWinData.totalWin);
				}
			}
		}
	}

	/// <summary>
	/// Holds a descriptor's fields together with the win amount and a callback; for automatic wins
	/// that callback is OnBigWinDismissed.
	/// </summary>
	public class IG_Event_RequestPlayBigWin : EventArgs
	{
		public readonly int id;
		public readonly string message;
		public readonly int animation;
		public readonly float threshold;
		public readonly bool dismissable;
		public readonly int amountWon;
		public readonly System.Action callback;

		public IG_Event_RequestPlayBigWin(int ID, string msg, int anim, float thold, bool dismiss, int win, System.Action cback)
		{
			id = ID;
			message = msg;
			animation = anim;
			threshold = thold;
			dismissable = dismiss;
			amountWon = win;
			callback = cback;
		}
	}

}
