/*
 * Drives the RenreMex scene through ScenePlay commands and checks credit, bet and line settings,
 * game state, mixer state, animator states and which objects are active. Start passes any opening
 * commands to the shared starter. StartCashCatch forces the bonus spin and sets how many bonus
 * symbols land, then pages past the Cash Catch instructions; Catch then forces catches and ends on
 * a dead fish. The Cash Catch tests work out expected wins from the 500 line bet, the fish
 * multipliers and the bar reached. The last theory sets IG_LastWinData by hand and calls the big
 * wins manager's private HandleAmountWonUpdated through reflection to see which overlay it picks.
 */
using System.Linq;
using System.Reflection;
using Backend;
using Host;
using LordeLix.IGCommon_2_48;
using LordeLix.RenreMex;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// RenreMex's jobs through its scene as the host builds it, then the rules they rest on: Cash
    /// Catch's prizes for the fish caught and the bonus symbols won, and the big-win presentation
    /// chosen for a win.
    /// </summary>
    public class RenreMexTests
    {
        /// <summary>
        /// The scene after the welcome box is closed, with no forced reels and a seeded IG_Random.
        /// ForceResults runs None, Loss, 9, 10, J, Q, K, A, Free, Wild, S 1, S 2, JP, M 1.
        /// </summary>
        static Session Start(params string[] commands)
        {
            // Hands the scene name and any commands to the shared starter, so a test can put its
            // opening clicks in the call.
            return StartAfterASecond("RenreMex", commands);
        }

        /// <summary>Cash Catch on screen after a spin of bonus symbols, its instructions read.</summary>
        static Session StartCashCatch(int bonusSymbols = 5)
        {
            // Force(13) is M 1, the Cash Catch trigger.
            Session session = Start(Force(13));
            // Sets how many bonus symbols land before the spin; the default of 5 gives the largest
            // fish and bar multipliers.
            IG_ReelManager.ForceAmount = bonusSymbols;
            // Two CashCatchInfo clicks page through the instructions and start play.
            Run(session, "click Spin", "wait 6", "click CashCatchInfo", "click CashCatchInfo");
            return session;
        }

        /// <summary>Catches forced fish, then lands on a dead one, and waits for the main game.</summary>
        static void Catch(Session session, int fish)
        {
            // From no force one click forces catches; two would force a loss, as the dev tools
            // test shows.
            Run(session, "click CashCatchForce");
            for (int i = 0; i < fish; i++)
            {
                // Each forced catch takes up to seven seconds.
                Run(session, "click CashCatchSpin", "wait 7");
            }
            // A second click moves the force to Lose, so this spin lands a dead fish; fourteen
            // seconds let the payout and the return to the main game finish.
            Run(session, "click CashCatchForce", "click CashCatchSpin", "wait 14");
        }

        static bool InState(string path, string state)
        {
            // Checks the current state of animator layer 0 by name.
            return Engine.Find(path).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        [Fact]
        public void SpinPaysTheLinesTintsTheReelsAndHidesTheExtraSymbols()
        {
            // Force(3) is the 10 entry.
            Session session = Start(Force(3));
            Run(session, "click Spin", "wait 0.2");
            // Extra symbols are shown while the reels spin and hidden once they stop.
            Assert.True(Active("Reel1/Extra"));

            Run(session, "wait 2.5");
            // Five 10s on all 10 lines: 10 x 50 line bets of 500.
            Assert.Equal(250000, IG_LastWinData.totalWin);
            // 1000000 credit, less the 5000 bet, plus the 250000 win.
            Assert.Equal(1000000 - 5000 + 250000, IG_CreditManager.Credit);
            // The reel set's fade material is tinted grey while the win shows.
            Assert.Equal(Color.grey, Engine.Get<Material>(Engine.Find("Reels").GetComponent<CAAH_ProceduralSpinningReelSet>(), "_fadeoutmat").color);
            Assert.False(Active("Reel1/Extra"));
        }

        [Fact]
        public void BetAndLinesStepAndALineButtonShowsItsLineWithAFlash()
        {
            // BetUp twice and BetDown once leave the bet one step up, at 600; with 9 lines the
            // total is 5400 pennies, £54.00.
            Session session = Start("click BetUp", "click BetUp", "click BetDown", "click LinesDown", "wait 3", "click Line3");
            Assert.Equal(600, IG_BetManager.CurrentBet);
            Assert.Equal(9, IG_LineManager.GetActiveWinLines());
            Assert.Equal("£54.00", Text("Bar/TotalBet"));
            Assert.True(Active("Line3/Drawn") && !Active("Line4/Drawn"));
            Assert.True(Active("Line3/Pressed"));
            Assert.False(Active("Line10/Active"));

            Run(session, "wait 6");
            // The Line3 button's pressed look is gone after six seconds.
            Assert.False(Active("Line3/Pressed"));
        }

        [Fact]
        public void AutospinPanelTakesItsLimitsAndRunsTheSpinsChosen()
        {
            Session session = Start("click Autospin", "wait 1");
            Assert.True(Active("AutospinContent"));
            Assert.False(Active("AutospinOuttro"));

            // Raising the loss limit and choosing ten spins, then starting, hands control to
            // AUTOPLAY.
            Run(session, "click LossUp", "click Spins10", "click StartAutospin", "wait 1");
            Assert.True(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            // The counter shows x9, one fewer than the ten chosen.
            Assert.Equal("x9", Text("AutospinCount"));
            Assert.True(Active("Spin/StopAuto"));
            Assert.True(Active("AutospinOuttro"));
        }

        [Fact]
        public void FreeSpinsSwitchTheBackdropsAndBringOutTheBannerAndGhost()
        {
            Session session = Start(Force(8));
            Run(session, "click Spin", "wait 3");

            // Force(8), the Free entry, gives 200 free spins.
            Assert.Equal(200, IG_FreeSpinManager.FreeSpins);
            Assert.True(InState("Main/FreeSpins", "FreeSpin") && InState("Main/Background", "FreeSpin"));
            Assert.True(Active("FreeSpinsBanner") && Active("FreeSpinGhost"));
            // Free spins keep the MainGame mixer state.
            Assert.Equal("MainGame", IGB_SoundManager.currentMixerState.Name);
        }

        [Fact]
        public void FiveBonusSymbolsChangeTheStageToCashCatch()
        {
            // Five bonus symbols move the game to stage 2 and show the first instructions page.
            Session session = Start(Force(13));
            Run(session, "click Spin", "wait 4");
            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.True(Active("MiniGame1"));
            Assert.True(Active("CashCatchInfo/Page1"));
            Assert.Equal("MiniGameMusic", IGB_SoundManager.currentMixerState.Name);
            // The state stays MINI_GAME_SPINNING until the instructions are paged past, then
            // becomes MINI_GAME.
            Assert.Equal(GameState.MINI_GAME_SPINNING, IG_MainGame.GetCurrentState());

            Run(session, "wait 2", "click CashCatchInfo", "click CashCatchInfo");
            Assert.False(Active("Main"));
            Assert.Equal(GameState.MINI_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void CashCatchCountsUpTheFishCaughtAddsTheBarAndPaysTheBetTimesTheTotal()
        {
            Session session = StartCashCatch();
            // With 5 bonus symbols every fish shows x5 and the four bars read x5, x8, x12 and x20.
            Assert.Equal("x5", Text("Fish1/FishMultiplier"));
            Assert.Equal(new[] { "x5", "x8", "x12", "x20" }, Enumerable.Range(1, 4).Select(i => Text("Pole/Bar" + i)));

            Run(session, "click CashCatchForce", "click CashCatchSpin", "wait 7");
            Assert.True(Active("Fish1/DeadFish"));
            Assert.True(Active("Glow1") && !Active("Glow2"));
            Assert.Equal("x5", Text("MiniGame1/Multiplier"));
            // One fish of x5 on the 500 line bet: 2500 pennies, £25.00.
            Assert.Equal("£25.00", Text("MiniGame1/AmountWon"));
            Assert.True(Active("CashCatchSpin/Active"));

            // The force still holds after the first click, so two more fish are caught; the second
            // CashCatchForce click switches to Lose for the dead fish.
            Run(session, "click CashCatchSpin", "wait 7", "click CashCatchSpin", "wait 7", "click CashCatchForce", "click CashCatchSpin", "wait 8");
            // Three fish of x5 and the first bar, x5: 20 x the line bet of 500.
            Assert.Equal("x20", Text("MiniGame1/Multiplier"));
            // 20 times 500 is 10000 pennies, £100.00, which the credit check below adds to the
            // balance.
            Assert.Equal("£100.00", Text("CollectAmount"));
            Assert.Equal(1000000 - 5000 + 10000, IG_CreditManager.Credit);

            Run(session, "wait 4");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main"));
            Assert.False(Active("MiniGame1"));
        }

        [Fact]
        public void CashCatchPlaysLiveUntilTheServerLandsADeadFish()
        {
            // Cash Catch is opened against a Server whose player record tracks the stage and
            // winnings.
            Session session = StartLiveMiniGame("RenreMex", 1, 5, out Server server);
            Player player = server.Game.Players[""];
            Run(session, "click CashCatchInfo", "click CashCatchInfo");
            // Spins continue until the server returns the player to stage 0, capped at 10 so a
            // game that never ends fails.
            for (int spin = 0; spin < 10 && player.Stage != 0; spin++)
            {
                Run(session, "click CashCatchSpin", "wait 10");
            }
            Run(session, "wait 8");
            AssertMiniGamePaidLive(server, player);
        }

        [Fact]
        public void ABigWinShowsItsTitleAndAmountUntilATapOrItsAnimationEnds()
        {
            // BigWinsForce opens the forcing menu and ForceMedium shows the medium overlay without
            // entering BIG_WIN_ANIMATION.
            Session session = Start("click BigWinsForce", "click ForceMedium", "wait 0.1");
            Assert.Equal("MEGA WIN!", Text("MediumWin/Title"));
            Assert.Equal("£8888.88", Text("MediumWin/Amount"));
            Assert.True(Engine.Find("BigWinCamera").GetComponent<Camera>().enabled);
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));

            Run(session, "click MediumWin", "wait 0.1");
            Assert.False(Active("MediumWin"));

            // The jackpot ignores taps; its animation's end hides it.
            Run(session, "click ForceJackpot", "click JackpotWin", "wait 7");
            // Still shown after seven seconds despite the tap, and gone 0.6 s later.
            Assert.True(Active("JackpotWin"));
            Run(session, "wait 0.6");
            Assert.False(Active("JackpotWin"));
        }

        [Fact]
        public void PaytableShowsThePaysPagesAndCashCatchPrizesAndClosesBackToTheGame()
        {
            Session session = Start("click Paytable", "wait 0.1");
            Assert.Equal(GameState.PAYTABLE, IG_MainGame.GetCurrentState());
            // The paytable replaces the main screen.
            Assert.False(Active("Main"));
            Assert.Equal("x5 pays x200\nx4 pays x50\nx3 pays x10", Text("PaysA"));

            Run(session, "click NextPage");
            Assert.Equal("PAGE 2 OF 3", Text("PageNumber"));
            Assert.Equal("3, 4 and 5 FREE SPIN symbols award 5, 10 and 20 free spins", Text("FreeSpinsDescription"));
            Assert.Equal("4 JACKPOT + WILD pays x300", Text("JackpotWild"));
            Run(session, "click CashCatchTab", "click PaytableOctopus");
            Assert.True(Active("CashCatchTab/Highlight"));
            // The last bar plus a fish multiplier for each of the seven live fish.
            Assert.Equal("x5 pays up to x55\nx4 pays up to x33\nx3 pays up to x22\nx2 pays up to x12\n", Text("CashCatchPays"));
            Assert.True(InState("PaytableOctopus", "PaytableOctopusWokenAnimation"));

            Run(session, "click ClosePaytable");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main"));
        }

        [Fact]
        public void ExitShowsThePanelBehindTheMainScreenStayReturnsAndLeaveLoadsTheLobby()
        {
            Session session = Start();
            // After start the message box's outro object is active.
            Assert.True(Active("MessageBoxOuttro"));

            Run(session, "click Exit");
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            // Exit effects show at once; the panel itself follows 0.1 s later.
            Assert.True(Active("ExitEffects"));
            Run(session, "wait 0.1");
            Assert.True(Active("ExitPanel"));
            Assert.Equal("Are you sure you want to leave?", Text("ExitPanel/Text"));

            Run(session, "click Stay", "wait 0.2");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // The panel is still visible 0.2 s after Stay and gone by 0.7 s.
            Assert.True(Active("ExitPanel"));
            Run(session, "wait 0.5");
            Assert.False(Active("ExitPanel"));

            Run(session, "click Exit", "wait 0.1", "click Leave", "wait 1");
            // Leave loads the mainMenu scene.
            Assert.Equal("mainMenu", Engine.LoadedScene);
        }

        [Fact]
        public void DevToolsOpenTheBigWinMenuAndForceTheWheel()
        {
            Session session = StartCashCatch();
            Run(session, "click BigWinsForce");
            Assert.True(Active("WinsDropDown"));

            // The force setting cycles None, Win, Lose: two clicks from None reach Lose, a third
            // returns to None.
            Run(session, "click CashCatchForce", "click CashCatchForce");
            Assert.Equal("Force\nLose", Text("CashCatchForce/Active"));
            Assert.True(CAAH_CashCatch.instance.forceLoss && !CAAH_CashCatch.instance.forceWin);
            Run(session, "click CashCatchForce");
            Assert.Equal("Force\nNone", Text("CashCatchForce/Active"));
            Assert.False(CAAH_CashCatch.instance.forceLoss || CAAH_CashCatch.instance.forceWin);
        }

        [Fact]
        public void DevSpinnerTestSpinsTheTestWheelOntoAnAnchorAndLogsIt()
        {
            Session session = Start();
            // Printed collects what is logged while the commands run, so the result line can be
            // checked.
            string log = Printed(() => Run(session, "click SpinnerTest", "wait 6"));

            ProceduralSpinner wheel = Engine.Find("TestWheel").GetComponent<ProceduralSpinner>();
            Assert.Equal(SpinState.None, wheel.spinState);
            Assert.Contains("Spin stopped with result: " + wheel.lastIndex, log);
            // DeltaAngle handles wraparound, so 359 and 1 degrees count as 2 apart; the wheel must
            // stop within a degree of the anchor it reports.
            Assert.InRange(Mathf.DeltaAngle(wheel.transform.eulerAngles.z, wheel.anchors[wheel.lastIndex].rotation), -1f, 1f);
        }

        [Fact]
        public void SplashLoadsAndIdleBringsOutTheBubblesUntilTheNextSpin()
        {
            Session session = Start("wait 26");
            Assert.True(Engine.Find("SplashImage").GetComponent<Image>().sprite != null);
            Assert.True(LORVARENGameAttributes.gameLoadingIcon != null);
            Assert.True(Active("BubbleParticles"));
            // The Spin button is no longer at its normal scale once idle starts.
            Assert.True(Engine.Find("Spin").transform.localScale != Vector3.one);

            Run(session, "click Spin", "wait 0.1");
            Assert.False(Active("BubbleParticles"));
        }

        [Theory]
        // Fish caught before the dead one: the bar unlocked at 2, 4 and 6 fish is added.
        [InlineData(1, 5)]
        [InlineData(2, 15)]
        [InlineData(4, 28)]
        [InlineData(6, 42)]
        public void CashCatchPaysTheFishCaughtAndTheBarTheyUnlocked(int fish, int multiplier)
        {
            Session session = StartCashCatch();
            Catch(session, fish);

            // Fish pay x5 each plus the bar reached: 2 fish give 10 + 5 = 15, 4 give 20 + 8 = 28,
            // 6 give 30 + 12 = 42.
            Assert.Equal(500 * multiplier, IGB_GameStageHandler.GetAmountWonOnFeature());
            Assert.Equal(1000000 - 5000 + 500 * multiplier, IG_CreditManager.Credit);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void FewerBonusSymbolsGiveSmallerFishAndBarMultipliers()
        {
            // Three bonus symbols drop the fish to x2 and the bars to x2, x3, x5 and x8.
            Session session = StartCashCatch(3);
            Assert.Equal("x2", Text("Fish1/FishMultiplier"));
            Assert.Equal(new[] { "x2", "x3", "x5", "x8" }, Enumerable.Range(1, 4).Select(i => Text("Pole/Bar" + i)));

            Catch(session, 2);
            // Two fish of x2 plus the first bar, x2, on the 500 line bet.
            Assert.Equal(500 * (2 * 2 + 2), IGB_GameStageHandler.GetAmountWonOnFeature());
        }

        [Theory]
        // A win in multiples of the total bet of 5000 picks the highest threshold it reaches.
        [InlineData(5000, 0, null)]
        [InlineData(7500, 0, "AnyWin")]
        [InlineData(17500, 0, "SmallWin")]
        [InlineData(27500, 0, "MediumWin")]
        [InlineData(52500, 0, "LargeWin")]
        [InlineData(0, 200000, "JackpotWin")]
        public void TheWinDecidesTheBigWinOverlayOrTheLineWinSound(int win, int jackpot, string overlay)
        {
            Start();
            // The win data is set by hand, bypassing a spin, before the handler reads it.
            IG_LastWinData.totalWin = win;
            IG_LastWinData.jackpotWin = jackpot;
            IG_LastWinData.totalBet = 5000;
            CAAH_BigWinsManager manager = (CAAH_BigWinsManager)IGB_BigWinsManager.instance;
            // The private handler is called through reflection with null for both arguments.
            typeof(CAAH_BigWinsManager).GetMethod("HandleAmountWonUpdated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, new object[] { null, null });

            string[] overlays = { "AnyWin", "SmallWin", "MediumWin", "LargeWin", "JackpotWin" };
            // Each case sits half a bet above a whole multiple, 1.5, 3.5, 5.5 and 10.5 times; the
            // first active overlay name, or null, must match.
            Assert.Equal(overlay, overlays.FirstOrDefault(Active));
            // The line win sound plays only when no overlay is shown.
            Assert.Equal(overlay == null, IGB_SoundManager.IsSFXPlaying(Engine.Get<AudioClip>(manager, "_lineWinSound")));
        }
    }
}
