using System.Collections.Generic;
using System.Linq;
using LordeLix.AllThe7s;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// All The 7s: IG_MainGame in demo mode with the data of src/AllThe7s/Data, the sound manager, a
    /// procedural reel set of 5 x 3 symbols (each with its win sound), ten AT7 line buttons, the
    /// credit and bet labels, the AT7 spin, autospin (open and close), mute (AT7_Mute and
    /// ATS_MuteButton) and exit (stay/leave) buttons, the paytable (AT7_PayTable), the big wins of
    /// IGB_BigWinsManager with BigWinListener, and the dev tools under AT7_DebugTool (the framework's
    /// ForceResults, AT7_DevButton and the AT7_ForceWins). Buttons and symbols show their name as
    /// text; art is a blank placeholder.
    /// </summary>
    public static class AllThe7s
    {
        static readonly string[] SymbolNames = { "Cherry", "Lemon", "Orange", "Plum", "Bell", "Bar", "Scatter", "Wild", "Red7", "Blue7", "Jackpot" };

        public static void Build(Session session)
        {
            BuildWith(session, false);
        }

        /// <summary>The scene; legacy: the big wins of AT7_BigWinListener instead of the manager's.</summary>
        internal static void BuildWith(Session session, bool legacy)
        {
            Platform(session, "AllThe7s", true);
            new GameObject("LobbySimulator").AddComponent<LobbySimulator>();

            new GameObject("Camera").AddComponent<Camera>();
            IGB_SoundManager sound = SoundManager(Child(null, "SoundManager", false), out _);
            List<GameObject> symbols = Symbols(Prefabs(), SymbolNames);
            List<AudioClip> symbolSounds = SymbolNames.Select(name => Clip("Win " + name, 3f)).ToList();
            MessageBox<IGB_MessageBox>(new GameObject("MessageBox"));

            // The big wins first: the manager is looked for once, by the first that asks.
            if (legacy)
            {
                LegacyBigWins(symbolSounds);
            }
            else
            {
                BigWins();
            }

            GameObject main = new GameObject("Main");
            IGB_ProceduralSpinningReelSet reelSet = ProceduralReels<IGB_ProceduralSpinningReelSet>(main, symbols);
            Engine.Set(reelSet, "_winSymbolSounds", symbolSounds);
            reelSet.gameObject.SetActive(true);

            // The win lines, one AT7 button each: a click shows its line.
            LineButtons<AT7_LineButton>(main);
            Bar(new GameObject("Bar"));

            GameObject buttons = Child(main, "Buttons");
            Button<AT7_SpinButton>(buttons, "Spin", b =>
            {
                Engine.Set(b, "SpinActive", b.transform.Find("Active").gameObject);
                Engine.Set(b, "SpinPress", b.transform.Find("Pressed").gameObject);
                Engine.Set(b, "SpinInactive", b.transform.Find("Inactive").gameObject);
                Engine.Set(b, "StartAutoActive", Hidden(Text(b.gameObject, "StartAuto", "Start Auto Spin")));
                Engine.Set(b, "StopAutoActive", Hidden(Text(b.gameObject, "StopAuto", "Stop Auto Spin")));
                Engine.Set(b, "_animator", b.gameObject.AddComponent<Animator>());
                Engine.Set(b, "_spinSounds", new[] { Clip("Spin1"), Clip("Spin2") });
                Engine.Set(b, "_stopAutoSpinSound", Clip("StopAutoSpin"));
                Engine.Set(b, "_symbolAudio", symbolSounds);
            });
            Button<IGB_LinesUpButton>(buttons, "LinesUp");
            Button<IGB_LinesDownButton>(buttons, "LinesDown");
            Autospin(buttons);
            Exit(buttons);
            Paytable(buttons, main);

            // All The 7s has no stage handler of its own: the framework's shows the main screen.
            GameObject stageObject = Child(null, "StageHandler", false);
            Engine.Set(stageObject.AddComponent<Example_GameStageHandler>(), "_mainScreen", main);
            stageObject.SetActive(true);

            // The dev tools, removed outside testing and demo mode.
            GameObject debug = new GameObject("DebugTool");
            debug.AddComponent<AT7_DebugTool>();
            ForceResults(debug, 0);
            if (!legacy)
            {
                GameObject holder = Child(debug, "ForceWins", false);
                for (int stage = 0; stage < Stages.Length; stage++)
                {
                    BigWinStage value = (BigWinStage)stage;
                    Button<AT7_ForceWins>(holder, "Force" + Stages[stage], b =>
                    {
                        Engine.Set(b, "_stage", value);
                        Engine.Set(b, "_forceButtonHolder", holder);
                    });
                }
                Button<AT7_DevButton>(debug, "Dev", b => Engine.Set(b, "_forceButtonHolder", holder));
            }

            Engine.Set(sound, "_audioClips", Clips);

            // The main game last: its Start reads everything above.
            IG_MainGame mainGame = MainGame(Child(null, "MainGame", false), "AllThe7s", "All The 7s", false);
            Engine.Set(mainGame, "_mainReels", reelSet);
            mainGame.gameObject.SetActive(true);
            sound.gameObject.SetActive(true);

            // The mute buttons read IG_MainGame.Mute when they wake, so after the main game has.
            Button<AT7_Mute>(buttons, "Mute", b =>
            {
                Engine.Set(b, "SoundOn", Text(b.gameObject, "SoundOn", "Sound on").gameObject);
                Engine.Set(b, "SoundOff", Text(b.gameObject, "SoundOff", "Sound off").gameObject);
                Engine.Set(b, "SoundOnPressed", Text(b.gameObject, "SoundOnPressed", "Sound on (pressed)").gameObject);
                Engine.Set(b, "SoundOffPressed", Text(b.gameObject, "SoundOffPressed", "Sound off (pressed)").gameObject);
            });
            Button<ATS_MuteButton>(buttons, "MuteClick", b =>
            {
                Engine.Set(b, "SoundOn", Text(b.gameObject, "SoundOn", "Sound on").gameObject);
                Engine.Set(b, "SoundOff", Text(b.gameObject, "SoundOff", "Sound off").gameObject);
                Engine.Set(b, "_audioSource", b.gameObject.AddComponent<AudioSource>());
                Engine.Set(b, "_soundPressed", Clip("Click"));
            });
        }

        /// <summary>
        /// IGB_BigWinsManager and BigWinListener: one overlay a stage (index = BigWinStage), each
        /// dismissed by a tap.
        /// </summary>
        static void BigWins()
        {
            GameObject bigWins = new GameObject("BigWins");
            bigWins.AddComponent<IGB_BigWinsManager>();
            BigWinListener listener = bigWins.AddComponent<BigWinListener>();
            BigWinData[] data = new BigWinData[Stages.Length];
            for (int stage = 0; stage < Stages.Length; stage++)
            {
                GameObject overlay = Child(bigWins, Stages[stage] + "Win");
                overlay.AddComponent<BoxCollider2D>();
                overlay.AddComponent<DismissBigWin>();
                data[stage] = new BigWinData
                {
                    name = Stages[stage],
                    obj = overlay,
                    messageTextMesh = new[] { Text(overlay, "Message", "") },
                    amountTextMesh = Text(overlay, "Amount", ""),
                    sfx = Clip(Stages[stage] + "Win", 4f),
                    duckAllSounds = stage == 0,
                };
                overlay.SetActive(false);
            }
            Engine.Set(listener, "_bigWins", data);
        }

        /// <summary>
        /// AT7_BigWinListener (no manager): one AT7_BigWinAnimation banner a stage, shown through the
        /// big-win camera.
        /// </summary>
        static void LegacyBigWins(List<AudioClip> symbolSounds)
        {
            GameObject bigWins = Child(null, "BigWins", false);
            AT7_BigWinListener listener = bigWins.AddComponent<AT7_BigWinListener>();
            Camera camera = Child(bigWins, "BigWinCamera").AddComponent<Camera>();
            camera.enabled = false;
            Engine.Set(listener, "_bigWinCamera", camera);
            Engine.Set(listener, "_symbolAudio", symbolSounds);
            Banners<AT7_BigWinAnimation>(listener, bigWins, Stages, true, (animation, stage) => Engine.Set(animation, "_winSound", Clip(stage + "Win", 4f)));
            bigWins.SetActive(true);
        }

        /// <summary>
        /// The autospin panel (limits, spin counts and start) on an always-active object, the AT7
        /// button that opens it and the AT7 close button inside it.
        /// </summary>
        static void Autospin(GameObject buttons)
        {
            IGB_AutospinPanel panel = Autospin<IGB_AutospinPanel, IGB_AutospinLimitsButton, IGB_AutospinSelectButton>(buttons, false, false);
            GameObject content = Engine.Get<GameObject>(panel, "_autoPlayPanel");
            panel.gameObject.SetActive(true);
            AT7_AutoSpinPanelButton close = Button<AT7_AutoSpinPanelButton>(content, "CloseAutoSpin", b => b._isOpenButton = false);
            AT7_AutoSpinPanelButton open = Button<AT7_AutoSpinPanelButton>(buttons, "AutoSpin", b =>
            {
                Engine.Set(b, "_autoSpinPanelObject", content);
                Engine.Set(b, "_xButton", close);
            });
            Engine.Set(close, "_xButton", open);
        }

        /// <summary>Exit: the button and the bouncing stay/leave panel it opens.</summary>
        static void Exit(GameObject buttons)
        {
            GameObject panel = Child(buttons, "ExitPanel", false);
            Animator bounce = panel.AddComponent<Animator>();
            AnimatorSetup.State(bounce, "Idle", 1f);
            AnimatorSetup.State(bounce, "PanelBounce", 0.5f);
            AnimatorSetup.State(bounce, "PanelBounceBack", 0.5f);
            AnimatorSetup.Default(bounce, "Idle");
            TextMesh text = Text(panel, "Text", "");
            IGB_LeaveButton leave = Button<IGB_LeaveButton>(panel, "Leave");
            AT7_StayButton stay = Button<AT7_StayButton>(panel, "Stay", b =>
            {
                Engine.Set(b, "_leaveButton", leave);
                Engine.Set(b, "_accessibleLeaveButton", leave);
                Engine.Set(b, "_panelBounceAnimation", bounce);
            });
            Engine.Set(leave, "_stayButton", stay);
            Button<AT7_ExitButton>(buttons, "Exit", b =>
            {
                Engine.Set(b, "_exitPanel", panel);
                Engine.Set(b, "_exitPanelObejct", panel);
                Engine.Set(b, "ExitText", text);
            });
        }

        /// <summary>The paytable screen (AT7_PayTable, one page), the way in and the AT7 way out.</summary>
        static void Paytable(GameObject buttons, GameObject main)
        {
            GameObject screen = Child(null, "PaytableScreen", false);
            AT7_PayTable paytable = screen.AddComponent<AT7_PayTable>();
            GameObject pageObject = Child(screen, "WinsPage");
            IGB_Page page = pageObject.AddComponent<IGB_Page>();
            Engine.Set(page, "_titles", "Wins");
            Engine.Set(page, "_pages", new[] { Text(pageObject, "Content", "5 Red7 pay 500 x the line bet, 5 Blue7 400 x").gameObject });
            Engine.Set(paytable, "_pages", new[] { page });
            Engine.Set(paytable, "_mainScreen", main);
            Button<AT7_ExitPayTable>(screen, "ClosePaytable", b => Engine.Set(b, "_payTableScreen", paytable));
            ShowPaytable<IGB_ShowPaytableButton>(buttons, main, screen);
        }
    }

    /// <summary>All The 7s with the legacy big wins: AT7_BigWinListener and its AT7_BigWinAnimation banners, no manager.</summary>
    public static class AllThe7sLegacy
    {
        public static void Build(Session session)
        {
            AllThe7s.BuildWith(session, true);
        }
    }
}
