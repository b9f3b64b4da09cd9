/*
 * Drives the Template scene and the other game scenes through the host's click, hold, wait and
 * state commands from ScenePlay, then checks the framework's static managers and the texts of
 * scene objects. Each test starts from fresh PlayerPrefs and a seeded IG_Random, so a given number
 * of ForceResults clicks gives the same reels every run. Amounts are in hundredths of the
 * currency: the demo credit of 1000000 shows as £10000.00. Static events and the thread culture
 * are shared across tests, so the tests that change them put them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// The framework's own jobs in the Template scene, driven by its buttons through the host's
    /// commands, and the rules they rest on.
    /// </summary>
    public class TemplateMainGameTests
    {
        [Fact]
        public void SpinTakesTheBetAndPaysTheWinOfTheLinesItShows()
        {
            Session session = StartTemplate();
            List<int> shown = new List<int>();
            // Only the single-line displays are recorded; the pass that shows all lines at once
            // carries no one line of its own, so it is skipped.
            EventHandler<IG_Event_WinLinesUpdatedEventArgs> record = (sender, e) => { if (!e.DisplayAllLines) shown.Add(e.LineNumber); };
            // The event is static and outlives the session, so the handler is removed again once
            // the run is done.
            IG_LineManager.WinLinesUpdated += record;
            // Gamble off, and reels 1-3 forced to "10": all ten lines pay 3 x the line bet of 500.
            string state = Run(session, "click GambleAmount", "click GambleNone", "click ForceResults", "click ForceResults", "click ForceResults", "click Spin", "wait 4", "state");
            IG_LineManager.WinLinesUpdated -= record;

            Assert.Contains("reels: [2 2 2] [2 2 2] [2 2 2] [5 5 5] [6 6 6]", state);
            // Ten lines at a line bet of 500 cost 5000, and each line pays 3 x 500, so the credit
            // is 1000000 - 5000 + 15000 = 1010000.
            Assert.Contains("credit: " + (1000000 - 5000 + 15000), state);
            Assert.Contains("last win: 15000", state);
            Assert.Equal(Enumerable.Range(1, 10), shown.Distinct().OrderBy(line => line));
            // 1010000 hundredths shows as £10100.00, and the win of 15000 below shows as £150.00.
            Assert.Equal("£10100.00", Text("Bar/Credit"));
            Assert.Equal("£150.00", Text("BigWins/AnyWin/Text"));
        }

        [Fact]
        public void TheBigWinThresholdsReadAlikeUnderACommaDecimalCulture()
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // Under de-DE a comma is the decimal separator, so any threshold text that is parsed
            // with the current culture would read differently than under an invariant culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Session session = StartTemplate();
                // A win of 3 total bets is above the "Win!" threshold of 1.5.
                Run(session, "click GambleAmount", "click GambleNone");
                Run(session, ForceAndSpin(3, 4));
                Assert.Equal(IG_CreditManager.FormatCurrency(15000), Text("BigWins/AnyWin/Text"));
            }
            finally
            {
                // CurrentCulture belongs to the thread, so it is restored even when an assertion
                // fails, or later tests on that thread would format and parse under de-DE.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SpinAndBetUpAreRefusedWhenTheCreditIsShort()
        {
            Session session = StartTemplate(credit: 5000);
            // One step up makes the total bet 6000 (600 on ten lines, as in the bet test below),
            // which is more than the 5000 credit, so the step is refused.
            Run(session, "click BetUp");
            Assert.Equal("You do not have enough credit for this bet.", Text("MessageBox/Panel/Message"));

            // A forced loss spends the whole credit on one spin; then the spin is refused.
            string state = Run(session, "click MessageBox", "click ForceResults", "click Spin", "wait 4", "click Spin", "wait 0.1", "state");
            Assert.Contains("credit: 0", state);
            // The state stays MAIN_GAME because the refused spin never reaches the reels.
            Assert.Contains("states: MAIN_GAME (current MAIN_GAME)", state);
            Assert.Equal("You do not have enough credit to spin. Lower your bet or add credit.", Text("MessageBox/Panel/Message"));
        }

        [Theory]
        [InlineData("TemplateSpinning")]
        [InlineData("TemplateAnimated")]
        public void AnimatedReelSetsStopOnTheDemoResultAndPayIt(string scene)
        {
            Session session = StartTemplate(scene);
            // Reels 1-3 forced to "9": ten lines of 2 x 500.
            string state = Run(session, "click GambleAmount", "click GambleNone", "click ForceResults", "click ForceResults", "click Spin", "wait 4", "state");

            Assert.Contains("reels: [1 1 1] [1 1 1] [1 1 1] [4 4 4] [5 5 5]", state);
            Assert.Contains("credit: " + (1000000 - 5000 + 10000), state);
        }

        [Fact]
        public void SpinButtonVariantsNameTheAutospinStart()
        {
            Session session = StartTemplate();
            Run(session, "click Autospin");

            Assert.True(Active("SpinSprites/StartAuto"));
            Assert.Equal("Start\nAuto Spin", Text("SpinText/Active"));
            Assert.Equal("Start\nAuto Spin", Engine.Find("SpinTextPro/Label").GetComponent<TMPro.TextMeshPro>().text);
        }

        [Fact]
        public void BetButtonsStepTheBetAndStopAtItsLimits()
        {
            Session session = StartTemplate();
            Run(session, "click BetUp");
            // One step takes the line bet from 500 to 600 (£6.00), and ten lines make the total
            // £60.00.
            Assert.Equal("£6.00", Text("Bar/Bet"));
            Assert.Equal("£60.00", Text("Bar/TotalBet"));

            // Twenty held steps down reach the lower limit; the extra click after that shows the
            // limit message and leaves the bet at 2.
            Run(session, "hold BetDown 20", "click BetDown");
            Assert.Equal(2, IG_BetManager.CurrentBet);
            Assert.True(Active("BetDown/Inactive"));
            Assert.Equal("Minimum bet limit", Text("Bar/AlphaMessage"));

            // Forty held steps up are enough to reach the 9500 upper limit from 2, and the up
            // button then turns inactive.
            Run(session, "hold BetUp 40");
            Assert.Equal(9500, IG_BetManager.CurrentBet);
            Assert.True(Active("BetUp/Inactive"));
        }

        [Fact]
        public void BetStepsFollowTheirBands()
        {
            StartTemplate();
            int[] up = { 9, 10, 37, 100, 500 };
            int[] down = { 10, 37, 100, 130, 600 };
            // Each bet is traced alone through one IncreaseBet, for example 9 to 10, 37 to 40 and
            // 500 to 600, so the step size of each band shows in the result.
            Assert.Equal(new[] { 10, 20, 40, 120, 600 }, up.Select(bet => Step(bet, IG_BetManager.IncreaseBet)));
            // The same for DecreaseBet, for example 10 to 9, 37 to 30 and 600 to 500; a bet
            // between two steps moves to the step below it.
            Assert.Equal(new[] { 9, 30, 90, 120, 500 }, down.Select(bet => Step(bet, IG_BetManager.DecreaseBet)));
        }

        static int Step(int bet, Action step)
        {
            // The bet is set directly instead of through the buttons, so a step can start from a
            // value such as 37 that the buttons never reach.
            IG_BetManager.CurrentBet = bet;
            step();
            return IG_BetManager.CurrentBet;
        }

        [Fact]
        public void LineButtonsChangeTheLinesPlayedAndShowOneLine()
        {
            Session session = StartTemplate();
            Run(session, "click LinesDown", "wait 1.1");
            // One step down leaves nine lines, and the total bet becomes 9 x 500 = 4500.
            Assert.Equal(9, IG_LineManager.GetActiveWinLines());
            Assert.Equal(4500, IG_BetManager.TotalBet);
            Assert.True(Active("Line10/Inactive"));

            Run(session, "click Line3");
            Assert.True(Active("Line3/Drawn"));
            Assert.False(Active("Line2/Drawn"));
        }

        [Fact]
        public void WinsAreFoundOnlyOnTheLinesPlayed()
        {
            StartTemplate();
            // Line 1 (middle row): A, Wild, A, 9, 10. Line 2 (top row): five K.
            int[][] reels = { new[] { 5, 6, 4 }, new[] { 5, 8, 4 }, new[] { 5, 6, 3 }, new[] { 5, 1, 3 }, new[] { 5, 2, 3 } };

            Dictionary<int, IG_WinResult> oneLine = IG_WinManager.CheckForWins<IG_WinResult>(1, reels);
            Dictionary<int, IG_WinResult> allLines = IG_WinManager.CheckForWins<IG_WinResult>(10, reels);

            Assert.Equal(new[] { 0 }, oneLine.Keys);
            Assert.Equal(10, oneLine[0].winAmount);
            Assert.Equal(150, allLines[1].winAmount);
        }

        [Fact]
        public void ButtonsAreDeadWhileTheReelsSpin()
        {
            Session session = StartTemplate();
            // During the spin the bet, line, paytable and exit clicks all have no effect, so the
            // state and the total bet of 5000 do not change.
            Run(session, "click ForceResults", "click Spin", "click BetUp", "click LinesDown", "click Paytable", "click Exit");

            Assert.Equal(GameState.SPINNING_REELS, IG_MainGame.GetCurrentState());
            Assert.Equal(5000, IG_BetManager.TotalBet);
            // After the reels stop the same BetUp click works, and the total bet becomes 6000.
            Run(session, "wait 4", "click BetUp");
            Assert.Equal(6000, IG_BetManager.TotalBet);
        }

        [Fact]
        public void MaxBetSpinsOnceAtTheMaximumThenRestoresTheLastBetAndLines()
        {
            Session session = StartTemplate();
            // Gamble off and forced losses, so every spin ends on the main game.
            Run(session, "click GambleAmount", "click GambleNone", "click ForceResults", "click LinesDown", "click BetDown", "click Spin", "wait 4", "click MaxBet");
            Assert.True(IG_MainGame.IsStateActive(GameState.IN_GAME_CONFIRMATION));

            Run(session, "click DontShowAgain", "click MaxBetConfirm", "wait 1");
            // The maximum bet is 9500 on all ten lines: 95000.
            Assert.Equal(95000, IG_BetManager.TotalBet);
            Run(session, "wait 3");
            Assert.Equal(480, IG_BetManager.CurrentBet);
            Assert.Equal(9, IG_LineManager.GetActiveWinLines());
            // Both spins are forced losses, so the credit loses 4320 and then 95000.
            Assert.Equal(1000000 - 4320 - 95000, IG_CreditManager.Credit);
            // The field is 1 only for the spin that was played at the maximum; the next normal
            // spin clears it to 0.
            Assert.Equal(1, LORVARENNetworker.GetFieldByte("BetInfo_MaximizedBet"));
            Run(session, "click Spin", "wait 4");
            Assert.Equal(0, LORVARENNetworker.GetFieldByte("BetInfo_MaximizedBet"));

            // The tick box skips the confirmation next time.
            Run(session, "click MaxBet");
            // Because DontShowAgain was ticked, this MaxBet spins at once and skips
            // IN_GAME_CONFIRMATION.
            Assert.Equal(GameState.SPINNING_REELS, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void PaytableOpensWithItsValuesTurnsPagesAndCloses()
        {
            Session session = StartTemplate();
            Run(session, "click Paytable", "wait 0.1");
            Assert.Equal(GameState.PAYTABLE, IG_MainGame.GetCurrentState());
            Assert.False(Active("Main"));
            Assert.Equal("x5 pays x200\nx4 pays x50\nx3 pays x10", Text("WinsPage/Content/A"));

            Run(session, "click NextPage");
            Assert.Equal("=X5 free spins", Text("FeaturesPage/Content/FreeSpins3"));

            // A swipe to the right turns back a page.
            GameObject screen = Engine.Find("PaytableScreen");
            Engine.Press(screen);
            // The pointer is moved between the press and the release by writing the input's mouse
            // position directly, so the screen sees a drag 1000 units to the right.
            Engine.Set(typeof(Input), "mousePosition", new Vector3(1000f, 0f, 0f));
            Engine.Release(screen);
            Assert.True(Active("WinsPage/Content"));

            Run(session, "click ClosePaytable");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main"));
        }

        [Fact]
        public void MessagesQueueAndGoOnATouchWhileHintsCycle()
        {
            Session session = StartTemplate();
            IG_MessageBoxManager.NewMessageBox("First", "One", "First message");
            // The second box is queued while the first is still showing, and each touch on the box
            // brings up the next one.
            IG_MessageBoxManager.NewPresetMessageBox("NotEnoughCreditMessageLines");
            Assert.Equal("First message", Text("MessageBox/Panel/Message"));

            Run(session, "click MessageBox");
            Assert.Equal("You do not have enough credit to play more lines.", Text("MessageBox/Panel/Message"));
            Run(session, "click MessageBox");
            Assert.False(Active("MessageBox/Panel"));

            HashSet<string> hints = new HashSet<string>();
            // Thirty one-second waits collect the hint bar's texts, which is long enough for it to
            // cycle through both hints checked below.
            for (int i = 0; i < 30; i++)
            {
                Run(session, "wait 1");
                hints.Add(Text("Bar/AlphaMessage"));
            }
            Assert.Contains("Good luck!", hints);
            Assert.Contains("Line up matching symbols from the left to win.", hints);
        }

        [Fact]
        public void ExitAsksThenStaysOrLeavesForTheLobby()
        {
            Session session = StartTemplate();
            Run(session, "click Exit");
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal("Are you sure you want to leave?", Text("ExitPanel/Text"));

            Run(session, "click Stay");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // Stay goes back to the main game without loading any scene.
            Assert.Null(Engine.LoadedScene);

            Run(session, "click Exit", "click Leave");
            Assert.Equal("mainMenu", Engine.LoadedScene);
        }

        [Fact]
        public void MuteTogglesTheSettingAndTheMasterVolume()
        {
            Session session = StartTemplate();
            AudioMixer mixer = Engine.Get<AudioMixerGroup>(IGB_SoundManager.instance, "_masterChannel").audioMixer;
            float volume;

            Run(session, "click Mute");
            Assert.Equal(1, PlayerPrefs.GetInt("soundMuted"));
            // Muting sets the master mixer's Volume to -80; unmuting sets it back to 0.
            Assert.True(mixer.GetFloat("Volume", out volume) && volume == -80f);
            Assert.True(Active("Mute/SoundOff"));

            Run(session, "click Mute");
            Assert.False(IG_MainGame.Mute);
            Assert.True(mixer.GetFloat("Volume", out volume) && volume == 0f);
        }

        [Theory]
        [InlineData("Template")]
        [InlineData("AllThe7s")]
        [InlineData("BirdsOnAWinline")]
        [InlineData("GulliversReels")]
        [InlineData("JackpotJello")]
        [InlineData("LumberjackPots")]
        [InlineData("QuaroTra")]
        [InlineData("ReelMonsters")]
        [InlineData("RenreMex")]
        [InlineData("SuperFruitBandit")]
        public void SoundStartsOnWithTheMasterVolumeUp(string scene)
        {
            Engine.ResetPlayerPrefs();
            // Build is used without dismissing the welcome box, so the sound state is checked
            // straight after the scene's start.
            Build(scene);
            float volume;
            Assert.False(IG_MainGame.Mute);
            Assert.True(Engine.Get<AudioMixerGroup>(IGB_SoundManager.instance, "_masterChannel").audioMixer.GetFloat("Volume", out volume) && volume == 0f);
        }

        [Fact]
        public void ClocksShowTheTimeAndCreditsTheCurrencySign()
        {
            DateTime before = DateTime.Now;
            StartTemplate();
            // Both the minute before and the minute after the start are accepted, so a clock that
            // ticks into a new minute during the start still matches.
            string[] times = { before.ToString("HH:mm"), DateTime.Now.ToString("HH:mm") };

            Assert.Contains(Text("Bar/Clock"), times);
            Assert.Contains(Engine.Find("Bar/ClockPro").GetComponent<TMPro.TextMeshPro>().text, times);
            Assert.Contains(Engine.Find("Bar/CanvasClock").GetComponent<UnityEngine.UI.Text>().text, times);
            Assert.Equal("£", IG_CurrencyManager.CurrencyString);
            // 1050 hundredths formats as £10.50.
            Assert.Equal("£10.50", IG_CurrencyManager.FormatDecimal(1050));
        }

        [Fact]
        public void FeatureInfoShowsOnTheButtonAndHidesOnATouch()
        {
            Session session = StartTemplate();
            // A forced win of 30 x the line bet starts the gamble, which shows its instructions once.
            Run(session, "click ForceResults", "click ForceResults", "click ForceResults", "click Spin", "wait 4", "click GambleInfo");
            Assert.False(Active("GambleInfo/Page"));

            Run(session, "click GambleInfoButton");
            Assert.True(Active("GambleInfo/Page"));
            // The gamble itself keeps spinning while its info page is open, and a touch on the
            // page closes it and stops that spin.
            Assert.True(IG_MainGame.IsStateActive(GameState.GAMBLE_SPINNING));

            Run(session, "click GambleInfo");
            Assert.False(Active("GambleInfo/Page"));
            Assert.False(IG_MainGame.IsStateActive(GameState.GAMBLE_SPINNING));
        }

        [Fact]
        public void IdleAnimationsStartAfterTheIdleTimeAndStopOnInput()
        {
            Session session = StartTemplate();
            Animator idle = Engine.Find("IdleCharacter").GetComponent<Animator>();

            // Sixteen seconds without input are enough to start the idle flashes and the
            // character's Idle animator flag.
            Assert.Contains("idle: SPIN_FLASH, BUTTON_FLASH", Run(session, "wait 16", "state"));
            Assert.True(idle.GetBool("Idle"));

            // A click anywhere on the bar counts as input, and it clears the idle flashes and the
            // Idle flag.
            Assert.Contains("idle: none", Run(session, "click Bar", "wait 0.1", "state"));
            Assert.False(idle.GetBool("Idle"));
        }
    }
}
