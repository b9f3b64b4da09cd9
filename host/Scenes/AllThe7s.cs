using System;
using System.Collections.Generic;
using System.IO;
using LordeLix.AllThe7s;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;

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
        static readonly string[] Stages = { "Jackpot", "Any", "Small", "Medium", "Large" };

        /// <summary>Every clip made for the scene, registered with the sound manager before it wakes.</summary>
        static readonly List<MixedAudioClip> Clips = new List<MixedAudioClip>();

        public static void Build(Session session)
        {
            BuildWith(session, false);
        }

        /// <summary>The scene; legacy: the big wins of AT7_BigWinListener instead of the manager's.</summary>
        internal static void BuildWith(Session session, bool legacy)
        {
            Clips.Clear();
            LORVARENGameAttributes.isTestingMode = true;
            Engine.AddResource("game_build", new TextAsset("1"));
            new GameObject("LobbyClient").AddComponent<LobbyClient>().Initialize();
            LobbyClient.game.bDemo = session.Server == null;
            LORVARENNetworker.Initialize("AllThe7s", "1", "elvaLia", string.Empty, session.Server ?? "http://127.0.0.1/");
            if (session.Server != null)
            {
                new LORVARENGameDataHandler().RequestGameData();
                while (LORVARENNetworker.busy)
                {
                    Engine.Step();
                }
            }
            new GameObject("LobbySimulator").AddComponent<LobbySimulator>();

            new GameObject("Camera").AddComponent<Camera>();
            GameObject soundObject = new GameObject("SoundManager");
            soundObject.SetActive(false);
            IGB_SoundManager sound = soundObject.AddComponent<IGB_SoundManager>();
            AudioMixer mixer = new AudioMixer();
            foreach (string group in new[] { "_masterChannel", "_globalMusicMixerGroup", "_globalSFXMixerGroup", "_duckingMixingGroup" })
            {
                Engine.Set(sound, group, new AudioMixerGroup { audioMixer = mixer });
            }

            // Prefabs live under an inactive root: they never wake, their copies do.
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject canvasObjects = Child(prefabs, "New Canvas Objects");
            Child(canvasObjects, "SessionLimit").AddComponent<IGB_SessionLimit>();
            Engine.AddResource("New Canvas Objects", canvasObjects);
            List<GameObject> symbols = new List<GameObject>();
            List<AudioClip> symbolSounds = new List<AudioClip>();
            foreach (string name in SymbolNames)
            {
                symbols.Add(Text(prefabs, "Symbol " + name, name).gameObject);
                symbolSounds.Add(Clip("Win " + name, 3f));
            }

            GameObject messageBox = new GameObject("MessageBox");
            messageBox.AddComponent<BoxCollider2D>();
            GameObject messagePanel = Child(messageBox, "Panel");
            IGB_MessageBox box = messageBox.AddComponent<IGB_MessageBox>();
            Engine.Set(box, "_messageBox", messagePanel);
            Engine.Set(box, "_titleText", Text(messagePanel, "Title", ""));
            Engine.Set(box, "_messageText", Text(messagePanel, "Message", ""));
            Engine.Set(box, "_instructionText", Text(messagePanel, "Instruction", ""));
            messagePanel.SetActive(false);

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
            GameObject reels = Child(main, "Reels");
            reels.SetActive(false);
            IGB_ProceduralSpinningReelSet reelSet = reels.AddComponent<IGB_ProceduralSpinningReelSet>();
            List<IGB_ProceduralReel> reelList = new List<IGB_ProceduralReel>();
            List<IGB_ReelSymbol> places = new List<IGB_ReelSymbol>();
            for (int index = 0; index < 5; index++)
            {
                GameObject reelObject = Child(reels, "Reel" + (index + 1));
                IGB_ProceduralReel reel = reelObject.AddComponent<IGB_ProceduralReel>();
                Engine.Set(reel, "_reelIndex", index);
                reelList.Add(reel);
                for (int row = 0; row < 3; row++)
                {
                    places.Add(Child(reelObject, "Row" + (row + 1)).AddComponent<IGB_ReelSymbol>());
                }
            }
            Engine.Set(reelSet, "_reels", reelList);
            Engine.Set(reelSet, "_symbols", places);
            Engine.Set(reelSet, "_staticSymbolPrefabs", symbols);
            Engine.Set(reelSet, "_winSymbolSounds", symbolSounds);
            reels.SetActive(true);

            // The win lines, one AT7 button each: a click shows its line.
            GameObject winLines = Child(main, "WinLines");
            for (int line = 1; line <= 10; line++)
            {
                int id = line;
                Button<AT7_LineButton>(winLines, "Line" + line, b =>
                {
                    IGB_WinLine winLine = b.gameObject.AddComponent<IGB_WinLine>();
                    Engine.Set(winLine, "_winLineID", id);
                    Engine.Set(winLine, "_winLine", Text(b.gameObject, "Drawn", "line " + id).gameObject);
                });
            }

            GameObject bar = new GameObject("Bar");
            Text(bar, "Credit", "").gameObject.AddComponent<IGB_CreditLabel>();
            Text(bar, "Bet", "").gameObject.AddComponent<IGB_CurrentBetLabel>();
            Text(bar, "TotalBet", "").gameObject.AddComponent<IGB_TotalBetLabel>();
            Text(bar, "AlphaMessage", "").gameObject.AddComponent<IGB_AlphaMessage>();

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
            GameObject stageObject = new GameObject("StageHandler");
            stageObject.SetActive(false);
            Engine.Set(stageObject.AddComponent<Example_GameStageHandler>(), "_mainScreen", main);
            stageObject.SetActive(true);

            // The dev tools, removed outside testing and demo mode.
            GameObject debug = new GameObject("DebugTool");
            debug.AddComponent<AT7_DebugTool>();
            Button<IGB_ForceResults>(debug, "ForceResults", b =>
            {
                Engine.Set(b, "_textMesh", new[] { b.transform.Find("Active").GetComponent<TextMesh>() });
                Engine.Set(b, "_howManyMinigames", 0);
            });
            if (!legacy)
            {
                GameObject holder = Child(debug, "ForceWins");
                holder.SetActive(false);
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
            soundObject.SetActive(true);

            // The main game last: its Start reads everything above.
            GameObject mainGameObject = new GameObject("MainGame");
            mainGameObject.SetActive(false);
            IG_MainGame mainGame = mainGameObject.AddComponent<IG_MainGame>();
            Engine.Set(mainGame, "_gameName", "All The 7s");
            Engine.Set(mainGame, "_winDataFile", Data("Main.yaml"));
            Engine.Set(mainGame, "_messagesDataFile", Data("Messages.yaml"));
            Engine.Set(mainGame, "_miniGamesDataFile", Data("MiniGames.yaml"));
            AlphaManagerValues alphaValues = Engine.Get<AlphaManagerValues>(mainGame, "_alphaManagerValues");
            alphaValues.DataFile = Data("Extra.yaml");
            Engine.Set(mainGame, "_alphaManagerValues", alphaValues);
            Engine.Set(mainGame, "_mainReels", reelSet);
            mainGameObject.SetActive(true);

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
            GameObject bigWins = new GameObject("BigWins");
            bigWins.SetActive(false);
            AT7_BigWinListener listener = bigWins.AddComponent<AT7_BigWinListener>();
            Camera camera = Child(bigWins, "BigWinCamera").AddComponent<Camera>();
            camera.enabled = false;
            Engine.Set(listener, "_bigWinCamera", camera);
            Engine.Set(listener, "_symbolAudio", symbolSounds);
            foreach (string stage in Stages)
            {
                GameObject banner = Child(bigWins, stage + "Win");
                banner.AddComponent<BoxCollider2D>();
                AT7_BigWinAnimation animation = banner.AddComponent<AT7_BigWinAnimation>();
                Engine.Set(animation, "_textMesh", Text(banner, "Text", ""));
                Engine.Set(animation, "_winSound", Clip(stage + "Win", 4f));
                Engine.Set(listener, "_" + char.ToLower(stage[0]) + stage.Substring(1) + "WinObject", animation);
                banner.SetActive(false);
            }
            bigWins.SetActive(true);
        }

        /// <summary>
        /// The autospin panel (limits, spin counts and start) on an always-active object, the AT7
        /// button that opens it and the AT7 close button inside it.
        /// </summary>
        static void Autospin(GameObject buttons)
        {
            GameObject panelObject = Child(buttons, "AutospinPanel");
            panelObject.SetActive(false);
            IGB_AutospinPanel panel = panelObject.AddComponent<IGB_AutospinPanel>();
            GameObject content = Child(panelObject, "AutospinContent");
            panel._lossLimitValue = Text(content, "LossLimit", "");
            panel._maxWinValue = Text(content, "WinLimit", "");
            panel._autospinCountText = Text(buttons, "AutospinCount", "");
            Engine.Set(panel, "_autoPlayPanel", content);
            foreach (string limit in new[] { "LossUp", "LossDown", "WinUp", "WinDown" })
            {
                Engine.Set(panel, "_" + char.ToLower(limit[0]) + limit.Substring(1), Button<IGB_AutospinLimitsButton>(content, limit, b =>
                {
                    b._autoPanelScript = panel;
                    b._lossLimit = limit.StartsWith("Loss");
                    b._increase = limit.EndsWith("Up");
                }));
            }
            GameObject counts = Child(content, "SpinCounts");
            IGB_GroupButtonParent group = counts.AddComponent<IGB_GroupButtonParent>();
            List<IGB_AutospinSelectButton> selection = new List<IGB_AutospinSelectButton>();
            foreach (int spins in new[] { 5, 10, 25, 50, 100 })
            {
                selection.Add(Button<IGB_AutospinSelectButton>(counts, "Spins" + spins, b => b.spinsNumber = spins));
            }
            panel.countSelectionButtonGroup = group;
            Engine.Set(panel, "_selectionButtons", selection);
            panelObject.SetActive(true);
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
            GameObject panel = Child(buttons, "ExitPanel");
            panel.SetActive(false);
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
            GameObject screen = new GameObject("PaytableScreen");
            screen.SetActive(false);
            AT7_PayTable paytable = screen.AddComponent<AT7_PayTable>();
            GameObject pageObject = Child(screen, "WinsPage");
            IGB_Page page = pageObject.AddComponent<IGB_Page>();
            Engine.Set(page, "_titles", "Wins");
            Engine.Set(page, "_pages", new[] { Text(pageObject, "Content", "5 Red7 pay 500 x the line bet, 5 Blue7 400 x").gameObject });
            Engine.Set(paytable, "_pages", new[] { page });
            Engine.Set(paytable, "_mainScreen", main);
            Button<AT7_ExitPayTable>(screen, "ClosePaytable", b => Engine.Set(b, "_payTableScreen", paytable));
            Button<IGB_ShowPaytableButton>(buttons, "Paytable", b =>
            {
                Engine.Set(b, "_mainScreen", main);
                Engine.Set(b, "_payTable", screen);
            });
        }

        /// <summary>
        /// A clickable button: a collider, the button component, and Active/Pressed/Inactive sprite
        /// children whose text names the phase. Its fields are set while it sleeps.
        /// </summary>
        static T Button<T>(GameObject parent, string name, Action<T> setUp = null) where T : IGB_Button
        {
            GameObject button = Child(parent, name);
            button.SetActive(false);
            button.AddComponent<BoxCollider2D>();
            T component = button.AddComponent<T>();
            Engine.Set(component, "_spriteActive", Text(button, "Active", name).gameObject);
            Engine.Set(component, "_spritePressed", Text(button, "Pressed", name + " (pressed)").gameObject);
            Engine.Set(component, "_spriteInactive", Text(button, "Inactive", name + " (off)").gameObject);
            if (component is IGB_GroupButtonChild)
            {
                Engine.Set(component, "_spriteHighlight", Text(button, "Highlight", name + " (selected)").gameObject);
            }
            if (setUp != null)
            {
                setUp(component);
            }
            button.SetActive(true);
            return component;
        }

        /// <summary>A data file of the game, as the TextAsset the inspector would hold.</summary>
        static TextAsset Data(string file)
        {
            string src = Path.GetDirectoryName(Application.streamingAssetsPath);
            return new TextAsset(File.ReadAllText(Path.Combine(src, "AllThe7s", "Data", file))) { name = Path.GetFileNameWithoutExtension(file) };
        }

        static AudioClip Clip(string name, float length = 1f)
        {
            AudioClip clip = new AudioClip { name = name, length = length };
            Clips.Add(new MixedAudioClip { clip = clip, volume = 1f });
            return clip;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        static TextMesh Text(GameObject parent, string name, string text)
        {
            TextMesh mesh = Child(parent, name).AddComponent<TextMesh>();
            mesh.text = text;
            return mesh;
        }

        static GameObject Hidden(Component component)
        {
            component.gameObject.SetActive(false);
            return component.gameObject;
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
