/*
 * Drives the Lumberjack Pots scene through ScenePlay. Each test starts a session, forces a reel
 * result with ForceAndSpin or plays a seeded live round with PlayLive, then feeds click and wait
 * commands. It checks static game state (IG_MainGame, IG_CreditManager, IG_FreeSpinManager,
 * IG_LastWinData) and which scene objects are active or what they say. Tests that spin again first
 * set IG_ReelManager.ForceValue to -1. The last tests send FabricateDemoResponse straight to the
 * tree pick and trap board, reading or setting private fields through Engine.Get and Engine.Set to
 * check the demo rules.
 */
using System.Linq;
using Host;
using LordeLix.IGCommon_2_48;
using LordeLix.LumberjackPots;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// Lumberjack Pots' jobs through its scene as the host builds it, then the rules they rest on:
    /// the tree pick's prizes, the trap board's moves and the big-win banners' taps.
    /// </summary>
    public class LumberjackPotsTests
    {
        /// <summary>
        /// The scene after the welcome box is closed, with no forced reels and a seeded IG_Random.
        /// ForceResults runs None, Loss, 9, 10, J, Q, K, A, Free, ..., M 1, M 2: 2 clicks give five
        /// 9s, 8 five scatters, 13 the tree pick, 14 the trap board.
        /// </summary>
        static Session Start(params string[] commands)
        {
            // The call names ScenePlay because this class's own Start hides the one imported with
            // using static, so an unqualified call here would call itself.
            return ScenePlay.Start("LumberjackPots", commands);
        }

        [Fact]
        public void SpinPaysTheLinesAndDarkensTheSymbolsUntilTheNextSpin()
        {
            Session session = Start(ForceAndSpin(2, 7));

            Assert.Equal(200000, IG_LastWinData.totalWin);
            // The credit starts at 1,000,000, loses the 5000 stake (ten lines at 500, as the
            // wild-line case states) and gains the 200,000 win: 1,195,000.
            Assert.Equal(1000000 - 5000 + 200000, IG_CreditManager.Credit);
            SpriteRenderer symbol = Engine.Find("Main/Reels/Reel1/Row1").GetComponentInChildren<SpriteRenderer>();
            Assert.Equal(Color.gray, symbol.color);

            IG_ReelManager.ForceValue = -1;
            // Clicking LargeWin first closes any large-win banner still up from the forced win;
            // the big-win test shows that this tap returns the game to MAIN_GAME.
            Run(session, "click LargeWin", "click Spin", "wait 0.2");
            Assert.Equal(Color.white, Engine.Find("Main/Reels/Reel1/Row1").GetComponentInChildren<SpriteRenderer>().color);
        }

        [Fact]
        public void FiveWildsPayTheWildLine()
        {
            Start(ForceAndSpin(9, 7));

            // Wild x5 on all 10 lines: 10 x 1000 line bets of 500, not the jackpot-payout of 5000.
            Assert.Equal(5000000, IG_LastWinData.totalWin);
        }

        [Fact]
        public void BetAndAutospinGoThroughTheFrameworkButtonsAndTheLineButtonPulses()
        {
            Session session = Start("click BetDown");
            Assert.Equal(480, IG_BetManager.CurrentBet);

            Run(session, "click Line1");
            // A line button shows its pressed state and its line at once; 2.5 s later it has moved
            // on to its Active state.
            Assert.True(Active("Main/Buttons/Line1/Pressed") && Active("Main/Buttons/Line1/Line"));
            Run(session, "wait 2.5");
            Assert.True(Active("Main/Buttons/Line1/Active"));

            // After 0.5 s autospin is in AUTOPLAY; after a further 40 s the game is back in
            // MAIN_GAME with autospin off.
            Run(session, "click Autospin", "click LossUp", "click Spins5", "click StartAutospin", "wait 0.5");
            Assert.Equal(GameState.AUTOPLAY, IG_MainGame.GetCurrentState());
            Run(session, "wait 40");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.False(IG_AutospinManager.AutospinActive);
        }

        [Fact]
        public void FreeSpinsTintTheBackground()
        {
            Start(ForceAndSpin(8, 7));

            Assert.True(IG_FreeSpinManager.FreeSpins > 0);
            Assert.Equal(new Color(0.5f, 0.6f, 1f), Engine.Find("Main/Background").GetComponent<SpriteRenderer>().material.color);
        }

        [Fact]
        public void TreePickPaysThePickedTreeThenReturnsThroughTheLogs()
        {
            Session session = Start(ForceAndSpin(13, 7));
            // Forced result 13 moves the stage handler to stage 2, and the tree pick screen
            // replaces the main screen.
            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.True(Active("TreePick"));
            Assert.False(Active("Main"));
            Assert.Equal("PICK A TREE TO BE CHOPPED", Text("TreePick/Instruction"));

            // A first click on a tree only selects it and asks for confirmation; a second click on
            // the same tree confirms the pick.
            Run(session, "click Tree2");
            Assert.Equal("PRESS AGAIN TO CONFIRM", Text("TreePick/Instruction"));
            Run(session, "click Tree2", "wait 6");
            LUPO_Minigame1ServerCommunication server = Engine.Find("TreePick").GetComponent<LUPO_Minigame1ServerCommunication>();
            // The banner shows money for a multiplier pick and the bare count for a free-spins
            // pick, which pays nothing and gives 15 spins; AmountWon 0 gives "YOU WIN 15".
            string prize = server.AmountWon > 0 ? IG_CreditManager.FormatCurrency(server.AmountWon, false) : "15";
            Assert.Equal("YOU WIN " + prize, Text("TreePick/Win"));
            Assert.True(Active("TreePick"));

            // Four seconds after the prize text the tree pick closes, and only the main-game state
            // is left active.
            Run(session, "wait 4");
            Assert.True(IG_MainGame.IsStateActive(GameState.MAIN_GAME) && !IG_MainGame.IsStateActive(GameState.MINI_GAME));
            Assert.True(Active("Main"));
            Assert.False(Active("TreePick"));
        }

        [Fact]
        public void TreePickFreeSpinsAreAddedToTheDemoFreeSpins()
        {
            Session session = Start(ForceAndSpin(13, 7));
            // Reseeding IG_Random right after the trigger makes the demo pick come out as the 15
            // free spins, which the next unforced spin reduces to 14.
            Seed(1);
            Run(session, "click Tree2", "click Tree2", "wait 10");
            Assert.Equal(15, IG_FreeSpinManager.FreeSpins);

            IG_ReelManager.ForceValue = -1;
            Run(session, "click Spin", "wait 7");
            Assert.Equal(14, IG_FreeSpinManager.FreeSpins);
        }

        [Fact]
        public void TrapBoardCollectsAFieldThenATrapEndsTheRound()
        {
            Session session = Start(ForceAndSpin(14, 7));
            Assert.True(Active("TrapBoard/Instructions/Page"));
            Assert.Equal(GameState.MINI_GAME_SPINNING, IG_MainGame.GetCurrentState());

            // Five trees pick the last paytable row: 3, 4, 5, trap, ...
            Run(session, "click TrapBoard/Instructions", "wait 1", "click ForceMove", "click ForceMove", "click TrapBoard/Wheel", "wait 12");
            // Each ForceMove click adds one to the forced move, and the count carries over, as in
            // the log-trap case, where three clicks then one more give moves of 3 and 4. Two
            // clicks here move the policeman to Field2, where the win reads 2000 at X4.
            Assert.Equal(IG_CreditManager.FormatCurrency(2000, false), Text("TrapBoard/CurrentWin"));
            Assert.Equal("X4", Text("TrapBoard/TotalMultiplier"));
            Assert.Equal(Engine.Find("TrapBoard/Field2").transform.localPosition, Engine.Find("TrapBoard/Policeman").transform.localPosition);
            Assert.True(Active("TrapBoard/Wheel/Active"));

            Run(session, "click TrapBoard/Wheel", "wait 11");
            // The second wheel spin hits a trap, which ends the round and keeps the 2000 already
            // collected; 3 s later the game is back in MAIN_GAME with the board hidden.
            Assert.Equal("YOU WIN " + IG_CreditManager.FormatCurrency(2000, false), Text("TrapBoard/TotalWin"));
            Run(session, "wait 3");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.False(Active("TrapBoard"));
        }

        [Fact]
        public void LiveATreesFreeSpinsShowAtOnceAndArePlayed()
        {
            // Seed 145: the first spin's two trees start the tree pick, as the main game's message says, and the tree holds free spins (5 for two trees).
            PlayLive("LumberjackPots", 145, (session, player) =>
            {
                Assert.Contains(IG_AlphaManager._alphaMessages, m => m.Gamestate == 9999 && m.Message.StartsWith("Two Trees from the left start the tree pick"));
                Run(session, "click Spin", "wait 7");
                Assert.Equal((2, 2), (player.Stage, player.BonusCount));
                Run(session, "click Tree2", "click Tree2", "wait 10");
                Assert.Equal("YOU WIN 5", Text("TreePick/Win"));
                // The pick's 5 free spins show at once on both the server's player and the client,
                // with the stage back at 0 and the game in FREE_SPIN.
                Assert.Equal((0, 5, 5), (player.Stage, player.FreeSpins, IG_FreeSpinManager.FreeSpins));
                Assert.True(IG_MainGame.IsStateActive(GameState.FREE_SPIN));

                int credit = player.Cash;
                Run(session, "click Spin", "wait 7");
                Assert.Equal(4, IG_FreeSpinManager.FreeSpins);
                // One free spin uses one of the five and adds exactly the server's AmountWon to
                // the credit taken before it, so the client's credit equals the server's cash.
                Assert.Equal(credit + player.AmountWon, IG_CreditManager.Credit);
                Assert.Equal(player.Cash, IG_CreditManager.Credit);
            });
        }

        [Fact]
        public void LiveTheTrapBoardMovesByTheServersWheelAndATrapEndsIt()
        {
            // Seed 22: the second spin starts the trap board; the wheel gives 3 (x3) then 4 (a trap).
            PlayLive("LumberjackPots", 22, (session, player) =>
            {
                Run(session, "click Spin", "wait 7", "click Spin", "wait 7", "click TrapBoard/Instructions", "wait 1", "click TrapBoard/Wheel", "wait 12");
                Assert.Equal(Engine.Find("TrapBoard/Field3").transform.localPosition, Engine.Find("TrapBoard/Policeman").transform.localPosition);
                Assert.Equal("X3", Text("TrapBoard/TotalMultiplier"));

                Run(session, "click TrapBoard/Wheel", "wait 14");
                Assert.Equal("YOU WIN " + IG_CreditManager.FormatCurrency(300, false), Text("TrapBoard/TotalWin"));
                Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
                // After the trap, client and server agree on a mini-game win of 300, and the
                // player's stage is back at 0.
                Assert.Equal((0, 300), (player.Stage, player.MiniWon));
                Assert.Equal(player.Cash, IG_CreditManager.Credit);
            });
        }

        [Fact]
        public void CaughtAtTheLogTrapThePolicemanFallsThenTheBeaverFixesTheLog()
        {
            Session session = Start(ForceAndSpin(14, 7));
            // Moves of 3 then 4 land the policeman on step 7, the log trap.
            Run(session, "click TrapBoard/Instructions", "wait 1");
            Run(session, Clicks("ForceMove", 3));
            Run(session, "click TrapBoard/Wheel", "wait 12", "click ForceMove", "click TrapBoard/Wheel", "wait 9");
            // BeaverFix starts between 9 and 11.3 s after the second wheel spin, after the
            // policeman's fall.
            Assert.False(IGB_SoundManager.IsSFXPlaying("BeaverFix"));

            Run(session, "wait 2.3");
            Assert.True(IGB_SoundManager.IsSFXPlaying("BeaverFix"));
        }

        [Fact]
        public void BigWinShowsItsBannerUntilTapped()
        {
            Session session = Start(ForceAndSpin(2, 5));
            Assert.Equal(GameState.BIG_WIN_ANIMATION, IG_MainGame.GetCurrentState());
            Assert.Equal(IG_CreditManager.FormatCurrency(200000, false), Text("BigWins/LargeWin/Text"));
            Assert.True(Engine.Find("BigWinCamera").GetComponent<Camera>().enabled);

            Run(session, "click LargeWin");
            Assert.False(Active("BigWins/LargeWin"));
            Assert.False(Engine.Find("BigWinCamera").GetComponent<Camera>().enabled);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void ForceBigWinShowsTheLargeBannerForItsTime()
        {
            Session session = Start("click ForceBigWin");
            Assert.Equal("£100.00", Text("BigWins/LargeWin/Text"));
            Run(session, "wait 5.5");
            Assert.False(Active("BigWins/LargeWin"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void ExitStayPaytableAndMute()
        {
            Session session = Start("click Exit", "wait 1.2");
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("ExitPanel"));
            Run(session, "click Stay", "wait 0.5");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.False(Active("ExitPanel"));

            Run(session, "click Paytable", "wait 0.5", "click NextPage");
            Assert.Equal(GameState.PAYTABLE, IG_MainGame.GetCurrentState());
            Assert.Equal("PAGE 2", Text("PaytableScreen/PageNumber"));
            Assert.StartsWith("x5 pays up to x15 <color=#8A0909FF>OR</color> 15 FREE SPINS\n", Text("PaytableScreen/TreePickPage/Content"));
            Run(session, "click NextPage");
            Assert.StartsWith("x5 pays up to x193\n", Text("PaytableScreen/TrapBoardPage/Content"));
            Run(session, "click ClosePaytable", "wait 0.5", "click Mute");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(IG_MainGame.Mute);
            Assert.True(Active("Main/Buttons/Mute/SoundOff"));
        }

        [Fact]
        public void IdleShowsTheBeaversAndTapsPlayOnce()
        {
            Session session = Start("wait 3");
            Assert.False(Active("Main/Beavers/Beaver1"));
            Run(session, "wait 12");
            Assert.True(Active("Main/Beavers/Beaver1") && Active("Main/Beavers/SmallBeaver"));

            Run(session, "click TapBeaver");
            Assert.True(Engine.Get<bool>(Engine.Find("TapBeaver").GetComponent<LUPO_BeaverTap>(), "_animPlaying"));
        }

        [Fact]
        public void TreePickShowsDistinctMultipliersOfItsRowAndPaysBetTimesThePick()
        {
            Start(ForceAndSpin(13, 7));
            GameObject screen = Engine.Find("TreePick");
            LUPO_Minigame1ServerCommunication server = screen.GetComponent<LUPO_Minigame1ServerCommunication>();
            // Fifty fabricated responses give the random demo draw many chances to hit both the
            // free-spins branch and the multiplier branch.
            for (int i = 0; i < 50; i++)
            {
                Engine.SendMessage(screen, "FabricateDemoResponse");
                Assert.Equal(4, server.Multipliers.Distinct().Count());
                Assert.Subset(new[] { 5, 6, 8, 10, 15 }.ToHashSet(), server.Multipliers.ToHashSet());
                if (server.CurrentFreeSpinsPick > 0)
                {
                    Assert.Equal((15, 0, 0), ((int)server.CurrentFreeSpinsPick, server.CurrentMultiplierPick, server.AmountWon));
                }
                else
                {
                    Assert.Contains(server.CurrentMultiplierPick, server.Multipliers);
                    // A multiplier pick pays the 500 bet times the pick, so a pick of 8 pays 4000;
                    // a free-spins pick instead gives 15 spins with no multiplier and no money.
                    Assert.Equal(500 * server.CurrentMultiplierPick, server.AmountWon);
                }
            }
        }

        [Fact]
        public void TrapBoardMovesStopAtTheLastFieldAndTrapsEndTheRound()
        {
            Start(ForceAndSpin(14, 7));
            GameObject screen = Engine.Find("TrapBoard");
            LUPO_Minigame2ServerCommunication server = screen.GetComponent<LUPO_Minigame2ServerCommunication>();
            LUPO_Minigame2Controller controller = screen.GetComponent<LUPO_Minigame2Controller>();

            server.FieldIndex = 12;
            // _forceValueMG fixes the demo wheel result: from field 12 a move of 6 would reach 18
            // but stops at 16, the last field, where pick 100 pays 500 × 100 = 50000 and ends the
            // game.
            LUPO_Minigame2Controller._forceValueMG = 6;
            Engine.SendMessage(screen, "FabricateDemoResponse");
            Assert.Equal((16, 6, 100, 500 * 100), ((int)server.FieldIndex, (int)server.Wheel, server.Pick, server.AmountWon));
            Assert.True(Engine.Get<bool>(controller, "_endGame"));

            // _endGame is cleared so that the next check shows the trap sets it again; field 1
            // plus a move of 2 reaches field 3, a trap.
            Engine.Set(controller, "_endGame", false);
            server.FieldIndex = 1;
            LUPO_Minigame2Controller._forceValueMG = 2;
            Engine.SendMessage(screen, "FabricateDemoResponse");
            Assert.Equal((3, 500 * 100), ((int)server.FieldIndex, server.AmountWon));
            Assert.True(Engine.Get<bool>(controller, "_endGame"));
        }

        [Fact]
        public void TheJackpotBannerIgnoresTaps()
        {
            Session session = Start();
            // The jackpot banner is started directly rather than by a spin; a click leaves it up,
            // and it closes on its own within 8.5 s.
            LUPO_BigWinMessages.StartWinAnimation(BigWinStages.JACKPOT_WIN);
            Run(session, "click JackpotWin");
            Assert.True(Active("BigWins/JackpotWin"));
            Run(session, "wait 8.5");
            Assert.False(Active("BigWins/JackpotWin"));
        }
    }
}
