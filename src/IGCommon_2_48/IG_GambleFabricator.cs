/*
 * Builds demo replies to gamble actions. Each reply reports the amount with the bet and line
 * count, and pays the amount into bonus credit through PayDemoCredit. It then sets the stage back
 * to 0 and announces the change.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48 {
	public class IG_GambleFabricator : IG_ResponseFabricator {

		public virtual void SetUpDemoGambleCollect() {
            // The reel win is a multiple of the bet: 5 times a spinBet of 20 pays 100.
            int amountWon = IG_DemoClient.amountWonOnReels * IG_DemoClient.spinBet;
            IGB_GameStageHandler.UpdateAmountWonOnFeature(amountWon, 0);

            // Max-bet spins report the bet and lines saved by the spin fabricator; other spins
            // report the bet manager's current values.
            if (IGB_MaxBet_Manager.isMaxBetSpin) {
                IG_SlotNetworker.ZZ_RaiseGambleCollectedEvent(amountWon, IG_SpinFabricator.IG_ServerSpinDetails.betUsed, IG_SpinFabricator.IG_ServerSpinDetails.linesUsed);
            }
            else {
                IG_SlotNetworker.ZZ_RaiseGambleCollectedEvent(amountWon, IG_BetManager.CurrentBet, IG_LineManager.GetActiveWinLines());
            }
            PayDemoCredit(amountWon);

            ITGNetworker.SetDummyByte("GameState_Stage", 0x00);
            IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(0x00);
		}

		/// <summary>
		/// The amount arrives ready to pay, unlike the collect path, which multiplies by spinBet.
		/// </summary>
		public virtual void SetUpDemoGambleSpin(int AmountWon) {
            IGB_GameStageHandler.UpdateAmountWonOnFeature(AmountWon, 0);

			if(IGB_MaxBet_Manager.isMaxBetSpin) {
				IG_SlotNetworker.ZZ_RaiseGambleRespondedEvent(AmountWon, IG_SpinFabricator.IG_ServerSpinDetails.betUsed, IG_SpinFabricator.IG_ServerSpinDetails.linesUsed);
			}
			else {
				IG_SlotNetworker.ZZ_RaiseGambleRespondedEvent(AmountWon, IG_BetManager.CurrentBet, IG_LineManager.GetActiveWinLines());
			}
            PayDemoCredit(AmountWon);
            ITGNetworker.SetDummyByte("GameState_Stage", 0x00);
            IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(0x00);
        }

        /// <summary>
        /// The gambled or collected amount (or a minigame's win) goes into bonus credit, which is
        /// then reported as the server's bookkeeping would be, before the stage change.
        /// </summary>
        internal static void PayDemoCredit(int amountWon) {
            // Adds to the balance instead of replacing it, then writes the new total to the dummy
            // bookkeeping field.
            IG_DemoClient.bonusCredit += amountWon;
            ITGNetworker.SetDummyInt("BookKeeping_BonusCredit", IG_DemoClient.bonusCredit);
            IG_SlotNetworker.ZZ_RaiseCreditUpdatedEvent(IG_DemoClient.cashCredit, IG_DemoClient.bonusCredit);
        }
	}	
}
