/*
 * Fakes a spin reply for demo play from the outcome stored by IG_DemoClient.SetupServerSpin.
 * DoFabrication writes the bet, lines, reel rows and bonus symbol fields. It charges the spin or
 * uses up a free spin, adds any awarded free spins and may enter a mini-game stage. It then pays
 * the reel win, holds it, or hands it to the gamble stage. It writes bonus credit and raises
 * SpinResponded last. IG_ServerSpinDetails keeps the bet and lines of the last spin that was not a
 * max-bet spin.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_SpinFabricator : IG_ResponseFabricator {

		public static class IG_ServerSpinDetails
		{
			public static byte linesUsed = 0;
			public static int betUsed = 0;
		}

		public static event Action OnPrefabricateSpin;
		public static event Action OnPostfabricateSpin;
		/// <summary>
		/// When true, SetupResponse runs only the pre hook, and that subscriber must then build the
		/// whole reply.
		/// </summary>
		public static bool interceptFabrication = false;

		/// <summary>
		/// Seeds the stored details, which max-bet spins report before any normal spin has updated
		/// them.
		/// </summary>
		public static void Initialize(byte linesUsed, int betUsed) {
			IG_SpinFabricator.IG_ServerSpinDetails.linesUsed = linesUsed;
			IG_SpinFabricator.IG_ServerSpinDetails.betUsed = betUsed;
		}

		public virtual void SetupResponse() {
			if (OnPrefabricateSpin != null) {
				OnPrefabricateSpin();
			}

			if(interceptFabrication == false) {
				DoFabrication();
			}

		}

		protected virtual void DoFabrication() {
            // Captured before the branches below; the spin is charged as spinBet times these
            // lines.
            byte linesUsed = IG_DemoClient.activeWinLines;
            ITGNetworker.SetDummyByte("GameState_BonusSymbol", IG_DemoClient.bonusSymbol);
            ITGNetworker.SetDummyByte("GameState_BonusSymbolCount", IG_DemoClient.bonusSymbolCount);

            // On max-bet spins the bet written is IG_DemoClient.bet and the maximized flag is set;
            // the stored spin details are not updated. Other spins clear the flag.
            if (IGB_MaxBet_Manager.isMaxBetSpin) {
                SetIsMaxBet();
                SetBet(IG_DemoClient.bet);
                SetLines(IG_DemoClient.activeWinLines);
            }
            else {
                SetIsMaxBet(0x00);
                IG_SpinFabricator.IG_ServerSpinDetails.linesUsed = IG_DemoClient.activeWinLines;
                IG_SpinFabricator.IG_ServerSpinDetails.betUsed = IG_DemoClient.spinBet;
                SetBet(IG_SpinFabricator.IG_ServerSpinDetails.betUsed);
                SetLines(IG_SpinFabricator.IG_ServerSpinDetails.linesUsed);
            }

            SetJackpot(0);
			IG_SlotNetworker.ZZ_RaiseGambleThresholdsUpdatedEvent(IG_GambleManager.GambleThresholds);

			SetAmountWonOnReels(IG_DemoClient.amountWonOnReels);
			
			// Splits the first three values of each reel into row arrays, each value cast to a
			// byte. For example, [[1,2,3],[4,5,6]] gives top [1,4], middle [2,5] and bottom [3,6].
			byte[] topFill = new byte[IG_DemoClient.reelResults.Length];
			byte[] middleFill = new byte[IG_DemoClient.reelResults.Length];
			byte[] bottomFill = new byte[IG_DemoClient.reelResults.Length];

			for(int i = 0; i < IG_DemoClient.reelResults.Length; ++i) {
				topFill[i] = (byte)IG_DemoClient.reelResults[i][0];
				middleFill[i] = (byte)IG_DemoClient.reelResults[i][1];
				bottomFill[i] = (byte)IG_DemoClient.reelResults[i][2];
			}

			ITGNetworker.SetDummyByteArray("GameState_TopLine", topFill);
			ITGNetworker.SetDummyByteArray("GameState_MiddleLine", middleFill);
			ITGNetworker.SetDummyByteArray("GameState_BottomLine", bottomFill);

			// Cleared on every spin; only the gamble-on-win branch below sets it back to 1.
			ITGNetworker.SetDummyByte("GameState_GambleAvailable", 0x00);

			// A trigger-gamble stake left ungambled is paid when the next spin is made.
			IG_DemoClient.bonusCredit += IG_DemoClient.gambleStakeHeld;
			IG_DemoClient.gambleStakeHeld = 0;

			// A free spin costs nothing; otherwise a spinBet of 20 on 15 lines deducts 300.
			if(IG_DemoClient.freeSpins > 0) {
				IG_DemoClient.freeSpins--;
			}
            else {
                IG_DemoClient.bonusCredit -= (IG_DemoClient.spinBet * linesUsed);
            }

            // Added after the decrement. SetupServerSpin capped the award so the total fits the
            // byte written below.
            IG_DemoClient.freeSpins += IG_DemoClient.tempFreeSpins;
            ITGNetworker.SetDummyByte("GameState_FreeSpinsAvailable", (byte)IG_DemoClient.freeSpins);

            // Mini-game stages are offset by one, so miniGame 1 gives stage 2. The mini-game
            // request handler subtracts 1 to get its number back.
            if (IG_DemoClient.miniGame > 0){
                ITGNetworker.SetDummyByte("GameState_Stage", (byte)(IG_DemoClient.miniGame + 1));
                IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent((byte)(IG_DemoClient.miniGame + 1));
            }

            if (IG_DemoClient.amountWonOnReels > 0) {
				// A win is paid now as amountWonOnReels times spinBet, held in gambleStakeHeld
				// while gamble is offered, or handed unpaid to stage 1. A case that fits no branch
				// adds nothing here.
				bool canEnterGambling = IG_GambleManager.CheckCanEnterGambleFeature(IG_DemoClient.amountWonOnReels);

				if(IG_GambleManager.HasGamble == false || canEnterGambling == false) {
					//	Spin Win or Collect enabled in dummy protocol.

					IG_DemoClient.bonusCredit += IG_DemoClient.amountWonOnReels * IG_DemoClient.spinBet;
				}
				else if(IG_GambleManager.GambleTrigger == 0x01 && ITGNetworker.GetFieldByte("GameState_AutoGambleTrigger") == 0x00 && canEnterGambling){
					//	Gambling triggered on Win, Auto Gamble disabled.
                    ITGNetworker.SetDummyByte("GameState_GambleAvailable", (byte)0x01);
                    IG_DemoClient.gambleStakeHeld = IG_DemoClient.amountWonOnReels * IG_DemoClient.spinBet;
				}
				else if((canEnterGambling && ITGNetworker.GetFieldByte("GameState_AutoGambleTrigger") == 0x01) || IG_GambleManager.GambleTrigger == 0x00){
					//	Spin Win or Collect enabled in demo protocol or Auto Gamble Spin timed out while collecting.
                    ITGNetworker.SetDummyByte("GameState_Stage", 0x01);
                    IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(0x01);
				}
			}

            // Written after every credit change of this spin, so the field holds the final
            // balance.
            ITGNetworker.SetDummyInt("BookKeeping_BonusCredit", IG_DemoClient.bonusCredit);

            // Subscribers see all dummy fields set, and they run before SpinResponded is raised.
            if (OnPostfabricateSpin != null) {
                OnPostfabricateSpin();
            }

            // Max-bet spins with saved lines and no free spins left report the saved bet and
            // lines. All other spins report activeWinLines and IG_DemoClient.bet.
            if(IGB_MaxBet_Manager.isMaxBetSpin && IG_SpinFabricator.IG_ServerSpinDetails.linesUsed != 0 && IG_DemoClient.freeSpins == 0) {
                IG_SlotNetworker.ZZ_RaiseSpinRespondedEvent(IG_DemoClient.reelResults, IG_SpinFabricator.IG_ServerSpinDetails.linesUsed, IG_SpinFabricator.IG_ServerSpinDetails.betUsed, IG_DemoClient.bonusSymbol, IG_DemoClient.bonusSymbolCount);
            }
            else {
                IG_SlotNetworker.ZZ_RaiseSpinRespondedEvent(IG_DemoClient.reelResults, IG_DemoClient.activeWinLines, IG_DemoClient.bet, IG_DemoClient.bonusSymbol, IG_DemoClient.bonusSymbolCount);
            }
		}
	}
}
