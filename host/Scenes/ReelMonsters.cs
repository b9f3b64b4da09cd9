/*
 * Builds the ReelMonsters scene in code, in a fixed order: sound clips and mixer snapshots, reel
 * symbols and the message box, the four screen roots, the reel set, the bar, the main-screen
 * buttons, big-win banners, the stage handler with its transition animator and both minigames, and
 * last the main game and sound manager. The static _clips, _main and _menu are shared by every
 * helper. Sound must fill them before anything reads a clip or a snapshot. Each helper creates
 * named children and components under a parent and hands them to game fields through Engine.Set by
 * their field-name strings, so those strings must match the receiving components. BoolStates adds
 * bool-driven state changes where the flow waits on animator states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeLix.IGCommon_2_48;
using LordeLix.ReelMonsters;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// ReelMonsters: IG_MainGame in demo mode with the data of src/ReelMonsters/Data, the sound
    /// manager with a blank clip for every named sound, REMO_GameStageHandler with the main, gamble,
    /// Swamp Thang (MiniGame1) and Monster Munch (MiniGame2) screens, REMO_ReelSet of 5 x 3 symbols,
    /// the game's buttons, big wins, paytable, idle responders and dev tools (under Dev). A button
    /// shows its phase as the text of its Active/Pressed/Inactive child; a symbol shows its name.
    /// Where the flow waits on Animator states or clip events, the animators get the smallest
    /// description of them.
    /// </summary>
    public static class ReelMonsters
    {
        /// <summary>
        /// Order matters: the sound list, the reel set's win sounds and the symbol prefabs all
        /// follow it, so index i means the same symbol everywhere. The paytable takes the first 11,
        /// "9" through "Jackpot", which leaves out MiniGame1 and MiniGame2.
        /// </summary>
        static readonly string[] SymbolNames = { "9", "10", "Jack", "Queen", "King", "Ace", "FreeSpins", "Wild", "Special_1", "Special_2", "Jackpot", "MiniGame1", "MiniGame2" };
        /// <summary>
        /// Eight foods, one for each of the Monster Munch wheel's eight slots. Each becomes a
        /// Sprite named after it.
        /// </summary>
        static readonly string[] Foods = { "Fries", "Cookie", "Cake", "Ham", "Burger", "Steak", "Ice Cream", "Chicken" };
        /// <summary>
        /// The Swamp Thang trail has this many lily pads. Ripples and broken vines are made twice
        /// over (36 each), while glows and vines are made once per pad (18 each).
        /// </summary>
        const int Pads = 18;

        /// <summary>
        /// One AudioClip per name, so the sound manager's list, the reel set's win sounds and the
        /// big-win dismiss clip all share the same objects. Clip fills it and Sound clears it on
        /// each Build.
        /// </summary>
        static readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Null until Sound runs, so every helper that hands a snapshot to a button must run after
        /// Sound.
        /// </summary>
        static AudioMixerSnapshot _main, _menu;

        /// <summary>
        /// The order of the steps below carries the dependencies: Sound before any clip or snapshot
        /// is read, Autospin before SpinButton, GambleMenu before GambleScreen, WakeRoots before
        /// the main game, and the main game and sound manager last.
        /// </summary>
        public static void Build(Session session)
        {
            Platform(session, "ReelMonsters");
            new GameObject("Camera").AddComponent<Camera>().orthographicSize = 1f;
            new GameObject("LobbySimulator").AddComponent<LobbySimulator>();

            // Sound comes first because the reel set's win sounds index _clips directly and throw
            // KeyNotFoundException for a name Sound has not registered. The message box also needs
            // _main.
            Sound();

            // One symbol object per name, built from the prefabs in SymbolNames order.
            List<GameObject> symbols = Symbols(Prefabs(), SymbolNames);
            Engine.Set(MessageBox<REMO_MessageBox>(Root("MessageBox")), "_mainSnapshot", _main);

            GameObject main = Root("Main");
            GameObject gamble = Root("Gamble");
            // Unlike Main and Gamble, both minigame roots are passed false. They reach the stage
            // handler through Screens and the two minigame setters further down.
            GameObject miniGame1 = Root("MiniGame1", false);
            GameObject miniGame2 = Root("MiniGame2", false);

            // The reels: 5 procedural reels of 3 symbol places; the free-spins look over them.
            REMO_ReelSet reelSet = ProceduralReels<REMO_ReelSet>(main, symbols, (place, row) =>
            {
                // Rows are stacked top to bottom 0.3 apart: row 0 at y 0.3, row 1 at 0 and row 2
                // at -0.3.
                place.transform.localPosition = new Vector3(0f, 0.3f - 0.3f * row, 0f);
                return place.AddComponent<REMO_ReelSymbol>();
            });
            GameObject reels = reelSet.gameObject;
            // This takes the reel set's first five children to be the reels. Each is set to x =
            // 0.3*reel - 0.6, which gives -0.6, -0.3, 0, 0.3 and 0.6, centred on the middle reel.
            for (int reel = 0; reel < 5; reel++)
            {
                reels.transform.GetChild(reel).localPosition = new Vector3(0.3f * reel - 0.6f, 0f, 0f);
            }
            // The reel object is switched on only after every reel child has been positioned.
            reels.SetActive(true);
            // The sounds are picked in SymbolNames order so that entry i is the win sound of
            // symbol i.
            Engine.Set(reelSet, "_winSymbolSounds", SymbolNames.Select(name => _clips[name]));
            // The win highlight uses Unity's built-in Sprites/Default shader.
            Engine.Set(reelSet, "_winSymbolMaterial", new Material(Shader.Find("Sprites/Default")));
            // Symbols that are not part of a win are tinted grey and the others stay white.
            Engine.Set(reelSet, "_dimmingTint", Color.grey);
            Engine.Set(reelSet, "_undimmedTint", Color.white);
            // Where the Swamp Thang transition zooms when no spin has shown its symbols (a live game resumed in it).
            Engine.Set(reelSet, "_miniGameWinningSymbol", reels.transform.GetChild(2));
            // The free-spins look starts hidden. The reel set gets the object, its Background
            // sprite and two tints, and the counter on it writes into FreeSpinsLeft.
            GameObject freeSpins = Child(reels, "FreeSpins", false);
            Engine.Set(reelSet, "_freeSpinGameObject", freeSpins);
            Engine.Set(reelSet, "_freeSpinsBackgroundSpriteRenderer", Sprite(reels, "Background"));
            Engine.Set(reelSet, "_freeSpinsColour", new Color(0.6f, 0.8f, 1f));
            Engine.Set(reelSet, "_freeSpinsBackgroundColour", new Color(0.4f, 0.6f, 1f));
            TextMesh freeSpinsLeft = Text(freeSpins, "FreeSpinsLeft", "");
            freeSpinsLeft.gameObject.AddComponent<MeshRenderer>();
            freeSpinsLeft.gameObject.AddComponent<TextMeshOverflowResizer>();
            Engine.Set(freeSpins.AddComponent<REMO_FreeSpinsCounter>(), "_freeSpinsText", freeSpinsLeft);
            Child(reels, "ExtraSymbols").AddComponent<REMO_ExtraSymbols>();
            // The win-line marker component is handed the WinLineButton object as its pressed
            // button.
            Engine.Set(Child(reels, "WinLineMarker").AddComponent<REMO_WinLineMarkers>(), "_pressedButton", Child(reels, "WinLineButton"));

            // The bar shown over every screen: credit, bet and the alpha messages.
            GameObject bar = Root("Bar");
            TextMesh credit = Text(bar, "Credit", "");
            credit.gameObject.AddComponent<MeshRenderer>();
            credit.gameObject.AddComponent<IGB_CreditLabel>();
            // The credit icon follows the credit text and sits against its left edge.
            REMO_TextEdgePositioner edge = Child(bar, "CreditIcon").AddComponent<REMO_TextEdgePositioner>();
            Engine.Set(edge, "_textMesh", credit);
            Engine.Set(edge, "_direction", REMO_TextEdgePositioner.Direction.Left);
            Text(bar, "Bet", "").gameObject.AddComponent<IGB_CurrentBetLabel>();
            Text(bar, "TotalBet", "").gameObject.AddComponent<IGB_TotalBetLabel>();
            Text(bar, "AlphaMessage", "").gameObject.AddComponent<IGB_AlphaMessage>();

            GameObject buttons = Child(main, "Buttons");
            // Autospin runs before SpinButton because the spin button needs the panel opener it
            // returns.
            REMO_OpenAutoplayPanel autoplay = Autospin(buttons);
            SpinButton(buttons, autoplay);
            // All four bet and line buttons have _canHoldDown set to true.
            Button<IGB_BetUpButton>(buttons, "BetUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_BetDownButton>(buttons, "BetDown", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_LinesUpButton>(buttons, "LinesUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_LinesDownButton>(buttons, "LinesDown", b => Engine.Set(b, "_canHoldDown", true));
            // The deposit button is kept so Idle can take its Highlight child.
            REMO_QuickDepostButton deposit = Button<REMO_QuickDepostButton>(buttons, "QuickDeposit", b => Engine.Set(b, "_menuSnapshot", _menu));
            // The threshold buttons are kept until the gamble screen exists, where only the inner
            // ones are passed on.
            List<IGB_SelectGambleThreshold> thresholdButtons = GambleMenu(buttons);
            Exit(buttons);
            Paytable(buttons, main);
            Idle(main, deposit);
            // Dev gets the reel set because the spin-delay force works on it.
            Dev(reelSet);

            // Big wins: one banner a BigWinStage, shown by BigWinListener, dismissed by a click.
            Root("BigWinsManager").AddComponent<IGB_BigWinsManager>();
            // The big-win camera starts disabled and is handed to the listener, which owns when it
            // is used.
            GameObject bigWins = Root("BigWins");
            BigWinListener listener = bigWins.AddComponent<BigWinListener>();
            Camera bigWinCamera = Child(bigWins, "BigWinCamera").AddComponent<Camera>();
            bigWinCamera.enabled = false;
            Engine.Set(listener, "_bigWinsCamera", bigWinCamera);
            List<BigWinData> banners = new List<BigWinData>();
            // There is one banner per BigWinStage value, named after it, so adding a stage to the
            // enum adds a banner here.
            foreach (BigWinStage stage in Enum.GetValues(typeof(BigWinStage)))
            {
                GameObject banner = Child(bigWins, stage.ToString());
                banner.AddComponent<BoxCollider2D>();
                DismissBigWin dismiss = banner.AddComponent<DismissBigWin>();
                Engine.Set(dismiss, "_clip", Clip("BigWin"));
                // Only the JACKPOT_WIN banner is flagged as the jackpot one. All banners share the
                // BigWin clip, because Clip returns the cached instance.
                Engine.Set(dismiss, "_isJackpot", stage == BigWinStage.JACKPOT_WIN);
                TextMesh amount = Text(banner, "Amount", "");
                amount.gameObject.AddComponent<MeshRenderer>();
                // The amount text's resizer is bounded by the banner's own AmountBounds child.
                Engine.Set(amount.gameObject.AddComponent<TextMeshOverflowResizerTalrezaEdit>(), "_overflowResizerBounds", Child(banner, "AmountBounds").AddComponent<TextMeshBounds>());
                // Each banner's record holds its object, a new Animator that should play "Show",
                // and its Message and Amount texts.
                banners.Add(new BigWinData { name = stage.ToString(), obj = banner, animator = banner.AddComponent<Animator>(), animationName = "Show", messageTextMesh = Text(banner, "Message", ""), amountTextMesh = amount });
                // Banners start inactive. The listener switches them on.
                banner.SetActive(false);
            }
            Engine.Set(listener, "_bigWins", banners);
            Root("IdleManager").AddComponent<IGB_IdleManager>();

            // The stage handler; its transition animator runs REMO_Transition_BeginEnd/EndingEnd.
            GameObject stageObject = Root("StageHandler");
            REMO_GameStageHandler stageHandler = stageObject.AddComponent<REMO_GameStageHandler>();
            // The transition collider starts inactive. The same object is given to both the stage
            // handler and Monster Munch.
            GameObject transitionCollider = Child(stageObject, "TransitionCollider");
            transitionCollider.AddComponent<BoxCollider2D>();
            transitionCollider.SetActive(false);
            Animator transition = Child(stageObject, "Transition").AddComponent<Animator>();
            // Idle is the zero-length default state. Begin and Ending last 0.5 s each, are entered
            // by triggers of the same names, and both fall back to Idle when they end.
            AnimatorSetup.State(transition, "Idle", 0f);
            AnimatorSetup.Default(transition, "Idle");
            AnimatorSetup.State(transition, "Begin", 0.5f);
            AnimatorSetup.State(transition, "Ending", 0.5f);
            AnimatorSetup.Trigger(transition, "Begin", null, "Begin");
            AnimatorSetup.Trigger(transition, "Ending", null, "Ending");
            AnimatorSetup.AfterEnd(transition, "Begin", "Idle");
            AnimatorSetup.AfterEnd(transition, "Ending", "Idle");
            AnimatorSetup.Behaviour(transition, "Begin", ScriptableObject.CreateInstance<REMO_Transition_BeginEnd>());
            AnimatorSetup.Behaviour(transition, "Ending", ScriptableObject.CreateInstance<REMO_Transition_EndingEnd>());
            Engine.Set(stageHandler, "_animator", transition);
            Screens(stageHandler, main, miniGame1, miniGame2);
            Engine.Set(stageHandler, "_gambleScreen", gamble);
            // The reel set itself is passed as the last minigame win symbol. It carries the
            // _miniGameWinningSymbol fallback set above.
            Engine.Set(stageHandler, "_lastMiniGameWinSymbol", reelSet);
            Engine.Set(stageHandler, "_transitionCollider", transitionCollider);
            Engine.Set(stageHandler, "_cameraEffectRenderer", Sprite(stageObject, "CameraEffect"));
            Engine.Set(stageHandler, "_pillarboxObject", Child(stageObject, "Pillarbox").transform);
            // Fades go to opaque black and come from transparent black, the same colour with alpha
            // 0.
            Engine.Set(stageHandler, "_fadeToColor", Color.black);
            Engine.Set(stageHandler, "_fadeFromColor", new Color(0f, 0f, 0f, 0f));
            // Each minigame has its own camera spot on the y axis, 10 for Swamp Thang and 20 for
            // Monster Munch, both at z -10. The Swamp Thang transition starts at that same spot.
            Engine.Set(stageHandler, "_miniGame1CamPos", new Vector3(0f, 10f, -10f));
            Engine.Set(stageHandler, "_minigame1TransitionStartPos", new Vector3(0f, 10f, -10f));
            Engine.Set(stageHandler, "_miniGame2CamPos", new Vector3(0f, 20f, -10f));
            Engine.Set(stageHandler, "_miniGame1", SwampThang(miniGame1));
            Engine.Set(stageHandler, "_miniGame2", MonsterMunch(miniGame2, transitionCollider));
            // GetRange(1, Count - 2) drops the first and last threshold buttons. With five
            // buttons, for example, indices 1 to 3 are passed. The list needs at least two entries
            // or GetRange throws.
            Engine.Set(GambleScreen(gamble, false), "_gambleThresholdButtons", thresholdButtons.GetRange(1, thresholdButtons.Count - 2));
            Engine.Set(stageHandler, "_gambleInfoPanel", InfoPanel<IGB_FeatureInstructions>(gamble, "GambleInfo", "Gamble: pick a multiplier and spin, or collect.", "GAMBLE"));
            // The roots are woken here, after every screen is built and before the main game
            // starts.
            WakeRoots();

            // The main game last: its Start reads everything above.
            IG_MainGame mainGame = MainGame(Root("MainGame", false), "ReelMonsters", "Reel Monsters");
            // _mainReels is set while the main game is still inactive, so its Start sees it when
            // the object is activated on the next line.
            Engine.Set(mainGame, "_mainReels", reelSet);
            mainGame.gameObject.SetActive(true);
            // The sound manager was created inactive in Sound and is switched on only after the
            // main game.
            Engine.Find("SoundManager").SetActive(true);
        }

        /// <summary>
        /// The sound manager with a blank clip for each sound the game plays by name (and the
        /// symbol win sounds), the two mixer snapshots the game switches between.
        /// </summary>
        static void Sound()
        {
            // Clearing the cache means a second Build makes fresh clips instead of reusing those
            // from an earlier scene.
            _clips.Clear();
            // The two snapshots are made on the mixer that SoundManager returns, so switching them
            // affects that manager's output.
            IGB_SoundManager sound = SoundManager(Root("SoundManager", false), out AudioMixer mixer);
            _main = new AudioMixerSnapshot { name = "Main", audioMixer = mixer };
            _menu = new AudioMixerSnapshot { name = "Menu", audioMixer = mixer };
            string[] named =
            {
                "FreeSpins_Ambience", "FreeSpins_Intro_Outro", "Main_Ambience", "Main_Autospin_Animation", "Main_Button_2", "Main_Idle_Loop",
                "Main_Idle_Slide_In", "Main_Idle_Slide_Out", "Main_Paytable_Swipe", "Main_Menu_SnoreIn", "Main_Menu_SnoreOut", "Main_Menu_Left",
                "Main_Menu_Right", "Mini_1_Ambience", "Mini_1_Blue_Result", "Mini_1_Green_Result", "Mini_1_Lily_Result_Pop",
                "Mini_1_Monster_Blue_Land", "Mini_1_Monster_Celebrate_1", "Mini_1_Monster_Celebrate_2", "Mini_1_Monster_Death_Land",
                "Mini_1_Monster_Land_1", "Mini_1_Monster_Land_2", "Mini_1_Monster_Land_3", "Mini_1_Monster_Move_1", "Mini_1_Monster_Move_2",
                "Mini_1_Monster_Move_3", "Mini_1_Monster_Move_4", "Mini_1_Monster_Move_5", "Mini_1_Monster_Move_6", "Mini_1_Multiplier_Increase",
                "Mini_1_Multiplier_Pop_In", "Mini_1_Multiplier_Pop_Out", "Mini_1_Multiplier_Slide_In", "Mini_1_Multiplier_Slide_Out",
                "Mini_1_PondCreature_Creeping", "Mini_1_PondCreature_JumpOut", "Mini_1_Spin_Button", "Mini_1_Spin_Button_Idle",
                "Mini_1_Spinning_Loop", "Mini_1_Win", "Mini_1_Win_Message", "Mini_2_Ambience", "Mini_2_Machine_Lose", "Mini_2_Machine_Win",
                "Mini_2_Monster_Lose", "Mini_2_Monster_Win", "Mini_2_Multiplier_Increase", "Mini_2_Multiplier_Slide_In",
                "Mini_2_Multiplier_Slide_Out", "Mini_2_Result_Pop", "Mini_2_Spin_Start", "Mini_2_Top_Multipliers", "Mini_2_Win",
                "Mini_2_Win_Message"
            };
            // The list holds the symbol names as they are, then each named sound with the prefix
            // "RM_", then "BigWin". Every entry goes through Clip, which caches it for later
            // lookups, and gets volume 1.
            List<MixedAudioClip> list = SymbolNames.Concat(named.Select(n => "RM_" + n)).Concat(new[] { "BigWin" })
                .Select(name => new MixedAudioClip { name = name, clip = Clip(name), volume = 1f }).ToList();
            Engine.Set(sound, "_audioClips", list);
        }

        /// <summary>
        /// Returns the cached clip for a name, or creates a blank one-unit-long clip and stores it.
        /// Calling Clip("BigWin") twice gives the same object both times.
        /// </summary>
        static AudioClip Clip(string name)
        {
            AudioClip clip;
            if (!_clips.TryGetValue(name, out clip))
            {
                _clips[name] = clip = new AudioClip { name = name, length = 1f };
            }
            return clip;
        }

        /// <summary>
        /// REMO_SpinButton: the spin/autoplay/free-spin sprites and the label objects it switches,
        /// each label under the sprite it belongs to.
        /// </summary>
        static void SpinButton(GameObject buttons, REMO_OpenAutoplayPanel autoplay)
        {
            // Four skins times three phases make twelve sprite objects. Each object is named skin
            // + phase and stored in the field of that name, with no underscore. For example,
            // "StartAutoPress" shows "StartAuto (press)", and the Active one shows only the skin
            // name.
            Button<REMO_SpinButton>(buttons, "Spin", b =>
            {
                Engine.Set(b, "_openAutoplayPanel", autoplay);
                Engine.Set(b, "_mainSnapshot", _main);
                foreach (string skin in new[] { "Spin", "StartAuto", "StopAuto", "FreeSpin" })
                {
                    foreach (string phase in new[] { "Active", "Inactive", "Press" })
                    {
                        GameObject sprite = Hidden(Text(b.gameObject, skin + phase, skin + (phase == "Active" ? "" : " (" + phase.ToLower() + ")")));
                        Engine.Set(b, skin + phase, sprite);
                        // Label fields spell the press phase "Pressed", while the sprite objects
                        // use "Press".
                        string text = phase == "Press" ? "Pressed" : phase;
                        if (skin == "StartAuto" || skin == "StopAuto")
                        {
                            // The autoplay skins get one Label child each. StopAuto in the Press
                            // phase, for example, fills _autoStopTextPressed with a Label reading
                            // "stop". The Spin skin gets no labels.
                            string label = skin == "StartAuto" ? "autoStart" : "autoStop";
                            Engine.Set(b, "_" + label + "Text" + text, Text(sprite, "Label", skin == "StartAuto" ? "start" : "stop").gameObject);
                        }
                        else if (skin == "FreeSpin")
                        {
                            // The free-spin sprites carry three labels each, such as
                            // _freeStartTextInactive, and each label shows its own name.
                            foreach (string label in new[] { "free", "freeStart", "freeStop" })
                            {
                                Engine.Set(b, "_" + label + "Text" + text, Text(sprite, label, label).gameObject);
                            }
                        }
                    }
                }
                // The generic sprite fields point at the Spin skin objects, which are looked up by
                // name. This only works after the loop has created them.
                Engine.Set(b, "_spriteActive", b.transform.Find("SpinActive").gameObject);
                Engine.Set(b, "_spritePressed", b.transform.Find("SpinPress").gameObject);
                Engine.Set(b, "_spriteInactive", b.transform.Find("SpinInactive").gameObject);
            }, false);
        }

        /// <summary>
        /// The autospin panel: loss/win limits (REMO_LossLimitButtons), spin counts
        /// (REMO_GroupButtonParent with REMO_AutoSpinSelectButton children), start and close, opened
        /// by REMO_OpenAutoplayPanel.
        /// </summary>
        static REMO_OpenAutoplayPanel Autospin(GameObject buttons)
        {
            // The panel is built while inactive and switched on only after its content and buttons
            // exist.
            GameObject panelObject = Child(buttons, "AutospinPanel", false);
            IGB_AutospinPanel panel = panelObject.AddComponent<IGB_AutospinPanel>();
            GameObject content = Child(panelObject, "AutospinContent");
            AutospinLimits<REMO_LossLimitButtons>(panel, buttons, content, true, b => Engine.Set(b, "_startScale", Vector3.one));
            GameObject counts = Child(content, "SpinCounts");
            IGB_GroupButtonParent group = counts.AddComponent<REMO_GroupButtonParent>();
            List<IGB_AutospinSelectButton> selection = new List<IGB_AutospinSelectButton>();
            // There are five count buttons, Spins5 to Spins100. Because foreach gives each
            // iteration its own variable, every lambda keeps its own spins value. The selection
            // list keeps the same order.
            foreach (int spins in new[] { 5, 10, 25, 50, 100 })
            {
                selection.Add(Button<REMO_AutoSpinSelectButton>(counts, "Spins" + spins, b => b.spinsNumber = spins));
            }
            panel.countSelectionButtonGroup = group;
            Engine.Set(panel, "_selectionButtons", selection);
            Button<IGB_StartAutospinButton>(content, "StartAutospin");
            Button<REMO_AutospinPanelButton>(content, "CloseAutospin", b =>
            {
                Engine.Set(b, "_menuSnapshot", _menu);
                Engine.Set(b, "_mainSnapshot", _main);
            });
            panelObject.SetActive(true);
            return Button<REMO_OpenAutoplayPanel>(buttons, "Autospin", b =>
            {
                Engine.Set(b, "_menuSnapshot", _menu);
                Engine.Set(b, "_mainSnapshot", _main);
                // The open text goes in as a one-element array, while the close text is a single
                // object.
                Engine.Set(b, "_openPressedAutospinText", new[] { Text(b.gameObject, "Open", "open").gameObject });
                Engine.Set(b, "_closePressedAutospinText", Text(b.gameObject, "Close", "close").gameObject);
            });
        }

        /// <summary>Exit: REMO_ExitButton and the stay/leave panel it opens.</summary>
        static void Exit(GameObject buttons)
        {
            GameObject panel = Child(buttons, "ExitPanel", false);
            panel.AddComponent<REMO_ExitPanelAnimations>();
            // The first setup gives both snapshots and the second gives only the menu snapshot.
            Exit<REMO_StayButton, REMO_ExitButton>(buttons, panel, b =>
            {
                Engine.Set(b, "_menuSnapshot", _menu);
                Engine.Set(b, "_mainSnapshot", _main);
            }, b => Engine.Set(b, "_menuSnapshot", _menu));
        }

        /// <summary>
        /// The paytable screen (REMO_PT_MiscLogic) with the symbol wins page and one page a
        /// minigame filled by REMO_PaytableDataLoader, page buttons, swipe, and the way in and out.
        /// </summary>
        static void Paytable(GameObject buttons, GameObject main)
        {
            GameObject screen = Root("PaytableScreen", false);
            REMO_PT_MiscLogic paytable = screen.AddComponent<REMO_PT_MiscLogic>();
            screen.AddComponent<IGB_PaytableMinigamePageLoad>();
            REMO_PaytableDataLoader loader = screen.AddComponent<REMO_PaytableDataLoader>();
            List<IGB_Page> pages = new List<IGB_Page>();
            List<IGB_PaytableButton> pageButtons = new List<IGB_PaytableButton>();
            List<GameObject> inactives = new List<GameObject>();
            List<MinigameFieldsList> minigames = new List<MinigameFieldsList>();
            string[] titles = { "Wins", "SwampThang", "MonsterMunch" };
            // Builds three pages: WinsPage, SwampThangPage and MonsterMunchPage. Each has a
            // Content text, a page button named Page1 to Page3, and that button's Inactive child.
            for (int i = 0; i < titles.Length; i++)
            {
                GameObject pageObject = Child(screen, titles[i] + "Page");
                IGB_Page page = pageObject.AddComponent<IGB_Page>();
                Engine.Set(page, "_titles", titles[i]);
                Engine.Set(page, "_pages", new[] { Text(pageObject, "Content", "").gameObject });
                pages.Add(page);
                // i is copied because a for loop shares one variable across iterations. Without
                // the copy, any lambda run later would see the final value. Page numbers are
                // zero-based.
                int number = i;
                pageButtons.Add(Button<IGB_PaytableButton>(screen, "Page" + (i + 1), b => Engine.Set(b, "_pageNumber", number)));
                inactives.Add(pageButtons[i].transform.Find("Inactive").gameObject);
                // Only the minigame pages get a field: page 1 reads the trail multipliers and page
                // 2 the spinner multipliers. GetComponentInChildren runs before MysteryPrize is
                // added, so it finds the page's Content text.
                if (i > 0)
                {
                    MinigameField field = new MinigameField { _paytableMinigameWins = pageObject.GetComponentInChildren<TextMesh>(true), _minigameFieldName = i == 1 ? "Reel_Monster_Slots_Trail_Multipliers" : "Reel_Monster_Slots_Spinner_Multipliers" };
                    minigames.Add(new MinigameFieldsList { _minigameName = titles[i], _minigameFieldsList = new List<MinigameField> { field } });
                }
            }
            GameObject wins = screen.transform.Find("WinsPage/Content").gameObject;
            // The symbol wins start with an "Any" entry that has no text, followed by the 11
            // symbols from "9" to "Jackpot". Each of those gets a text named after it under
            // WinsPage/Content.
            Engine.Set(loader, "_paytableSymbolWins", new[] { new Symbols("Any") }.Concat(SymbolNames.Take(11).Select(name => new Symbols(name) { _symbolText = Text(wins, name, "") })));
            REMO_PTWinLines lines = wins.AddComponent<REMO_PTWinLines>();
            // Three counters, Counter1 to Counter3, are placed under the wins content.
            Engine.Set(lines, "_counters", Enumerable.Range(1, 3).Select(i => Sprite(wins, "Counter" + i).transform));
            Engine.Set(loader, "_minigamePaytables", minigames);
            Engine.Set(loader, "_minigame1MysteryPrize", Text(screen.transform.Find("SwampThangPage/Content").gameObject, "MysteryPrize", ""));
            Engine.Set(loader, "_minigame1MysteryPrizeTextFormat", "Mystery prize up to x%1");
            Engine.Set(loader, "_minigame2PrizeTextFormat", "x%1 pays up to x%3");
            Engine.Set(paytable, "_pages", pages);
            Engine.Set(paytable, "_pageButtons", pageButtons);
            Engine.Set(paytable, "_buttonInactives", inactives);
            Engine.Set(paytable, "_menuSnapshot", _menu);
            Engine.Set(paytable, "_mainSnapshot", _main);
            // The swipe handler sits on a Swipe child that has a 2D box collider.
            Child(screen, "Swipe").AddComponent<BoxCollider2D>().gameObject.AddComponent<REMO_PaytableSwipe>();
            // The way out goes back to the main screen, and the way in is a main-screen button.
            // The show button also gets the paytable component.
            ClosePaytable<IGB_ExitPayTable>(screen, main);
            ShowPaytable<REMO_ShowPaytableButton>(buttons, main, screen, b => Engine.Set(b, "_paytableButtonUpdate", paytable));
        }

        /// <summary>
        /// Idle responders: the buttons' idle animation (skipped while the deposit highlight
        /// shows), the monster sliding in (16:9 and 4:3 versions), the logo's "Idle" bool.
        /// </summary>
        static void Idle(GameObject main, REMO_QuickDepostButton deposit)
        {
            // The idle object is built while inactive and switched on once every responder is
            // attached.
            GameObject idle = Child(main, "Idle", false);
            REMO_IdleButtons idleButtons = idle.AddComponent<REMO_IdleButtons>();
            // The buttons' idle animator plays "Buttons idle" and ends on "Buttons still".
            Engine.Set(idleButtons, "_idleAnim", Child(idle, "ButtonsIdle").AddComponent<Animator>());
            Engine.Set(idleButtons, "_idleAnimName", "Buttons idle");
            Engine.Set(idleButtons, "_idleEndAnimName", "Buttons still");
            Engine.Set(idleButtons, "_depositHighlight", deposit.transform.Find("Highlight").gameObject);
            foreach (Type type in new[] { typeof(REMO_IdleCharacter), typeof(REMO_IdleCharacterFourByThree) })
            {
                IGB_IdleAnimationResponder character = (IGB_IdleAnimationResponder)idle.AddComponent(type);
                // Substring(5) strips the five-character "REMO_" prefix. The child objects are
                // therefore IdleCharacter and IdleCharacterFourByThree.
                GameObject monster = Child(idle, type.Name.Substring(5), false);
                monster.AddComponent<REMO_AnimationEventCheck>();
                Animator slide = monster.AddComponent<Animator>();
                // "Slide in" lasts 1.5 s and fires SetFirst, SetSecond and SetThird at 0.5, 1 and
                // 1.5 s. The event check component sits on the same object as the animator.
                AnimatorSetup.State(slide, "Slide in", 1.5f, (0.5f, "SetFirst"), (1f, "SetSecond"), (1.5f, "SetThird"));
                Engine.Set(character, "_animationType", IG_IdleEventType.IDLE_ANIMATION);
                Engine.Set(character, "_idleCharacterAnim", slide);
                Engine.Set(character, "_idleCharacterAnimName", "Slide in");
                Engine.Set(character, "_idleCharacterAnimNameExit", "Slide out");
            }
            REMO_IdleLogo logo = idle.AddComponent<REMO_IdleLogo>();
            Engine.Set(logo, "_animationType", IG_IdleEventType.LINE_MARKERS);
            // The logo animator is driven by an Idle bool: true plays "Logo idle" and false plays
            // "Logo".
            Engine.Set(logo, "_logoAnimator", BoolStates.Add(Child(idle, "Logo"), "Idle", "Logo idle", "Logo"));
            idle.SetActive(true);
        }

        /// <summary>
        /// The dev tools (demo and testing mode): the framework's reel force, REMO_ForceWin,
        /// REMO_ForceSpinDelay and the minigame forces; a root of their own so they stay clickable
        /// in every screen.
        /// </summary>
        static void Dev(REMO_ReelSet reelSet)
        {
            GameObject dev = Root("Dev");
            ForceResults(dev, 2);
            // The forced win is set to the LARGE_WIN stage.
            Button<REMO_ForceWin>(dev, "ForceWin", b => Engine.Set(b, "_bigWinStage", BigWinStage.LARGE_WIN));
            Button<REMO_ForceSpinDelay>(dev, "ForceSpinDelay", b =>
            {
                Engine.Set(b, "_reelSet", reelSet);
                // The spin-delay force writes its state into the TextMesh of its own Active child.
                Engine.Set(b, "_forceText", b.transform.Find("Active").GetComponent<TextMesh>());
            });
            Button<REMO_MF1_ForceResult>(dev, "ForceDice", b => Engine.Set(b, "_textMesh", ActiveText(b)));
            Button<REMO_MF2_ForceResult>(dev, "ForceFood", b => Engine.Set(b, "_textMesh", ActiveText(b)));
        }

        /// <summary>
        /// Minigame 1, the Swamp Thang lapper: 18 lily pads (waypoints with a multiplier text and
        /// Cake/Cross sprites), the pond, the player and the monster with the animator states the
        /// round waits on, the dice and the roll button.
        /// </summary>
        static REMO_MF1_SwampThang_Lapper SwampThang(GameObject screen)
        {
            REMO_MF1_SwampThang_Lapper lapper = screen.AddComponent<REMO_MF1_SwampThang_Lapper>();
            // The trail generator is added to the same screen as the lapper.
            screen.AddComponent<REMO_MF1_TrailGenerator>();
            GameObject trail = Child(screen, "Trail");
            GameObject pond = Child(screen, "Pond");
            List<Transform> waypoints = new List<Transform>();
            List<Transform> lillypads = new List<Transform>();
            // Pad i sits at x = 0.2*i - 1.7, which runs from -1.7 for Pad1 to 1.7 for Pad18. Each
            // lily pad copies its pad's local position, and both lists keep pad order, so index i
            // means the same pad in each.
            for (int i = 0; i < Pads; i++)
            {
                GameObject pad = Child(trail, "Pad" + (i + 1));
                pad.transform.localPosition = new Vector3(0.2f * i - 1.7f, 0f, 0f);
                Text(pad, "Multiplier", "").gameObject.AddComponent<MeshRenderer>();
                // A pad's Cake and Cross sprites start hidden.
                Hidden(Sprite(pad, "Cake"));
                Hidden(Sprite(pad, "Cross"));
                waypoints.Add(pad.transform);
                GameObject lillypad = Child(pond, "Lillypad" + (i + 1));
                lillypad.transform.localPosition = pad.transform.localPosition;
                lillypads.Add(lillypad.transform);
            }
            REMO_MF1_LillypadBehaviour pondBehaviour = pond.AddComponent<REMO_MF1_LillypadBehaviour>();
            Engine.Set(pondBehaviour, "_lillypads", lillypads);
            Engine.Set(pondBehaviour, "_waypoints", waypoints);
            // Many names children from 1 upward: Ripple1 to Ripple36, Glow1 to Glow18, and so on.
            Engine.Set(pondBehaviour, "_ripples", Many(pond, "Ripple", 2 * Pads, go => go.AddComponent<SpriteRenderer>().transform));
            Engine.Set(pondBehaviour, "_lillypadGlow", Many(pond, "Glow", Pads, go => go));
            Engine.Set(pondBehaviour, "_vines", Many(pond, "Vine", Pads, go => go));
            Engine.Set(pondBehaviour, "_brokenVines", Many(pond, "BrokenVine", 2 * Pads, go => go));
            Engine.Set(lapper, "_waypoints", waypoints);

            // The player: Flying plays "fly"/"land", Collect "scared"; clip 2 (land) and clip 6
            // (scared) carry the events the round waits for.
            GameObject player = Child(screen, "Player");
            // BoolStates adds the player's animator. The states below are then added to that same
            // animator.
            Animator playerAnimator = BoolStates.Add(player, "Flying", "Character anim fly", "Character anim land");
            AnimatorSetup.State(playerAnimator, "Character anim idle", 1f);
            AnimatorSetup.Default(playerAnimator, "Character anim idle");
            AnimatorSetup.State(playerAnimator, "Character anim fly", 0.5f);
            AnimatorSetup.State(playerAnimator, "Character anim land", 0.5f);
            AnimatorSetup.State(playerAnimator, "Character anim win", 1f);
            // The Win trigger plays the win state and then returns to idle. Collect plays scared,
            // which has no return set here.
            AnimatorSetup.Trigger(playerAnimator, "Win", null, "Character anim win");
            AnimatorSetup.AfterEnd(playerAnimator, "Character anim win", "Character anim idle");
            AnimatorSetup.State(playerAnimator, "Character anim scared", 1f);
            AnimatorSetup.Trigger(playerAnimator, "Collect", null, "Character anim scared");
            // The controller has seven clips, Clip0 to Clip6. Clip2 gets one event at 0.2 s and
            // Clip6 one at 0.5 s.
            playerAnimator.runtimeAnimatorController = Controller(7, (2, new[] { 0.2f }), (6, new[] { 0.5f }));
            Engine.Set(lapper, "_player", player);
            Engine.Set(lapper, "_playerAnimator", playerAnimator);
            Engine.Set(lapper, "_playerBodyLayerNameAndOrder", player.AddComponent<SpriteRenderer>());
            // Movement between pads follows a straight 0-to-1 curve. The player is held 0.05 above
            // each waypoint.
            Engine.Set(lapper, "_playerMovementCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Engine.Set(lapper, "_waypointOffset", new Vector3(0f, 0.05f, 0f));
            Engine.Set(lapper, "_lapperMultiplierTextScale", Vector3.one);
            Engine.Set(lapper, "_bulgeScale", Vector3.one * 1.2f);

            // The Swamp Thang: "Bite" plays "lose", whose clip (0) has the three events of the bite.
            GameObject thang = Child(Child(screen, "SwampThang"), "Thang");
            Animator thangAnimator = thang.AddComponent<Animator>();
            AnimatorSetup.State(thangAnimator, "Character anim idle", 1f);
            AnimatorSetup.Default(thangAnimator, "Character anim idle");
            AnimatorSetup.State(thangAnimator, "Character anim lose", 1.5f);
            AnimatorSetup.Trigger(thangAnimator, "Bite", null, "Character anim lose");
            // A single clip, Clip0, carries the three bite events at 0.3, 0.6 and 0.9 s.
            thangAnimator.runtimeAnimatorController = Controller(1, (0, new[] { 0.3f, 0.6f, 0.9f }));
            Engine.Set(lapper, "_monsterThangAnimator", thangAnimator);
            Engine.Set(lapper, "_monsterThangBody", thang.AddComponent<SpriteRenderer>());
            Engine.Set(lapper, "_monsterThangMouth", Sprite(thang, "Mouth"));
            Engine.Set(lapper, "_splashAnimator", Child(screen, "Splash").AddComponent<Animator>());
            Engine.Set(lapper, "_splashEmitter", Child(screen, "SplashEmitter").AddComponent<ParticleSystem>());
            GameObject subEmitter = Child(screen, "SplashSubEmitter");
            subEmitter.AddComponent<ParticleSystemRenderer>();
            Engine.Set(lapper, "_splashSubEmitter", subEmitter.AddComponent<ParticleSystem>());
            Engine.Set(lapper, "_ambientAnimators", new[] { Child(screen, "Ambient").AddComponent<Animator>() });
            // Ambient animations wait between 5 and 10 seconds.
            Engine.Set(lapper, "_minAmbientDelayTime", 5f);
            Engine.Set(lapper, "_maxAmbientDelayTime", 10f);

            // Each object name is the field name capitalised with its trailing "Text" dropped. For
            // example, "amountWonText" has 13 characters, so Substring(1, 8) gives "mountWon" and
            // the object is "AmountWon". Every entry must end in "Text".
            foreach (string text in new[] { "currentPositionText", "amountWonText", "wheelResultText", "currentMultiplierText", "currentBetAmountText", "startText" })
            {
                Engine.Set(lapper, "_" + text, Text(screen, char.ToUpper(text[0]) + text.Substring(1, text.Length - 5), text == "startText" ? "Roll the dice to start!" : ""));
            }
            GameObject cakeWin = Child(screen, "CakeWin");
            Engine.Set(lapper, "_cakeWinTransform", cakeWin.transform);
            Engine.Set(lapper, "_cakeWinSpriteRenderer", Sprite(cakeWin, "Cake"));
            TextMesh cakeMultiplier = Text(cakeWin, "Multiplier", "");
            Engine.Set(lapper, "_cakeAnimatedMultiplier", cakeMultiplier);
            Engine.Set(lapper, "_cakeAnimatedMultiplierRenderer", cakeMultiplier.gameObject.AddComponent<MeshRenderer>());
            // The cake sprite and its multiplier are handed over first and then hidden.
            cakeWin.transform.Find("Cake").gameObject.SetActive(false);
            cakeMultiplier.gameObject.SetActive(false);
            Engine.Set(lapper, "_winMessageText", Text(screen, "WinMessage", "YOU WON").gameObject);
            Engine.Set(lapper, "_winMessageAmountWinText", Text(screen, "WinMessageAmount", "").gameObject);
            Engine.Set(lapper, "_winMessageMaxScale", Vector3.one);
            Engine.Set(lapper, "_winMessageAmountWonMaxScale", Vector3.one);
            // The win message and its amount start hidden.
            screen.transform.Find("WinMessage").gameObject.SetActive(false);
            screen.transform.Find("WinMessageAmount").gameObject.SetActive(false);

            // The creature climbing the trees in the background: Climb plays "Creature Climb".
            GameObject creatureObject = Child(screen, "Creature");
            REMO_MF1_LapperCreature creature = creatureObject.AddComponent<REMO_MF1_LapperCreature>();
            // A Climb bool plays "Creature Climb" when true and "Creature Idle" when false.
            Animator creatureAnimator = BoolStates.Add(creatureObject, "Climb", "Creature Climb", "Creature Idle");
            AnimatorSetup.State(creatureAnimator, "Creature Climb", 2f);
            AnimatorSetup.State(creatureAnimator, "Creature Idle", 1f);
            Engine.Set(creature, "_creature", creatureObject.transform);
            Engine.Set(creature, "_creatureScalableChild", Child(creatureObject, "Body").transform);
            Engine.Set(creature, "_creatureAnimator", creatureAnimator);
            // The creature has three renderers, Sprite1 to Sprite3. It climbs between two
            // waypoints, Tree1 and Tree2, each at scale one with a value of 0.5.
            Engine.Set(creature, "_creatureRenderer", Many(creatureObject, "Sprite", 3, go => go.AddComponent<SpriteRenderer>()));
            Engine.Set(creature, "_creatureWaypoints", Many(screen, "Tree", 2, go => new REMO_CreatureWaypoint(go.transform, Vector3.one, 0.5f)));

            GameObject dice = Child(screen, "Dice");
            REMO_LapperDiceRoll roll = dice.AddComponent<REMO_LapperDiceRoll>();
            // There are three dice, Die1 to Die3, with number positions at x -0.1, 0 and 0.1.
            Engine.Set(roll, "_diceObjects", Many(dice, "Die", 3, go => go));
            Engine.Set(roll, "_numberPositions", new[] { new Vector3(-0.1f, 0f, 0f), Vector3.zero, new Vector3(0.1f, 0f, 0f) });
            Engine.Set(roll, "_numberRotations", new[] { Vector3.zero, Vector3.zero, Vector3.zero });
            // Each die's Face text is placed under the die found by its Many name, Die1 to Die3.
            Engine.Set(roll, "_diceText", Enumerable.Range(1, 3).Select(i => Text(dice.transform.Find("Die" + i).gameObject, "Face", "")));
            Button<REMO_MF1_SwampThang_Button>(screen, "RollDice", b => Engine.Set(b, "_leafParticles", b.gameObject.AddComponent<ParticleSystem>()));
            return lapper;
        }

        /// <summary>
        /// Minigame 2, Monster Munch: the food wheel (REMO_MF2_ProceduralSpinner, 8 slots), the top
        /// row of multipliers, the plates, the machine and pipes, the waiter and chef, the spin
        /// button.
        /// </summary>
        static REMO_MF2_MonsterMunch MonsterMunch(GameObject screen, GameObject transitionCollider)
        {
            REMO_MF2_MonsterMunch munch = screen.AddComponent<REMO_MF2_MonsterMunch>();
            // One shared sprite array goes to both the spinner and the game, so a slot's sprite
            // and the game's food sprite are the same object.
            Sprite[] foods = Foods.Select(name => new Sprite { name = name }).ToArray();
            Sprite bomb = new Sprite { name = "Bomb" };
            GameObject wheel = Child(screen, "Wheel", false);
            REMO_MF2_ProceduralSpinner spinner = wheel.AddComponent<REMO_MF2_ProceduralSpinner>();
            // Spin speed scales from 1 down to 0.1 over the course of the slow-down.
            Engine.Set(spinner, "_slowDownCurve", AnimationCurve.Linear(0f, 1f, 1f, 0.1f));
            // Eight anchors 45 degrees apart (0 to 315) cover the full circle, one for each food
            // slot.
            Engine.Set(spinner, "_anchors", Enumerable.Range(0, 8).Select(i => new REMO_MF2_AnchorPoint { rotation = 45f * i }));
            Engine.Set(spinner, "_foodRenderers", Many(wheel, "Slot", 8, go => go.AddComponent<SpriteRenderer>()));
            Engine.Set(spinner, "_foodSprites", foods);
            Engine.Set(spinner, "_bombSprite", bomb);
            Engine.Set(spinner, "_bomb", Child(wheel, "Bomb").transform);
            // The wheel is switched on only after all of its fields are set.
            wheel.SetActive(true);
            Engine.Set(munch, "_spinner", spinner);
            Engine.Set(munch, "_foodSprites", foods);
            Engine.Set(munch, "_bombSprite", bomb);
            Engine.Set(munch, "_UIScale", 1f);
            GameObject top = Child(screen, "TopRow");
            // The top row has eight each of Food, Bomb and Multiplier. The multipliers are
            // TextMesh components.
            Engine.Set(munch, "_foodUI", Many(top, "Food", 8, go => go.transform));
            Engine.Set(munch, "_bombUI", Many(top, "Bomb", 8, go => go.transform));
            Engine.Set(munch, "_multiplierUIText", Many(top, "Multiplier", 8, go => go.AddComponent<TextMesh>()));
            GameObject plates = Child(screen, "Plates");
            Transform[] parents = Many(plates, "Plate", 8, go => go.transform);
            Engine.Set(munch, "_foodParents", parents);
            // Each Plate gets its own Food and Bomb child. Select is deferred, so these children
            // are created only when the sequence is enumerated.
            Engine.Set(munch, "_foodItems", parents.Select(p => Child(p.gameObject, "Food").transform));
            Engine.Set(munch, "_bombItems", parents.Select(p => Child(p.gameObject, "Bomb").transform));
            // Names are derived the same way as in Swamp Thang: "totalMultiplierText" becomes
            // "TotalMultiplier".
            foreach (string text in new[] { "amountWonText", "totalMultiplierText", "betAmountText" })
            {
                Engine.Set(munch, "_" + text, Text(screen, char.ToUpper(text[0]) + text.Substring(1, text.Length - 5), ""));
            }
            Engine.Set(munch, "_winMessageText", Text(screen, "WinMessage", "YUM!"));
            Engine.Set(munch, "_winMessageAmountWinText", Text(screen, "WinMessageAmount", ""));
            screen.transform.Find("WinMessage").gameObject.SetActive(false);
            screen.transform.Find("WinMessageAmount").gameObject.SetActive(false);
            Engine.Set(munch, "_winMessageStartPosition", new[] { Vector3.zero, Vector3.zero });
            Engine.Set(munch, "_winMessageEndPosition", new[] { Vector3.zero, Vector3.zero });
            Engine.Set(munch, "_winMessageMaxScale", Vector3.one);
            Engine.Set(munch, "_winMessageAmountWonMaxScale", Vector3.one);
            GameObject winBackground = Child(screen, "WinBackground");
            Engine.Set(munch, "_winBackground", winBackground.AddComponent<SpriteRenderer>());
            winBackground.SetActive(false);
            GameObject machine = Child(screen, "Machine");
            Engine.Set(munch, "_machineText", Text(machine, "Multiplier", ""));
            // Here the whole field name is kept and only capitalised, so "machineFood" names the
            // child MachineFood.
            foreach (string part in new[] { "machineFood", "machineResult", "droppedFood" })
            {
                Engine.Set(munch, "_" + part, Child(machine, char.ToUpper(part[0]) + part.Substring(1)).AddComponent<SpriteRenderer>());
            }
            foreach (string part in new[] { "machineBody", "machineBodyOverlay", "leftPipe", "rightPipe", "pipeLocation" })
            {
                Engine.Set(munch, "_" + part, Child(machine, char.ToUpper(part[0]) + part.Substring(1)).transform);
            }
            Engine.Set(munch, "_goodResult", new Sprite { name = "Good" });
            Engine.Set(munch, "_badResult", new Sprite { name = "Bad" });
            Engine.Set(munch, "_hungryMonsterAnimator", Child(screen, "HungryMonster").AddComponent<Animator>());
            // For "waiter" this makes the Waiter object and fills _waiter, _waiterAnimator,
            // _waiterFaceRenderer and _waiterFaces. The faces are sprites named "waiter normal",
            // "waiter worried" and "waiter happy". Both characters walk between the same two
            // points.
            foreach (string person in new[] { "waiter", "chef" })
            {
                GameObject character = Child(screen, char.ToUpper(person[0]) + person.Substring(1));
                Engine.Set(munch, "_" + person, character.transform);
                Engine.Set(munch, "_" + person + "Animator", character.AddComponent<Animator>());
                Engine.Set(munch, "_" + person + "FaceRenderer", Sprite(character, "Face"));
                Engine.Set(munch, "_" + person + "Faces", new[] { "normal", "worried", "happy" }.Select(face => new Sprite { name = person + " " + face }));
                Engine.Set(munch, "_" + person + "Waypoints", new[] { new Vector3(-1f, -0.5f, 0f), new Vector3(1f, -0.5f, 0f) });
            }
            // This is the same collider the stage handler uses for transitions.
            Engine.Set(munch, "_transitionCollider", transitionCollider);
            Button<REMO_MF2_SpinnerButton>(screen, "SpinWheel");
            return munch;
        }

        /// <summary>A controller of count clips; the listed clips get events at the given times.</summary>
        static RuntimeAnimatorController Controller(int count, params (int clip, float[] times)[] events)
        {
            // Clips are named Clip0 to Clip(count-1). Each listed clip index must be below count,
            // or the array access throws. Events carry only their time.
            AnimationClip[] clips = Enumerable.Range(0, count).Select(i => new AnimationClip { name = "Clip" + i, length = 1f }).ToArray();
            foreach ((int clip, float[] times) e in events)
            {
                clips[e.clip].events = e.times.Select(t => new AnimationEvent { time = t }).ToArray();
            }
            return new RuntimeAnimatorController { animationClips = clips };
        }

        static T[] Many<T>(GameObject parent, string name, int count, Func<GameObject, T> make)
        {
            // Children are named from 1 upward and returned in that order. For example, count 3
            // with "Die" makes Die1, Die2 and Die3.
            return Enumerable.Range(1, count).Select(i => make(Child(parent, name + i))).ToArray();
        }

        /// <summary>
        /// Plays an animator's state when a bool parameter changes (whenTrue / whenFalse): the
        /// transitions on a bool that the art's state machines make and the stand-in's AnimatorSetup
        /// has no word for.
        /// </summary>
        public class BoolStates : MonoBehaviour
        {
            Animator _animator;
            string _parameter, _whenTrue, _whenFalse;
            bool _value;

            /// <summary>
            /// Adds the Animator and the watcher to the same object and returns the Animator, so
            /// callers can add states to it.
            /// </summary>
            public static Animator Add(GameObject go, string parameter, string whenTrue, string whenFalse)
            {
                BoolStates states = go.AddComponent<BoolStates>();
                states._animator = go.AddComponent<Animator>();
                states._parameter = parameter;
                states._whenTrue = whenTrue;
                states._whenFalse = whenFalse;
                return states._animator;
            }

            /// <summary>
            /// Polls the parameter each frame. _value starts false, like an Animator bool, so
            /// nothing plays until the parameter first turns true. A change that reverts within one
            /// frame is never seen.
            /// </summary>
            void Update()
            {
                if (_animator.GetBool(_parameter) != _value)
                {
                    // Toggling is the same as copying the new value here, because this branch runs
                    // only when the two differ.
                    _value = !_value;
                    _animator.Play(_value ? _whenTrue : _whenFalse);
                }
            }
        }
    }
}
