/*
 * Drives QuaroTra's scene through clicks and waits, then checks credit, win amounts, states and
 * private fields. Fixed-seed tests force results through the dev tools and start from 1,000,000
 * credit with a 5000 stake, which is 10 lines of 500. Live tests run against a seeded server and
 * compare the scene with the server's player record. Start, StartMiniGame and WaitForStop are
 * shared helpers. KK_FightKlub.ForceValue is static, so Start resets it before every scene.
 */
using System.Linq;
using Host;
using LordeLix.IGCommon_2_48;
using LordeLix.QuaroTra;
using LordeLix.QuaroTra.Spine.Unity;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;
using ProceduralSpinner = LordeLix.GulliversReels.ProceduralSpinner;

namespace Games.Tests
{
    /// <summary>
    /// QuaroTra's jobs through its scene as the host builds it, then the rules they rest on: the
    /// Fly Katcher and Fight Klub prizes, where their wheels land, and the big-win presentation.
    /// </summary>
    public class QuaroTraTests
    {
        /// <summary>
        /// The scene after the welcome box is closed, with nothing forced and a seeded IG_Random.
        /// ForceResults runs None, Loss, 9, 10, J, Q, K, A, Free, Wild, S 1, S 2, JP, M 1, M 2.
        /// </summary>
        static Session Start(params string[] commands)
        {
            // The static force outlives a test. The theory below sets it to 1 or 2, so it is reset
            // here or a later Fight Klub would inherit the forced outcome.
            KK_FightKlub.ForceValue = -1;
            return StartAfterASecond("QuaroTra", commands);
        }

        /// <summary>
        /// Returns the name of the animation playing on track 0 of the character's Spine skeleton
        /// under Characters.
        /// </summary>
        static string Animation(string character)
        {
            // Throws if nothing is playing on track 0, so callers must ask only while an animation
            // runs.
            return Engine.Find("Characters/" + character).GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name;
        }

        /// <summary>Runs frames until the wheel has come to rest (at most 10 s).</summary>
        static void WaitForStop(Session session, string wheel)
        {
            // The spinner's private _spinState is read by reflection and compared by its string
            // form, and "None" means the wheel is at rest.
            ProceduralSpinner spinner = Engine.Find(wheel).GetComponent<ProceduralSpinner>();
            // One hundred steps of 0.1 s cap the wait at 10 s. A wheel still turning after that
            // returns silently, and the caller's asserts then fail.
            for (int i = 0; i < 100 && Engine.Get<object>(spinner, "_spinState").ToString() != "None"; i++)
            {
                Run(session, "wait 0.1");
            }
        }

        /// <summary>Five MG1 or MG2 on the reels; the minigame's screen is up after the wipe.</summary>
        static Session StartMiniGame(int number, params string[] commands)
        {
            // ForceResults counts from None at 0, so 12 + 1 = 13 is "M 1" and 12 + 2 = 14 is "M
            // 2". With Force(3) = "10", Force(8) = "Free" and Force(9) = "Wild", these all match
            // the list above.
            Session session = Start(Force(12 + number));
            // Seven seconds cover the spin, the five-symbol win and the wipe into the minigame.
            Run(session, "click Spin", "wait 7");
            Run(session, commands);
            return session;
        }

        [Fact]
        public void SpinPaysTheForcedLinesDarkensTheSymbolsAndShowsTheLines()
        {
            // Force(3) selects "10", five of a kind on every line.
            Session session = Start(Force(3));
            Run(session, "click Spin", "wait 2.2");

            // 10 10 10 10 10 on all 10 lines: 10 x 50 line bets of 500.
            Assert.Equal(250000, IG_LastWinData.totalWin);
            // The stake of 5000 is 10 active lines x 500.
            Assert.Equal(1000000 - 5000 + 250000, IG_CreditManager.Credit);
            // A grey static material is how the reel set darkens the non-winning symbols while
            // lines show.
            Assert.Equal(Color.grey, Engine.Get<Material>(Engine.Find("Reels").GetComponent<KK_ProceduralReelSet>(), "_staticMaterial").color);
            Assert.True(Active("WinLines/Marker1"));
        }

        [Fact]
        public void FiveWildsPayTheWildLine()
        {
            Session session = Start(Force(9));
            Run(session, "click Spin", "wait 2.2");

            // Wild x5 on all 10 lines: 10 x 1000 line bets of 500, not the jackpot-payout of 5000.
            Assert.Equal(5000000, IG_LastWinData.totalWin);
        }

        [Fact]
        public void BetAndLinesStepUpAndDown()
        {
            // Lines start at 10, so two LinesDown leave 8.
            Start("click BetUp", "click BetUp", "click BetDown", "click LinesDown", "click LinesDown");

            // Two BetUp then one BetDown from 500 leave 600.
            Assert.Equal(600, IG_BetManager.CurrentBet);
            Assert.Equal(8, IG_LineManager.GetActiveWinLines());
            // Worked: 8 lines x 600 = 4800 in pence, shown as £48.00.
            Assert.Equal("£48.00", Text("Bar/TotalBet"));
        }

        [Fact]
        public void AutospinFansOutTakesItsLimitsAndRunsTheSpinsChosen()
        {
            Session session = Start("click Autospin", "wait 0.6");
            Assert.True(Active("AutospinFan"));
            Assert.Equal("NOT SET", Text("AutospinFan/LossLimit"));

            // The spin count reads x9 and not x10 because the wait of 1 s lets the first autospin
            // start.
            Run(session, "click LossUp", "click WinDown", "click Spins10", "click StartAutospin", "wait 1");
            Assert.True(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            Assert.Equal("x9", Text("AutospinCount"));
            Assert.Equal("£1000.00", Text("AutospinFan/WinLimit"));
            Assert.False(Active("AutospinFan"));
        }

        [Fact]
        public void OpeningTheFanTellsThePanelItIsOpen()
        {
            Session session = Start();
            KK_AutospinPanel panel = Engine.Find("AutospinPanel").GetComponent<KK_AutospinPanel>();
            // The flag is cleared first so the assertion can only pass if the click set it.
            Engine.Set(panel, "_isFanOpen", false);

            Run(session, "click Autospin", "wait 0.1");
            Assert.True(Engine.Get<bool>(panel, "_isFanOpen"));
        }

        [Fact]
        public void FreeSpinsFlyTheKitesAndReddenTheSky()
        {
            Session session = Start(Force(8));
            Run(session, "click Spin", "wait 2.2");
            // The free-spin line-win sound is checked right after the reels show, before the
            // big-win box is tapped away.
            Assert.True(IGB_SoundManager.IsSFXPlaying(Engine.Get<AudioClip>(Engine.Find("Reels").GetComponent<KK_ProceduralReelSet>(), "_freeSpinLineWin")));
            Run(session, "wait 0.8", "click DismissBigWin", "wait 1");

            // Five Scatters on each of the 10 lines: 10 x 20 free spins.
            Assert.Equal(200, IG_FreeSpinManager.FreeSpins);
            // The kites and the bet-lines cover show only while free spins are active.
            Assert.True(Active("LeftKite") && Active("RightKite") && Active("BetLinesCover"));
            Assert.Equal("200", Text("FreeSpinsLeft"));
            Assert.Equal(Color.red, Engine.Find("Sky").GetComponent<SpriteRenderer>().color);
            // The free-spin changes also enable big-win presentations during free spins.
            Assert.True(Engine.Find("FreeSpins").GetComponent<KK_FreeSpinChanges>().GetPlayFreeSpinBigWins());
        }

        [Fact]
        public void FlyKatcherCatchesTheFlyAndPaysTheBetTimesTheMultiplierLanded()
        {
            Session session = StartMiniGame(1);
            // Stage 2 is the Fly Katcher minigame, with the main game hidden.
            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.False(Active("Main"));
            Assert.Equal("KATCH A FLY!", Text("KatchAFly"));
            Assert.Equal("FLY KATCHER", Text("TitleShadow"));

            // Choosing Fly2 puts it on the chopstick and spins the multiplier wheel. The 6 s wait
            // lets the wheel stop.
            Run(session, "click FlyKatcherInfo", "click Fly2", "wait 6");
            KK_FlyKatcher katcher = Engine.Find("MiniGame1").GetComponent<KK_FlyKatcher>();
            int result = Engine.Get<int>(katcher, "_wheelResult");
            int slot = Engine.Get<int>(katcher, "_stoppingIndex");
            Assert.Equal(Engine.Find("Chopstick").transform, Engine.Find("Fly2").transform.parent);
            // The landed result must be the multiplier at the slot the wheel stopped on.
            Assert.Equal(result, Engine.Get<int[]>(katcher, "_spinnerMultipliers")[slot]);
            // Six slots of 60 degrees, so slot 3 should sit at 180 degrees, within 1.5 degrees
            // either way.
            Assert.InRange(Mathf.DeltaAngle(slot * 60f, Engine.Find("Magnifier").transform.localEulerAngles.z), -1.5f, 1.5f);
            // The prize is the 500 line bet times the multiplier, e.g. x4 shows 2000 formatted.
            Assert.Equal(IG_CreditManager.FormatCurrency(500 * result), Text("MiniGame1/Lower/AmountWon"));

            // After 3 s more the minigame hands back to the main game and its win reaches the
            // credit.
            Run(session, "wait 3");
            Assert.Equal(500 * result, IGB_GameStageHandler.GetAmountWonOnFeature());
            Assert.Equal(1000000 - 5000 + 500 * result, IG_CreditManager.Credit);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main"));
            Assert.False(Active("MiniGame1"));
        }

        [Fact]
        public void FightKlubAddsTheMultiplierOfEveryMoveWonOverThreeMoves()
        {
            // One ForceFightKlub click gives 1, the loss, as the dev-tools test shows. Two clicks
            // give 2, so every move wins, as the sum below assumes.
            Session session = StartMiniGame(2, "click FightKlubInfo", "click ForceFightKlub", "click ForceFightKlub");
            KK_FightKlub fight = Engine.Find("MiniGame2").GetComponent<KK_FightKlub>();
            // Three of the five move wheels are shown, the first three at the start.
            Assert.Equal(new byte[] { 0, 1, 2 }, Engine.Get<byte[]>(fight, "_visibleWheels"));
            // Move5 is index 4 in the multipliers 2, 4, 6, 10 and 15.
            Assert.Equal("x15", Text("Move5/Multiplier"));
            Assert.True(Active("SpeechBubble"));

            int won = 0;
            for (int pick = 0; pick < 3; pick++)
            {
                // The first visible wheel is picked each time, so the sum follows whichever wheel
                // has taken that place.
                byte move = Engine.Get<byte[]>(fight, "_visibleWheels")[0];
                // Worked: picking moves 0, 1 and 2 would win 500 x (2 + 4 + 6) = 6000.
                won += 500 * new[] { 2, 4, 6, 10, 15 }[move];
                Run(session, "click Move" + (move + 1), "wait 1");
                // The speech bubble goes once a move is picked.
                Assert.False(Active("SpeechBubble"));
                Run(session, "wait 5");
            }
            Assert.Equal("YOU WIN!", Text("EndText"));
            // The end screen formats the total with the second argument of FormatCurrency set to
            // false.
            Assert.Equal(IG_CreditManager.FormatCurrency(won, false), Text("EndWonAmount"));
            Assert.Equal(won, IGB_GameStageHandler.GetAmountWonOnFeature());

            Run(session, "wait 4");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(1000000 - 5000 + won, IG_CreditManager.Credit);
            Assert.False(Active("MiniGame2"));
        }

                [Fact]
        public void LiveFlyKatchersWheelIsTheServersAndStopsOnItsPick()
        {
            // Seed 145: the first spin starts Fly Katcher; the server's wheel (x1 to x6) stops on x6.
            PlayLive("QuaroTra", 145, (session, player) =>
            {
                // Seven seconds bring in the minigame. Fly2 is caught, and 6 s let the
                // server-chosen wheel stop.
                Run(session, "click Spin", "wait 7", "click FlyKatcherInfo", "click Fly2", "wait 6");
                KK_FlyKatcher katcher = Engine.Find("MiniGame1").GetComponent<KK_FlyKatcher>();
                // In live play the wheel reads x1 to x6 in order, so index 5 is x6.
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Engine.Get<int[]>(katcher, "_spinnerMultipliers"));
                Assert.Equal(5, Engine.Get<int>(katcher, "_stoppingIndex"));
                Assert.Equal("Wheel Result: 6", Text("MiniGame1/Lower/WheelResult"));

                Run(session, "wait 3");
                Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
                // The server's record is back at stage 0 and has won 6 x 100. Its cash must equal
                // the scene's credit.
                Assert.Equal((0, 6 * 100), (player.Stage, player.MiniWon));
                Assert.Equal(player.Cash, IG_CreditManager.Credit);
            });
        }

        [Fact]
        public void LiveFightKlubShowsTheServersWheelsAndEndsAfterThreeMoves()
        {
            // Seed 27: the first spin starts Fight Klub; the moves picked (Move1, Move4, Move1) win x1, lose, win x1.
            PlayLive("QuaroTra", 27, (session, player) =>
            {
                // Move5 shows x8 here, not the x15 of the local table, so the server supplies the
                // wheels' multipliers.
                Run(session, "click Spin", "wait 7", "click FightKlubInfo", "wait 1");
                KK_FightKlub fight = Engine.Find("MiniGame2").GetComponent<KK_FightKlub>();
                Assert.Equal("x8", Text("Move5/Multiplier"));
                // The picked wheel goes and a hidden one takes its place, as the server says.
                Run(session, "click Move1", "wait 6");
                // Wheel 0 was picked and hidden wheel 3 took its place, while wheels 1 and 2
                // stayed where they were.
                Assert.Equal(new byte[] { 3, 1, 2 }, Engine.Get<byte[]>(fight, "_visibleWheels"));
                for (int pick = 1; pick < 3; pick++)
                {
                    // As above, the wheel now first in the visible list is the one picked.
                    Run(session, "click Move" + (Engine.Get<byte[]>(fight, "_visibleWheels")[0] + 1), "wait 6");
                }
                // Two wins of x1 at 100 each make 200, and the lost move adds nothing.
                Assert.Equal(IG_CreditManager.FormatCurrency(200, false), Text("EndWonAmount"));

                Run(session, "wait 4");
                Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
                Assert.Equal((0, 200), (player.Stage, player.MiniWon));
                Assert.Equal(player.Cash, IG_CreditManager.Credit);
            });
        }

        [Fact]
        public void ForcedBigWinFliesItsWordsAndTheAmountAndATapDismissesIt()
        {
            // ForceMedium forces the medium big win, which the next asserts find up and in the
            // big-win state after 3 s.
            Session session = Start("click ForceBigWin", "click ForceMedium", "wait 3");

            Assert.True(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
            // The three text meshes are read in hierarchy order: the two words, then the formatted
            // amount.
            Assert.Equal(new[] { "MEGA", "WIN!", "£13.37" }, Engine.Find("MediumWin").GetComponentsInChildren<TextMesh>().Select(t => t.text));
            Assert.True(Active("BigWinCoins1"));

            // One tap ends the presentation at once, and 0.1 s is enough for the coins and the
            // state to go.
            Run(session, "click DismissBigWin", "wait 0.1");
            Assert.False(Active("MediumWin"));
            Assert.False(Active("BigWinCoins1"));
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
        }

        [Fact]
        public void PaytableShowsTheWinsAndBothMinigamesPrizes()
        {
            Session session = Start("click Paytable", "wait 0.1");
            Assert.Equal(GameState.PAYTABLE, IG_MainGame.GetCurrentState());
            // Symbol A pays x200 for five, x50 for four and x10 for three of a kind.
            Assert.Equal("x5 pays x200\nx4 pays x50\nx3 pays x10", Text("PaysA"));
            Assert.False(Active("WinsTab/Active"));

            Run(session, "click NextPage");
            Assert.Equal("x5 pays up to x25\nx4 pays up to x15\nx3 pays up to x10\nx2 pays up to x6\n", Text("FlyKatcherPage/Content"));
            Run(session, "click FightKlubTab");
            // The three largest move multipliers, as three moves won.
            Assert.Equal("x5 pays up to x31\nx4 pays up to x25\nx3 pays up to x20\nx2 pays up to x16\n", Text("FightKlubPage/Content"));

            Run(session, "click ClosePaytable");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main"));
        }

        [Fact]
        public void ExitAsksToLeaveStayReturnsAndLeaveLoadsTheLobby()
        {
            Session session = Start("click Exit");
            // Exit uses its own panel, not the shared message box.
            Assert.False(Active("MessageBox/Panel"));
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal("Are you sure you want to leave?", Text("ExitPanel/Text"));

            // Stay leaves the exit state and hides the panel. Leave loads the lobby scene
            // "mainMenu".
            Run(session, "click Stay", "wait 1");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.False(Active("ExitPanel"));

            Run(session, "click Exit", "click Leave", "wait 1");
            Assert.Equal("mainMenu", Engine.LoadedScene);
        }

        [Fact]
        public void DevToolsHideAndShowAndSetTheirForces()
        {
            // The first click on DevToolsButton hides the dev tools, and the second shows them
            // again.
            Session session = Start("click DevToolsButton");
            Assert.False(Active("DevTools"));

            Run(session, "click DevToolsButton");
            Run(session, Force(13));
            Run(session, "click ForceFightKlub");
            // The button shows "M 1" while the reel manager's force value is 11.
            Assert.Equal("Force\nM 1", Text("ForceResults/Active"));
            Assert.Equal(11, IG_ReelManager.ForceValue);
            // One ForceFightKlub click labels the loss and sets the static force to 1.
            Assert.Equal("Force\nLoss", Text("ForceFightKlub/Active"));
            Assert.Equal(1, KK_FightKlub.ForceValue);
        }

        [Fact]
        public void IdleScenePulsesTheSpinButtonDriftsTheCloudsAndTheKidStretchesWhenTapped()
        {
            Session session = Start("click Kid");
            // A tap plays FALL or IDLE3_STRETCH on the kid, so either is accepted.
            Assert.Contains(Animation("Kid"), new[] { "FALL", "IDLE3_STRETCH" });
            Run(session, "wait 2");
            // Two seconds later the kid has gone back to IDLE2.
            Assert.Equal("IDLE2", Animation("Kid"));

            // After 12 s idle the spin button is mid-pulse and the clouds have drifted from their
            // start.
            Run(session, "wait 12");
            Assert.NotEqual(Vector3.one, Engine.Find("Spin").transform.localScale);
            Assert.NotEqual(Vector3.zero, Engine.Find("Clouds1").transform.localPosition);
            // Hidden and shown mid-pulse, the button still ends the pulse at its own scale.
            Engine.Find("Spin").SetActive(false);
            Engine.Find("Spin").SetActive(true);
            Run(session, "click BetUp", "wait 0.1");
            // Pressing BetUp ends the pulse. The button must be back at scale one even after the
            // disable and enable.
            Assert.Equal(Vector3.one, Engine.Find("Spin").transform.localScale);

            // Losing focus all but stops game time, and regaining it restores the time scale to 1.
            Engine.SendMessage(Engine.Find("Dev"), "OnApplicationFocus", false);
            Assert.True(Time.timeScale < 0.001f);
            Engine.SendMessage(Engine.Find("Dev"), "OnApplicationFocus", true);
            Assert.Equal(1f, Time.timeScale);
        }

        [Theory]
        // ForceFightKlub: 1 loses, 2 wins. A loss adds nothing and lands on a red segment.
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void FightKlubMoveLandsOnASegmentOfItsOutcome(int force, bool win)
        {
            // The force is set after the info screen closes and before a move is picked.
            Session session = StartMiniGame(2, "click FightKlubInfo", "wait 1");
            KK_FightKlub.ForceValue = force;
            Run(session, "click Move3");
            // The pick is read only once the move's wheel has stopped.
            WaitForStop(session, "Move3/Wheel");
            Run(session, "wait 0.5");

            KK_FightKlubPick pick = Engine.Find("Move3").GetComponent<KK_FightKlubPick>();
            // Twelve segments of 30 degrees. A win must stop on a segment listed in _winningIDs
            // and a loss on one that is not.
            int segment = Engine.Get<int>(pick, "_stoppingIndex");
            Assert.Equal(win, Engine.Get<int[]>(pick, "_winningIDs").Contains(segment));
            Assert.InRange(Mathf.DeltaAngle(segment * 30f, Engine.Find("Move3/Wheel").transform.localEulerAngles.z), -1.5f, 1.5f);
            // Move3 is index 2, multiplier 6, so a win pays 500 x 6 = 3000.
            Assert.Equal(win ? 500 * 6 : 0, IGB_GameStageHandler.GetAmountWonOnFeature());
            Assert.Equal(win, Active("Move3/Wheel/WinningFlash"));
            // The opponent falls on a won move and high-kicks on a lost one.
            Assert.Equal(win ? "FALL" : "HIGHKICK", Animation("Jerk"));
        }

        [Theory]
        // Jackpot: 8 s and three coin showers; large: 5 s and two; small: 2 s and none.
        [InlineData("ForceJackpot", "JackpotWin", 8f, 3)]
        [InlineData("ForceLarge", "LargeWin", 5f, 2)]
        [InlineData("ForceSmall", "SmallWin", 2f, 0)]
        public void BigWinLastsAndShowersCoinsByItsStage(string force, string banner, float seconds, int showers)
        {
            Session session = Start("click ForceBigWin", "click " + force, "wait 1.5");
            // BigWinCoins1 to 3 are counted 1.5 s in, e.g. 3 for the jackpot and 0 for small.
            Assert.Equal(showers, Enumerable.Range(1, 3).Count(i => Active("BigWinCoins" + i)));

            // After this wait the banner has been up for its length minus 0.2 s, e.g. 1.5 + 6.3 =
            // 7.8 s for the jackpot.
            Run(session, Wait(seconds - 1.7f));
            Assert.True(Active(banner));
            // Another 0.4 s brings the total to its length plus 0.2 s, e.g. 8.2 s, and by then the
            // banner has gone.
            Run(session, "wait 0.4");
            Assert.False(Active(banner));
        }
    }
}
