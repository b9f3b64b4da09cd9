/*
 * Fakes the resume reply for demo play from IG_DemoClient state. It writes gamble thresholds, the
 * paytable, bet, lines, credit and free spins as dummy fields and raises matching events. It ends
 * with the resume event and a stage-0 event. OnPrefabricateResume runs first, and setting
 * interceptFabrication skips everything after it, the post hook included.
 */
using UnityEngine;
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_ResumeFabricator : IG_ResponseFabricator {

		public static event Action OnPrefabricateResume;
		public static event Action OnPostfabricateResume;
		public static bool interceptFabrication = false;

		public virtual void SetupResponse() {
			if(OnPrefabricateResume != null) {
				OnPrefabricateResume();
			}

			if(interceptFabrication == false) {
				DoFabrication();
			}
		}

		protected virtual void DoFabrication() {
			// Null thresholds are skipped, but payTable below has no such check, so it must be
			// set.
			if (IG_DemoClient.gambleThresholds != null) {
				ITGNetworker.SetDummyIntArray("GameState_GambleThresholds", IG_DemoClient.gambleThresholds);
			}
			
			ITGNetworker.SetDummyByte("GameState_GambleFeatureThreshold", IG_DemoClient.gambleIndex);
			ITGNetworker.SetDummyIntArray2D("SlotMachinePaytable", IG_DemoClient.payTable);
			ITGNetworker.SetDummyInt("SlotMachinePaytableSymbolCount", IG_DemoClient.payTable.Length);
			IG_SlotNetworker.ZZ_RaisePaytableReceivedEvent(IG_DemoClient.payTable.Length, IG_DemoClient.payTable);

 			SetJackpot(0);
			SetBet(IG_DemoClient.bet);
			SetLines(IG_DemoClient.activeWinLines);

			IG_SlotNetworker.ZZ_RaiseCreditUpdatedEvent(IG_DemoClient.cashCredit, IG_DemoClient.bonusCredit);
			
			ITGNetworker.SetDummyInt("BookKeeping_CashCredit", IG_DemoClient.cashCredit);
			ITGNetworker.SetDummyInt("BookKeeping_BonusCredit", IG_DemoClient.bonusCredit);

			IG_SlotNetworker.ZZ_RaiseBetSettingsUpdatedEvent(IG_BetManager.MinimumBet, IG_BetManager.MaximumBet, IG_DemoClient.bet);

			// Written as a byte, so free spins are expected to stay within 0 to 255.
			ITGNetworker.SetDummyByte("GameState_FreeSpinsAvailable", (byte)IG_DemoClient.freeSpins);
			IG_SlotNetworker.ZZ_RaiseFreeSpinsReceivedEvent(IG_DemoClient.freeSpins);
			
			IG_SlotNetworker.ZZ_RaiseCreditUpdatedEvent(IG_DemoClient.cashCredit, IG_DemoClient.bonusCredit);

			// Runs after every dummy field is written and before the resume and stage events.
			if(OnPostfabricateResume != null){
				OnPostfabricateResume();
			}

			// The null rows make CanGetReelData false for listeners.
			IG_SlotNetworker.ZZ_RaiseResumeRespondedEvent(IG_GambleManager.ThresholdIndex, IG_DemoClient.bet, IG_DemoClient.activeWinLines,null, null, null);
			IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(0x00);
		}
	}
}
