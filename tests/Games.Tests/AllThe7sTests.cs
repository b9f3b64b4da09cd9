/*
 * Drives the AllThe7s and AllThe7sLegacy scenes with ScenePlay's command strings ("click" a scene
 * path, "wait" seconds), then checks the framework's static state (IG_MainGame, IG_CreditManager,
 * IGB_SoundManager) and scene objects found by path. Later Run calls continue the same session, so
 * each assertion sees the state left by the commands before it. The shared LemonSpin list forces a
 * winning spin that several tests reuse, and Clip looks up sound clips by name so the tests can
 * check which effects are playing. The last two tests set state up directly: one adds dev
 * components with testing mode off, and the other forces a big-win stage and times its overlay.
 */
using System.Linq;
using Host;
using LordeLix.AllThe7s;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// All The 7s' jobs through its scenes as the host builds them, then the rules they rest on:
    /// how long each big win stays up and which can be dismissed, and the dev tools' gates.
    /// </summary>
    public class AllThe7sTests
    {
        /// <summary>
        /// Path prefix of the main button bar, joined with a child name: Buttons + "Spin" gives
        /// "Main/Buttons/Spin", the path the click command and Active take.
        /// </summary>
        const string Buttons = "Main/Buttons/";

        /// <summary>Lemon (ForceResults' third label, "10") on all 15 places, then a spin: 10 lines of 5 Lemons.</summary>
        static readonly string[] LemonSpin = { "click ForceResults", "click ForceResults", "click ForceResults", "click " + Buttons + "Spin", "wait 2.5" };

        /// <summary>
        /// Finds the AudioClip with the given name in the sound manager's _audioClips list and
        /// skips entries that have no clip. First throws when no clip has that name, so a renamed
        /// clip fails the test here rather than at an assertion.
        /// </summary>
        static AudioClip Clip(string name)
        {
            return Engine.Get<System.Collections.Generic.List<MixedAudioClip>>(Object.FindObjectOfType<IGB_SoundManager>(), "_audioClips").First(c => c.clip != null && c.clip.name == name).clip;
        }

        [Fact]
        public void SpinPaysTheLinesAndTheNextSpinStopsTheSymbolSounds()
        {
            Session session = Start("AllThe7s", LemonSpin);

            // 5 Lemons pay 50 line bets of 500 on each of the 10 lines.
            Assert.Equal(250000, IG_LastWinData.totalWin);
            // Starting credit of 1000000, minus the 5000 total bet (10 lines at 500), plus the
            // 250000 win.
            Assert.Equal(1000000 - 5000 + 250000, IG_CreditManager.Credit);
            Assert.True(IGB_SoundManager.IsSFXPlaying(Clip("Win Lemon")));

            // The LemonSpin win raises the large big-win overlay, as the big-win test shows. The
            // overlay is tapped away and given 0.1 s before Spin is pressed again.
            Run(session, "click BigWins/LargeWin", "wait 0.1", "click " + Buttons + "Spin");
            // The next Spin press stops the Lemon win sound that is still playing from the last
            // spin.
            Assert.False(IGB_SoundManager.IsSFXPlaying(Clip("Win Lemon")));
            // Either of the two spin clips may play, so both are accepted.
            Assert.True(IGB_SoundManager.IsSFXPlaying(Clip("Spin1")) || IGB_SoundManager.IsSFXPlaying(Clip("Spin2")));
            Assert.True(IG_MainGame.IsStateActive(GameState.SPINNING_REELS));
        }

        [Fact]
        public void AutospinPanelOpensAndClosesAndTheSpinButtonStartsAndStopsAutoplay()
        {
            Session session = Start("AllThe7s", "click " + Buttons + "AutoSpin");
            Assert.Equal(GameState.AUTOPLAY_PANEL, IG_MainGame.GetCurrentState());
            // While the panel is open, its close button shows its Active child.
            Assert.True(Active(Buttons + "AutospinPanel/AutospinContent/CloseAutoSpin/Active"));

            // Closing the panel returns to MAIN_GAME, and the AutoSpin button shows its Active
            // child again.
            Run(session, "click CloseAutoSpin");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active(Buttons + "AutoSpin/Active"));

            // Forced losses: no big win pauses the two spins.
            Run(session, "click ForceResults", "click " + Buttons + "AutoSpin", "click Spins10", "click LossUp", "click " + Buttons + "Spin");
            // The state is read after the press: starting plays the stop clip (the two are swapped).
            Assert.True(IGB_SoundManager.IsSFXPlaying(Clip("StopAutoSpin")));
            // After 5 s, two of the ten spins chosen with Spins10 have run.
            Run(session, "wait 5");
            Assert.True(IG_AutospinManager.AutospinActive);
            // 10 spins chosen minus 2 played leaves the counter at x8.
            Assert.Equal("x8", Text(Buttons + "AutospinCount"));

            // With no wait after the press, both the manager flag and the AUTOPLAY state are
            // already cleared, so a Spin press during autoplay stops it instead of spinning.
            Run(session, "click " + Buttons + "Spin");
            Assert.False(IG_AutospinManager.AutospinActive);
            Assert.False(IG_MainGame.IsStateActive(GameState.AUTOPLAY));
        }

        [Fact]
        public void LineButtonShowsItsLineAndLinesAboveTheCountAreOff()
        {
            // Clicking a line button draws only that line: Line3's Drawn child is shown and
            // Line1's is not.
            Session session = Start("AllThe7s", "click Line3");
            Assert.True(Active("Main/WinLines/Line3/Drawn"));
            Assert.False(Active("Main/WinLines/Line1/Drawn"));

            Run(session, "click LinesDown", "click LinesDown");
            Assert.Equal(8, IG_LineManager.GetActiveWinLines());
            Assert.True(Active("Main/WinLines/Line8/Active"));
            Assert.True(Active("Main/WinLines/Line9/Inactive"));
        }

        [Fact]
        public void BigWinShowsTheStageOverlayAndATapDismissesIt()
        {
            Session session = Start("AllThe7s", LemonSpin);
            // 250000 is 50 times the total bet: the large stage (10.5 and up).
            Assert.True(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
            Assert.Equal("Super Win!", Text("BigWins/LargeWin/Message"));
            // The expected amount uses the same FormatCurrency call with the same false flag, so
            // the check holds whatever the currency format is.
            Assert.Equal(IG_CreditManager.FormatCurrency(250000, false), Text("BigWins/LargeWin/Amount"));

            Run(session, "click BigWins/LargeWin", "wait 0.1");
            Assert.False(Active("BigWins/LargeWin"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void LegacyBigWinShowsTheAT7BannerAndATapDismissesIt()
        {
            // The legacy scene shows the amount in a Text child rather than Amount, and it draws
            // the banner through its own BigWinCamera.
            Session session = Start("AllThe7sLegacy", LemonSpin);
            Assert.True(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
            Assert.Equal(IG_CreditManager.FormatCurrency(250000, false), Text("BigWins/LargeWin/Text"));
            Assert.True(Engine.Find("BigWinCamera").GetComponent<Camera>().enabled);
            Assert.True(IGB_SoundManager.IsSFXPlaying(Clip("LargeWin")));
            // The listener's loop kills the symbol sounds while the banner is up.
            Assert.False(IGB_SoundManager.IsSFXPlaying(Clip("Win Lemon")));

            // Tapping the banner also stops the LargeWin clip and returns the game to MAIN_GAME.
            Run(session, "click BigWins/LargeWin", "wait 0.1");
            Assert.False(Active("BigWins/LargeWin"));
            Assert.False(IGB_SoundManager.IsSFXPlaying(Clip("LargeWin")));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void MuteButtonsToggleTheSound()
        {
            Session session = Start("AllThe7s", "click " + Buttons + "Mute");
            Assert.True(IG_MainGame.Mute);
            // When muted, the button shows SoundOff and SoundOnPressed and hides SoundOn and
            // SoundOffPressed.
            Assert.True(Active(Buttons + "Mute/SoundOff") && Active(Buttons + "Mute/SoundOnPressed"));
            Assert.False(Active(Buttons + "Mute/SoundOn") || Active(Buttons + "Mute/SoundOffPressed"));
            float volume;
            // Reads the exposed Volume parameter from the master group's mixer. A value of -80 dB
            // is the Unity mixer's floor.
            Engine.Get<UnityEngine.Audio.AudioMixerGroup>(Object.FindObjectOfType<IGB_SoundManager>(), "_masterChannel").audioMixer.GetFloat("Volume", out volume);
            Assert.Equal(-80f, volume);

            // MuteClick is a second mute button. Pressing it unmutes the game and plays the Click
            // clip from its own AudioSource.
            Run(session, "click MuteClick");
            Assert.False(IG_MainGame.Mute);
            Assert.True(Active(Buttons + "MuteClick/SoundOn"));
            AudioSource source = Engine.Find("MuteClick").GetComponent<AudioSource>();
            Assert.True(source.isPlaying && source.clip == Clip("Click"));
        }

        [Fact]
        public void ExitOpensTheBouncingPanelStayReturnsAndLeaveLoadsTheLobby()
        {
            Session session = Start("AllThe7s", "click " + Buttons + "Exit");
            // The exit panel's Animator is captured once and then read after each step.
            Animator bounce = Engine.Find(Buttons + "ExitPanel").GetComponent<Animator>();
            Assert.Equal(GameState.EXIT_GAME, IG_MainGame.GetCurrentState());
            Assert.True(bounce.GetCurrentAnimatorStateInfo(0).IsName("PanelBounce"));

            Run(session, "click Stay");
            // Stay first starts the bounce-back clip. Only after the 0.6 s wait is the panel
            // hidden and the game back in MAIN_GAME.
            Assert.True(bounce.GetCurrentAnimatorStateInfo(0).IsName("PanelBounceBack"));
            Run(session, "wait 0.6");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.False(Active(Buttons + "ExitPanel"));

            // Leave loads the lobby scene mainMenu within 1 s.
            Run(session, "click " + Buttons + "Exit", "click Leave", "wait 1");
            Assert.Equal("mainMenu", Engine.LoadedScene);
        }

        [Fact]
        public void ExitPayTableClosesTheAT7PaytableAndReturnsToTheMainGame()
        {
            Session session = Start("AllThe7s", "click " + Buttons + "Paytable");
            Assert.Equal(GameState.PAYTABLE, IG_MainGame.GetCurrentState());
            // The whole Main view is hidden while the paytable is up.
            Assert.False(Active("Main"));

            Run(session, "click ClosePaytable");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.True(Active("Main"));
            Assert.False(Active("PaytableScreen"));
            // Closing the paytable also puts the main camera back at (0, 0, -10).
            Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        }

        [Fact]
        public void DevButtonShowsTheForcesAndAForceWinPlaysItsStage()
        {
            Session session = Start("AllThe7s", "click Dev");
            Assert.True(Active("DebugTool/ForceWins"));
            // After Dev is clicked, the LobbySimulator object has no MonoBehaviour components
            // left.
            Assert.Empty(Engine.Find("LobbySimulator").GetComponents<MonoBehaviour>());

            // ForceMedium closes the force menu and shows the medium overlay with the fixed amount
            // 1337.
            Run(session, "click ForceMedium");
            Assert.False(Active("DebugTool/ForceWins"));
            Assert.Equal("Mega Win!", Text("BigWins/MediumWin/Message"));
            Assert.Equal(IG_CreditManager.FormatCurrency(1337, false), Text("BigWins/MediumWin/Amount"));
        }

        [Fact]
        public void DevToolsRemoveThemselvesOutsideTestingMode()
        {
            Start("AllThe7s");
            // Testing mode is off only for the single Step in which the new components run. It is
            // then set back on so that later tests start in testing mode.
            LORVARENGameAttributes.isTestingMode = false;
            GameObject debug = new GameObject("Debug");
            debug.AddComponent<AT7_DebugTool>();
            GameObject dev = new GameObject("DevButton");
            dev.AddComponent<BoxCollider2D>();
            dev.AddComponent<AT7_DevButton>();
            Engine.Step();
            LORVARENGameAttributes.isTestingMode = true;

            // Unity's overloaded == treats a destroyed object as null, so these checks pass once
            // both GameObjects are destroyed.
            Assert.True(debug == null);
            Assert.True(dev == null);
        }

        [Theory]
        // Jackpot 8 s and not dismissable; medium and large 5 s; any and small 2 s.
        [InlineData(BigWinStage.JACKPOT_WIN, 8f, false)]
        [InlineData(BigWinStage.MEDIUM_WIN, 5f, true)]
        [InlineData(BigWinStage.SMALL_WIN, 2f, true)]
        public void BigWinStaysUpForItsStageTimeUnlessDismissed(BigWinStage stage, float seconds, bool dismissable)
        {
            Session session = Start("AllThe7s");
            // The array is indexed by the stage's int value, so its order must follow BigWinStage.
            // JACKPOT_WIN must give "Jackpot" and MEDIUM_WIN "Medium" for the rows above.
            string overlay = "BigWins/" + new[] { "Jackpot", "Any", "Small", "Medium", "Large" }[(int)stage] + "Win";
            BigWinListener.ForceBigWin(stage);
            // Stops 0.2 s short of the stage time so the overlay is still up; for example, the
            // jackpot row waits 7.8 s of its 8 s.
            Run(session, Wait(seconds - 0.2f));
            Assert.True(Active(overlay));
            // A tap plus 0.1 s, still within the stage time, hides a dismissable overlay; the
            // jackpot overlay stays.
            Run(session, "click " + overlay, "wait 0.1");
            Assert.Equal(!dismissable, Active(overlay));

            // The extra 0.2 s goes past the stage time (7.8 + 0.1 + 0.2 = 8.1 s for the jackpot),
            // so every overlay is gone and BIG_WIN_ANIMATION has ended.
            Run(session, "wait 0.2");
            Assert.False(Active(overlay));
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
        }
    }
}
