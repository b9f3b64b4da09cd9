using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using LordeLix.LumberjackPots;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// LumberjackPots: IG_MainGame in demo mode with the data of src/LumberjackPots/Data, the sound
    /// manager, LUPO_GameStageHandler moving the camera between the main screen (x 0), the tree pick
    /// (x 10) and the trap board (x 20) behind the transition logs, LUPO_ReelSet with Jack, the
    /// framework's buttons (the exit and line buttons are LUPO's), the big-win banners of
    /// LUPO_BigWinMessages (no IGB_BigWinsManager), the paytable, the idle beavers and logo, and the
    /// dev buttons ForceResults (framework), ForceBigWin and ForceMove. A button shows its phase as
    /// the text of its Active/Pressed/Inactive child.
    /// </summary>
    public static class LumberjackPots
    {
        static readonly string[] SymbolNames = { "9", "10", "J", "Q", "K", "A", "Scatter", "Wild", "Jack", "Beaver", "Jackpot", "Tree", "Trap" };
        static readonly int[] Traps = { 3, 6, 11, 13 };
        const int Fields = 17;
        const int TreeCount = 5;
        const int LogTrap = 6;

        public static void Build(Session session)
        {
            Platform(session, "LumberjackPots");

            // The main game wakes first, as its script order has it (LUPO's Awake methods start
            // coroutines through it); its Start, on the first frame, reads everything below.
            IG_MainGame mainGame = MainGame(Child(null, "MainGame", false), "LumberjackPots", "Lumberjack Pots");
            mainGame.gameObject.SetActive(true);

            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.localPosition = new Vector3(0, 0, -5);
            IGB_SoundManager sound = SoundManager(Child(null, "SoundManager", false), out AudioMixer mixer);
            sound.gameObject.SetActive(true);
            GameObject filter = Child(null, "FilterManager", false);
            LUPO_FilterManager filterManager = filter.AddComponent<LUPO_FilterManager>();
            Engine.Set(filterManager, "_normalSnapshot", new AudioMixerSnapshot { name = "Normal", audioMixer = mixer });
            Engine.Set(filterManager, "_lowPassSnapshot", new AudioMixerSnapshot { name = "LowPass", audioMixer = mixer });
            filter.SetActive(true);

            // Prefabs live under an inactive root: they never wake, their copies do. A symbol
            // darkens its sprite after a winning stop.
            GameObject prefabs = Prefabs();
            List<GameObject> symbols = Symbols(prefabs, SymbolNames);
            foreach (GameObject symbol in symbols)
            {
                LUPO_DarkenSymbol darken = symbol.AddComponent<LUPO_DarkenSymbol>();
                Engine.Set(darken, "_symbolElements", new[] { symbol.AddComponent<SpriteRenderer>() });
                Engine.Set(darken, "_darkenColor", Color.gray);
            }

            GameObject messagePanel = Engine.Get<GameObject>(MessageBox<IGB_MessageBox>(new GameObject("MessageBox")), "_messageBox");

            LUPO_MoveTransitionLogs logs = new GameObject("TransitionLogs").AddComponent<LUPO_MoveTransitionLogs>();
            GameObject main = new GameObject("Main");
            GameObject miniGame1 = Child(null, "TreePick", false);
            GameObject miniGame2 = Child(null, "TrapBoard", false);

            // Jack beside the reels; on a wide screen he swings before every spin.
            GameObject jackObject = Child(main, "Jack", false);
            jackObject.AddComponent<BoxCollider2D>();
            Animator jackAnimator = jackObject.AddComponent<Animator>();
            LUPO_JackCharacterManager jack = jackObject.AddComponent<LUPO_JackCharacterManager>();
            Engine.Set(jack, "_jackAnimator", jackAnimator);
            Engine.Set(jack, "_jackParts", new[] { Child(jackObject, "Body") });
            Engine.Set(jack, "_jackSpinSounds", new[] { Clip("JackSpin") });
            Engine.Set(jack, "_isJackOnMainScreen", true);
            jackObject.SetActive(true);

            // The reels: 5 procedural reels of 3 symbol places.
            LUPO_ReelSet reelSet = ProceduralReels<LUPO_ReelSet>(main, symbols);
            Engine.Set(reelSet, "_jackCharacterManager", jack);
            reelSet.gameObject.SetActive(true);

            // Background tinted during free spins, the idle logo and beavers, the tappable beaver.
            GameObject background = Child(main, "Background", false);
            LUPO_FreeSpinBackgroundManager tint = background.AddComponent<LUPO_FreeSpinBackgroundManager>();
            Engine.Set(tint, "_backgroundRenderer", new[] { background.AddComponent<SpriteRenderer>() });
            Engine.Set(tint, "_freeSpinTint", new Color(0.5f, 0.6f, 1f));
            background.SetActive(true);
            GameObject logo = Child(main, "Logo", false);
            logo.AddComponent<Animator>();
            logo.AddComponent<LUPO_LogoIdleAnim>();
            logo.SetActive(true);
            GameObject beavers = Child(main, "Beavers", false);
            Child(beavers, "Beaver1").AddComponent<Animator>();
            Child(beavers, "Beaver2").AddComponent<Animator>();
            Engine.Set(beavers.AddComponent<LUPO_BeaversIdleAnim>(), "_smallBeaverAnimator", Child(beavers, "SmallBeaver").AddComponent<Animator>());
            beavers.SetActive(true);
            GameObject beaverTap = Child(main, "TapBeaver", false);
            beaverTap.AddComponent<BoxCollider2D>();
            LUPO_BeaverTap tap = beaverTap.AddComponent<LUPO_BeaverTap>();
            Engine.Set(tap, "_spinAnimator", beaverTap.AddComponent<Animator>());
            Engine.Set(tap, "_pressedSound", new[] { Clip("BeaverTap") });
            beaverTap.SetActive(true);

            // The bar shown over every screen: credit, bet, last win and the alpha messages.
            Bar(new GameObject("Bar"));

            // The buttons of the main game.
            GameObject buttons = Child(main, "Buttons");
            Button<IGB_SpinButton>(buttons, "Spin");
            Button<IGB_BetUpButton>(buttons, "BetUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_BetDownButton>(buttons, "BetDown", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_MuteButton>(buttons, "Mute", b =>
            {
                Engine.Set(b, "SoundOn", Text(b.gameObject, "SoundOn", "sound on").gameObject);
                Engine.Set(b, "SoundOff", Text(b.gameObject, "SoundOff", "sound off").gameObject);
            });
            ForceResults(buttons, 2);
            Button<LUPO_ForceBigWin>(buttons, "ForceBigWin");
            Button<LUPO_LineButton>(buttons, "Line1", b =>
            {
                IGB_WinLine line = b.gameObject.AddComponent<IGB_WinLine>();
                Engine.Set(line, "_winLineID", 1);
                Engine.Set(line, "_winLine", Text(b.gameObject, "Line", "line 1").gameObject);
            });
            Autospin(buttons);
            Exit(buttons, logs);
            Paytable(buttons, main);

            // Big wins: one banner a stage, shown through the big-win camera.
            GameObject bigWins = Child(null, "BigWins", false);
            LUPO_BigWinMessages bigWinMessages = bigWins.AddComponent<LUPO_BigWinMessages>();
            Engine.Set(bigWinMessages, "_bigWinCamera", Child(bigWins, "BigWinCamera").AddComponent<Camera>());
            Engine.Set(bigWinMessages, "_jackManager", jack);
            Banners<LUPO_BigWinMessageController>(bigWinMessages, bigWins, new[] { "Any", "Small", "Medium", "Large", "Jackpot" }, false);
            bigWins.SetActive(true);
            new GameObject("IdleManager").AddComponent<IGB_IdleManager>();

            LUPO_Minigame1ServerCommunication treePick = TreePickScreen(miniGame1);
            LUPO_Minigame2ServerCommunication trapBoard = TrapBoardScreen(miniGame2);
            // The screens move to their places with what is on them.
            miniGame1.transform.localPosition = new Vector3(10, 0, 0);
            miniGame2.transform.localPosition = new Vector3(20, 0, 0);

            // The stage handler.
            GameObject stageObject = Child(null, "StageHandler", false);
            LUPO_GameStageHandler stageHandler = stageObject.AddComponent<LUPO_GameStageHandler>();
            Screens(stageHandler, main, miniGame1, miniGame2);
            Engine.Set(stageHandler, "_transitionLogs", logs);
            Engine.Set(stageHandler, "_minigame1", treePick);
            Engine.Set(stageHandler, "_minigame2", trapBoard);
            Engine.Set(stageHandler, "_messageBoxGameObject", messagePanel);
            Engine.Set(stageHandler, "_idleMusicLoop", Clip("IdleMusicLoop"));
            Engine.Set(stageHandler, "_idleMusicEnd", Clip("IdleMusicEnd"));
            Engine.Set(stageHandler, "_freeSpinMusicEnd", Clip("FreeSpinMusicEnd"));
            Engine.Set(stageHandler, "_minigame2Music", Clip("Minigame2Music"));
            stageObject.SetActive(true);

            // Every clip the scene gave out, so the sound manager plays and stops them by clip.
            Engine.Set(sound, "_audioClips", Clips);
            sound.InitialiseSFXDictionary();

            Engine.Set(mainGame, "_mainReels", reelSet);
        }

        /// <summary>
        /// Minigame 1: five trees to pick (a first click selects, a second on the same tree
        /// confirms), Lumberpeter, the squirrel and the texts.
        /// </summary>
        static LUPO_Minigame1ServerCommunication TreePickScreen(GameObject screen)
        {
            LUPO_Minigame1ServerCommunication server = screen.AddComponent<LUPO_Minigame1ServerCommunication>();
            Engine.Set(server, "_allMultipliersField", "LumberjackPots_Picker_AllMultipliers");
            Engine.Set(server, "_freeSpinsField", "LumberjackPots_Picker_FreeSpinsPaytable");
            Engine.Set(server, "_multipliersField", "LumberjackPots_Picker_Multipliers");
            Engine.Set(server, "_currentMultiplierPickField", "LumberjackPots_Picker_CurrentMultiplierPick");
            Engine.Set(server, "_currentFreeSpinsPickField", "LumberjackPots_Picker_CurrentFreeSpinsPick");
            Engine.Set(server, "_amountWonField", "MinigameState_AmountWon");
            Engine.Set(server, "_pickLocationIndexField", "MinigameOption_PickLocationIdx");
            LUPO_Minigame1Controller controller = screen.AddComponent<LUPO_Minigame1Controller>();
            Engine.Set(controller, "_serverCommunication", server);
            Engine.Set(controller, "_betText", Text(screen, "Bet", ""));
            Engine.Set(controller, "_winText", TextObject(screen, "Win"));
            Engine.Set(controller, "_instructionText", TextObject(screen, "Instruction"));
            GameObject freeSpinsLabel = Hidden(Text(screen, "FreeSpinsLabel", "FREE SPINS"));
            Engine.Set(controller, "_freeSpinWinText", freeSpinsLabel);
            Engine.Set(controller, "_lumberpeterAnimator", Child(screen, "Lumberpeter").AddComponent<Animator>());
            Engine.Set(controller, "_squirrel", Child(screen, "Squirrel").AddComponent<Animator>());
            GameObject leaves = Child(screen, "Leaves");
            Engine.Set(controller, "_leafParticles", leaves);
            List<LUPO_TreeToPick> trees = new List<LUPO_TreeToPick>();
            for (int i = 0; i < TreeCount; i++)
            {
                byte id = (byte)i;
                trees.Add(Button<LUPO_TreeToPick>(screen, "Tree" + (i + 1), t =>
                {
                    Engine.Set(t, "_treeID", id);
                    Engine.Set(t, "_highlightTreeColor", Color.yellow);
                    Engine.Set(t, "_treePartRenderer", new[] { t.gameObject.AddComponent<SpriteRenderer>() });
                    Engine.Set(t, "_treeAnimator", t.gameObject.AddComponent<Animator>());
                    Engine.Set(t, "_wonMultiplier", TextObject(t.gameObject, "Won", "FreeSpinsIcon"));
                    Engine.Set(t, "_lostMultiplier", TextObject(t.gameObject, "Other", "FreeSpinsIcon"));
                    Engine.Set(t, "_leafParticles", leaves);
                }, false));
            }
            Engine.Set(controller, "_treeManager", trees);
            return server;
        }

        /// <summary>
        /// Minigame 2: the wheel, 17 fields (0 is a trap, the last the big multiplier), the
        /// policeman who jumps along them, the stars that fly to the win, the texts and the
        /// instructions shown on entry.
        /// </summary>
        static LUPO_Minigame2ServerCommunication TrapBoardScreen(GameObject screen)
        {
            LUPO_Minigame2ServerCommunication server = screen.AddComponent<LUPO_Minigame2ServerCommunication>();
            Engine.Set(server, "_multipliersField", "LumberjackPots_Trap_Multipliers");
            Engine.Set(server, "_currentFieldIndex", "LumberjackPots_Trap_FieldIndex");
            Engine.Set(server, "_amountWonField", "MinigameState_AmountWon");
            Engine.Set(server, "_wheel", "LumberjackPots_Trap_Wheel");
            Engine.Set(server, "_pickedMultiplier", "LumberjackPots_Trap_Pick");
            Engine.Set(server, "_multipliersPaytableField", "LumberjackPots_Trap_Paytable");
            LUPO_Minigame2Controller controller = screen.AddComponent<LUPO_Minigame2Controller>();
            Engine.Set(controller, "_serverCommunication", server);
            Engine.Set(controller, "_betText", Text(screen, "Bet", ""));
            Engine.Set(controller, "_totalWinText", TextObject(screen, "TotalWin"));
            Engine.Set(controller, "_coinsParticles", Child(screen, "Coins"));

            TextMesh currentWin = Text(screen, "CurrentWin", "");
            Engine.Set(controller, "_currentWinText", currentWin.gameObject.AddComponent<LUPO_LerpTextValue>());
            LUPO_LerpTextValue totalMultiplier = Text(screen, "TotalMultiplier", "").gameObject.AddComponent<LUPO_LerpTextValue>();
            Engine.Set(totalMultiplier, "_isCurrency", false);
            Engine.Set(controller, "_totalMultipliersText", totalMultiplier);

            // The instructions: shown on entry, a click closes them and frees the wheel.
            GameObject info = Child(screen, "Instructions", false);
            info.AddComponent<BoxCollider2D>();
            LUPO_FeatureInstructions instructions = info.AddComponent<LUPO_FeatureInstructions>();
            Engine.Set(instructions, "_animator", info.AddComponent<Animator>());
            GameObject page = Text(info, "Page", "Spin the wheel to move the policeman; a trap ends the round.").gameObject;
            page.SetActive(false);
            Engine.Set(instructions, "_infoPanelPages", new[] { page });
            info.SetActive(true);
            Engine.Set(controller, "_instructions", instructions);
            Engine.Set(controller, "_infoButton", Button<IGB_FeatureInfoButton>(screen, "InfoButton", b => Engine.Set(b, "_instructionPanel", instructions)));

            // The wheel button: its spinner and the six numbers that pulse on a stop.
            Engine.Set(controller, "_wheel", Button<LUPO_WheelManager>(screen, "Wheel", w =>
            {
                Engine.Set(w, "_wheel", Child(w.gameObject, "Spinner").AddComponent<LUPO_WheelSpin>());
                List<LUPO_AnimateText> numbers = new List<LUPO_AnimateText>();
                for (int i = 1; i <= 6; i++)
                {
                    LUPO_AnimateText number = Text(w.gameObject, "Number" + i, i.ToString()).gameObject.AddComponent<LUPO_AnimateText>();
                    number.enabled = false;
                    numbers.Add(number);
                }
                Engine.Set(w, "_wheelNumbers", numbers);
            }));

            // The fields along the log, traps with their trap animator.
            GameObject dust = Child(screen, "Dust");
            List<LUPO_MultiplierManager> fields = new List<LUPO_MultiplierManager>();
            LUPO_TrapManager[] traps = new LUPO_TrapManager[Fields];
            AnimInfo[] trapAnims = new AnimInfo[Fields];
            for (int i = 0; i < Fields; i++)
            {
                GameObject field = Child(screen, "Field" + (i + 1), false);
                field.transform.localPosition = new Vector3(i - Fields / 2, 0, 0);
                LUPO_MultiplierManager multiplier;
                trapAnims[i] = new AnimInfo { _animaName = i == Fields - 1 ? "Collect" : "Caught" };
                if (System.Array.IndexOf(Traps, i) >= 0)
                {
                    LUPO_TrapManager trap = field.AddComponent<LUPO_TrapManager>();
                    Animator trapAnimator = field.AddComponent<Animator>();
                    Engine.Set(trap, "_trapAnimator", trapAnimator);
                    if (i == LogTrap)
                    {
                        LogTrapStates(trapAnimator);
                    }
                    Engine.Set(trap, "_triggerTrapAnim", "Trigger");
                    Engine.Set(trap, "_overcomeTrapAnim", "Overcome");
                    Engine.Set(trap, "_stopTrapAnim", "Stop");
                    traps[i] = trap;
                    multiplier = field.AddComponent<LUPO_MultiplierManager>();
                    Engine.Set(multiplier, "_isTrap", true);
                    Engine.Set(multiplier, "_transform", field.transform);
                }
                else
                {
                    field.AddComponent<TextMesh>();
                    field.AddComponent<MeshRenderer>();
                    field.AddComponent<LUPO_AnimateText>().enabled = false;
                    multiplier = field.AddComponent<LUPO_MultiplierManager>();
                    Engine.Set(multiplier, "_colorWhenWon", Color.yellow);
                    Engine.Set(multiplier, "_colorIfNotCollected", Color.gray);
                    Engine.Set(multiplier, "_dustParticles", dust);
                    Engine.Set(multiplier, "_dustParticlesTransform", dust.transform);
                    if (i == Fields - 1)
                    {
                        Engine.Set(multiplier, "_isBigMultiplier", true);
                        Engine.Set(multiplier, "_bigMultiplierAnimator", field.AddComponent<Animator>());
                    }
                }
                field.SetActive(true);
                fields.Add(multiplier);
            }
            Engine.Set(controller, "_multiplierText", fields);
            Engine.Set(controller, "_trapManager", traps);
            Engine.Set(controller, "_step12TrapManager", traps[Traps[2]]);
            GameObject layered = Child(screen, "LogTrapFront");
            layered.AddComponent<SpriteRenderer>();
            Engine.Set(controller, "_elementsLayering", new[] { layered.AddComponent<LUPO_LayerNameAndOrder>() });

            // The policeman, standing at the start until the first move.
            Transform start = Child(screen, "PolicemanStart").transform;
            start.localPosition = new Vector3(-Fields / 2 - 1, 0, 0);
            Engine.Set(controller, "_policemanStartPosition", start);
            GameObject policemanObject = Child(screen, "Policeman", false);
            LUPO_PolicemanManager policeman = policemanObject.AddComponent<LUPO_PolicemanManager>();
            Engine.Set(policeman, "_policemanAnimator", policemanObject.AddComponent<Animator>());
            Engine.Set(policeman, "_scaleInterval", new[] { new ScaleInterval { _startMultiplierIndex = 0, _startScale = 1, _endMultiplierIndex = Fields - 1, _endScale = 1, _changeScale = false } });
            Engine.Set(policeman, "_trapAnim", trapAnims);
            Engine.Set(policeman, "_jumpSounds", new[] { Clip("Jump1"), Clip("Jump2") });
            policemanObject.SetActive(true);
            Engine.Set(controller, "_policemanManager", policeman);

            // The stars fly from a collected field to the current win, then the wheel is free again.
            GameObject stars = Child(screen, "Stars", false);
            Engine.Set(stars.AddComponent<LUPO_MoveObject>(), "_target", currentWin.transform);
            ParticleSystemManager particles = new ParticleSystemManager();
            Engine.Set(particles, "_particles", stars.AddComponent<ParticleSystem>());
            Engine.Set(particles, "_particlesRenderer", stars.AddComponent<ParticleSystemRenderer>());
            Engine.Set(stars.AddComponent<LUPO_StarsParticlesManager>(), "_particles", new[] { particles });
            stars.SetActive(true);
            Engine.Set(controller, "_starsParticles", stars.GetComponent<LUPO_StarsParticlesManager>());

            Button<LUPO_ForceMinigame2Move>(screen, "ForceMove", b => Engine.Set(b, "_textMesh", b.transform.Find("Active").GetComponent<TextMesh>()));
            return server;
        }

        /// <summary>
        /// The log trap of step 7: a policeman caught there falls through the crack ("Trigger", as
        /// long as his own animation), then the beaver fixes the log, which LUPO_Step7Beaver sounds.
        /// </summary>
        static void LogTrapStates(Animator animator)
        {
            AnimatorSetup.State(animator, "Idle", 0f);
            AnimatorSetup.Default(animator, "Idle");
            AnimatorSetup.State(animator, "Trigger", 2.4f);
            AnimatorSetup.Trigger(animator, "Trigger", null, "Trigger");
            AnimatorSetup.State(animator, "BeaverFix", 1f);
            AnimatorSetup.AfterEnd(animator, "Trigger", "BeaverFix");
            LUPO_Step7Beaver beaver = ScriptableObject.CreateInstance<LUPO_Step7Beaver>();
            Engine.Set(beaver, "_beaverSound", Clip("BeaverFix"));
            AnimatorSetup.Behaviour(animator, "BeaverFix", beaver);
        }

        /// <summary>The autospin panel: limits, spin counts and start, opened by its button.</summary>
        static void Autospin(GameObject buttons)
        {
            Autospin<IGB_AutospinPanel, IGB_AutospinLimitsButton, IGB_AutospinSelectButton>(buttons, false, true, new[] { 5, 10, 25 }).gameObject.SetActive(true);
            Button<IGB_AutospinPanelButton>(buttons, "Autospin");
        }

        /// <summary>
        /// Exit: LUPO's button opens the stay/leave panel behind the logs. The camera goes to the
        /// panel's x, so the panel sits over the main screen (x 0): nothing moves the camera back
        /// on stay.
        /// </summary>
        static void Exit(GameObject buttons, LUPO_MoveTransitionLogs logs)
        {
            GameObject panel = Child(null, "ExitPanel", false);
            panel.transform.localPosition = Vector3.zero;
            Exit<IGB_StayButton, LUPO_ExitButton>(buttons, panel, null, b =>
            {
                Engine.Set(b, "_exitPanelTransform", panel.transform);
                Engine.Set(b, "_transitionLogs", logs);
            });
        }

        /// <summary>
        /// The paytable screen (x -40): a wins page and the two minigame pages filled by
        /// LUPO_PaytableDataLoader, the page label, the page buttons and the way in and out.
        /// </summary>
        static void Paytable(GameObject buttons, GameObject main)
        {
            GameObject screen = Child(null, "PaytableScreen", false);
            screen.AddComponent<IGB_PaytableMinigamePageLoad>();
            LUPO_PaytableDataLoader loader = screen.AddComponent<LUPO_PaytableDataLoader>();
            LUPO_Paytable paytable = screen.AddComponent<LUPO_Paytable>();
            Engine.Set(paytable, "_pageText", Text(screen, "PageNumber", ""));
            List<IGB_Page> pages = new List<IGB_Page>();
            List<MinigameFieldsList> minigames = new List<MinigameFieldsList>();
            foreach (string title in new[] { "Wins", "TreePick", "TrapBoard" })
            {
                GameObject pageObject = Child(screen, title + "Page");
                IGB_Page page = pageObject.AddComponent<IGB_Page>();
                TextMesh content = Text(pageObject, "Content", title);
                Engine.Set(page, "_titles", title);
                Engine.Set(page, "_pages", new[] { content.gameObject });
                pages.Add(page);
                string[] names = title == "TreePick" ? new[] { "LumberjackPots_Picker_AllMultipliers", "LumberjackPots_Picker_FreeSpinsPaytable" }
                    : title == "TrapBoard" ? new[] { "LumberjackPots_Trap_Paytable" } : null;
                if (names != null)
                {
                    List<MinigameField> list = new List<MinigameField>();
                    foreach (string name in names)
                    {
                        list.Add(new MinigameField { _paytableMinigameWins = content, _minigameFieldName = name });
                    }
                    minigames.Add(new MinigameFieldsList { _minigameFieldsList = list });
                }
            }
            Engine.Set(loader, "_minigamePaytables", minigames);
            Engine.Set(paytable, "_pages", pages);
            PageButtons<IGB_PaytableButton>(screen);
            ClosePaytable<LUPO_ExitPayTable>(screen, main, b => Engine.Set(b, "_mainScreenCameraPosition", new Vector3(0, 0, -5)));
            ShowPaytable<IGB_ShowPaytableButton>(buttons, main, screen, b => Engine.Set(b, "_payTableCameraPosition", new Vector3(-40, 0, -5)));
        }

        /// <summary>A hidden text object as LUPO's TextGameObject bundles it, with an optional icon child.</summary>
        static TextGameObject TextObject(GameObject parent, string name, string icon = null)
        {
            TextMesh mesh = Text(parent, name, "");
            if (icon != null)
            {
                Child(mesh.gameObject, icon);
            }
            mesh.gameObject.SetActive(false);
            return new TextGameObject { _transformComponent = mesh.transform, _gameObjectComponent = mesh.gameObject, _textMeshComponent = mesh };
        }
    }
}
