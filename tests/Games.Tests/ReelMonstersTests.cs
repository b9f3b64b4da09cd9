/*
 * Drives the ReelMonsters scene through ScenePlay commands (clicks, waits, forced reel results and
 * forced minigame results) and checks credit, bet, game state, mixer snapshot, minigame data and
 * which scene objects are active. Each test calls Start first, which resets stored preferences,
 * builds the scene and closes the welcome box, so every test begins from the same point. Mix and
 * Component read state back through Engine helpers. The minigame tests read the trail and spinner
 * data from IG_MiniGameClient keys and replay it, working out the expected wins from the 500 line
 * bet.
 */
using System.Linq;
using Backend;
using Host;
using LordeLix.IGCommon_2_48;
using LordeLix.ReelMonsters;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// ReelMonsters' jobs through its scene as the host builds it, then the rules they rest on:
    /// the Swamp Thang trail, hops and prizes, Monster Munch's foods and bombs, the big-win times.
    /// </summary>
    public class ReelMonstersTests
    {
        /// <summary>
        /// The scene after the welcome box is closed, with no forced reels and wins paid straight
        /// to credit (gamble set to none) unless gamble is asked for, and a seeded IG_Random.
        /// ForceResults runs None, Loss, 9, 10, J, Q, K, A, Free, Wild, S 1, S 2, JP, M 1, M 2.
        /// </summary>
        static Session Start(bool gamble = false)
        {
            // Cleared before Build so preferences stored by an earlier test, such as bet or gamble
            // choice, cannot change this test's starting state.
            Engine.ResetPlayerPrefs();
            Session session = Build("ReelMonsters");
            // Closes the welcome box that Build leaves on screen; the starting state in the
            // summary assumes it is gone.
            Run(session, "click MessageBox");
            if (!gamble)
            {
                // Choosing none in the gamble amount menu sends wins straight to credit, which the
                // credit asserts rely on; Start(true) keeps gamble on, so a win reaches the GAMBLE
                // state instead.
                Run(session, "click GambleAmount", "click GambleNone");
            }
            return session;
        }

        /// <summary>The mixer snapshot the game last moved to ("Main" or "Menu").</summary>
        static string Mix()
        {
            // Reads the sound manager's private _masterChannel and then the mixer's
            // currentSnapshot field through Engine.Get, so the snapshot name can be checked
            // without any public accessor.
            AudioMixer mixer = Engine.Get<AudioMixerGroup>(IGB_SoundManager.instance, "_masterChannel").audioMixer;
            return Engine.Get<AudioMixerSnapshot>(mixer, "currentSnapshot").name;
        }

        /// <summary>
        /// Finds the object at a scene path and returns its component of type T; a wrong path fails
        /// inside Engine.Find or GetComponent, not in an assert.
        /// </summary>
        static T Component<T>(string path) where T : Component
        {
            return Engine.Find(path).GetComponent<T>();
        }

        [Fact]
        public void SpinPaysTheForcedLinesAndDimsTheSymbols()
        {
            Session session = Start();
            // Force(2) picks the third ForceResults entry, 9, because index 0 is None.
            Run(session, Force(2));
            Run(session, "click Spin", "wait 5");

            // 9 9 9 9 9 on all 10 lines: 10 x 40 line bets of 500.
            Assert.Equal(200000, IG_LastWinData.totalWin);
            // Starting credit 1000000, less the total bet of 5000 (10 lines of 500), plus the
            // 200000 win.
            Assert.Equal(1000000 - 5000 + 200000, IG_CreditManager.Credit);
            // The win symbol material is tinted grey while the win is shown.
            Assert.Equal(Color.grey, Engine.Get<Material>(Component<REMO_ReelSet>("Main/Reels"), "_winSymbolMaterial").color);
            // The middle row of the middle reel shows a 9, as the forced result requires.
            Assert.Equal("9", Engine.Find("Main/Reels/Reel3/Row2").GetComponentInChildren<TextMesh>().text);
        }

        [Fact]
        public void BetLinesAndAutospinRunThroughTheGamesButtons()
        {
            Session session = Start();
            // One BetUp moves the bet to 600 and one LinesDown drops to 9 lines; the half second
            // lets the autospin panel open.
            Run(session, "click BetUp", "click LinesDown", "click Autospin", "wait 0.5");

            Assert.Equal(600, IG_BetManager.CurrentBet);
            Assert.Equal(9, IG_LineManager.GetActiveWinLines());
            Assert.Equal(GameState.AUTOPLAY_PANEL, IG_MainGame.GetCurrentState());
            // While the autospin panel is open the mixer is on the Menu snapshot; starting
            // autospin returns it to Main.
            Assert.Equal("Menu", Mix());
            Assert.True(Active("Main/Buttons/Spin/StartAutoActive/Label"));
            Assert.True(Active("Main/Buttons/Autospin/Close"));

            Run(session, "click Spins10", "click LossUp", "click StartAutospin", "wait 0.5");

            Assert.Equal(GameState.AUTOPLAY, IG_MainGame.GetCurrentState());
            Assert.Equal("Main", Mix());
            // Either stop label, active or inactive, passes, since the test only needs the button
            // to have switched to stop.
            Assert.True(Active("Main/Buttons/Spin/StopAutoActive/Label") || Active("Main/Buttons/Spin/StopAutoInactive/Label"));
            Run(session, "wait 3");
            Assert.True(IG_AutospinManager.AutospinActive);
            // Credit below the starting 1000000 shows at least one autospin bet was taken.
            Assert.True(IG_CreditManager.Credit < 1000000);
        }

        [Fact]
        public void FreeSpinsShowTheCounterTheColoursAndTheFreeSpinButton()
        {
            Session session = Start();
            // Force(8) is the Free entry in ForceResults.
            Run(session, Force(8));
            Run(session, "click Spin", "wait 10");

            // Five scatters on each of the 10 lines: 20 free spins a line.
            Assert.Equal(200, IG_FreeSpinManager.FreeSpins);
            Assert.Equal("200", Text("Main/Reels/FreeSpins/FreeSpinsLeft"));
            Assert.True(Component<REMO_ReelSet>("Main/Reels").inFreeSpins);
            // A green channel of 0.6, to 3 decimal places, is the free spin tint of the reel
            // background.
            Assert.Equal(0.6f, Component<SpriteRenderer>("Main/Reels/Background").color.g, 3);
            Assert.True(Active("Main/Buttons/Spin/FreeSpinActive/free"));
        }

        [Fact]
        public void SwampThangHopsOverThePadsPaysThemAndEndsOnABlankPad()
        {
            Session session = Start();
            // Force(13) is M 1, which starts Swamp Thang as stage 2.
            Run(session, Force(13));
            Run(session, "click Spin", "wait 10");

            Assert.Equal(2, IGB_GameStageHandler.CurrentStage);
            Assert.True(Active("MiniGame1/Trail") && !Active("Main"));
            byte[] types = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Trail_Fields_Types");
            // Cloned so the expected prizes come from the multipliers as they were before any hop,
            // whatever the client later does with its own array.
            int[] multipliers = (int[])IG_MiniGameClient.GetData<int[]>("Reel_Monster_Slots_Trail_Trail_Multipliers").Clone();
            // Index of the first blank pad (type 0), where the walk ends; if none had type 0 it
            // would be -1, and First in the loop would find no step and throw.
            int trap = System.Array.FindIndex(types, t => t == 0);

            // Hops of up to 6 that step over the other blank pads and land on the first one.
            int position = 0, won = 0, face = 0;
            while (position != trap)
            {
                // The largest step from 6 down to 1 that does not pass the trap and lands either
                // on it or on a non-blank pad; for example from pad 0 with the trap at 10 and pad
                // 6 not blank it picks 6, then 4 from pad 6.
                int step = Enumerable.Range(1, 6).Reverse().First(s => position + s <= trap && (position + s == trap || types[position + s] != 0));
                // ForceDice cycles through 7 settings, so this many clicks moves from the current
                // face to the step; from face 6 to step 4 it is (4 - 6 + 7) % 7 = 5 clicks: 0, 1,
                // 2, 3, 4.
                Run(session, Clicks("ForceDice", (step - face + 7) % 7));
                face = step;
                // Twelve seconds cover the roll and the hop.
                Run(session, "click RollDice", "wait 12");
                position += step;
                // Each pad landed on pays the 500 line bet times its multiplier; blank pads carry
                // 0, so the last hop onto the trap adds nothing.
                won += 500 * multipliers[position];
                // The client keeps the pad index as a byte, so it is read back as one.
                Assert.Equal(position, IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Trail_Current_Field_Idx"));
            }

            Assert.Equal(won, IG_MiniGameClient.GetData<int>("MinigameState_AmountWon"));
            // Six seconds for the minigame to end and the stage to return to 0, the main game.
            Run(session, "wait 6");
            Assert.Equal(0, IGB_GameStageHandler.CurrentStage);
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main") && !Active("MiniGame1"));
        }

        [Fact]
        public void MonsterMunchPaysTheFoodAndEndsOnABomb()
        {
            Session session = Start();
            // Force(14) is M 2, which starts Monster Munch as stage 3.
            Run(session, Force(14));
            Run(session, "click Spin", "wait 10");

            Assert.Equal(3, IGB_GameStageHandler.CurrentStage);
            byte[] foods = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Spinner_Multipliers");
            // The top row's first multiplier label shows the smallest food multiplier.
            Assert.Equal("x" + foods.Min(), Text("MiniGame2/TopRow/Multiplier1"));

            // "Fries" is the lowest multiplier; "G/O" lands on a slot already eaten.
            Run(session, "click ForceFood", "click SpinWheel", "wait 12");
            // A single ForceFood click from no force gives the smallest food, so the win is 500
            // times that multiplier.
            Assert.Equal(500 * foods.Min(), IG_MiniGameClient.GetData<int>("MinigameState_AmountWon"));
            Assert.Equal(IG_CreditManager.FormatCurrency(500 * foods.Min()), Text("MiniGame2/AmountWon"));
            Assert.Equal("x" + foods.Min(), Text("MiniGame2/TotalMultiplier"));

            // Eight more clicks move the force on to the setting that lands on an eaten slot.
            Run(session, Clicks("ForceFood", 8));
            Run(session, "click SpinWheel", "wait 9.5");
            // The amount won is unchanged, so the bomb spin adds nothing and ends the game with
            // the win message.
            Assert.Equal(500 * foods.Min(), IG_MiniGameClient.GetData<int>("MinigameState_AmountWon"));
            Assert.True(Active("MiniGame2/WinMessage"));
            Run(session, "wait 6");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main") && !Active("MiniGame2"));
        }

        [Theory]
        [InlineData(1, "click RollDice")]
        [InlineData(2, "click SpinWheel")]
        public void SwampThangAndMonsterMunchPlayLiveToTheServersEnd(int number, string spin)
        {
            // Opens minigame number (1 or 2) against a Server whose player record tracks the stage
            // and winnings, so the client is compared with the server's figures rather than with
            // forced results.
            Session session = StartLiveMiniGame("ReelMonsters", number, 3, out Server server);
            Player player = server.Game.Players[""];
            // Turns continue until the server puts the player back on stage 0, capped at 20 so a
            // minigame that never ends fails rather than hangs.
            for (int turn = 0; turn < 20 && player.Stage != 0; turn++)
            {
                Run(session, spin, "wait 12");
                // After every turn the client's running amount must match the server's.
                Assert.Equal(player.MiniWon, IG_MiniGameClient.GetData<int>("MinigameState_AmountWon"));
            }
            Run(session, "wait 8");
            // The finished server and player go to the shared live payout check.
            AssertMiniGamePaidLive(server, player);
        }

        [Fact]
        public void ReturnFromGambleRunsTheTransitionAnimatorBackToTheReels()
        {
            // Gamble stays on, so the win from Force(3), the 10 entry, enters GAMBLE rather than
            // paying to credit.
            Session session = Start(true);
            Run(session, Force(3));
            Run(session, "click Spin", "wait 6");
            Assert.Equal(GameState.GAMBLE, IG_MainGame.GetCurrentState());

            // The animator's Begin and Ending states end in TransitionMiddle (camera to the reels)
            // and TransitionOver (back in the main game).
            Assert.Equal(Vector3.zero, Camera.main.transform.position);
            // Collect and its confirmation leave gamble; four seconds let the transition animator
            // run through both states back to Idle.
            Run(session, "click Collect", "click ConfirmCollect", "wait 4");

            Assert.True(Component<Animator>("StageHandler/Transition").GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // After the transition the camera sits at z -10 over the reels.
            Assert.Equal(new Vector3(0f, 0f, -10f), Camera.main.transform.position);
            Assert.True(Active("Main/Buttons/Spin/SpinActive"));
        }

        [Fact]
        public void BigWinShowsItsBannerUntilClicked()
        {
            Session session = Start();
            // The same forced 9 win as the first test: 200000, which is 40 times the total bet of
            // 5000.
            Run(session, Force(2));
            Run(session, "click Spin", "wait 4.5");

            // 40 times the total bet is a large win: "Monster Win!".
            Assert.True(Active("BigWins/LARGE_WIN"));
            Assert.Equal("MONSTER WIN!", Text("BigWins/LARGE_WIN/Message"));
            // Credits are pennies: 200000 shows as £2000.00.
            Assert.Equal("£2000.00", Text("BigWins/LARGE_WIN/Amount"));
            // A click on the banner hides it and ends BIG_WIN_ANIMATION.
            Run(session, "click LARGE_WIN", "wait 0.1");
            Assert.False(Active("BigWins/LARGE_WIN"));
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
        }

        [Fact]
        public void DevToolsForceABigWinTheStopDelayAndTheMinigameResults()
        {
            Session session = Start();
            // One ForceWin, two ForceSpinDelay, one ForceDice and two ForceFood clicks from the
            // unforced start.
            Run(session, "click ForceWin", "click ForceSpinDelay", "click ForceSpinDelay", "click ForceDice", "click ForceFood", "click ForceFood");

            Assert.Equal("£13.37", Text("BigWins/LARGE_WIN/Amount"));
            Assert.Equal("Delay: 8", Text("Dev/ForceSpinDelay/Active"));
            // Two ForceSpinDelay clicks give an 8 second stop delay on the reel set.
            Assert.Equal(8f, Component<REMO_ReelSet>("Main/Reels").spinDelayValue);
            Assert.Equal("Force\n1", Text("Dev/ForceDice/Active"));
            // Forced results are zero-based while labels are one-based: the label Force 1 stores
            // 0, and the second food setting, Cookie, stores 1.
            Assert.Equal(0, REMO_MF1_ForceResult.forcedResult);
            Assert.Equal("Force\nCookie", Text("Dev/ForceFood/Active"));
            Assert.Equal(1, REMO_MF2_ForceResult.forcedResult);

            // The reels stop only after the 8 s delay.
            Run(session, "click LARGE_WIN", "wait 0.2", "click Spin", "wait 7");
            // Seven seconds after the spin the reels are still spinning.
            Assert.True(IG_MainGame.IsStateActive(GameState.SPINNING_REELS));
            // Five seconds more, twelve in all, and the delayed stop has happened.
            Run(session, "wait 5");
            Assert.False(IG_MainGame.IsStateActive(GameState.SPINNING_REELS));
        }

        [Fact]
        public void ExitStayPaytableAndQuickDepositSwitchTheMix()
        {
            Session session = Start();
            // Exit moves the mixer to Menu; Stay returns to the main game and to Main.
            Run(session, "click Exit", "wait 0.2");
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal("Menu", Mix());
            Run(session, "click Stay", "wait 0.2");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal("Main", Mix());

            // The second paytable page holds the Swamp Thang rows.
            Run(session, "click Paytable", "wait 0.5", "click Page2", "wait 0.2");
            Assert.Equal(GameState.PAYTABLE, IG_MainGame.GetCurrentState());
            Assert.Equal("Menu", Mix());
            // Minigame 1's rows are the cake reward doubled, the mystery prize the 5-symbol one.
            Assert.Equal("x5 pays up to x100\nx4 pays up to x60\nx3 pays up to x40\nx2 pays up to x20\n", Text("PaytableScreen/SwampThangPage/Content"));
            Assert.Equal("Mystery prize up to x100", Text("PaytableScreen/SwampThangPage/Content/MysteryPrize"));
            Assert.Equal("x5 pays x40\nx4 pays x10\nx3 pays x2", Text("PaytableScreen/WinsPage/Content/9"));
            Run(session, "click ClosePaytable", "wait 0.5");
            Assert.Equal("Main", Mix());

            // In demo mode QuickDeposit shows a message box and the Menu snapshot; closing the box
            // hides its panel and goes back to Main.
            Run(session, "click QuickDeposit", "wait 0.2");
            Assert.Equal("Menu", Mix());
            Assert.Equal("Deposits are not available in demo mode.", Text("MessageBox/Panel/Message"));
            Run(session, "click MessageBox", "wait 0.2");
            Assert.False(Active("MessageBox/Panel"));
            Assert.Equal("Main", Mix());
        }

        [Fact]
        public void IdleSlidesTheMonsterInUntilTheNextClick()
        {
            Session session = Start();
            // The built scene has no LobbySimulator component and no four-by-three idle character.
            Assert.True(Engine.Find("LobbySimulator").GetComponent<LobbySimulator>() == null);
            Assert.True(Engine.Find("Main/Idle/IdleCharacterFourByThree") == null);
            // Twenty-seven seconds without input start the idle display.
            Run(session, "wait 27");

            Assert.True(Active("Main/Idle/IdleCharacter"));
            Assert.True(Component<Animator>("Main/Idle/IdleCharacter").GetCurrentAnimatorStateInfo(0).IsName("Slide in"));
            // The animation event flags are static, set as the slide-in animation passes its
            // events.
            Assert.True(REMO_AnimationEventCheck.firstEvent && REMO_AnimationEventCheck.thirdEvent);
            Assert.True(Component<Animator>("Main/Idle/Logo").GetBool("Idle"));

            // A click ends idle and clears the logo's Idle bool.
            Run(session, "click Spin", "wait 0.1");
            Assert.False(Component<Animator>("Main/Idle/Logo").GetBool("Idle"));
        }

        [Fact]
        public void TrailHasFourApartTrapsTwoBigWinsAndACakeAndPaysTheRewardsOfTheSymbolsWon()
        {
            Session session = Start();
            Run(session, Force(13));
            Run(session, "click Spin", "wait 10");

            byte[] types = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Trail_Fields_Types");
            int[] multipliers = IG_MiniGameClient.GetData<int[]>("Reel_Monster_Slots_Trail_Trail_Multipliers");
            // The trail has 18 pads, indices 0 to 17.
            int[] traps = Enumerable.Range(0, 18).Where(i => types[i] == 0).ToArray();
            int[] bigWins = Enumerable.Range(0, 18).Where(i => types[i] == 2).ToArray();
            Assert.Equal(4, traps.Length);
            // Every trap sits at index 8 or later, and no two traps are next to each other.
            Assert.All(traps, i => Assert.True(i >= 8 && !traps.Contains(i + 1)));
            Assert.Equal(2, bigWins.Length);
            // Both big win pads lie between indices 1 and 15.
            Assert.All(bigWins, i => Assert.InRange(i, 1, 15));
            // Exactly one pad has type 3, the cake.
            Assert.Single(types, t => t == 3);

            // Five bonus symbols read the rewards row [2, 4, 25, 15, 50]: the first big win 25,
            // the second 15, the cake 50, blanks 0 and the rest 2 or 4.
            Assert.Equal(new[] { 25, 15 }, bigWins.Select(i => multipliers[i]));
            Assert.Equal(50, multipliers[System.Array.IndexOf(types, (byte)3)]);
            Assert.All(traps, i => Assert.Equal(0, multipliers[i]));
            Assert.All(Enumerable.Range(0, 18).Where(i => types[i] == 1), i => Assert.Contains(multipliers[i], new[] { 2, 4 }));
            // Pad objects are numbered from 1: index 0 is Pad1, so trap index i is Pad i+1.
            Assert.Equal("x" + multipliers[0], Text("MiniGame1/Trail/Pad1/Multiplier"));
            // A trap pad hides its multiplier and shows a cross instead.
            Assert.False(Active("MiniGame1/Trail/Pad" + (traps[0] + 1) + "/Multiplier"));
            Assert.True(Active("MiniGame1/Trail/Pad" + (traps[0] + 1) + "/Cross"));
        }

        [Theory]
        [InlineData(BigWinStage.ANY_WIN, 2f)]
        [InlineData(BigWinStage.MEDIUM_WIN, 5f)]
        [InlineData(BigWinStage.JACKPOT_WIN, 8f)]
        public void BigWinsLastTheTimeOfTheirStage(BigWinStage stage, float seconds)
        {
            Session session = Start();
            // The stage is forced directly, without a spin.
            BigWinListener.ForceBigWin(stage);
            // Checked 0.2 s before the stage's time and 0.2 s after, so it must end within that
            // window; MEDIUM_WIN is shown at 4.8 s and gone by 5.2 s.
            Run(session, Wait(seconds - 0.2f));
            Assert.True(Active("BigWins/" + stage));
            Run(session, "wait 0.4");
            Assert.False(Active("BigWins/" + stage));
        }
    }
}
