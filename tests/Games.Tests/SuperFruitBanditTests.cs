using System.Linq;
using Backend;
using Host;
using LordeLix.IGCommon_2_48;
using LordeLix.SuperFruitBandit;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// SuperFruitBandit's jobs through its scene as the host builds it, then the rules they rest
    /// on: the gamble wheels' outcomes, the wheel lapper's trail and prizes, and the big-win
    /// banners' times.
    /// </summary>
    public class SuperFruitBanditTests
    {
        /// <summary>
        /// The scene after the welcome box is closed, with no forced reels and a seeded IG_Random.
        /// ForceResults runs None, Loss, 9, 10, J, Q, K, A, Free, Wild, S 1, S 2, JP, M 1.
        /// </summary>
        static Session Start(params string[] commands)
        {
            // Each ForceResults click steps one label along the list above from None. Force(3)
            // lands on 10, Force(8) on Free, Force(9) on Wild and Force(13) on M 1.
            return StartAfterASecond("SuperFruitBandit", commands);
        }

        static float Volume(string source)
        {
            // Reads the private AudioSource field named by source on the Themes object's
            // PSFB_ThemeManager. The tests then tell which theme is heard by its volume, 1 for the
            // one playing and 0 for one muted.
            return Engine.Get<AudioSource>(Engine.Find("Themes").GetComponent<PSFB_ThemeManager>(), source).volume;
        }

        /// <summary>A win of 10s on every line (500 line bets) with gamble above 5 bets: the gamble screen is up, its info panel closed.</summary>
        static Session StartGamble(params string[] commands)
        {
            // Gamble above 5 bets sets the threshold the spin's win is measured against. The
            // forced win of 250000 (50 line bets on each of 10 lines at 500) is above it, so the
            // spin opens the gamble with that stake, shown as £2500.00.
            Session session = Start("click GambleAmount", "click GambleAbove5");
            Run(session, Force(3));
            // Three seconds let the reels stop and the gamble screen come up. The GambleInfo click
            // closes the info panel it opens with, and 1.5 seconds let that close before the
            // caller's commands run.
            Run(session, "click Spin", "wait 3", "click GambleInfo", "wait 1.5");
            Run(session, commands);
            return session;
        }

        /// <summary>Five MG1 on every line: the wheel lapper is up after the curtains.</summary>
        static Session StartLapper()
        {
            // Force(13) lands on M 1, and five of them on every line start minigame 1 as stage 2.
            // The five-second wait covers the curtains before the lapper takes input.
            Session session = Start(Force(13));
            Run(session, "click Spin", "wait 5");
            return session;
        }

        /// <summary>
        /// Force(9) lands on Wild. After 4.5 seconds the first win line is shown: Row1 of reel 1
        /// lies off it and is dimmed grey, while Row2 on it stays white.
        /// </summary>
        [Fact]
        public void SpinPaysTheForcedLinesAndDimsTheSymbolsOffTheLineShown()
        {
            Session session = Start(Force(9));
            Run(session, "click Spin", "wait 4.5");

            // Five Wilds on all 10 lines: 10 x 1000 line bets of 500; the Wild reacts fullscreen.
            Assert.Equal(5000000, IG_LastWinData.totalWin);
            // Only the spin's cost of 5000 (500 on each of 10 lines) is taken before the win is
            // added: 1000000 - 5000 + 5000000.
            Assert.Equal(1000000 - 5000 + 5000000, IG_CreditManager.Credit);
            Assert.True(Engine.Find("WildReactor").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Win"));
            Assert.True(Active("WinLine1/Line1"));
            Assert.Equal(Color.grey, Engine.Find("Reel1/Row1").GetComponentInChildren<SpriteRenderer>().color);
            Assert.Equal(Color.white, Engine.Find("Reel1/Row2").GetComponentInChildren<SpriteRenderer>().color);
        }

        [Fact]
        public void BetAndLinesStepUpAndDown()
        {
            // Two steps up and one down leave the bet at 600, and two LinesDown clicks take the
            // lines from 10 to 8. The total bet shown is 600 × 8 = 4800, or £48.00.
            Start("click BetUp", "click BetUp", "click BetDown", "click LinesDown", "click LinesDown");

            Assert.Equal(600, IG_BetManager.CurrentBet);
            Assert.Equal(8, IG_LineManager.GetActiveWinLines());
            Assert.Equal("£48.00", Text("Bar/TotalBet"));
        }

        [Fact]
        public void AutospinOpensItsPanelAndRunsTheSpinsChosen()
        {
            // After 0.6 seconds the autospin panel is open, its close label shows and the spin
            // button shows its start-autospin face.
            Session session = Start("click Autospin", "wait 0.6");
            Assert.True(Active("AutospinContent"));
            Assert.True(Active("Autospin/CloseLabel"));
            Assert.True(Active("Spin/StartAutoActive"));

            // LossUp sets a loss limit, which autospin needs before it starts. One second in, the
            // first of the ten spins is under way, so both count texts read x9.
            Run(session, "click LossUp", "click Spins10", "click StartAutospin", "wait 1");
            Assert.True(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
            Assert.Equal("x9", Text("AutospinCount"));
            Assert.Equal("x9", Text("AutospinCountShadow"));
            Assert.True(Active("Spin/StopAutoActive"));
        }

        [Fact]
        public void FreeSpinsSwapTheBarAndTheFruitsAndPlayTheirTheme()
        {
            // Force(8) lands on Free. The spin's win raises a big-win banner, which DismissBigWin
            // closes, and two seconds let free spins begin.
            Session session = Start(Force(8));
            Run(session, "click Spin", "wait 3", "click DismissBigWin", "wait 2");

            // Five Scatters on each of the 10 lines: 10 x 20 free spins.
            Assert.Equal(200, IG_FreeSpinManager.FreeSpins);
            Assert.Equal("x200", Text("FreeSpinsCount"));
            Assert.True(Active("Cherry/CherryFreeSpins"));
            Assert.False(Engine.Find("Cherry").GetComponent<SpriteRenderer>().enabled);
            Assert.True(Active("Spin/FreeSpinActive"));
            Assert.False(Active("GambleOptions"));
            Assert.Equal(0f, Volume("_mainThemeSource"));
            Assert.Equal(1f, Volume("_freeSpinsLoopSource"));
        }

        [Fact]
        public void GambleOnRedsWinsTwiceTheStakeAndShowsTheCardLanded()
        {
            Session session = StartGamble();
            Assert.Equal(GameState.GAMBLE, IG_MainGame.GetCurrentState());
            Assert.Equal("£2500.00", Text("Gamble/Stake"));
            Assert.False(Active("Main"));

            // One ForceGamble click forces the Reds bet to win. A colour bet pays twice the stake,
            // so the spin to win reads 2 × £2500.00.
            Run(session, "click Reds", "click ForceGamble", "click GambleSpin");
            Assert.Equal("£5000.00", Text("SpinToWin"));
            Run(session, "wait 4");
            Assert.Equal("£5000.00", Text("WinMessage/AmountWon"));
            // The landed card must be one of the red cards in this set, since the Reds bet was
            // won.
            Assert.Contains(Engine.Find("LastResults/Panel/Last1").GetComponent<SpriteRenderer>().sprite.name, new[] { "2D", "5D", "8D", "3H", "6H", "9H" });

            Run(session, "wait 6");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // After the win message clears, the doubled stake is paid: 1000000 - 5000 + 2 ×
            // 250000.
            Assert.Equal(1000000 - 5000 + 500000, IG_CreditManager.Credit);
            Assert.False(Active("Gamble"));
        }

        [Fact]
        public void GambleInfoPanelClosesOnOneClick()
        {
            // GambleInfoButton reopens the info panel. One GambleInfo click and 1.5 seconds close
            // it while the game stays in GAMBLE.
            StartGamble("click GambleInfoButton", "wait 0.6", "click GambleInfo", "wait 1.5");
            Assert.False(Active("GambleInfo"));
            Assert.Equal(GameState.GAMBLE, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void GambleOffHoldsTheWinOnTheGambleButton()
        {
            // With the Above 5 threshold chosen, clicking GambleOn turns gamble off, so
            // GambleEnabled is 0 and GambleOff shows with its message.
            Session session = Start("click GambleAmount", "click GambleAbove5", "click GambleOn", "wait 0.2");
            Assert.Equal(0, IG_GambleManager.GambleEnabled);
            Assert.True(Active("GambleOff"));
            Assert.Equal("Your set Gamble amount is gamble none.", Text("Bar/AlphaMessage"));

            // The same forced 10s win as StartGamble now stays on stage 0. It is held on the
            // gamble button's label as £2500.00 instead of opening the gamble.
            Run(session, Force(3));
            Run(session, "click Spin", "wait 3");
            Assert.Equal(0, IGB_GameStageHandler.CurrentStage);
            Assert.False(IG_MainGame.IsStateActive(GameState.GAMBLE));
            Assert.Equal("Gamble\n£2500.00", Text("GambleButton/Active/Label"));
        }

        [Theory]
        // Lose: nothing back, the card lands outside the bet. Bob: the Bob wheel gives the
        // stake back (forced win on its spin).
        [InlineData(2, 1000000 - 5000)]
        [InlineData(3, 1000000 - 5000 + 250000)]
        public void GambleWheelPaysByItsOutcome(int forceClicks, int credit)
        {
            // Card5D bets on that single card. Two ForceGamble clicks force a loss and three force
            // the Bob wheel. The eight-second wait covers the wheel's spin.
            Session session = StartGamble("click Card5D");
            Run(session, Clicks("ForceGamble", forceClicks));
            Run(session, "click GambleSpin", "wait 8");
            if (forceClicks == 3)
            {
                Assert.True(PSFB_Gamble.IsBob());
                // The Bob wheel lights the spin button again for a second spin. Two more
                // ForceGamble clicks force that spin's win, which gives back the 250000 stake.
                Assert.True(Active("GambleSpin/Active"));
                Run(session, "click ForceGamble", "click ForceGamble", "click GambleSpin", "wait 8");
            }
            else
            {
                // On a loss the landed card is not the 5D that was bet on.
                Assert.NotEqual("5D", Engine.Find("LastResults/Panel/Last1").GetComponent<SpriteRenderer>().sprite.name);
            }
            // Four more seconds return the game to the main screen. A lost stake leaves only the
            // spin's 5000 cost taken.
            Run(session, "wait 4");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(credit, IG_CreditManager.Credit);
        }

        [Fact]
        public void AGambleResumedLiveOnTheBobWheelGivesTheStakeBackOrNothing()
        {
            // The server's player is placed on stage 1 with a stake of 1000 before the scene
            // starts. The resume answered in StartLive then brings the gamble back, already on the
            // Bob wheel.
            Server server = StartServer(SlotData.Load(SlotData.FindDataFolder("SuperFruitBandit")));
            Player player = server.Game.Players[""] = new Player { Cash = 50000, LineBet = 100, Lines = 10, Stage = 1, Stake = 1000, AmountWon = 1000,
                MiniFields = { ["Super_Fruit_Bandit_Gamble_Stage"] = new byte[] { 11 } } };
            Session session = StartLive("SuperFruitBandit", server);
            RemoveDownloads();
            Assert.True(PSFB_Gamble.IsBob());

            // Three seconds for the wheel, then one spin and twelve seconds for it to settle and
            // the result to come back from the server.
            Run(session, "wait 3", "click GambleSpin", "wait 12");
            // The server is stopped before its player is read, so the cash checked no longer
            // changes. The Bob wheel returns either the 1000 stake (51000) or nothing (50000), and
            // the host's credit must match the server's.
            server.Stop();
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Contains(player.Cash, new[] { 50000, 51000 });
            Assert.Equal(player.Cash, IG_CreditManager.Credit);
        }

        [Fact]
        public void WheelLapperPaysTheMultipliersLandedUntilATrap()
        {
            // Stage 2 is minigame 1, since the stage is the minigame's number plus one. The trail
            // starts on a START segment, and the bet shown is the 500 line bet, £5.00.
            Session session = StartLapper();
            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.Equal("START", Text("Segment1/SmallWin(Clone)/Multiplier"));
            Assert.Equal("£5.00", Text("CurrentBet"));

            Run(session, "click RollDie", "wait 7");
            int won = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
            Assert.True(won > 0);
            // The multiplier shown is the win over the 500 line bet: a win of 1500 reads x3.
            Assert.Equal("x" + won / 500, Text("CurrentMultiplier"));
            Assert.Equal(IG_CreditManager.FormatCurrency(won), Text("CurrentWin"));

            // Rolls go on while stage 2 holds, at most 30. The win is read before each roll, so
            // when the roll onto a trap ends the game, won holds what was collected before it,
            // which is what gets paid.
            for (int roll = 0; roll < 30 && IGB_GameStageHandler.CurrentStage == 2; roll++)
            {
                won = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
                Run(session, "click RollDie", "wait 7");
            }
            Run(session, "wait 5");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // Only the lapper's win is added to the spin's cost: 1000000 - 5000 + won.
            Assert.Equal(1000000 - 5000 + won, IG_CreditManager.Credit);
            Assert.False(Active("MiniGame1"));
        }

        [Fact]
        public void WheelLapperPlaysLiveOnTheServersTrailUntilATrap()
        {
            Session session = StartLiveMiniGame("SuperFruitBandit", 1, 5, out Server server);
            Player player = server.Game.Players[""];
            // The server's player starts in minigame 1 as five bonus symbols would start it. The
            // trail the client receives has four traps, its type 0 fields.
            Assert.Equal(4, IG_MiniGameClient.GetData<byte[]>("SFB_Fields_Types").Count(t => t == 0));
            // The loop follows the server's player, whose Stage is 0 once the lapper is over. It
            // is bounded at 30 rolls of eight seconds each.
            for (int roll = 0; roll < 30 && player.Stage != 0; roll++)
            {
                Run(session, "click RollDie", "wait 8");
            }
            Run(session, "wait 5");
            AssertMiniGamePaidLive(server, player);
        }

        [Fact]
        public void LapperTrailHasFourTrapsApartAndThreeBigWinsEarlyTheLastHidden()
        {
            StartLapper();
            byte[] types = IG_MiniGameClient.GetData<byte[]>("SFB_Fields_Types");
            int[] multipliers = IG_MiniGameClient.GetData<int[]>("SFB_Trail_Multipliers");

            // Type 0 fields are traps: exactly four of them, all on fields 7 to 18, with at least
            // one field between any two, as with traps on 8 and 10.
            int[] traps = Enumerable.Range(0, 20).Where(i => types[i] == 0).ToArray();
            Assert.Equal(4, traps.Length);
            Assert.All(traps, t => Assert.InRange(t, 7, 18));
            Assert.All(traps.Zip(traps.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 2));
            // Type 2 fields are the two big wins, with multipliers 10 and 20 in either order. Type
            // 3 is the single hidden win, on fields 1 to 15, with a multiple of 5 from 25 to 50
            // and a "?" label. Segment names count from 1, hence hidden + 1.
            Assert.Equal(new[] { 10, 20 }, Enumerable.Range(0, 20).Where(i => types[i] == 2).Select(i => multipliers[i]).OrderBy(m => m));
            int hidden = Enumerable.Range(0, 20).Single(i => types[i] == 3);
            Assert.InRange(hidden, 1, 15);
            Assert.True(multipliers[hidden] % 5 == 0 && multipliers[hidden] >= 25 && multipliers[hidden] <= 50);
            Assert.Equal("?", Text("Segment" + (hidden + 1) + "/HiddenWin(Clone)/Multiplier"));
            // Small wins alternate the count's two small multipliers (3 on even fields, 5 on odd).
            Assert.All(Enumerable.Range(0, 20).Where(i => types[i] == 1), i => Assert.Equal(i % 2 == 1 ? 5 : 3, multipliers[i]));
        }

        [Fact]
        public void ForcedBigWinShowsItsBannerAndATapDismissesIt()
        {
            // ForceBigWins opens the force menu. ForceMediumWin then shows the medium banner with
            // its fixed texts and closes the menu.
            Session session = Start("click ForceBigWins", "click ForceMediumWin", "wait 0.5");
            Assert.True(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
            Assert.Equal(new[] { "£13.37", "Mega", "Win!" }, Engine.Find("MediumWin").GetComponentsInChildren<TextMesh>().Select(t => t.text));
            Assert.False(Active("ForceBigWinMenu"));

            // A tap ends both the banner and the big-win state within 0.1 seconds.
            Run(session, "click DismissBigWin", "wait 0.1");
            Assert.False(Active("MediumWin"));
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
        }

        [Theory]
        // Jackpot: 8 s and a tap does not end it; any win 2 s; large 5 s.
        [InlineData("ForceJackpotWin", "JackpotWin", 8f)]
        [InlineData("ForceAnyWin", "AnyWin", 2f)]
        [InlineData("ForceLargeWin", "LargeWin", 5f)]
        public void BigWinBannerStaysForItsStagesTime(string force, string banner, float seconds)
        {
            // The wait stops 0.2 seconds short of the stage's time, so every banner is still up at
            // the tap, and only the jackpot outlasts the tap. For the jackpot: 7.8 s, tap, still
            // shown at 7.85 s, gone at 8.15 s.
            Session session = Start("click ForceBigWins", "click " + force, Wait(seconds - 0.2f));
            Run(session, "click DismissBigWin", "wait 0.05");
            Assert.Equal(banner == "JackpotWin", Active(banner));
            Run(session, "wait 0.3");
            Assert.False(Active(banner));
        }

        [Fact]
        public void PaytableShowsTheWinsAndTheLapperPrizesAndMufflesTheMusic()
        {
            // The paytable puts the game in PAYTABLE, hides the main screen and plays the gamble
            // theme source at full volume.
            Session session = Start("click Paytable", "wait 1");
            Assert.Equal(GameState.PAYTABLE, IG_MainGame.GetCurrentState());
            Assert.Equal("x5 pays x200\nx4 pays x50\nx3 pays x10", Text("PaysA"));
            Assert.Equal("=X20 free spins", Text("ExtraFreeSpins5"));
            Assert.False(Active("Main"));
            Assert.Equal(1f, Volume("_gambleThemeSource"));

            // The lapper tab lists the top prize for each count of MG1 and the mystery prize, and
            // it hides the wins page.
            Run(session, "click WheelLapperTab", "wait 0.5");
            Assert.Equal("5 x MG1: up to x50\n4 x MG1: up to x30\n3 x MG1: up to x20\n2 x MG1: up to x20", Text("LapperWins"));
            Assert.Equal("Mystery prize up to x50", Text("HighestMystery"));
            Assert.False(Active("WinsPage/Content"));

            // Closing the paytable brings back the main game, the main screen and the main theme's
            // volume.
            Run(session, "click ClosePaytable", "wait 1.5");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main"));
            Assert.Equal(1f, Volume("_mainThemeSource"));
        }

        [Fact]
        public void ExitAsksToLeaveStayReturnsAndLeaveLoadsTheLobby()
        {
            Session session = Start("click Exit");
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal("Are you sure you want to leave?", Text("ExitPanel/Text"));

            Run(session, "click Stay", "wait 1");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.False(Active("ExitPanel"));

            Run(session, "click Exit", "click Leave", "wait 1");
            Assert.Equal("mainMenu", Engine.LoadedScene);
        }

        [Fact]
        public void FlashDepositForcesTheDepositCRMOnAndOff()
        {
            // raised stays null until the event fires, so a missing event fails Assert.True. The
            // handler is taken off in finally because the event is static and would outlive the
            // test.
            bool? raised = null;
            System.EventHandler<PSFB_Event_DepositCRM> handler = (sender, e) => raised = e.isActive;
            PSFB_DepositCRMManager.DepositCRMChanged += handler;
            try
            {
                Session session = Start("click FlashDeposit");
                Assert.True(Active("DepositCRM"));
                Assert.True(raised);
                Assert.Equal("<color=blue>Force\nDeposit\nCRM</color>", Text("FlashDeposit/Active"));

                // A second click turns the forced deposit CRM off and raises the event again, with
                // false.
                Run(session, "click FlashDeposit");
                Assert.False(Active("DepositCRM"));
                Assert.False(raised);
            }
            finally
            {
                PSFB_DepositCRMManager.DepositCRMChanged -= handler;
            }
        }

        [Fact]
        public void AlphaMessageShadowFollowsTheMessage()
        {
            // BetUp takes the bet to 600, and the alpha message reports it as £6.00. The shadow
            // must copy both the message's text and its fading alpha.
            Start("click BetUp", "wait 0.5");
            Assert.Equal("Bet has been set to £6.00", Text("Bar/AlphaMessage"));
            Assert.Equal(Text("Bar/AlphaMessage"), Text("AlphaMessageShadow"));
            Assert.Equal(Engine.Find("Bar/AlphaMessage").GetComponent<TextMesh>().color.a, Engine.Find("AlphaMessageShadow").GetComponent<TextMesh>().color.a);
        }

        [Fact]
        public void DevToolsHideAndShowAndSetTheirForces()
        {
            // The first click hides the dev tools and sets its label to ON. The second click shows
            // them again.
            Session session = Start("click DevToolsButton");
            Assert.False(Active("DevTools"));
            Assert.Equal("DEV\nTOOLS\nON", Text("DevToolsButton"));

            // One Timescale click doubles time, and two more bring it back to 1.
            Run(session, "click DevToolsButton", "click Timescale");
            Assert.Equal(2f, Time.timeScale);
            Assert.Equal("Time\n2", Text("Timescale/Label"));
            Run(session, "click Timescale", "click Timescale");
            Assert.Equal(1f, Time.timeScale);

            // ForceFreeSpin grants one free spin and then hides its own button.
            Run(session, "click ForceFreeSpin");
            Assert.Equal(1, IG_FreeSpinManager.FreeSpins);
            Assert.False(Active("ForceFreeSpin"));
        }

        [Fact]
        public void LapperAndGambleForceButtonsStepTheirLabels()
        {
            // Two ForceDie clicks set a forced die of 2, shown on the button's label.
            Session session = StartLapper();
            Run(session, "click ForceDie", "click ForceDie");
            Assert.Equal("Force\n2", Text("ForceDie/Active"));

            // A new gamble session is built for the gamble force. Three clicks reach the 50/50
            // force, and a fourth returns to no force.
            session = StartGamble("click ForceGamble", "click ForceGamble", "click ForceGamble");
            Assert.Equal("Force\n50/50", Text("ForceGamble/Active"));
            Run(session, "click ForceGamble");
            Assert.Equal("No\nForce", Text("ForceGamble/Active"));
        }

        [Fact]
        public void ForcedDieMovesTheCollectorThatManyFields()
        {
            // Three ForceDie clicks force a roll of 3, so the collector moves from field 0 to
            // field 3.
            Session session = StartLapper();
            Run(session, Clicks("ForceDie", 3));
            Run(session, "click RollDie", "wait 7");
            Assert.Equal(3, IG_MiniGameClient.GetData<byte>("SFB_Current_Field_Idx"));
        }

        [Fact]
        public void SplashLoadsThemesPlayAndTheAppPausesOffFocus()
        {
            // Half a second in, the splash has a sprite, the main theme plays and the gamble theme
            // is silent.
            Start("wait 0.5");
            Assert.True(Engine.Find("SplashImage").GetComponent<UnityEngine.UI.Image>().sprite != null);
            Assert.Equal(1f, Volume("_mainThemeSource"));
            Assert.Equal(0f, Volume("_gambleThemeSource"));
            Assert.True(Active("Spin"));
            Assert.False(Active("MovingSpinButton"));

            // Losing focus drops the time scale to near zero, and regaining it restores 1.
            Engine.SendMessage(Engine.Find("Dev"), "OnApplicationFocus", false);
            Assert.True(Time.timeScale < 0.001f);
            Engine.SendMessage(Engine.Find("Dev"), "OnApplicationFocus", true);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
