using Host;
using LordeLix.IGCommon_2_48;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// Demo spins of the Template game with forced reels: IG_ReelManager draws the reels, IG_WinManager
    /// evaluates the 10 active lines and the outcome reaches credit through the fake server.
    /// </summary>
    public class DemoSpinTests
    {
        [Theory]
        // "A" (result 6) on reels 1-3, then 10 and J: A A A on every line pays 10, so 100 in all.
        [InlineData(5, 3, 100, 0, 0)]
        // 9, 10, J, Q, K on reels 1-5: no line wins.
        [InlineData(-2, 5, 0, 0, 0)]
        // MG1 (result 12) on reels 1-3: one bonus line of 3 MG1, which pays nothing and starts minigame 1.
        [InlineData(11, 3, 0, 12, 3)]
        public void ForcedSpinIsEvaluatedOnTheActiveLines(int forceValue, int forceAmount, int amountWon, int bonusSymbol, int bonusCount)
        {
            Session session = Build("Template");
            Run(session, "wait 1");
            // The MAX threshold: no win goes to gamble, so a win is paid at once.
            IG_GambleManager.ThresholdIndex = (byte)(IG_GambleManager.GambleThresholds.Length - 1);
            int credit = IG_CreditManager.Credit;
            int bet = IG_BetManager.CurrentBet;

            IG_ReelManager.ForceValue = forceValue;
            IG_ReelManager.ForceAmount = forceAmount;
            IG_ReelManager.Spin(false, false);
            Run(session, "wait 4");
            IG_ReelManager.ForceValue = -1;

            Assert.Equal(10, IG_LineManager.GetActiveWinLines());
            Assert.Equal(amountWon, IG_DemoClient.amountWonOnReels);
            Assert.Equal(amountWon * bet, IG_LastWinData.totalWin);
            Assert.Equal(credit - 10 * bet + amountWon * bet, IG_CreditManager.Credit);
            Assert.Equal(bonusSymbol, IG_DemoClient.bonusSymbol);
            Assert.Equal(bonusCount, IG_DemoClient.bonusSymbolCount);
            Assert.Equal(bonusCount > 0 ? 2 : 0, IGB_GameStageHandler.CurrentStage);
            Assert.False(IG_MainGame.IsStateActive(GameState.SPINNING_REELS));
        }
    }
}
