/*
 * Plays the GulliversReels scene with ScenePlay command strings and checks the framework's static
 * state and named scene objects after each step. The local Start wraps ScenePlay.Start for this
 * scene. Fight chains three things: the forced entry into Splat-a-Guard, a forced wheel segment
 * and a guard pick, then polls until a result message shows. Triggered looks in an Animator's
 * pending trigger hashes to see whether an animation was requested. Most tests reach a forced
 * label by counting ForceReels or ForceWheel clicks, so their counts depend on the label order
 * listed on Start. One test plays a seeded live server, and its expected values follow from that
 * seed.
 */
using System.Collections.Generic;
using Host;
using LordeLix.GulliversReels;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// Gulliver's Reels' jobs through its scene as the host builds it, then the rules they rest
    /// on: Splat-a-Guard's prizes by guard and segment, and how long each big win stays.
    /// </summary>
    public class GulliversReelsTests
    {
        /// <summary>
        /// The scene after the welcome box is closed, with no forced reels and a seeded IG_Random.
        /// ForceReels labels run None, Loss, 9, 10, J, Q, K, A, Free, ..., M 1; ForceWheel None, 1..8.
        /// </summary>
        static Session Start(params string[] commands)
        {
            return ScenePlay.Start("GulliversReels", commands);
        }

        static bool Triggered(string path, string trigger)
        {
            // Reads the Animator's _triggers list through Engine.Get and looks for StringToHash of
            // the name, so the trigger name must match exactly, spaces included.
            return Engine.Get<List<int>>(Engine.Find(path).GetComponent<Animator>(), "_triggers").Contains(Animator.StringToHash(trigger));
        }

        /// <summary>
        /// Spins into Splat-a-Guard, forces the wheel's segment, picks the guard and waits until
        /// the win or loss message shows (at most 20 s).
        /// </summary>
        static Session Fight(string guard, int segmentClicks)
        {
            // Thirteen ForceReels clicks force the spin that enters Splat-a-Guard, which is stage
            // 2 in the Splat-a-Guard test below.
            Session session = Start(Clicks("ForceReels", 13));
            // As the theory's comment states, n ForceWheel clicks land the wheel on segment n - 1.
            Run(session, Clicks("ForceWheel", segmentClicks));
            // The 4 s wait lets the spin finish and the minigame come up before the guard is
            // clicked.
            Run(session, "click Spin", "wait 4", "click " + guard);
            // Polls in 0.1 s steps, at most 200 times (20 s), and stops as soon as either
            // message's Container is active. The session is returned either way, so a timeout
            // shows up as a failed assertion in the caller.
            for (int i = 0; i < 200 && !Active("WinMessage/Container") && !Active("LossMessage/Container"); i++)
            {
                Run(session, "wait 0.1");
            }
            return session;
        }

        [Fact]
        public void SpinPaysSwingsGulliversLegsAndTheGuardCheers()
        {
            Session session = Start(Clicks("ForceReels", 7));
            Run(session, "click Spin", "wait 0.1");
            // Just 0.1 s into the spin, the line markers already have Move pending and Gulliver's
            // left leg is rotated off identity.
            Assert.True(Triggered("LeftLineMarkers", "Move"));
            Assert.NotEqual(Quaternion.identity, Engine.Find("LeftLeg").transform.localRotation);

            Run(session, "wait 3");
            // A A A A A on all 10 lines: 10 x 200 line bets of 500.
            Assert.Equal(1000000, IG_LastWinData.totalWin);
            // 1000000 at the start, minus the 5000 total bet, plus the 1000000 win.
            Assert.Equal(1000000 - 5000 + 1000000, IG_CreditManager.Credit);
            // Once the reels stop, the leg is back at identity rotation.
            Assert.Equal(Quaternion.identity, Engine.Find("LeftLeg").transform.localRotation);
            // The guard's Animator keeps the GuardState WIN value in its iState integer.
            Assert.Equal((int)FreeSpinsGuard.GuardState.WIN, Engine.Find("FreeSpinsGuard").GetComponent<Animator>().GetInteger("iState"));
            // Line 4's rope runs from its button to the bottom-middle symbol's place and on.
            LineRenderer rope = Engine.Find("Line4/Rope").GetComponent<LineRenderer>();
            Assert.Equal(Engine.Find("Line4").transform.position, rope.GetPosition(0));
            // numPositions counts the rope's points, so numPositions - 1 is the last one, which
            // sits on Reel5/Row1.
            Assert.Equal(Engine.Find("Reel5/Row1").transform.position, rope.GetPosition(rope.numPositions - 1));
        }

        [Fact]
        public void SpinButtonStopsAutoplayAndTheFrameworkButtonsSetBetLinesAndShowALine()
        {
            Session session = Start("click BetDown", "click LinesDown", "click Line3");
            // BetDown takes the bet from 500 to 480, and LinesDown takes the lines from 10 to 9.
            Assert.Equal(480, IG_BetManager.CurrentBet);
            Assert.Equal(9, IG_LineManager.GetActiveWinLines());
            Assert.True(Active("Line3/Rope"));

            // The autospin panel gets 1 s to open before its buttons are clicked.
            Run(session, "click Autospin", "wait 1", "click LossUp", "click StartAutospin", "wait 0.5");
            Assert.True(IG_AutospinManager.AutospinActive);
            // A Spin press during autoplay stops it. After 4 s the running spin has ended and the
            // game is back in MAIN_GAME.
            Run(session, "click Spin", "wait 4");
            Assert.False(IG_AutospinManager.AutospinActive);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void AutospinPanelSlidesInRevealsTheAmountsAndTheIndicatorSwingsIn()
        {
            Session session = Start("click Autospin", "wait 1");
            // After 1 s the panel has finished sliding, and its content sits at local zero.
            Assert.Equal(Vector3.zero, Engine.Find("AutospinContent").transform.localPosition);
            MaterialPropertyBlock backdrop = new MaterialPropertyBlock();
            // The backdrop's colour is set through a MaterialPropertyBlock, so it is read with
            // GetPropertyBlock instead of from the material.
            Engine.Find("Backdrop").GetComponent<SpriteRenderer>().GetPropertyBlock(backdrop);
            Assert.Equal(Color.white, backdrop.GetColor("_Color"));
            // The fifth amount is selected by default: its Animator shows Highlight.
            Assert.Equal((int)AutospinAmountButton.State.Highlight, Engine.Find("Spins100").GetComponent<Animator>().GetInteger("iState"));
            Assert.Equal((int)AutospinAmountButton.State.Idle, Engine.Find("Spins5").GetComponent<Animator>().GetInteger("iState"));
            // While the panel is open, the Autospin button's active sprite is the one named Close.
            Assert.Equal("Close", Engine.Find("Autospin/Active").GetComponent<SpriteRenderer>().sprite.name);
            // A Traverser t of 1 means the indicator has reached the end of its path.
            Assert.Equal(1f, Engine.Find("AutospinIndicator").GetComponent<Traverser>().t);

            // Once autoplay starts with Spins5, the panel content hides and the indicator stays
            // shown.
            Run(session, "click Spins5", "click LossUp", "click StartAutospin", "wait 1");
            Assert.True(IG_AutospinManager.AutospinActive);
            Assert.False(Active("AutospinContent"));
            Assert.True(Active("AutospinIndicator"));
        }

        [Fact]
        public void FreeSpinsBringTheCartInWithItsCount()
        {
            // One line, Scatter on all reels: 20 free spins.
            Session session = Start(Clicks("LinesDown", 9));
            Run(session, Clicks("ForceReels", 8));
            Run(session, "click Spin", "wait 4");

            Assert.Equal(20, IG_FreeSpinManager.FreeSpins);
            Assert.True(Active("FreeSpinsCart"));
            // The cart's Traverser is at t = 1, the end of its path, by the time the count shows
            // 20.
            Assert.Equal(1f, Engine.Find("FreeSpinsCart").GetComponent<Traverser>().t);
            Assert.Equal("20", Text("FreeSpinsCart/Count"));
        }

        [Fact]
        public void TheFreeSpinsCartRidesItsPathInOverTheBump()
        {
            Session session = Start(Clicks("LinesDown", 9));
            Run(session, Clicks("ForceReels", 8));
            Run(session, "click Spin");
            // Polls in 0.1 s steps, at most 100 times (10 s), until the cart appears. The 0.5 s
            // that follows catches it mid-path.
            for (int i = 0; i < 100 && !Active("FreeSpinsCart"); i++)
            {
                Run(session, "wait 0.1");
            }
            Run(session, "wait 0.5");
            Transform cart = Engine.Find("FreeSpinsCart").transform;
            // A t between 0.2 and 0.8 rules out both the start and the end of the path.
            Assert.InRange(cart.GetComponent<Traverser>().t, 0.2f, 0.8f);
            // Half way along the path from (-10, -3) over the bump to (-5, -3).
            Assert.InRange(cart.position.x, -9f, -6f);
            // Both end points have y = -3, so a y above -2.9 means the bump is lifting the cart.
            Assert.InRange(cart.position.y, -2.9f, -2f);

            Run(session, "wait 1");
            // One more second puts the cart exactly on its end point.
            Assert.Equal(new Vector3(-5f, -3f, 0f), cart.position);
        }

        [Fact]
        public void SplatAGuardPaysThePickedGuardsSegmentAndReturnsToTheReels()
        {
            // The knight's fifth segment is x10; the bet is 500.
            Session session = Start(Clicks("ForceReels", 13));
            Run(session, Clicks("ForceWheel", 5));
            Run(session, "click Spin", "wait 4");
            // Stage 2 is the minigame, and the main view is hidden while it runs.
            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.False(Active("Main"));
            // The tooltip shows X20, the largest entry in the knight's paytable [5, 0, 3, 0, 10,
            // 0, 5, 20].
            Assert.Equal("X20", Text("Knight/Wheel/Tooltip/Text"));
            Assert.Equal("PICK A GUARD", Text("PickTooltip/Top"));

            Run(session, "click Knight", "wait 12");
            // The knight is pick location 1, and 5 clicks give wheel index 4, the x10 segment. The
            // other two guards are hidden after the pick.
            Assert.Equal(1, IG_MiniGameClient.GetData<byte>("MinigameOption_PickLocationIdx"));
            Assert.Equal(4, IG_MiniGameClient.GetData<byte>("GulliversReels_Fight_WheelIndex"));
            Assert.False(Active("Soldier"));
            Assert.False(Active("Baron"));
            // x10 times the 500 bet is 5000, which the currency text shows as £50.00.
            Assert.Equal("£50.00", Text("WinMessage/Container/Amount"));
            Assert.Equal(5000, IGB_GameStageHandler.GetAmountWonOnFeature());

            Run(session, "click WinMessage", "wait 3");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(0, IGB_GameStageHandler.CurrentStage);
            Assert.True(Active("Main"));
            Assert.False(Active("SplatAGuard"));
            // The credit ends at 1000000 again: the 5000 spent on the spin is won back by the 5000
            // prize.
            Assert.Equal(1000000, IG_CreditManager.Credit);
        }

        [Fact]
        public void AClickOnTheWinMessageBeforeItShowsIsIgnored()
        {
            Session session = Start(Clicks("ForceReels", 13));
            Run(session, "click Spin", "wait 4");

            // Printed collects the output written during the click. A click before the message's
            // Container shows writes no exception and leaves the game in MINI_GAME.
            Assert.DoesNotContain("Exception", Printed(() => Run(session, "click WinMessage")));
            Assert.False(Active("WinMessage/Container"));
            Assert.Equal(GameState.MINI_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void LiveTheWheelStopsWhereTheServerLandedAndTheCreditIsTheServers()
        {
            // Seed 3: the third spin starts Splat-a-Guard, then the wheel lands on segment 8 (knight x20).
            PlayLive("GulliversReels", 3, (session, player) =>
            {
                // Each spin gets 7 s. With seed 3 the third spin starts the minigame, and then the
                // knight is picked.
                Run(session, "click Spin", "wait 7", "click Spin", "wait 7", "click Spin", "wait 7", "click Knight", "wait 12");
                // Guard 1 is the knight, and segment 8 is index 7.
                Assert.Equal((1, 7), (IG_MiniGameClient.GetData<byte>("GulliversReels_Fight_PickedGuard"), IG_MiniGameClient.GetData<byte>("GulliversReels_Fight_WheelIndex")));
                // The server pays x20 on a 100 bet, 2000, which shows as £20.00 and matches
                // MiniWon below.
                Assert.Equal("£20.00", Text("WinMessage/Container/Amount"));

                Run(session, "click WinMessage", "wait 3");
                Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
                Assert.Equal((0, 20 * 100), (player.Stage, player.MiniWon));
                // The client's credit must equal the server player's cash after the win.
                Assert.Equal(player.Cash, IG_CreditManager.Credit);
            });
        }

        [Theory]
        // Paytables: soldier [2, 0, 3, 2, 0, 5, 2, 10], knight [5, 0, 3, 0, 10, 0, 5, 20],
        // baron [10, 0, 0, 25, 0, 0, 15, 50]; ForceWheel n lands on segment n - 1.
        [InlineData("Soldier", 8, 10 * 500)]
        [InlineData("Baron", 4, 25 * 500)]
        [InlineData("Baron", 2, 0)]
        public void AGuardsWheelPaysItsSegmentTimesTheBetAndALossWishesBetterLuck(string guard, int clicks, int prize)
        {
            // Fight returns once the win or loss message shows, or after 20 s.
            Session session = Fight(guard, clicks);

            // For example, Soldier with 8 clicks lands on index 7, x10, so 10 × 500 = 5000. Baron
            // with 2 clicks lands on index 1, a 0 that counts as a loss.
            Assert.Equal(prize, IG_MiniGameClient.GetData<int>("MinigameState_AmountWon"));
            Assert.Equal(prize > 0, Active("WinMessage/Container"));
            Assert.Equal(prize == 0, Active("LossMessage/Container"));

            // Another 7 s lets the message clear and the game return to MAIN_GAME.
            Run(session, "wait 7");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // Only a loss leaves "Better Luck Next Time!" in the bar.
            Assert.Equal(prize == 0, Text("Bar/AlphaMessage") == "Better Luck Next Time!");
            // A win stamps the guard away; a loss leaves him standing by his wheel.
            Assert.Equal(prize == 0, Engine.Find(guard).activeSelf);
        }

        [Fact]
        public void BigWinShowsItsMessageAndAmountForItsTime()
        {
            Session session = Start(Clicks("ForceReels", 7));
            Run(session, "click Spin", "wait 3");
            Assert.True(Active("BigWins/LargeWin"));
            Assert.Equal("Super Win!", Text("BigWins/LargeWin/Message"));
            // The forced all-A spin's 1000000 win shows as £10000.00.
            Assert.Equal("£10000.00", Text("BigWins/LargeWin/Amount"));
            Assert.True(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));

            // Four more seconds, 7 s after the spin press, clears the large overlay and the
            // BIG_WIN_ANIMATION state.
            Run(session, "wait 4");
            Assert.False(Active("BigWins/LargeWin"));
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
        }

        [Fact]
        public void ExitSlidesTheHandsInStayReturnsAndLeaveLoadsTheLobby()
        {
            Session session = Start("click Exit", "wait 1");
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            // One second after Exit, the Stay hand has slid in to local (1, 0, 0) and the overlay
            // is fully white.
            Assert.Equal(new Vector3(1f, 0f, 0f), Engine.Find("ExitPanel/Stay").transform.localPosition);
            Assert.Equal(Color.white, Engine.Find("ExitPanel/Overlay").GetComponent<SpriteRenderer>().material.GetColor("_Color"));

            Run(session, "click Stay", "wait 0.6");
            Assert.False(Active("ExitPanel"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());

            // Leave loads mainMenu within 0.1 s.
            Run(session, "click Exit", "click Leave", "wait 0.1");
            Assert.Equal("mainMenu", Engine.LoadedScene);
        }

        [Fact]
        public void StaySlidesTheHandsOutAndStopsTheBounceBeforeTheGameReturns()
        {
            // At 0.25 s after Stay, the panel is still up and the state is still EXIT_GAME, so the
            // return waits for the slide-out.
            Session session = Start("click Exit", "wait 1", "click Stay", "wait 0.25");
            Assert.True(Active("ExitPanel"));
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());

            Run(session, "wait 0.5");
            Assert.False(Active("ExitPanel"));
            // By 0.75 s the Stay hand has slid out to local (5, 0, 0) and the panel is hidden.
            Assert.Equal(new Vector3(5f, 0f, 0f), Engine.Find("ExitPanel/Stay").transform.localPosition);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // The first bounce was due 2 s after the panel opened.
            Run(session, "wait 2");
            // No Attract trigger is pending, so closing the panel also cancelled its scheduled
            // bounce.
            Assert.False(Triggered("ExitPanel", "Attract"));
        }

        [Fact]
        public void DevToolsForceABigWinLabelTheWheelForceAndTestTheSpinner()
        {
            Session session = Start("click ForceBigWins");
            Assert.True(Active("ForceBigWinsMenu"));
            Run(session, "click ForceMedium", "wait 0.1");
            Assert.False(Active("ForceBigWinsMenu"));
            Assert.True(Active("BigWins/MediumWin"));
            // The forced medium win uses the fixed amount 1337, shown as £13.37.
            Assert.Equal("£13.37", Text("BigWins/MediumWin/Amount"));

            Run(session, Clicks("ForceWheel", 3));
            // The label reads "Force", a newline and the click count, and the fake server's
            // __forceValue byte holds the same 3.
            Assert.Equal("Force\n3", Text("ForceWheel/Active"));
            Assert.Equal(3, Engine.Get<byte>(Object.FindObjectOfType<MFFakeServer>(), "__forceValue"));

            // SpinnerTest spins TestWheel, and 6 s is long enough for its _spinState to return to
            // None.
            Run(session, "click SpinnerTest", "wait 6");
            ProceduralSpinner spinner = Engine.Find("TestWheel").GetComponent<ProceduralSpinner>();
            Assert.Equal(ProceduralSpinner.SpinState.None, Engine.Get<ProceduralSpinner.SpinState>(spinner, "_spinState"));
            // It lands on its anchor, within the anchor's deviance of 5 degrees (and a degree's stop).
            Assert.InRange(Mathf.DeltaAngle(spinner.transform.eulerAngles.z, spinner.anchors[spinner.lastIndex].rotation), -6f, 6f);
        }

        [Fact]
        public void SplashLoadsAndIdleSwaysTheMarkersAndFlashesAutospin()
        {
            // 33 s of idle gets past the splash and starts the idle animations.
            Session session = Start("wait 33");

            Assert.True(Engine.Find("SplashImage").GetComponent<Image>().sprite != null);
            Assert.True(Triggered("RightLineMarkers", "Idle Sway"));
            Assert.True(Engine.Find("Autospin/Flash").GetComponent<FlashingButton>().enabled);
            // Exactly one of Deposit's Up and Down children is active.
            Assert.NotEqual(Active("Deposit/Up"), Active("Deposit/Down"));

            Run(session, "click Spin", "wait 0.1");
            // A spin turns off the Autospin button's flashing.
            Assert.False(Engine.Find("Autospin/Flash").GetComponent<FlashingButton>().enabled);
        }

        [Theory]
        // Jackpot 8 s; any and small 2 s; medium and large 5 s.
        [InlineData("Jackpot", 8f)]
        [InlineData("Small", 2f)]
        [InlineData("Large", 5f)]
        public void ABigWinStaysForItsAnimationsTime(string stage, float seconds)
        {
            // Forces the stage, then waits 0.3 s short of its time; for example, Jackpot waits 7.7
            // s.
            Session session = Start("click ForceBigWins", "click Force" + stage, Wait(seconds - 0.3f));
            Assert.True(Active("BigWins/" + stage + "Win"));

            // Another 0.5 s goes 0.2 s past the stage time, so the overlay is gone.
            Run(session, "wait 0.5");
            Assert.False(Active("BigWins/" + stage + "Win"));
        }
    }
}
