/*
 * Drives the Template scene's features with the host's commands and checks the credit, game state,
 * stage and texts after each step. A few tests call the managers directly to check their rules.
 * StartTemplate gives each test fresh PlayerPrefs and a starting credit of 1000000 unless one is
 * given. With a 500 line bet on 10 lines, each paid spin costs 5000. A win over the gamble
 * threshold is held as a stake rather than paid, so tests that want it paid choose GambleNone
 * first. Where an outcome comes from IG_Random, the test seeds it, draws the expected value
 * itself, then seeds it again so the game draws the same.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// The framework's feature jobs in the Template scene (autospin, free spins, gamble, the two
    /// minigames, big wins, dev tools), driven by its buttons through the host's commands, and the
    /// rules they rest on. ForceResults forces its symbol on reels 1-3; n clicks pick label n
    /// (1 Loss, 7 "A", 8 Free, 13 "M 1", 14 "M 2").
    /// </summary>
    public class TemplateFeatureTests
    {
        [Fact]
        public void AutospinPanelStartsCountsDownAndStops()
        {
            Session session = StartTemplate();
            // Force(1) forces a loss on every spin that follows.
            Run(session, Force(1));
            Run(session, "click Autospin");
            Assert.True(IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL));
            Assert.True(Active("AutospinContent"));
            Run(session, "click StartAutospin");
            // Autospin refuses to start until its limits are set, and says so in the message box.
            Assert.Equal("Please set your Auto Spin limits before starting Auto Spin.", Text("MessageBox/Panel/Message"));

            // Five forced losses, then autospin ends by itself.
            Run(session, "click MessageBox", "click LossUp", "click Spins5", "click StartAutospin");
            Assert.True(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            Assert.False(Active("AutospinContent"));
            // Thirty seconds cover all five spins. Five losses take 5 × 5000, and autospin then
            // ends by itself.
            Run(session, "wait 30");
            Assert.False(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            Assert.Equal(1000000 - 5 * 5000, IG_CreditManager.Credit);

            // The stop button and the spin button end it after the spin under way.
            foreach (string stop in new[] { "StopAutospin", "Spin" })
            {
                Run(session, "click Autospin", "click Spins50", "click StartAutospin", "wait 1", "click " + stop, "wait 10");
                Assert.False(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            }
            // Five spins plus one for each stopped run make seven: 1000000 - 7 × 5000 = 965000.
            Assert.Equal(1000000 - 7 * 5000, IG_CreditManager.Credit);
            // A second Autospin click closes the panel without starting autospin.
            Run(session, "click Autospin", "click Autospin");
            Assert.False(IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL));
        }

        [Theory]
        // Seven "win limit down" steps give £450; a forced "A" wins £500 a spin.
        [InlineData(1000000, 7, "WinDown", "Auto Spin has stopped: your single win limit was reached.", 1045000)]
        // The loss limit held up to its top: the credit falls under it after the second spin.
        [InlineData(20000, 1, "LossUp 10", "Auto Spin has stopped: your loss limit was reached.", 10000)]
        // Credit for two spins of ten.
        [InlineData(12000, 1, "", "Auto Spin has stopped: not enough credit for the next spin.", 2000)]
        public void AutospinStopsAtItsLimits(int credit, int force, string limit, string message, int creditLeft)
        {
            Session session = StartTemplate(credit: credit);
            Run(session, Force(force));
            // GambleNone keeps wins paid rather than held as a stake. LossUp sets the loss limit
            // autospin needs, and Spins10 asks for ten spins.
            Run(session, "click GambleAmount", "click GambleNone", "click Autospin", "click LossUp", "click Spins10");
            if (limit == "WinDown")
            {
                // In the first case the first forced A spin wins 50000, over the win limit, so
                // autospin stops after it: 1000000 - 5000 + 50000 = 1045000.
                Run(session, Clicks("WinDown", 7));
            }
            else if (limit != "")
            {
                Run(session, "hold " + limit);
            }
            Run(session, "click StartAutospin", "wait 30");

            // In the last case a credit of 12000 pays for two spins and leaves 2000, under the
            // 5000 bet.
            Assert.Equal(message, Text("MessageBox/Panel/Message"));
            Assert.False(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            Assert.Equal(creditLeft, IG_CreditManager.Credit);
            // Only the no-credit case ends with less than one bet left, and then autospin refuses
            // to start at all.
            if (creditLeft < 5000)
            {
                Run(session, "click MessageBox", "click Autospin", "click LossUp", "click StartAutospin");
                Assert.Equal("You do not have enough credit to start Auto Spin with this bet.", Text("MessageBox/Panel/Message"));
            }
        }

        [Fact]
        public void DebugSpinCountGivesCreditForExactlyItsSpinsAndCancelResetsIt()
        {
            Session session = StartTemplate();
            Run(session, Force(1));
            Run(session, "click Autospin", "click DebugSpins");
            Assert.True(Active("DebugSpinPanel"));
            // A count of 3 entered in the debug panel and accepted gives credit for exactly three
            // spins, 3 × 5000 = 15000, and sets the count to x3.
            Engine.Find("DebugSpinPanel/SpinCount").GetComponent<UnityEngine.UI.InputField>().text = "3";
            Run(session, "click Accept");
            Assert.Equal(15000, IG_CreditManager.Credit);
            Assert.Equal("x3", Text("AutospinCount"));

            // Three forced losses spend all of it, which ends autospin.
            Run(session, "click LossUp", "click StartAutospin", "wait 20");
            Assert.Equal(0, IG_CreditManager.Credit);
            Assert.False(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            // Cancel closes the panel, clears the PreventMinigames toggle just ticked and sets the
            // count back to x99.
            Run(session, "click Autospin", "click DebugSpins", "click PreventMinigames", "click DebugSpinsCancel");
            Assert.False(Active("DebugSpinPanel"));
            Assert.False(Engine.Find("DebugSpinPanel/PreventMinigames").GetComponent<UnityEngine.UI.Toggle>().isOn);
            Assert.Equal("x99", Text("AutospinCount"));
        }

        [Fact]
        public void FreeSpinsArePlayedWithoutTheBetAndCleared()
        {
            Session session = StartTemplate();
            // Three scatters on each of the 10 lines: 5 free spins and 2 x the line bet a line.
            Run(session, "click GambleAmount", "click GambleNone");
            // Force(8) lands on Free. The spin costs 5000 and pays 10 lines × 2 × 500 = 10000. Ten
            // awards of 5 give 50 free spins.
            Run(session, Force(8));
            string state = Run(session, "click Spin", "wait 4", "state");
            Assert.Contains("states: MAIN_GAME, FREE_SPIN (current FREE_SPIN)", state);
            Assert.Contains("free spins: 50", state);
            Assert.Contains("credit: " + (1000000 - 5000 + 10000), state);
            Assert.True(Active("ClearFreeSpins"));
            Assert.Equal("None", Text("SelectedThreshold"));

            Run(session, Force(8));
            // The free spin takes no bet: one spin is used (49 left) and the credit stays at
            // 1005000.
            state = Run(session, "click Spin", "wait 4", "state");
            Assert.Contains("free spins: 49", state);
            Assert.Contains("credit: 1005000", state);

            // Clearing ends free spins and hides its button. The next spin is paid for again, so
            // the credit falls to 1005000 - 5000.
            Run(session, "click ClearFreeSpins");
            Assert.False(IG_MainGame.IsStateActive(GameState.FREE_SPIN));
            Assert.Equal(0, IG_FreeSpinManager.FreeSpins);
            Assert.False(Active("ClearFreeSpins"));
            Run(session, "click Spin", "wait 4");
            Assert.Equal(1000000, IG_CreditManager.Credit);
        }

        [Fact]
        public void FreeSpinsCountDownToTheMainGameAndAreCappedAt255()
        {
            Session session = StartTemplate();
            Run(session, Force(1));
            List<int> counts = new List<int>();
            EventHandler<IG_Event_FreeSpinChangedArgs> record = (sender, e) => counts.Add(e.FreeSpins);
            // The two free spins are added before the handler is attached, so only the spins
            // played are recorded: 1 after the first and 0 after the second, which returns to the
            // main game. Forced losses and no bet keep the credit at 1000000.
            IG_FreeSpinManager.AddDemoFreeSpins(2);
            IG_FreeSpinManager.FreeSpinsChanged += record;
            Run(session, "click Spin", "wait 4");
            Assert.True(IG_MainGame.IsStateActive(GameState.FREE_SPIN));
            Run(session, "click Spin", "wait 4");
            IG_FreeSpinManager.FreeSpinsChanged -= record;

            Assert.Equal(new[] { 1, 0 }, counts);
            Assert.False(IG_MainGame.IsStateActive(GameState.FREE_SPIN));
            Assert.Equal(1000000, IG_CreditManager.Credit);

            // With 250 free spins already held, the award from this server spin is cut to 5,
            // keeping the total at the cap of 255.
            IG_DemoClient.freeSpins = 250;
            IG_DemoClient.SetupServerSpin(500, 10, new int[0][], 0, 2f, 10, 0, 0, 0);
            Assert.Equal(5, IG_DemoClient.tempFreeSpins);
        }

        [Fact]
        public void WinOverTheThresholdIsGambledOrCollected()
        {
            Session session = StartTemplate();
            Run(session, "click GambleAmount");
            Assert.True(Active("GambleMenu"));
            // Above2 closes the menu, and the chosen threshold is shown as 10 × 500 = 5000.
            Run(session, "click GambleAbove2");
            Assert.False(Active("GambleMenu"));
            Assert.Equal(IG_CreditManager.FormatCurrency(10 * 500), Text("SelectedThreshold"));

            // "A" on reels 1-3 pays 10 x the line bet on each of the 10 lines: a stake of 50000.
            Run(session, Force(7));
            // The 50000 win is over the threshold, so it is held as the stake instead of paid. The
            // credit reflects only the spin's cost, 995000, and the gamble screen replaces the
            // main one.
            string state = Run(session, "click Spin", "wait 4", "click GambleInfo", "state");
            Assert.Contains("states: MAIN_GAME, GAMBLE (current GAMBLE)", state);
            Assert.Contains("credit: 995000", state);
            Assert.True(Active("Gamble") && !Active("Main"));
            Assert.Equal("Stake: " + IG_CreditManager.FormatCurrency(50000), Text("Gamble/Stake"));

            // Multiplier1 with a forced win doubles the stake to 100000, which goes to credit:
            // 995000 + 100000 = 1095000. Another 2.5 seconds return the game to the main screen.
            Run(session, "click Multiplier1", "click ForceWin", "wait 1.6");
            Assert.Equal("Projected Win: " + IG_CreditManager.FormatCurrency(100000), Text("Gamble/ProjectedWin"));
            Assert.Equal(1095000, IG_CreditManager.Credit);
            Run(session, "wait 2.5");
            Assert.True(Active("Main") && !Active("Gamble"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());

            // Multiplier3 with a forced loss loses the stake, so only the spin's cost goes:
            // 1095000 - 5000.
            Run(session, "click Spin", "wait 4", "click GambleInfo", "click Multiplier3", "click ForceLoss", "wait 4");
            Assert.Equal(1090000, IG_CreditManager.Credit);

            // Collect asks for confirmation first. Cancelling, then collecting and confirming,
            // pays the 50000 stake as won.
            Run(session, "click Spin", "wait 4", "click GambleInfo", "click Collect");
            Assert.True(Active("CollectConfirmation") && !Active("Gamble"));
            Run(session, "click CancelCollect", "click Collect", "click ConfirmCollect", "wait 1.6");
            Assert.Equal(1090000 - 5000 + 50000, IG_CreditManager.Credit);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void TheChosenThresholdIsLitAndGambleAllGamblesAWinUnderEveryOther()
        {
            Session session = StartTemplate();
            // Reopening the menu lights the chosen threshold's highlight and no other.
            Run(session, "click GambleAmount", "click GambleAbove2", "click GambleAmount");
            Assert.True(Active("GambleAbove2/Highlight") && !Active("GambleAbove1/Highlight"));

            // "9" on reels 1-3 of the one line played wins 2 line bets (£10), under every Above threshold.
            Run(session, Clicks("LinesDown", 9));
            // GambleAll sends every win to the gamble, so even this 1000 stake starts it.
            Run(session, "click GambleAll");
            // ForceAndSpin(2, 4) clicks ForceResults twice, for "9", then spins and waits four
            // seconds.
            Run(session, ForceAndSpin(2, 4));
            Assert.Equal("All", Text("SelectedThreshold"));
            Assert.True(IG_MainGame.IsStateActive(GameState.GAMBLE));
            Assert.Equal("Stake: " + IG_CreditManager.FormatCurrency(1000), Text("Gamble/Stake"));
        }

        [Fact]
        public void GambleSpinWinsWithTheManagersOddsAndPaysTheStakeTimesTheMultiplier()
        {
            Session session = StartTemplate();
            Run(session, Force(7));
            Run(session, "click Spin", "wait 4", "click GambleInfo");
            // The house edge is 5%. A gamble at multiplier 3 therefore wins when the first draw is
            // under (1 - 0.05) / 3, about 0.3167.
            Assert.Equal(5f, IG_GambleManager.GambleHouseEdge);
            int wins = 0;
            // Each seed is drawn once to predict the result, then reset so the game's gamble spin
            // draws the same number. A win pays 3 × 50000 = 150000, and a loss adds nothing to the
            // credit.
            for (ulong seed = 1; seed <= 20; seed++)
            {
                Seed(seed);
                bool win = IG_Random.RandomDouble() < (1 - 0.05) / 3;
                Seed(seed);
                // The demo gamble's delay is seeded too, so the alpha messages' draws of IG_Random
                // fall at the same moments on every run.
                UnityEngine.Random.InitState((int)seed);
                int credit = IG_CreditManager.Credit;
                IG_GambleManager.PickGambleMultiplier(3);
                IG_GambleManager.RequestGambleSpin();
                Run(session, "wait 1.6");
                Assert.Equal(credit + (win ? 150000 : 0), IG_CreditManager.Credit);
                wins += win ? 1 : 0;
            }
            // Twenty seeds must give both outcomes: neither all wins nor all losses.
            Assert.InRange(wins, 1, 19);
        }

        [Fact]
        public void TriggerGambleLightsTheGambleButtonOrPaysTheStakeOnTheNextSpin()
        {
            // The TemplateTriggerGamble scene holds the forced 50000 win on the gamble button
            // instead of opening the gamble. The credit shows only the 5000 spin cost.
            Session session = StartTemplate("TemplateTriggerGamble");
            Run(session, Force(7));
            Run(session, "click Spin", "wait 4");
            Assert.True(Active("GambleButton"));
            Assert.Equal("Gamble\n" + IG_CreditManager.FormatCurrency(50000), Text("GambleButton/Active/Label"));
            Assert.Equal(995000, IG_CreditManager.Credit);

            // The button starts the gamble at stage 1 and hides. Collecting pays the stake: 995000
            // + 50000 = 1045000.
            Run(session, "click GambleButton", "wait 0.1", "click GambleInfo");
            Assert.Equal(1, IGB_GameStageHandler.CurrentStage);
            Assert.False(Active("GambleButton"));
            Run(session, "click Collect", "click ConfirmCollect", "wait 1.6");
            Assert.Equal(1045000, IG_CreditManager.Credit);

            // Not gambled: the held stake is paid with the next spin.
            Run(session, "wait 3", "click Spin", "wait 10", "click Spin", "wait 4");
            // Two spins cost 10000, and the held 50000 is added: 1085000.
            Assert.Equal(1045000 - 10000 + 50000, IG_CreditManager.Credit);

            // With TriggerGamble ON, the next win opens the gamble at once, on stage 1.
            Run(session, "wait 6", "click TriggerGamble");
            Assert.Equal("Gamble\nON", Text("TriggerGamble/Active/Label"));
            Run(session, "click Spin", "wait 4");
            Assert.Equal(1, IGB_GameStageHandler.CurrentStage);
        }

        /// <summary>
        /// Force(13) lands on M 1 and Force(14) on M 2, and each minigame's stage is its number
        /// plus one. Minigame 1 has an info panel to close first, and minigame 2's buttons are
        /// Basket1, Basket2 and so on.
        /// </summary>
        [Theory]
        [InlineData(13, 1, "TrailInfo", "SpinWheel")]
        [InlineData(14, 2, "", "Basket")]
        public void MinigamePlaysToItsEndAndItsWinIsCredited(int force, int number, string info, string button)
        {
            Session session = StartTemplate();
            Run(session, Force(force));
            Run(session, "click Spin", "wait 4");
            Assert.Equal(number + 1, IGB_GameStageHandler.CurrentStage);
            Assert.True(Active("MiniGame" + number) && !Active("Main"));
            if (info != "")
            {
                Run(session, "click " + info);
            }

            // Picks go on until the stage returns to 0, at most 30, each with a half-second wait.
            // Baskets are picked in order, so none is clicked twice.
            for (int i = 1; i <= 30 && IGB_GameStageHandler.CurrentStage > 0; i++)
            {
                Run(session, "click " + button + (button == "Basket" ? i.ToString() : ""), "wait 0.5");
            }

            int won = IGB_GameStageHandler.GetAmountWonOnFeature();
            Assert.True(won > 0);
            // Only the feature's win is added to the spin's cost: 995000 + won.
            Assert.Equal(995000 + won, IG_CreditManager.Credit);
            Assert.True(Active("Main") && !Active("MiniGame" + number));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void MinigameDataIsWrittenAndReadThroughTheMinigameClient()
        {
            Session session = StartTemplate();
            Run(session, Force(13));
            Run(session, "click Spin", "wait 4", "click TrailInfo");
            // The trail's multipliers and its end prize of 50 are read back through the minigame
            // client, under the keys the minigame wrote them to.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 0, -1, -2 }, IG_MiniGameClient.GetData<int[]>("GameTemplate_Trail_Multipliers"));
            Assert.Equal(50, IG_MiniGameClient.GetData<int>("EndOfTrailPrize"));

            // The first spin draws one of the five multipliers; its win is the line bet times it.
            Seed(3);
            // Seeded with 3, the first RandomInt(5) gives the index of the multiplier the game's
            // first wheel spin draws. The seed is then reset so the game draws the same. Its win
            // is 500 × pick: a pick of 4 gives 2000.
            int pick = new[] { 1, 2, 3, 4, 5 }[IG_Random.RandomInt(5)];
            Seed(3);
            Run(session, "click SpinWheel", "wait 0.5");
            Assert.Equal(pick, IG_MiniGameClient.GetData<int>("GameTemplate_Trail_CurrentPick"));
            Assert.Equal(500 * pick, IG_MiniGameClient.GetData<int>("MinigameState_AmountWon"));
            Assert.Equal("Amount Won: " + IG_CreditManager.FormatCurrency(500 * pick), Text("MiniGame1/AmountWon"));
            Assert.Equal(500 * pick, IGB_GameStageHandler.GetAmountWonOnFeature());

            // A value of another type is refused and cannot be read as another type.
            IG_MiniGameClient.SetData("MinigameState_AmountWon", (byte)1);
            Assert.Equal(500 * pick, IG_MiniGameClient.GetData<int>("MinigameState_AmountWon"));
            // Reading the int key as a byte gives 0 rather than a converted value.
            Assert.Equal(0, IG_MiniGameClient.GetData<byte>("MinigameState_AmountWon"));
        }

        [Theory]
        // Wins of 2, 4, 8 and 25 times the total bet; the tiers start at 1.5, 3.5, 5.5 and 10.5.
        [InlineData(2, "AnyWin")]
        [InlineData(4, "SmallWin")]
        [InlineData(6, "MediumWin")]
        [InlineData(10, "LargeWin")]
        public void BigWinBannerFollowsTheWinAsAMultipleOfTheTotalBet(int force, string banner)
        {
            // GambleNone keeps the forced win paid, so the banner follows it. Each win falls in
            // one tier: 8 × the total bet is over 5.5 and under 10.5, so it shows MediumWin.
            Session session = StartTemplate();
            Run(session, "click GambleAmount", "click GambleNone");
            Run(session, Force(force));
            Run(session, "click Spin", "wait 3");
            Assert.True(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
            // Exactly one banner is active, and it is the expected one, showing the total win.
            Assert.Equal(new[] { banner }, new[] { "AnyWin", "SmallWin", "MediumWin", "LargeWin" }.Where(b => Active("BigWins/" + b)));
            Assert.Equal(IG_CreditManager.FormatCurrency(IG_LastWinData.totalWin), Text("BigWins/" + banner + "/Text"));
        }

        [Fact]
        public void BigWinPausesAutospinUntilDismissed()
        {
            Session session = StartTemplate();
            Run(session, "click GambleAmount", "click GambleNone");
            // Force(7) wins 50000, which is 10 × the 5000 total bet. That is over 5.5 and under
            // 10.5, so the medium banner shows and autospin pauses under it.
            Run(session, Force(7));
            Run(session, "click Autospin", "click LossUp", "click Spins5", "click StartAutospin", "wait 3");
            Assert.True(Active("BigWins/MediumWin"));
            Assert.True(IG_AutospinManager.AutospinPaused);

            // Clicking the banner dismisses it. Within 1.1 seconds autospin resumes and the next
            // spin is under way.
            Run(session, "click MediumWin", "wait 1.1");
            Assert.False(Active("BigWins/MediumWin"));
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
            Assert.False(IG_AutospinManager.AutospinPaused);
            Assert.True(IG_MainGame.IsStateActive(GameState.SPINNING_REELS));
        }

        [Fact]
        public void BigWinsManagerRequestsTheHighestTierReachedAndResumesOnItsCallback()
        {
            StartTemplate();
            IGB_BigWinsManager manager = new GameObject("BigWinsManager").AddComponent<IGB_BigWinsManager>();
            // A fresh manager is initialised from the common Main.yaml found beside the streaming
            // assets folder, and its requests are recorded.
            manager.Initialize(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Application.streamingAssetsPath), "IGCommon_2_48", "Data", "Main.yaml")));
            List<IG_Event_RequestPlayBigWin> requests = new List<IG_Event_RequestPlayBigWin>();
            EventHandler<IG_Event_RequestPlayBigWin> record = (sender, e) => requests.Add(e);
            IGB_BigWinsManager.RequestPlayBigWin += record;
            IG_LastWinData.totalBet = 5000;
            // Wins of 1.4, 1.5, 10 and 10.5 times the total bet, then a jackpot; each shown request is
            // ended by its callback.
            foreach (int win in new[] { 7000, 7500, 50000, 52500, 0 })
            {
                IG_LastWinData.totalWin = win;
                // A win of 0 is paired with a jackpot, so the jackpot request is the one raised.
                IG_LastWinData.jackpotWin = win == 0 ? 1 : 0;
                int before = requests.Count;
                // The win update is sent directly to the manager. The big-win state must be active
                // exactly when a request was raised, and 7000 at 1.4× is below the first tier, so
                // it raises none.
                Engine.SendMessage(manager.gameObject, "HandleAmountWonUpdated", null, new IG_Event_AmountWonUpdated(0));
                Assert.Equal(requests.Count > before, IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
                if (requests.Count > before)
                {
                    // Calling the request's callback ends the big-win state, as a finished banner
                    // would.
                    requests[before].callback();
                    Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
                }
            }
            // jackpotWin and the event are static, so both are reset for the tests that follow.
            IG_LastWinData.jackpotWin = 0;
            IGB_BigWinsManager.RequestPlayBigWin -= record;

            // The four requests map as follows: 7500 at 1.5× is tier 1, 50000 at 10× is tier 3,
            // 52500 at 10.5× is tier 4, and the jackpot is tier 0. The jackpot is the only one
            // that cannot be dismissed.
            Assert.Equal(new[] { 1, 3, 4, 0 }, requests.Select(r => r.id));
            Assert.Equal(new[] { true, true, true, false }, requests.Select(r => r.dismissable));
            Assert.Equal(new[] { "Win!", "Mega Win!", "Super Win!", "Jackpot!" }, requests.Select(r => r.message));
        }

        [Fact]
        public void ForceResultsAndPreventMinigamesShapeTheDemoReels()
        {
            Session session = StartTemplate();
            // Force(1) is Loss, so the spin wins 0. Twelve more clicks reach label 13, M 1, where
            // ForceValue reads 11.
            Run(session, Force(1));
            Assert.Equal("Force\nLoss", Text("ForceResults/Active"));
            Assert.Contains("last win: 0", Run(session, "click Spin", "wait 4", "state"));
            Run(session, Force(12));
            Assert.Equal("Force\nM 1", Text("ForceResults/Active"));
            Assert.Equal(11, IG_ReelManager.ForceValue);

            // Minigame symbols are kept off reel 2, so the forced minigame never starts.
            Run(session, "click Autospin", "click DebugSpins", "click PreventMinigames", "click Accept", "click Autospin", "click Spin", "wait 4");
            // With PreventMinigames set, reel 2 shows other symbols, so the stage stays 0.
            Assert.Contains("reels: [12 12 12] [1 1 1] [12 12 12]", Run(session, "state"));
            Assert.Equal(0, IGB_GameStageHandler.CurrentStage);

            // Or a minigame started in autospin is left again after 8 seconds, and autospin goes on.
            List<int> stages = new List<int>();
            EventHandler<IG_Event_GameStageChanged> record = (sender, e) => stages.Add(e.gameStage);
            IG_SlotNetworker.GameStageChanged += record;
            // This time the forced minigame starts in autospin at stage 2, and AutoExitMinigames
            // is on.
            Run(session, "click Autospin", "click DebugSpins", "click PreventMinigames", "click AutoExitMinigames", "click Accept", "click LossUp", "click StartAutospin", "wait 4");
            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.NotNull(Engine.Find("PreventMinigames"));
            // Eight and a half seconds cover the automatic exit and the next autospin, which
            // starts the minigame again: stages 2, 0, 2.
            Run(session, "wait 8.5");
            IG_SlotNetworker.GameStageChanged -= record;
            Assert.Equal(new[] { 2, 0, 2 }, stages);
            // Accepting the debug spins gives credit for the count of 99, 99 × 5000. Two spins
            // have been paid for since then.
            Assert.Equal(99 * 5000 - 2 * 5000, IG_CreditManager.Credit);
        }
    }
}
