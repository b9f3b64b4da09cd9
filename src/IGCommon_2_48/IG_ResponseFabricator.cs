/*
 * Base class for the demo fabricators. Each helper writes one named dummy field through
 * ITGNetworker, so replies read like server data. SetIsMaxBet sets the flag by default and needs
 * 0x00 to clear it. SetBet with no argument uses IG_DemoClient.bet.
 */
namespace LordeLix.IGCommon_2_48 {
	public class IG_ResponseFabricator {

		protected virtual void SetAmountWonOnReels(int amountWon) {
			ITGNetworker.SetDummyInt("GameState_AmountWonOnReels", amountWon);
		}

		protected virtual void SetLines(byte nLines) {
			ITGNetworker.SetDummyByte("GameState_Lines", nLines);
		}

		protected virtual void SetBet() {
			ITGNetworker.SetDummyInt("GameState_BetAmount", IG_DemoClient.bet);
		}

		protected virtual void SetBet(int bet) {
			ITGNetworker.SetDummyInt("GameState_BetAmount", bet);
		}

		protected virtual void SetIsMaxBet(byte isMaxBet = 0x01) {
			ITGNetworker.SetDummyByte("BetInfo_MaximizedBet", isMaxBet);
		}

		protected virtual void SetJackpot(int jackpot = 0) {
			ITGNetworker.SetDummyInt("GameState_JackpotValue", jackpot);
		}

	}
}
