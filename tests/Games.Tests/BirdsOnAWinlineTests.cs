/*
 * Drives the Birds on a Winline scene through ScenePlay sessions of clicks and waits, then checks
 * game state, credit, on-screen texts and object positions against what each feature should do.
 * Most tests force an outcome with ForceAndSpin and read back the minigame values that
 * IG_MiniGameClient holds. The live tests instead start a backend Server with a fixed seed and
 * compare its Player record with the scene. Some tests write private fields through Engine.Set and
 * call methods by SendMessage, so they can rerun a random generator from the same starting state
 * many times. Amounts are in hundredths of a pound: 500 shows as £5.00.
 */
using System.Linq;
using Backend;
using Host;
using LordeLix.BirdsOnAWinline;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// Birds on a Winline's jobs through its scene as the host builds it, then the rules they rest
    /// on: the bowl picker's outcomes, the dice and the lap's prizes, the big wins' timing.
    /// </summary>
    public class BirdsOnAWinlineTests
    {
        /// <summary>
        /// The scene after the welcome box is closed, with no forced reels and a seeded IG_Random.
        /// ForceResults clicks: 2 give five 9s, 13 the bowl picker, 14 the lap.
        /// </summary>
        static Session Start(params string[] commands)
        {
            // Every non-live test starts here, so each credit check below counts from the 1000000
            // this start leaves and takes off the 5000 a forced spin stakes.
            return ScenePlay.Start("BirdsOnAWinline", commands);
        }

        /// <summary>
        /// A row resting on the reels sits at about 0.3905; a row sent off screen sits above 2.
        /// </summary>
        static float Y(string path)
        {
            return Engine.Find(path).transform.localPosition.y;
        }

        [Fact]
        public void SpinCrushesTheBirdsFliesThemBackAndDarkensAWin()
        {
            // Two ForceResults clicks give five 9s, winning 10000, so credit is 1000000 - 5000 +
            // 10000 = 1005000. The winning symbol's sprite is then tinted gray.
            Session session = Start(ForceAndSpin(2, 4));
            Assert.Equal(10000, IG_LastWinData.totalWin);
            Assert.Equal(1000000 - 5000 + 10000, IG_CreditManager.Credit);
            Assert.Equal("9", Text("Main/Reels/Reel1/Row1/Symbol 9(Clone)"));
            Assert.Equal(0.3905f, Y("Main/Reels/Reel1/Row1"), 3);
            Assert.Equal(Color.gray, Engine.Find("Main/Reels/Reel1/Row1").GetComponentInChildren<SpriteRenderer>().color);

            // The next spin squeezes the reels onto the middle and sends the old birds off screen
            // before the new ones arrive: the results are not shown while the reels close. Each
            // reel reports its stop once.
            int stops = 0;
            // ReelHasStopped is static, so the handler is removed again below; otherwise it would
            // keep counting in later tests.
            System.Action stopped = () => stops++;
            IGB_SpinningReel.ReelHasStopped += stopped;
            // -1 clears the force, so this spin draws ordinary reels.
            IG_ReelManager.ForceValue = -1;
            // 0.15 s in, the gray tint is gone and the old symbol's Animator is in state 3. The
            // reels have moved in toward the middle and the Snake has shrunk, which is the
            // squeeze.
            Run(session, "click Spin", "wait 0.15");
            Assert.Equal(Color.white, Engine.Find("Main/Reels/Reel1/Row1").GetComponentInChildren<SpriteRenderer>().color);
            Assert.Equal(3, Engine.Find("Main/Reels/Reel1/Row1/Symbol 9(Clone)").GetComponent<Animator>().GetInteger("State"));
            Assert.True(Engine.Find("Main/Reels/Reel1").transform.position.x > -2f && Engine.Find("Snake").transform.localScale.x < 1f);
            // 0.22 s later the old row has flown off screen.
            Run(session, "wait 0.22");
            Assert.True(Y("Main/Reels/Reel1/Row1") > 2f);
            // After 3 s, each of the 5 reels has reported one stop, the rows are back at rest and
            // the Snake is at full size.
            Run(session, "wait 3");
            IGB_SpinningReel.ReelHasStopped -= stopped;
            Assert.Equal((GameState.MAIN_GAME, 5), (IG_MainGame.GetCurrentState(), stops));
            Assert.Equal(0.3905f, Y("Main/Reels/Reel1/Row1"), 3);
            Assert.Equal(1f, Engine.Find("Snake").transform.localScale.x, 3);
        }

        [Fact]
        public void BigWinShowsItsOverlayUntilTapped()
        {
            // This force ends in a big win, so the state waits on the AnyWin overlay, which shows
            // 10000 as £100.00.
            Session session = Start(ForceAndSpin(2, 1));
            Assert.Equal(GameState.BIG_WIN_ANIMATION, IG_MainGame.GetCurrentState());
            Assert.Equal(("Win!", "£100.00"), (Text("BigWins/AnyWin/Message"), Text("BigWins/AnyWin/Amount")));

            // One tap closes the overlay within 0.1 s and hands control back to the main game.
            Run(session, "click AnyWin", "wait 0.1");
            Assert.False(Active("BigWins/AnyWin"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void BowlPickerWinsAMultiplierThenCollects()
        {
            // Thirteen clicks force the bowl picker. The reels are hidden and the picker's info
            // panel waits to be closed.
            Session session = Start(ForceAndSpin(13, 5));
            Assert.Equal(GameState.MINI_GAME, IG_MainGame.GetCurrentState());
            Assert.False(Active("Main"));
            Assert.True(Active("PickerInfoPanel"));

            // One PickerForce click makes the first pick win; two clicks make it lose, as the loss
            // test shows.
            Run(session, "click PickerInfoPanel", "click PickerForce", "click LeftBowl", "wait 1");
            Assert.True(IGB_SoundManager.IsSFXPlaying("BOAW_MG1_BIRD_EAT_GULP"));
            Run(session, "wait 2.5");
            // Entry 0 of the picked bowls is the left bowl's multiplier.
            int won = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls")[0];
            Assert.Contains(won, new[] { 2, 3, 5, 10 });
            // The win is 500 times the multiplier: X5 gives 2500, shown as £25.00.
            string amount = IG_CreditManager.FormatCurrency(500 * won, false);
            Assert.Equal(("X" + won, "X" + won, amount, amount), (Text("Multiplier/MultiplierText"), Text("CurrentMultiplier"), Text("CurrentWin"), Text("Collected")));
            // After a win, the picked bowl is shown empty, the middle bowl can be picked next and
            // Collect is offered.
            Assert.True(Active("LeftBowl/Empty") && Active("MiddleBowl/Active") && Active("Collect/Active"));

            // Collect pays the feature win and brings the reels back; 1 s later the picker is gone
            // and credit is 1000000 - 5000 + 500 × multiplier.
            Run(session, "click Collect", "wait 0.5");
            Assert.Equal(500 * won, IGB_GameStageHandler.GetAmountWonOnFeature());
            Assert.True(Active("Main"));
            Run(session, "wait 1");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(1000000 - 5000 + 500 * won, IG_CreditManager.Credit);
            Assert.False(Active("BowlPicker"));
        }

        [Fact]
        public void LapMovesTheBirdUpATrailThenTheVultureEndsIt()
        {
            // Fourteen clicks force the lap. Before the first roll, spaces 2 and 7 show prizes of
            // X2 and X3.
            Session session = Start(ForceAndSpin(14, 6));
            Assert.Equal(GameState.MINI_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(("X2", "X3", "Spin the dice to start!"), (Text("Space2/Prize/Text"), Text("Space7/Prize/Text"), Text("StartText/Start")));

            // With one LapperForce click the dice shows 1. The bird lands on Space1, the total is
            // X1, worth £5.00, that space's highlight is fully opaque and Cloud1 has moved.
            Run(session, "click LapperInfoPanel", "click LapperForce", "click LapSpin", "wait 5");
            Assert.True(Active("Dice/Number1"));
            Assert.Equal(("X1", "£5.00"), (Text("TotalMultiplier"), Text("TotalWin")));
            Assert.Equal(Engine.Find("Space1").transform.position, Engine.Find("LapBird").transform.position);
            Assert.Equal(1f, Engine.Find("Highlight1").GetComponent<SpriteRenderer>().color.a);
            Assert.NotEqual(Vector3.zero, Engine.Find("Cloud1").transform.localPosition);

            // Three more clicks move the force on to a roll that brings the Vulture to its local
            // origin, which ends the lap. 2 s later the £5.00 win is shown, and 3.5 s after that
            // the reels are back.
            Run(session, "click LapperForce", "click LapperForce", "click LapperForce", "click LapSpin", "wait 6.5");
            Assert.Equal(Vector3.zero, Engine.Find("Vulture").transform.localPosition);
            Run(session, "wait 2");
            Assert.Equal("£5.00", Text("LapperWinMessage/Message/Amount"));
            Assert.Equal(500, IGB_GameStageHandler.GetAmountWonOnFeature());
            Run(session, "wait 3.5");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main") && !Active("Lapper"));
            Assert.Equal(1000000 - 5000 + 500, IG_CreditManager.Credit);
        }

        [Fact]
        public void DevToolsForceABigWinAndCycleTheMiniGameForces()
        {
            // The dev panel closes as soon as ForceLarge is clicked. The LargeWin overlay then
            // shows the forced amount.
            Session session = Start("click Forces");
            Assert.True(Active("ForcePanel"));
            Run(session, "click ForceLarge", "wait 0.1");
            Assert.False(Active("ForcePanel"));
            Assert.Equal(("Super Win!", "£13.37"), (Text("BigWins/LargeWin/Message"), Text("BigWins/LargeWin/Amount")));

            Run(session, "click LargeWin", "wait 0.1");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // The picker's info panel is left open here. Two PickerForce clicks turn the force
            // label to its lose setting.
            Run(session, ForceAndSpin(13, 5));
            Run(session, "click PickerForce", "click PickerForce");
            Assert.Equal("Force\nLose", Text("PickerForce/Active"));
        }

        [Fact]
        public void IdleLineMarkersPulseWithoutTheirNumbersUntilTheNextSpin()
        {
            // After 21 idle seconds the line markers pulse. Sampling every 0.05 s for 1 s finds a
            // largest scale above 1.2 while their numbers stay hidden.
            Session session = Start("wait 21");
            float largest = 0f;
            for (int i = 0; i < 20; i++)
            {
                Run(session, "wait 0.05");
                largest = Mathf.Max(largest, Engine.Find("LeftLines/Line3").transform.localScale.x);
            }
            Assert.True(largest > 1.2f);
            Assert.False(Active("LeftLines/Line3/Number") || Active("RightLines/Marker3/Number"));

            // A spin stops the pulse: scale goes back to 1 and the number shows again.
            Run(session, "click Spin", "wait 0.1");
            Assert.Equal(1f, Engine.Find("LeftLines/Line3").transform.localScale.x);
            Assert.True(Active("LeftLines/Line3/Number"));
        }

        [Fact]
        public void AFirstPickLossEndsThePickerWithNothing()
        {
            Session session = Start(ForceAndSpin(13, 5));
            // Two PickerForce clicks make the first pick, the right bowl, lose.
            Run(session, "click PickerInfoPanel", "click PickerForce", "click PickerForce", "click RightBowl", "wait 1.2");
            int[] bowls = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls");
            // A current pick of -1 marks the loss. The right bowl's slot holds 0, while the other
            // two bowls still reveal multipliers.
            Assert.Equal(-1, IG_MiniGameClient.GetData<int>("BirdsOnAWinline_Picker_Current_Pick"));
            Assert.Equal(0, bowls[2]);
            Assert.All(bowls.Take(2), b => Assert.Contains(b, new[] { 2, 3, 5, 10 }));
            // The left bowl is labelled with the multiplier it held, and nothing is paid.
            Assert.Equal("X" + bowls[0], Text("LeftBowl/Held"));
            Assert.True(Active("Multiplier/LoseText") && Active("RightBowl/Empty"));
            Assert.Equal(0, IGB_GameStageHandler.GetAmountWonOnFeature());

            Run(session, "wait 1");
            Assert.Equal("Better luck next time!", Text("Bar/AlphaMessage"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void ACollectFillsOneOtherBowlAndASecondPickAddsItsMultiplier()
        {
            Session session = Start(ForceAndSpin(13, 5));
            // The left bowl wins first, and 3.5 s lets its reveal finish before the collect
            // results are drawn.
            Run(session, "click PickerInfoPanel", "click PickerForce", "click LeftBowl", "wait 3.5");
            int first = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls")[0];
            GameObject picker = Engine.Find("BowlPicker");
            for (int i = 0; i < 20; i++)
            {
                // Each pass sets the two other bowls back to -1 before GenerateCollectResults, so
                // all 20 draws start from the same state. Each draw must fill exactly one of those
                // bowls with a multiplier and the other with 0.
                Engine.Set(picker.GetComponent<BOAW_MiniGame1>(), "_bowlResults", new[] { first, -1, -1 });
                Engine.SendMessage(picker, "GenerateCollectResults");
                int[] collected = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls");
                Assert.Equal(1, collected.Skip(1).Count(b => b > 0));
                Assert.Equal(1, collected.Skip(1).Count(b => b == 0));
            }

            // The results are reset once more so the middle bowl's pick draws fresh values.
            Engine.Set(picker.GetComponent<BOAW_MiniGame1>(), "_bowlResults", new[] { first, -1, -1 });
            Run(session, "click MiddleBowl", "wait 0.5");
            int[] bowls = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls");
            // The right bowl stays 0, and the second pick's multiplier adds to the first. For
            // example, 3 then 5 gives X8 and a feature win of 500 × 8 = 4000.
            Assert.Equal(new[] { first, bowls[1], 0 }, bowls);
            Assert.Equal(first + bowls[1], IG_MiniGameClient.GetData<int>("BirdsOnAWinline_Picker_Current_Pick"));
            Assert.Equal(500 * (first + bowls[1]), IGB_GameStageHandler.GetAmountWonOnFeature());
        }

        [Fact]
        public void ThePickerPlaysLiveAndItsSecondPickEndsItPaid()
        {
            // The server's first spin lands two MG1.
            Server server = StartServer(SlotData.Load(SlotData.FindDataFolder("BirdsOnAWinline")), 36);
            try
            {
                // Live, the stake is 1000 and the server's Player is the source of truth. During
                // the picker its stage is 2, and the multiplier shown is MiniWon / 100, so 300
                // shows X3.
                Session session = StartLive("BirdsOnAWinline", server);
                Run(session, "click Spin", "wait 10", "click PickerInfoPanel", "click LeftBowl", "wait 4");
                Player player = server.Game.Players[""];
                Assert.Equal((2, "X" + player.MiniWon / 100), (player.Stage, Text("PickerUI/CurrentMultiplier")));

                // The second pick ends the picker paid. The stage returns to 0 and the scene's
                // credit equals the server's cash.
                Run(session, "click MiddleBowl", "wait 6");
                Assert.Equal(IG_CreditManager.FormatCurrency(player.MiniWon, false), Text("PickerUI/CurrentWin"));
                Assert.Equal((0, GameState.MAIN_GAME), (player.Stage, IG_MainGame.GetCurrentState()));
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
        public void APickerLossLiveEmptiesTheBowlAndPaysNothing()
        {
            // Seed 3: the first bowl picked is empty.
            Session session = StartLiveMiniGame("BirdsOnAWinline", 1, 3, out Server server, 3);
            // After the loss the server puts the player back at stage 0 with nothing won, and cash
            // and credit stay at 50000.
            Run(session, "wait 3", "click PickerInfoPanel", "click LeftBowl", "wait 8");
            server.Stop();
            Player player = server.Game.Players[""];
            Assert.Equal(0, IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls")[0]);
            Assert.Equal((0, 0, 50000, 50000), (player.Stage, player.MiniWon, player.Cash, IG_CreditManager.Credit));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void TheFirstDiceRollNeverHitsGameOverAndASpotPrizeAddsItsMultiplier()
        {
            Session session = Start(ForceAndSpin(14, 6));
            GameObject dice = Engine.Find("Lapper/Dice");
            for (int i = 0; i < 30; i++)
            {
                // _isFirstSpin is set back to true before each of the 30 draws, so every draw
                // follows the first-roll rule: 1 to 4, and never the GameOver segment.
                Engine.Set(dice.GetComponent<BOAW_MiniGame2Dice>(), "_isFirstSpin", true);
                Engine.SendMessage(dice, "GenerateResult");
                byte roll = IG_MiniGameClient.GetData<byte>("BirdsOnAWinline_Lapper_DiceResult");
                Assert.InRange(roll, 1, 4);
                Assert.NotEqual(Segment.GameOver, BOAW_MiniGame2Lap.GetSegment(roll));
            }

            // Two force clicks give a roll of 2, which lands on a spot prize. The total becomes
            // X2, worth £10.00, and the spin button is active again because the lap goes on.
            Run(session, "click LapperInfoPanel", "click LapperForce", "click LapperForce", "click LapSpin", "wait 5");
            Assert.Equal(Segment.SpotPrize, BOAW_MiniGame2Lap.GetSegment(2));
            Assert.Equal(("X2", "£10.00"), (Text("TotalMultiplier"), Text("TotalWin")));
            Assert.True(Active("LapSpin/Active"));
        }

        [Fact]
        public void TheLapperPlaysLiveOnTheResumesWheelToItsEnd()
        {
            // The server's first spin lands two MG2; its sixth roll ends the lap.
            Server server = StartServer(SlotData.Load(SlotData.FindDataFolder("BirdsOnAWinline")), 27);
            try
            {
                Session session = StartLive("BirdsOnAWinline", server);
                Run(session, "click Spin", "wait 8", "click LapperInfoPanel");
                Player player = server.Game.Players[""];
                for (int roll = 0; roll < 6; roll++)
                {
                    // After each roll the bird's private _targetIndex must equal the first entry
                    // of the server's WheelIndex field.
                    Run(session, "click LapSpin", "wait 7");
                    Assert.Equal(player.MiniFields["BirdsOnAWinline_Lapper_WheelIndex"][0], Engine.Get<int>(Engine.Find("LapBird").GetComponent<BOAW_MiniGame2Bird>(), "_targetIndex"));
                }

                // The sixth roll ends the lap, and its message shows the server's MiniWon.
                Assert.Equal(IG_CreditManager.FormatCurrency(player.MiniWon, false), Text("LapperWinMessage/Message/Amount"));
                Run(session, "wait 6");
                Assert.Equal((0, GameState.MAIN_GAME), (player.Stage, IG_MainGame.GetCurrentState()));
                Assert.Equal(1000000 - 1000 + player.MiniWon, player.Cash);
                Assert.Equal(player.Cash, IG_CreditManager.Credit);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheJackpotOverlayIgnoresTapsForItsEightSeconds()
        {
            // The jackpot overlay is tapped at once yet is still up 7.5 s later; it is gone 1 s
            // after that.
            Session session = Start("click Forces", "click ForceJackpot", "click JackpotWin", "wait 7.5");
            Assert.True(Active("BigWins/JackpotWin"));
            Run(session, "wait 1");
            Assert.False(Active("BigWins/JackpotWin"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }
    }
}
