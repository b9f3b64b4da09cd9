/*
 * Plays the JackpotJello scene with ScenePlay commands, usually clicking Forces first to show the
 * hidden ForceReels, ForceWheel, ForceReelCount and ForceBigWin buttons, then checks framework
 * statics and scene objects by path. The local Start wraps ScenePlay.Start for this scene. Theme
 * reads the sound manager's current mixer state name, which the tests expect to be Menu over the
 * paytable and exit panel and Main again after them. One test starts its own backend Server with a
 * seed, compares the server player's record with the client, and stops the server in a finally
 * block. The timing theory sets the stage on the ForceBigWin component before clicking it.
 */
using System.Linq;
using Backend;
using Host;
using LordeLix.IGCommon_2_48;
using LordeLix.JackpotJello;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// Jackpot Jello's jobs through its scene as the host builds it, then the rules they rest on:
    /// the wheel's prizes, the big-win presentation times and the readouts' text scaling.
    /// </summary>
    public class JackpotJelloTests
    {
        /// <summary>The scene after the welcome box is closed, with no forced reels and a seeded IG_Random.</summary>
        static Session Start(params string[] commands)
        {
            return ScenePlay.Start("JackpotJello", commands);
        }

        static string Theme()
        {
            // Name of the sound manager's current mixer state, which the tests compare with "Menu"
            // and "Main".
            return IGB_SoundManager.currentMixerState.Name;
        }

        [Fact]
        public void SpinPaysTheForcedLinesDarkensTheSymbolsAndFlashesTheLines()
        {
            // Forces shows the force buttons, which start hidden, as the dev tools test checks.
            Session session = Start("click Forces");
            Run(session, Clicks("ForceReels", 7));
            Run(session, "click Spin", "wait 2");

            // A A A A A on all 10 lines: 10 x 200 line bets of 500.
            Assert.Equal(1000000, IG_LastWinData.totalWin);
            Assert.Equal(1000000 - 5000 + 1000000, IG_CreditManager.Credit);
            JELL_SymbolDropping symbol = Engine.Find("Main/Reels/Reel1/Row1").GetComponent<JELL_SymbolDropping>();
            // After the win, the first symbol's static sprite is tinted to 0.4 grey at full alpha.
            Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), Engine.Get<GameObject>(symbol, "_staticObject").GetComponent<SpriteRenderer>().color);
            Assert.False(Active("Main/WinLines/Line1/Marker"));
        }

        [Fact]
        public void ReadoutsShowCreditBetAndTotalBet()
        {
            // BetUp takes the line bet to 600, shown as £6.00, so the total for 10 lines is
            // £60.00.
            Session session = Start("click BetUp");

            Assert.Equal("£10000.00", Text("Bar/Credit"));
            Assert.Equal("£6.00", Text("Bar/Bet"));
            Assert.Equal("£60.00", Text("Bar/TotalBet"));
            // characterSize is compared to five decimal places.
            Assert.Equal(0.0033f, Engine.Find("Bar/Credit").GetComponent<TextMesh>().characterSize, 5);
        }

        [Fact]
        public void AutospinPanelOpensAfterItsClipAndRunsTheSpinsChosen()
        {
            // The 0.6 s wait lets the opening clip finish before the content and the close arrow
            // show.
            Session session = Start("click Autospin", "wait 0.6");
            Assert.True(Active("AutospinContent"));
            Assert.True(Active("CloseArrow"));
            Assert.False(Active("OpenArrow"));

            Run(session, "click LossUp", "click Spins5", "click StartAutospin", "wait 1");
            Assert.True(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            // Once autoplay starts, the content hides and the open arrow returns.
            Assert.False(Active("AutospinContent"));
            Assert.True(Active("OpenArrow"));

            // 15 s covers all five spins, after which autoplay has ended and the state is
            // MAIN_GAME.
            Run(session, "wait 15");
            Assert.False(IG_AutospinManager.AutospinActive);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void FreeSpinsTintTheSceneryUntilTheyEnd()
        {
            // One line, Scatter on reels 1-3: five free spins.
            Session session = Start(Clicks("LinesDown", 9));
            Run(session, "click Forces");
            Run(session, Clicks("ForceReels", 8));
            // One ForceReelCount click forces four reels (see the dev tools test), so two clicks
            // force three reels here.
            Run(session, Clicks("ForceReelCount", 2));
            Run(session, "click Spin", "wait 4");
            // The force label is changed after the trigger spin, before the free spins run.
            Run(session, Clicks("ForceReels", 6));

            Assert.Equal(5, IG_FreeSpinManager.FreeSpins);
            // During free spins the sky turns violet, and the hills' material gets saturation 1.25
            // and a hue shift of at least 90.
            Assert.Equal(new Color(0.8f, 0.4f, 1f, 1f), Engine.Find("Sky").GetComponent<SpriteRenderer>().color);
            Material hills = Engine.Find("JelloHills").GetComponent<SpriteRenderer>().material;
            Assert.Equal(1.25f, hills.GetFloat("_Saturation"));
            Assert.True(hills.GetFloat("_HueShift") >= 90f);

            // Five spins of 3 s each use up all five free spins.
            for (int i = 0; i < 5; i++)
            {
                Run(session, "click Spin", "wait 3");
            }
            Assert.Equal(0, IG_FreeSpinManager.FreeSpins);
            // When the free spins end, the sky goes back to (0.5, 0.8, 1) and the hills'
            // saturation back to 1.
            Assert.Equal(new Color(0.5f, 0.8f, 1f, 1f), Engine.Find("Sky").GetComponent<SpriteRenderer>().color);
            Assert.Equal(1f, hills.GetFloat("_Saturation"));
        }

        [Theory]
        // ForceWheel clicks pick the stop: 1 is segment 0, 8 is segment 7. Five MG1 give stake 5
        // and the fifth multiplier row [10, 15, 10, 25, 10, 15, 10, 50]; the line bet is 500.
        [InlineData(8, 7, 50 * 5 * 500)]
        public void JelloWheelPaysItsSegmentTimesTheStakeAndReturnsToTheReels(int clicks, int segment, int prize)
        {
            Session session = Start("click Forces");
            // Thirteen ForceReels clicks force the five MG1 that start the wheel.
            Run(session, Clicks("ForceReels", 13));
            Run(session, "click Spin", "wait 4");

            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.False(Active("Main"));
            // Stake 5 times the 500 line bet is 2500, shown as £25.00.
            Assert.Equal("£25.00", Text("JelloWheel/Stake"));
            // Section8, the last section, shows 50, the last multiplier in the fifth row.
            Assert.Equal("50\nx", Engine.Find("JelloWheel/Wheel/Section8").GetComponentInChildren<TextMesh>().text);

            Run(session, Clicks("ForceWheel", clicks));
            Run(session, "click SpinWheel", "wait 12");

            Assert.Equal(segment, IG_MiniGameClient.GetData<byte>("JackpotJello_JelloWheel_MultiplierIndex"));
            // 50 × 5 × 500 = 125000, which is also the amount shown on the wheel's big-win text.
            Assert.Equal(prize, IGB_GameStageHandler.GetAmountWonOnFeature());
            Assert.Equal(IG_CreditManager.FormatCurrency(prize, false), Text("WheelBigWinCamera/WheelBigWin/Win"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(0, IGB_GameStageHandler.CurrentStage);
            Assert.True(Active("Main"));
            // Once the wheel closes, Main is back at the origin.
            Assert.Equal(Vector3.zero, Engine.Find("Main").transform.position);
            Assert.False(Active("JelloWheel"));
        }

        [Fact]
        public void TheJelloWheelPlaysLiveOneSpinPaidAtTheServersSegment()
        {
            // The server's first spin lands three MG1: stake 2, multipliers [2, 5, 3, 10, 2, 5, 3, 20].
            Server server = StartServer(SlotData.Load(SlotData.FindDataFolder("JackpotJello")), 34);
            try
            {
                Session session = StartLive("JackpotJello", server);
                Run(session, "click Spin", "wait 8", "click SpinWheel", "wait 12");

                Player player = server.Game.Players[""];
                // The segment is the first byte of the server's MultiplierIndex field, and the
                // prize follows from it. For example, segment 3 pays 10 × 2 × 100 = 2000.
                byte segment = player.MiniFields["JackpotJello_JelloWheel_MultiplierIndex"][0];
                Assert.Equal(new[] { 2, 5, 3, 10, 2, 5, 3, 20 }[segment] * 2 * 100, player.MiniWon);
                // The client's wheel manager holds the same index the server chose.
                Assert.Equal(segment, Engine.Get<byte>(JELL_W_Manager._instance, "_multiplierIndex"));
                Assert.Equal(IG_CreditManager.FormatCurrency(player.MiniWon, false), Text("WheelBigWinCamera/WheelBigWin/Win"));
                Assert.Equal((0, 0, GameState.MAIN_GAME), (player.Stage, IGB_GameStageHandler.CurrentStage, IG_MainGame.GetCurrentState()));
                // Cash is the 1000000 start, minus the 1000 spin cost, plus the wheel prize.
                Assert.Equal(1000000 - 1000 + player.MiniWon, player.Cash);
                Assert.Equal(player.Cash, IG_CreditManager.Credit);
            }
            finally
            {
                // The server is stopped in finally, so a failed assertion does not leave it
                // running.
                server.Stop();
            }
        }

        [Fact]
        public void BigWinDropsItsLettersAndATapDismissesIt()
        {
            Session session = Start("click Forces");
            Run(session, Clicks("ForceReels", 7));
            Run(session, "click Spin", "wait 3");

            Assert.True(Active("BigWins/LargeWin"));
            // The message has one TextMesh per letter, so the letters are joined in child order.
            Assert.Equal("SUPER WIN!", string.Concat(Engine.Find("BigWins/LargeWin/Message").GetComponentsInChildren<TextMesh>().Select(t => t.text)));
            Assert.Equal("£10000.00", Text("BigWins/LargeWin/Amount"));
            Assert.True(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));

            Run(session, "click LargeWin", "wait 0.1");
            Assert.False(Active("BigWins/LargeWin"));
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
        }

        [Fact]
        public void PaytableShowsSymbolWinsAndWheelPrizesOverTheMenuTheme()
        {
            Session session = Start("click Paytable", "wait 0.1");

            Assert.True(IG_MainGame.IsStateActive(GameState.PAYTABLE));
            // The mixer state switches to Menu while the paytable is up.
            Assert.Equal("Menu", Theme());
            // The A symbol's page lists its line pays for 5, 4 and 3 of a kind.
            Assert.Equal("x5 pays x200\nx4 pays x50\nx3 pays x10", Text("WinsPage/A"));
            Assert.Equal("", Text("WinsPage/Jackpot"));
            // Each MG1 count's best prize is its stake times its row's top multiplier. Five MG1
            // give 5 × 50 = x250, and three give 2 × 20 = x40.
            Assert.Equal(" x5 pays up to x250 \n x4 pays up to x75 \n x3 pays up to x40 \n x2 pays up to x10 \n", Text("WheelPage/WheelWins"));
            // x50 is the largest multiplier in any row.
            Assert.Equal("Win up to x50 your stake", Text("WheelPage/WheelMax"));
            Assert.Equal("X5", Text("WheelPage/Stake5"));

            Run(session, "click ClosePaytable", "wait 0.1");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // Closing the paytable switches the theme back to Main.
            Assert.Equal("Main", Theme());
        }

        [Fact]
        public void HomeAsksToLeaveStayReturnsAndLeaveLoadsTheLobby()
        {
            Session session = Start("click Home", "wait 0.1");
            Assert.True(Active("ExitPanel"));
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            // Like the paytable, the exit panel switches the theme to Menu, and Stay switches it
            // back.
            Assert.Equal("Menu", Theme());

            Run(session, "click Stay", "wait 0.1");
            Assert.False(Active("ExitPanel"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal("Main", Theme());

            Run(session, "click Home", "click Leave", "wait 0.1");
            // Leave loads mainMenu within 0.1 s.
            Assert.Equal("mainMenu", Engine.LoadedScene);
        }

        [Fact]
        public void MessageBoxClosesOnTouchAndMuteSwapsItsStates()
        {
            // Prefs are reset and the Session is built directly instead of through Start, so the
            // welcome box is still up.
            Engine.ResetPlayerPrefs();
            Session session = new Session("JackpotJello");
            Assert.Equal("Welcome", Text("MessageBox/Panel/Title"));
            Run(session, "click MessageBox");
            // Touching the box hides its Panel.
            Assert.False(Active("MessageBox/Panel"));

            // Mute swaps the button's children: SoundOff is shown and SoundOn is hidden.
            Run(session, "click Mute");
            Assert.True(IG_MainGame.Mute);
            Assert.True(Active("Mute/SoundOff"));
            Assert.False(Active("Mute/SoundOn"));
        }

        [Fact]
        public void DevToolsShowForceTheReelCountAndForceABigWin()
        {
            Session session = Start();
            Assert.False(Active("ForceButtons"));
            // With no stage set here, ForceBigWin shows the AnyWin overlay after 0.5 s.
            Run(session, "click Forces", "click ForceReelCount", "click ForceBigWin", "wait 0.5");

            // One ForceReelCount click sets IG_ReelManager.ForceAmount to 4 and labels the button
            // with it.
            Assert.Equal("Force\n4 Reels", Text("ForceReelCount/Active"));
            Assert.Equal(4, IG_ReelManager.ForceAmount);
            Assert.True(Active("BigWins/AnyWin"));
            // The forced win uses the fixed amount 1337, shown as £13.37.
            Assert.Equal("£13.37", Text("BigWins/AnyWin/Amount"));
        }

        [Fact]
        public void SplashLoadsAndIdleSendsTheJelloMenAcrossTheHills()
        {
            Session session = Start("wait 33");

            Assert.True(Engine.Find("SplashImage").GetComponent<Image>().sprite != null);
            // By 33 s the splash sprite and the loading icon have both been set.
            Assert.True(LORVARENGameAttributes.gameLoadingIcon != null);
            Assert.True(Active("JelloMen/JelloMan1"));
            // Idle puts Hill1's Animator State into ATTRACT and turns the sun away from 0 degrees.
            Assert.Equal((int)AnimationPlaying.ATTRACT, Engine.Find("Hill1").GetComponent<Animator>().GetInteger("State"));
            Assert.NotEqual(0f, Engine.Find("SunMain").transform.eulerAngles.z);

            Run(session, "click Spin", "wait 0.1");
            // A spin sends the first jello man away.
            Assert.False(Active("JelloMen/JelloMan1"));
        }

        [Fact]
        public void IdleJelloMenSplatFallAndComeBack()
        {
            Session session = Start("wait 40");
            // At 40 s the first jello man's splat particles are playing.
            Assert.True(Engine.Find("JelloMen/JelloMan1/Splat").GetComponent<ParticleSystem>().isPlaying);

            bool fell = false, back = false;
            for (int i = 0; i < 50; i++)
            {
                Run(session, "wait 0.1");
                // Over 5 s in 0.1 s steps, fell records the man disappearing, and back is set only
                // if he reappears after that.
                fell |= !Active("JelloMen/JelloMan1");
                back |= fell && Active("JelloMen/JelloMan1");
            }
            Assert.True(back);
        }

        [Theory]
        // Jackpot stays 8 s and a tap does not dismiss it; any win 2 s; medium 5 s.
        [InlineData(BigWinStage.JACKPOT_WIN, "JackpotWin", 8f)]
        [InlineData(BigWinStage.ANY_WIN, "AnyWin", 2f)]
        [InlineData(BigWinStage.MEDIUM_WIN, "MediumWin", 5f)]
        public void BigWinStaysForItsStagesTime(BigWinStage stage, string overlay, float seconds)
        {
            Session session = Start("click Forces");
            // _forceStage is set on the component before the click, so ForceBigWin shows this
            // stage.
            Engine.Find("ForceBigWin").GetComponent<JELL_ForceBigWin>()._forceStage = stage;
            // Waits 0.3 s short of the stage time; for example, the jackpot row waits 7.7 s.
            Run(session, "click ForceBigWin", Wait(seconds - 0.3f));
            if (stage == BigWinStage.JACKPOT_WIN)
            {
                // The jackpot overlay is tapped near its end to show that a tap does not dismiss
                // it.
                Run(session, "click " + overlay);
            }
            Assert.True(Active("BigWins/" + overlay));

            // Another 0.5 s goes 0.2 s past the stage time, so the overlay is gone.
            Run(session, "wait 0.5");
            Assert.False(Active("BigWins/" + overlay));
        }
    }
}
