using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LordeLix.IGCommon_2_48;
using LordeLix.SuperFruitBandit;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// SuperFruitBandit in demo mode with the data of src/SuperFruitBandit/Data: the main screen (5 x 3
    /// procedural reels, win lines with their markers, the spin, bet, line, autospin, gamble on/off,
    /// gamble amount, paytable, exit and deposit buttons, the free-spins bar), the gamble screen
    /// (the card wheel, the Bob wheel, the card bets), the wheel lapper (MiniGame1), the two big-win
    /// presenters, the paytable, the dev tools, the splash and the theme music. Every sound field
    /// gets a silent registered clip (the themes loop). A button shows its phase as the text of its
    /// Active/Pressed/Inactive child; a symbol shows its name.
    /// </summary>
    public static class SuperFruitBandit
    {
        /// <summary>The gamble cards 1 to 12: three of each suit; 1 to 6 are red.</summary>
        static readonly string[] Cards = { "2D", "5D", "8D", "3H", "6H", "9H", "4S", "7S", "10S", "JC", "QC", "KC" };

        /// <summary>Fields of the lapper's trail (its wheel has as many places).</summary>
        const int TrailSize = 20;

        /// <summary>The sound fields that play as loops.</summary>
        static readonly string[] Loops = { "_mainTheme", "_gambleTheme", "_miniGameTheme", "_bigWinTheme", "_bigWinFreeSpinsTheme", "_freeSpinsLoop", "_spinLoopingSFX" };
        static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

        public static void Build(Session session)
        {
            Clips.Clear();
            Platform(session, "SuperFruitBandit");

            new GameObject("Camera").AddComponent<Camera>();
            IGB_SoundManager sound = SoundManager(Root("SoundManager"), out AudioMixer mixer);
            Root("BigWinsManager").AddComponent<IGB_BigWinsManager>();
            Root("IdleManager").AddComponent<IGB_IdleManager>();
            Roots.Add(Splash<SplashLoader>().gameObject);

            GameObject prefabs = Prefabs();
            List<GameObject> symbols = Symbols(prefabs, SymbolNames);
            symbols.ForEach(symbol => symbol.AddComponent<SpriteRenderer>());

            GameObject messageBox = MessageBox<IGB_MessageBox>(Root("MessageBox")).gameObject;
            GameObject bar = Bar(Root("Bar"), false);
            TextMesh alphaShadow = Text(bar, "AlphaMessageShadow", "");
            Engine.Set(Text(bar, "AlphaMessage", "").gameObject.AddComponent<PSFB_AlphaMessage>(), "_shadowText", alphaShadow);

            GameObject main = Root("Main");
            GameObject gamble = Root("Gamble");
            GameObject miniGame1 = Root("MiniGame1", false);
            PSFB_ThemeManager themes = Root("Themes", false).AddComponent<PSFB_ThemeManager>();

            PSFB_ReelSet reelSet = Reels(main, symbols, themes);
            WinLines(main);
            PSFB_WinReactor reactor = Child(main, "WildReactor").AddComponent<PSFB_WinReactor>();
            Engine.Set(reactor, "_symbol", PSFB_ReelSet.Symbol.WILD);
            Engine.Set(reactor, "_animationName", "Win");

            GameObject buttons = Child(main, "Buttons");
            PSFB_SpinButtonSprites spin = SpinButton(buttons);
            PSFB_MovingSpinButton moving = Child(buttons, "MovingSpinButton", false).AddComponent<PSFB_MovingSpinButton>();
            Engine.Set(moving, "_spinButton", spin.gameObject);
            Button<PSFB_BetUpButton>(buttons, "BetUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<PSFB_BetDownButton>(buttons, "BetDown", b => Engine.Set(b, "_canHoldDown", true));
            Button<PSFB_LinesUpButton>(buttons, "LinesUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<PSFB_LinesDownButton>(buttons, "LinesDown", b => Engine.Set(b, "_canHoldDown", true));
            Autospin(buttons);
            PSFB_GambleManager gambleOptions = GambleOptions(buttons);
            List<IGB_SelectGambleThreshold> thresholds = GambleMenu(buttons);
            Exit(buttons, themes);
            Paytable(buttons, main, themes);
            Deposit(buttons);
            PSFB_FreeSpinsChanges freeSpins = FreeSpins(main, spin, gambleOptions, reelSet);

            PSFB_Gamble gambleScreen = GambleScreen(gamble, themes);
            Engine.Set(gambleScreen, "_gambleThresholdButtons", thresholds.Take(thresholds.Count - 1).ToArray());
            PSFB_BaseLapperMinigame lapper = Lapper(miniGame1, themes);
            BigWins(themes, freeSpins);
            DevTools();

            // The stage handler: the gamble screen slides in over the reels; the lapper comes in
            // behind curtains, and the camera moves to it.
            GameObject stageObject = Root("StageHandler");
            PSFB_GameStageHandler stage = stageObject.AddComponent<PSFB_GameStageHandler>();
            Screens(stage, main, miniGame1);
            Engine.Set(stage, "_gambleScreen", gamble);
            Engine.Set(stage, "_miniGameCurtains", Child(stageObject, "Curtains", false));
            Engine.Set(stage, "_messageBox", messageBox);
            Engine.Set(stage, "_messageBoxMainLayer", "MessageBox");
            Engine.Set(stage, "_messageBoxGambleLayer", "GambleMessageBox");
            Engine.Set(stage, "_themeManager", themes);
            Engine.Set(stage, "_miniGame", lapper);
            Engine.Set(stage, "_miniGameTransform", new Vector3(30f, 0f, 0f));
            Engine.Set(stage, "_cameraOrigin", new Vector3(0f, 0f, -10f));
            Engine.Set(stage, "_miniGameCameraTransform", new Vector3(30f, 0f, -10f));

            // The theme manager plays every loop as it wakes, once the sound manager has its clips.
            Engine.Set(themes, "_reelSet", reelSet);
            Engine.Set(themes, "_musicGroup", new AudioMixerGroup { name = "Music", audioMixer = mixer });
            Engine.Set(themes, "_lowPassFreeSpinGroup", new AudioMixerGroup { name = "LowPassMusic", audioMixer = mixer });
            Roots.Add(themes.gameObject);

            // The main game last: its Start reads everything above. Its debug mode lets the dev tools' forces hold.
            IG_MainGame mainGame = MainGame(Root("MainGame"), "SuperFruitBandit", "Super Fruit Bandit");
            Engine.Set(mainGame, "_debugMode", true);
            Engine.Set(mainGame, "_mainReels", reelSet);

            Sounds(sound);
            Engine.Find("MainGame").SetActive(true);
            WakeRoots();

            // The spin button moves in as the game starts (it runs on the main game's clock).
            moving.gameObject.SetActive(true);
        }

        /// <summary>A blank sprite, the art's placeholder.</summary>
        static UnityEngine.Sprite Art(string name)
        {
            UnityEngine.Sprite art = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            art.name = name;
            return art;
        }

        /// <summary>A clip of the art's animations, of the given length.</summary>
        static AnimationClip Clip(float length)
        {
            return new AnimationClip { length = length };
        }

        /// <summary>A silent clip of a second, registered with the sound manager by name.</summary>
        static AudioClip Sound(string name)
        {
            AudioClip clip;
            if (!Clips.TryGetValue(name, out clip))
            {
                Clips[name] = clip = new AudioClip { name = name, length = 1f };
            }
            return clip;
        }

        /// <summary>
        /// Five procedural reels of three symbol places, the reel set that dims the symbols not in
        /// a win and its spin sounds.
        /// </summary>
        static PSFB_ReelSet Reels(GameObject main, List<GameObject> symbols, PSFB_ThemeManager themes)
        {
            PSFB_ReelSet reelSet = ProceduralReels<PSFB_ReelSet>(main, symbols);
            Engine.Set(reelSet, "_delayForWinEvents", 0.2f);
            Engine.Set(reelSet, "_dimmingTint", Color.grey);
            Engine.Set(reelSet, "_undimmedTint", Color.white);
            Engine.Set(reelSet, "_themeManager", themes);
            reelSet.gameObject.SetActive(true);
            return reelSet;
        }

        /// <summary>Ten win lines, each with its marker that flashes when the line is shown.</summary>
        static void WinLines(GameObject main)
        {
            GameObject lines = Child(main, "WinLines");
            for (int i = 1; i <= 10; i++)
            {
                GameObject winLine = Child(lines, "WinLine" + i, false);
                winLine.AddComponent<BoxCollider2D>();
                PSFB_WinLine line = winLine.AddComponent<PSFB_WinLine>();
                winLine.AddComponent<PSFB_AnimatedLineMarker>();
                Engine.Set(line, "_winLineID", i);
                Engine.Set(line, "_winLine", Text(winLine, "Line" + i, "line " + i).gameObject);
                Engine.Set(line, "_winLineSymbol", Text(winLine, "Marker" + i, i.ToString()).gameObject);
                winLine.SetActive(true);
            }
        }

        /// <summary>
        /// The spin button: its faces sink while pressed (the first face is the marker they follow),
        /// and its sprite sets for spin, start and stop autospin and free spins.
        /// </summary>
        static PSFB_SpinButtonSprites SpinButton(GameObject buttons)
        {
            return Button<PSFB_SpinButtonSprites>(buttons, "Spin", b =>
            {
                GameObject face = Child(b.gameObject, "Face");
                face.AddComponent<Animator>();
                face.AddComponent<PSFB_IdleAnimations>();
                Engine.Set(b, "_buttonFaces", new[] { face });
                Engine.Set(b, "_buttonPressIdleAnimations", new[] { face.GetComponent<PSFB_IdleAnimations>() });
                Engine.Set(b, "_buttonPressAnimation", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, -0.1f)));
                Engine.Set(b, "_buttonPressDuration", 0.05f);
                Engine.Set(b, "_buttonReleaseDuration", 0.1f);
                Engine.Set(b, "SpinActive", b.transform.Find("Active").gameObject);
                Engine.Set(b, "SpinPress", b.transform.Find("Pressed").gameObject);
                Engine.Set(b, "SpinInactive", b.transform.Find("Inactive").gameObject);
                foreach (string set in new[] { "StartAuto", "StopAuto", "FreeSpin" })
                {
                    string label = set == "StartAuto" ? "Start Auto Spin" : set == "StopAuto" ? "Stop Auto Spin" : "Free Spin";
                    Engine.Set(b, set + "Active", Text(b.gameObject, set + "Active", label).gameObject);
                    Engine.Set(b, set + "Press", Text(b.gameObject, set + "Press", label + " (pressed)").gameObject);
                    Engine.Set(b, set + "Inactive", Text(b.gameObject, set + "Inactive", label + " (off)").gameObject);
                }
            });
        }

        /// <summary>
        /// Autospin: the button and its Auto/Close labels, and the panel (its Animator opens and
        /// closes it) with the loss and win limits, the spin counts and the start button.
        /// </summary>
        static void Autospin(GameObject buttons)
        {
            PSFB_AutospinPanel panel = Autospin<PSFB_AutospinPanel, PSFB_AutospinLimitsButton, IGB_AutospinSelectButton>(buttons, true);
            Engine.Set(panel, "_autospinCountShadowText", Text(buttons, "AutospinCountShadow", ""));
            Engine.Set(panel, "_panelAnimator", Engine.Get<GameObject>(panel, "_autoPlayPanel").AddComponent<Animator>());
            Engine.Set(panel, "_closePanelAnimation", Clip(0.5f));
            Engine.Set(panel, "_autospinCountPanelAnimationCurve", new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 0f)));
            panel.gameObject.SetActive(true);
            Button<PSFB_AutospinPanelButton>(buttons, "Autospin", b =>
            {
                Engine.Set(b, "_openAutospinTextObjects", new[] { Text(b.gameObject, "AutoLabel", "AUTO").gameObject });
                Engine.Set(b, "_closeAutospinTextObjects", new[] { Text(b.gameObject, "CloseLabel", "CLOSE").gameObject });
            });
        }

        /// <summary>
        /// Gamble on/off: the manager (a trigger gamble button) shows its On or its Off button,
        /// each of which switches gamble all and none; the framework's gamble button offers a
        /// held win when gamble is off.
        /// </summary>
        static PSFB_GambleManager GambleOptions(GameObject buttons)
        {
            IGB_GambleButton trigger = Button<IGB_GambleButton>(buttons, "GambleButton", Labelled);
            PSFB_GambleManager manager = Child(buttons, "GambleOptions", false).AddComponent<PSFB_GambleManager>();
            Engine.Set(manager, "_gambleButton", trigger);
            Engine.Set(manager, "_onButton", Button<PSFB_GambleButtons>(manager.gameObject, "GambleOn", b => Engine.Set(b, "_gambleManager", manager)));
            Engine.Set(manager, "_offButton", Button<PSFB_GambleButtons>(manager.gameObject, "GambleOff", b => Engine.Set(b, "_gambleManager", manager)));
            manager.gameObject.SetActive(true);
            return manager;
        }

        /// <summary>The gamble amount menu: the button that opens it and the threshold buttons in it.</summary>
        static List<IGB_SelectGambleThreshold> GambleMenu(GameObject buttons)
        {
            GameObject menu = Child(buttons, "GambleMenu", false);
            PSFB_OpenCloseGambleMenu open = Button<PSFB_OpenCloseGambleMenu>(buttons, "GambleAmount", b => Engine.Set(b, "_gambleMenu", menu));
            GameObject thresholds = Child(menu, "Thresholds", false);
            Engine.Set(thresholds.AddComponent<IGB_GambleThresholdParent>(), "_autoAddButtonsToGamble", true);
            string[] names = { "GambleAbove5", "GambleAbove10", "GambleAbove20", "GambleNone" };
            List<IGB_SelectGambleThreshold> list = new List<IGB_SelectGambleThreshold>();
            for (int i = 0; i < names.Length; i++)
            {
                int index = i;
                list.Add(Button<PSFB_SelectGambleThreshold>(thresholds, names[i], b =>
                {
                    b.GambleNoneButton = index == names.Length - 1;
                    b._gambleThresholdIndex = index;
                    Engine.Set(b, "_activeText", b.transform.Find("Active").GetComponent<TextMesh>());
                    Engine.Set(b, "OpenCloseGambleMenuButton", open);
                }));
            }
            thresholds.SetActive(true);
            Text(buttons, "SelectedThreshold", "").gameObject.AddComponent<IGB_SelectedGambleThresholdDisplay>();
            return list;
        }

        /// <summary>Exit: the button and the stay/leave panel it opens, with the panel's Animator.</summary>
        static void Exit(GameObject buttons, PSFB_ThemeManager themes)
        {
            GameObject panel = Child(buttons, "ExitPanel", false);
            PSFB_ExitPanel exitPanel = panel.AddComponent<PSFB_ExitPanel>();
            Engine.Set(exitPanel, "_exitPanelAnimator", panel.AddComponent<Animator>());
            Engine.Set(exitPanel, "_panelCloseAnimation", Clip(0.5f));
            Exit<PSFB_StayButton, PSFB_ExitButton>(buttons, panel, b => Engine.Set(b, "_themeManager", themes), b => Engine.Set(b, "_themeManager", themes));
        }

        /// <summary>
        /// The paytable screen: the wins page and the wheel lapper page with a tab button each,
        /// the swipe, the close button (its Animator plays the exit), and the button on the main
        /// screen that opens it.
        /// </summary>
        static void Paytable(GameObject buttons, GameObject main, PSFB_ThemeManager themes)
        {
            GameObject screen = Root("PaytableScreen", false);
            screen.AddComponent<BoxCollider2D>();
            screen.AddComponent<IGB_PaytableMinigamePageLoad>();
            PSFB_PaytableDataLoader loader = screen.AddComponent<PSFB_PaytableDataLoader>();
            PSFB_Paytable paytable = screen.AddComponent<PSFB_Paytable>();
            screen.AddComponent<PaytableSwipe>();
            List<IGB_Page> pages = new List<IGB_Page>();
            List<GameObject> contents = new List<GameObject>();
            List<IGB_Button> tabs = new List<IGB_Button>();
            string[] titles = { "Wins", "Wheel Lapper" };
            for (int i = 0; i < titles.Length; i++)
            {
                string name = titles[i].Replace(" ", "");
                GameObject pageObject = Child(screen, name + "Page", false);
                PSFB_Page page = pageObject.AddComponent<PSFB_Page>();
                GameObject content = Child(pageObject, "Content");
                contents.Add(content);
                int number = i;
                IGB_PaytableButton tab = Button<IGB_PaytableButton>(screen, name + "Tab", b => Engine.Set(b, "_pageNumber", number));
                tabs.Add(tab);
                Engine.Set(page, "_titles", titles[i]);
                Engine.Set(page, "_titleBox", Text(pageObject, "Title", ""));
                Engine.Set(page, "_pages", new[] { content });
                Engine.Set(page, "_highlight", Child(tab.gameObject, "Highlight", false));
                Engine.Set(page, "_button", tab);
                pageObject.SetActive(true);
                pages.Add(page);
            }
            Engine.Set(paytable, "_pages", pages);
            Engine.Set(paytable, "_exitButton", ClosePaytable<PSFB_ExitPayTable>(screen, main, b =>
            {
                Engine.Set(b, "_paytableAnimator", screen.AddComponent<Animator>());
                Engine.Set(b, "_buttons", tabs);
                Engine.Set(b, "_highlights", new GameObject[0]);
                Engine.Set(b, "_payTable", paytable);
            }));
            Engine.Set(paytable, "_themeManager", themes);
            Engine.Set(paytable, "_mainScreen", main);

            // Wins: the pays of the card symbols (indexed by symbol id) and the free spins; the
            // lapper page: the most each count of MG1 symbols pays, and the highest mystery prize.
            Symbols[] wins = Enumerable.Range(0, 7).Select(i => new Symbols(i == 0 ? "Any" : SymbolNames[i - 1])).ToArray();
            for (int i = 1; i < wins.Length; i++)
            {
                wins[i]._symbolText = Text(contents[0], "Pays" + wins[i]._symbolNames, "");
            }
            Engine.Set(loader, "_paytableSymbolWins", wins);
            Engine.Set(loader, "_freeSpinsRewardsText", Enumerable.Range(3, 3).Select(n => Text(contents[0], "FreeSpins" + n, "")).ToArray());
            Engine.Set(loader, "_additionalFreeSpinsRewardsText", Enumerable.Range(3, 3).Select(n => Text(contents[0], "ExtraFreeSpins" + n, "")).ToArray());
            TextMesh lapperWins = Text(contents[1], "LapperWins", "5 x MG1: up to x%1\n4 x MG1: up to x%2\n3 x MG1: up to x%3\n2 x MG1: up to x%4");
            MinigameField minigame = new MinigameField { _paytableMinigameWins = lapperWins, _minigameFieldName = "SFB_Multipliers" };
            Engine.Set(loader, "_minigamePaytables", new List<MinigameFieldsList> { new MinigameFieldsList { _minigameName = "SFB_Multipliers", _minigameFieldsList = new List<MinigameField> { minigame } } });
            Engine.Set(loader, "_paytableMG1HighestMystery", Text(contents[1], "HighestMystery", "Mystery prize up to x%1"));

            ShowPaytable<IGB_ShowPaytableButton>(buttons, main, screen);
        }

        /// <summary>
        /// Deposit: the quick deposit button, the dev button that forces the deposit CRM, and the
        /// deposit CRM pop-up that it shows.
        /// </summary>
        static void Deposit(GameObject buttons)
        {
            QuickDeposit<PSFB_FlashDepositButton>(buttons);
            GameObject crm = Child(buttons, "DepositCRM", false);
            Text(crm, "Text", "Top up your credit with a quick deposit!");
            crm.AddComponent<PSFB_DepositCRMManager>();
            Engine.Set(Child(buttons, "IdleCRMManager").AddComponent<PSFB_IdleCRMManager>(), "_depositCRM", crm);
        }

        /// <summary>
        /// The free-spins bar under the reels: it slides off and back with the free-spins art, the
        /// count, the bulbs and the side lights (each with an idle Animator), and six fruits that
        /// step aside and change.
        /// </summary>
        static PSFB_FreeSpinsChanges FreeSpins(GameObject main, PSFB_SpinButtonSprites spin, PSFB_GambleManager gambleOptions, PSFB_ReelSet reels)
        {
            GameObject uiBar = Child(main, "UIBar", false);
            PSFB_FreeSpinsChanges changes = uiBar.AddComponent<PSFB_FreeSpinsChanges>();
            FreeSpinShiftsFor(changes, uiBar);
            Engine.Set(changes, "_UIYOrigin", 0f);
            Engine.Set(changes, "_UIYTarget", -3f);
            Engine.Set(changes, "_moveOffDuration", 0.3f);
            Engine.Set(changes, "_moveBackDuration", 0.3f);
            Engine.Set(changes, "_timeToMove", 0.3f);
            Engine.Set(changes, "_leftOffset", 1f);
            Engine.Set(changes, "_rightOffset", 1f);
            Engine.Set(changes, "_uiBar", uiBar.AddComponent<SpriteRenderer>());
            Engine.Set(changes, "_defaultBar", Art("Bar"));
            Engine.Set(changes, "_freeSpinBar", Art("FreeSpinsBar"));
            Engine.Set(changes, "_freeSpinsCountText", Text(uiBar, "FreeSpinsCount", ""));
            Engine.Set(changes, "_freeSpinsShadowText", Text(uiBar, "FreeSpinsCountShadow", ""));
            GameObject bulbs = Child(uiBar, "FreeSpinsBulbs", false);
            bulbs.AddComponent<Animator>();
            Engine.Set(changes, "_freeSpinsBulbs", bulbs);
            Engine.Set(changes, "_freeSpinsBulbsMovementAnimationClip", Clip(0.5f));
            foreach (string side in new[] { "left", "right" })
            {
                GameObject lights = Child(uiBar, char.ToUpper(side[0]) + side.Substring(1) + "Lights");
                Animator animator = lights.AddComponent<Animator>();
                lights.AddComponent<Example_IdleAnimationMechanim>();
                Engine.Set(changes, "_" + side + "Lights", animator);
            }
            Engine.Set(changes, "_spinButtonSprites", spin);
            Engine.Set(changes, "_gamblePanel", gambleOptions);
            Engine.Set(changes, "_freespinUIBelowSpin", Sprite(uiBar, "FreeSpinsBelowSpin"));
            Engine.Set(changes, "_freespinLights", Child(uiBar, "FreeSpinLights", false));
            Engine.Set(changes, "_reels", reels);
            uiBar.SetActive(true);
            return changes;
        }

        /// <summary>
        /// The bar's shifts: entries 0 to 14 (none here) snap between an origin and a target;
        /// entries 15 to 20 are the six fruits, each a sprite whose first child is its free-spins
        /// look.
        /// </summary>
        static void FreeSpinShiftsFor(PSFB_FreeSpinsChanges changes, GameObject uiBar)
        {
            PSFB_FreeSpinsChanges.FreeSpinShifts[] shifts = new PSFB_FreeSpinsChanges.FreeSpinShifts[21];
            string[] fruits = { "Cherry", "Lemon", "Orange", "Plum", "Melon", "Grapes" };
            for (int i = 0; i < fruits.Length; i++)
            {
                SpriteRenderer fruit = Sprite(uiBar, fruits[i]);
                fruit.transform.position = new Vector3(-5f + 2f * i, -4f, 0f);
                Text(fruit.gameObject, fruits[i] + "FreeSpins", fruits[i] + " (free spins)").gameObject.SetActive(false);
                shifts[15 + i] = new PSFB_FreeSpinsChanges.FreeSpinShifts { elementName = fruits[i], movingObject = fruit.gameObject };
            }
            changes._freeSpinShifts = shifts;
        }

        /// <summary>
        /// The gamble screen: the card wheel (the Bob card at 0, cards 1 to 12) and the Bob wheel
        /// (stake back at 0, lose at 1), the twelve cards (each a single-card bet), the colour,
        /// odd/even and suit bets and the lucky picker, spin and collect, the win message, the
        /// last results, the info panel and the idle flashing of the bets.
        /// </summary>
        static PSFB_Gamble GambleScreen(GameObject screen, PSFB_ThemeManager themes)
        {
            PSFB_Gamble gamble = screen.AddComponent<PSFB_Gamble>();
            screen.AddComponent<Animator>();
            Engine.Set(gamble, "_themeManager", themes);
            PSFB_Spinner[] wheels = { Spinner(Child(screen, "CardWheel", false), 13), Spinner(Child(screen, "BobWheel", false), 2) };
            Engine.Set(gamble, "_firstSpinner", wheels[0]);
            Engine.Set(gamble, "_secondSpinner", wheels[1]);
            Engine.Set(gamble, "_stakeText", Text(screen, "Stake", ""));
            GameObject message = Child(screen, "WinMessage");
            Engine.Set(gamble, "_winMessageAnimator", message.AddComponent<Animator>());
            Engine.Set(gamble, "_winMessageAmountWonText", Text(message, "AmountWon", ""));
            Engine.Set(gamble, "_winMessageCollectedText", Text(message, "Collected", ""));
            Engine.Set(gamble, "_winMessageParticles", Child(message, "Particles"));
            Button<PSFB_GambleSkipMessage>(message, "SkipMessage");
            Engine.Set(gamble, "_mutliplierSelected", Child(screen, "MultiplierSelected", false));
            Engine.Set(gamble, "_arrowGlow", Child(screen, "ArrowGlow", false));
            Engine.Set(gamble, "_firstBobCard", Child(screen, "BobCard").AddComponent<Animator>());
            Engine.Set(gamble, "_secondBobCards", new[] { Child(screen, "BobCardStake").AddComponent<Animator>(), Child(screen, "BobCardLose").AddComponent<Animator>() });
            Engine.Set(gamble, "_bobCardActive", Child(screen, "BobCardActive", false));
            Engine.Set(gamble, "_bobCardFaded", Child(screen, "BobCardFaded"));
            SpriteRenderer centre = Sprite(screen, "Stage2CentrePiece");
            Engine.Set(gamble, "_stage2CentrePiece", centre);

            // The cards: a card is a single-card bet (x12); each shows its glow or its fade.
            GameObject cardsObject = Child(screen, "Cards");
            List<PSFB_GambleCard> cards = new List<PSFB_GambleCard>();
            List<PSFB_GambleCardSelect> selects = new List<PSFB_GambleCardSelect>();
            for (int i = 0; i < Cards.Length; i++)
            {
                int position = i + 1;
                PSFB_GambleCardSelect select = Button<PSFB_GambleCardSelect>(cardsObject, "Card" + Cards[i], b =>
                {
                    PSFB_GambleCard card = b.gameObject.AddComponent<PSFB_GambleCard>();
                    Engine.Set(card, "_glow", Child(b.gameObject, "Glow", false));
                    Engine.Set(card, "_fade", Child(b.gameObject, "Fade", false));
                    Engine.Set(b, "_cardAnimator", b.gameObject.AddComponent<Animator>());
                    Engine.Set(b, "_cardPositions", new[] { position });
                    Engine.Set(b, "_cards", new[] { card });
                    Engine.Set(b, "_selectedCards", new PSFB_GambleCardSelect[0]);
                    Engine.Set(b, "_idleEffects", Child(b.gameObject, "IdleEffects", false));
                    Engine.Set(b, "_gambleType", GambleType.Single);
                    Engine.Set(b, "_gambleMultiplier", 12f);
                });
                cards.Add(select.GetComponent<PSFB_GambleCard>());
                selects.Add(select);
            }
            Engine.Set(gamble, "_cards", cards);
            Engine.Set(gamble, "_cardAnimations", cards.Select(c => c.GetComponent<Animator>()).ToArray());

            // The bets on several cards: the pools the wheel lands in when they win.
            int[] red = { 1, 2, 3, 4, 5, 6 }, black = { 7, 8, 9, 10, 11, 12 };
            int[] odd = { 1, 3, 5, 7, 9, 11 }, even = { 2, 4, 6, 8, 10, 12 };
            Engine.Set(gamble, "_redPositions", red);
            Engine.Set(gamble, "_blackPositions", black);
            Engine.Set(gamble, "_oddPositions", odd);
            Engine.Set(gamble, "_evenPositions", even);
            Engine.Set(gamble, "_diamondPositions", new[] { 1, 2, 3 });
            Engine.Set(gamble, "_heartPositions", new[] { 4, 5, 6 });
            Engine.Set(gamble, "_spadePositions", new[] { 7, 8, 9 });
            Engine.Set(gamble, "_clubPositions", new[] { 10, 11, 12 });
            GameObject bets = Child(screen, "Bets");
            PSFB_GambleIdleButtons idle = Child(screen, "IdleBets", false).AddComponent<PSFB_GambleIdleButtons>();
            List<PSFB_GambleButton> options = new List<PSFB_GambleButton>();
            foreach ((string name, GambleType type, float multiplier, int[] positions) in new[]
            {
                ("Reds", GambleType.Reds, 2f, red), ("Blacks", GambleType.Blacks, 2f, black),
                ("Odds", GambleType.Odds, 2f, odd), ("Evens", GambleType.Evens, 2f, even),
                ("Diamonds", GambleType.Diamonds, 4f, new[] { 1, 2, 3 }), ("Hearts", GambleType.Hearts, 4f, new[] { 4, 5, 6 }),
                ("Spades", GambleType.Spades, 4f, new[] { 7, 8, 9 }), ("Clubs", GambleType.Clubs, 4f, new[] { 10, 11, 12 }),
            })
            {
                options.Add(Button<PSFB_GambleButton>(bets, name, b => GambleBet(b, type, multiplier, positions.Select(p => cards[p - 1]).ToArray(), positions.Select(p => selects[p - 1]).ToArray(), idle)));
            }
            options.Add(Button<PSFB_LuckyPickerGambleCardSelect>(bets, "LuckyPicker", b =>
            {
                GambleBet(b, GambleType.LuckyPicker, 3f, new PSFB_GambleCard[0], new PSFB_GambleCardSelect[0], idle);
                Engine.Set(b, "_isLuckyPicker", true);
                Engine.Set(b, "_allCards", cards);
                Engine.Set(b, "_allSelectedCards", selects);
            }));
            Engine.Set(gamble, "_gambleButtons", options);
            Engine.Set(idle, "_gambleButtons", options);
            Engine.Set(idle, "_cards", cards);
            idle.gameObject.SetActive(true);
            Engine.Set(gamble, "_idleManager", idle);

            // The potential win, spin, collect and the last five cards landed.
            GameObject spinToWin = Text(screen, "SpinToWin", "").gameObject;
            spinToWin.AddComponent<Animator>();
            spinToWin.AddComponent<PSFB_GambleSpinToWin>();
            Child(screen, "GambleMultiplier").AddComponent<PSFB_GambleMultiplier>();
            PSFB_GambleSpin spin = Button<PSFB_GambleSpin>(screen, "GambleSpin");
            Engine.Set(gamble, "_spinButton", spin);
            Engine.Set(gamble, "_collectButton", Button<PSFB_GambleCollect>(screen, "Collect"));
            GameObject lastResult = Child(screen, "LastResults", false);
            PSFB_GambleLastResult last = lastResult.AddComponent<PSFB_GambleLastResult>();
            GameObject lastPanel = Child(lastResult, "Panel");
            Engine.Set(last, "_panel", lastPanel);
            Engine.Set(last, "_cards", Enumerable.Range(1, 5).Select(i => Sprite(lastPanel, "Last" + i)).ToArray());
            Engine.Set(last, "_cardSprites", Cards.Select(Art).ToArray());
            lastResult.SetActive(true);

            // The info panel shows itself the first three times the gamble opens; a click closes it.
            PSFB_GambleInfoPanel info = Button<PSFB_GambleInfoPanel>(screen, "GambleInfo", b =>
            {
                Engine.Set(b, "_infoPanelAnimator", b.gameObject.AddComponent<Animator>());
                Engine.Set(b, "_panelOpenAnimation", Clip(0.5f));
                Engine.Set(b, "_panelCloseAnimation", Clip(0.5f));
                Engine.Set(b, "_instructions", Text(b.gameObject, "Instructions", "Pick a bet on the cards, then spin the wheel. Land the Bob card and the Bob wheel gives your stake back or takes it.").gameObject);
                Engine.Set(b, "_spinButton", spin);
            });
            info.gameObject.SetActive(false);
            Engine.Set(gamble, "_infoPanel", info);
            Engine.Set(gamble, "_infoButton", Button<PSFB_GambleInfoButton>(screen, "GambleInfoButton", b =>
            {
                Engine.Set(b, "_infoPanel", info.gameObject);
                Engine.Set(b, "_idleButtons", idle);
            }));
            Engine.Set(gamble, "_confirmationScreen", Child(screen, "CollectConfirmation", false));

            // Dev: the forced outcome and a test spin of both wheels.
            Button<PSFB_ForceGamble>(screen, "ForceGamble", b =>
            {
                Engine.Set(b, "_gamble", gamble);
                Engine.Set(b, "_texts", ActiveText(b));
            });
            Button<PSFB_GambleSpinnerButton>(screen, "TestWheels", b => Engine.Set(b, "_spinners", wheels));
            return gamble;
        }

        /// <summary>The fields of a bet on the cards.</summary>
        static void GambleBet(PSFB_GambleButton bet, GambleType type, float multiplier, PSFB_GambleCard[] cards, PSFB_GambleCardSelect[] selects, PSFB_GambleIdleButtons idle)
        {
            Engine.Set(bet, "_gambleType", type);
            Engine.Set(bet, "_gambleMultiplier", multiplier);
            Engine.Set(bet, "_cards", cards);
            Engine.Set(bet, "_selectedCards", selects);
            Engine.Set(bet, "_idleEffects", Child(bet.gameObject, "IdleEffects", false));
            Engine.Set(bet, "_highlightActive", Text(bet.gameObject, "Highlight", bet.name + " (selected)").gameObject);
            Engine.Set(bet, "_gambleIdleButtons", idle);
        }

        /// <summary>
        /// A gamble wheel with its anchors evenly round the circle; it reaches full speed in half a
        /// second and slows down over the stopping distance, crawling only over the last degree.
        /// </summary>
        static PSFB_Spinner Spinner(GameObject wheel, int anchors)
        {
            PSFB_Spinner spinner = wheel.AddComponent<PSFB_Spinner>();
            SceneParts.Spinner(spinner, anchors, rotation => new AnchorPoint { rotation = rotation });
            wheel.SetActive(true);
            return spinner;
        }

        /// <summary>
        /// The wheel lapper: the die, the wheel of 20 places with the trail's segments on it and
        /// the collector that rides it, the item prefabs (trap, small, big, hidden win) and the
        /// flying multipliers, the win, bet and multiplier texts, the spin button, the win message
        /// and the demo server simulator with its force button.
        /// </summary>
        static PSFB_BaseLapperMinigame Lapper(GameObject screen, PSFB_ThemeManager themes)
        {
            GameObject prefabs = Engine.Find("Prefabs");
            PSFB_BaseLapperItem[] items = new PSFB_BaseLapperItem[4];
            string[] itemNames = { "Trap", "SmallWin", "BigWin", "HiddenWin" };
            for (byte type = 0; type < items.Length; type++)
            {
                GameObject item = Child(prefabs, itemNames[type]);
                item.AddComponent<Animator>();
                PSFB_BaseLapperItem lapperItem = item.AddComponent<PSFB_BaseLapperItem>();
                Engine.Set(lapperItem, "_code", type);
                Engine.Set(lapperItem, "_textMesh", Text(item, "Multiplier", ""));
                Engine.Set(lapperItem, "_shadowText", Text(item, "MultiplierShadow", ""));
                Engine.Set(lapperItem, "_darkenedOverlay", Sprite(item, "Darkened"));
                TextMesh collect = Text(item, "Collect", type == 0 ? "TRAP" : "COLLECTED");
                collect.gameObject.AddComponent<MeshRenderer>();
                Engine.Set(lapperItem, "_collectTexts", new[] { collect });
                Engine.Set(lapperItem, "_hidden", type == 3 ? PSFB_BaseLapperItem.Hidden.YES : PSFB_BaseLapperItem.Hidden.NO);
                items[type] = lapperItem;
            }

            PSFB_BaseLapperMinigame lapper = screen.AddComponent<PSFB_BaseLapperMinigame>();
            foreach (string field in new[] { "IndexResultField:Current_Field_Idx", "SpinResultField:Dice_Result", "CurrentWinField:Current_Win", "FieldsTypesField:Fields_Types", "TrailMultiplierField:Trail_Multipliers" })
            {
                Engine.Set(lapper, "YAML_DATA_FIELD_NAME_" + field.Split(':')[0], "SFB_" + field.Split(':')[1]);
            }
            Engine.Set(lapper, "_themeManager", themes);

            GameObject die = Child(screen, "Die", false);
            PSFB_ProceduralSpinner dieSpinner = die.AddComponent<PSFB_ProceduralSpinner>();
            SceneParts.Spinner(dieSpinner, 6, rotation => new AnchorPoint { rotation = rotation });
            die.SetActive(true);
            Engine.Set(lapper, "_spinner", dieSpinner);
            Engine.Set(lapper, "_centreGemAnimator", Child(screen, "CentreGem").AddComponent<Animator>());

            // The wheel turns one place a segment; the segments sit on it, round the circle.
            GameObject wheelObject = Child(screen, "Wheel", false);
            PSFB_WheelLapperSpinner wheel = wheelObject.AddComponent<PSFB_WheelLapperSpinner>();
            Engine.Set(wheel, "_points", Enumerable.Range(0, TrailSize).Select(i => new SpinnerAnchorPoint { rotation = i * 360f / TrailSize }).ToArray());
            Engine.Set(wheel, "_animationLengthsPerSegment", new[] { 0.3f, 0.25f, 0.2f });
            Engine.Set(wheel, "_rotationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            GameObject trailObject = Child(wheelObject, "Trail", false);
            PSFB_BaseLapperTrailManager trail = trailObject.AddComponent<PSFB_BaseLapperTrailManager>();
            Engine.Set(trail, "_assignedSegments", Enumerable.Range(0, TrailSize).Select(i =>
            {
                GameObject segment = Child(trailObject, "Segment" + (i + 1));
                float angle = -i * 2f * Mathf.PI / TrailSize;
                segment.transform.localPosition = new Vector3(4f * Mathf.Sin(angle), 4f * Mathf.Cos(angle), 0f);
                return segment.AddComponent<PSFB_BaseLapperSegment>();
            }).ToArray());
            Engine.Set(trail, "_itemPrefabs", items);
            trailObject.SetActive(true);
            wheelObject.SetActive(true);
            Engine.Set(lapper, "_wheel", wheel);
            Engine.Set(lapper, "_currentTrail", trail);
            GameObject agentObject = Child(screen, "Collector", false);
            PSFB_WheelLapperCollectorAgent agent = agentObject.AddComponent<PSFB_WheelLapperCollectorAgent>();
            Engine.Set(agent, "_wheel", wheel);
            agentObject.SetActive(true);
            Engine.Set(lapper, "_currentAgent", agent);

            // The multipliers that fly from the wheel's centre to the win.
            Transform target = Marker(screen, "CurrentWinTarget", 0f, -5f);
            Engine.Set(lapper, "_flyingMultiplierTarget", target);
            foreach (string size in new[] { "small", "big", "hidden" })
            {
                GameObject flying = Child(prefabs, char.ToUpper(size[0]) + size.Substring(1) + "Multiplier");
                PSFB_FlyingMultiplier multiplier = flying.AddComponent<PSFB_FlyingMultiplier>();
                Engine.Set(multiplier, "_multiplierField", Text(flying, "Multiplier", ""));
                Engine.Set(multiplier, "_shadowMPField", Text(flying, "MultiplierShadow", ""));
                if (size == "hidden")
                {
                    Engine.Set(multiplier, "_hiddenMultiplier", Text(flying, "Hidden", "?"));
                }
                Engine.Set(multiplier, "_movementAnimCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
                Engine.Set(multiplier, "_growShinkAnimCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.5f), new Keyframe(1f, 1f)));
                Engine.Set(lapper, "_" + size + "Multiplier", multiplier);
            }
            Engine.Set(lapper, "_currentWinUI", new[] { target.gameObject.AddComponent<Animator>() });
            foreach (string text in new[] { "Win", "Bet", "Multiplier" })
            {
                Engine.Set(lapper, "_current" + text + "TextMesh", Text(screen, "Current" + text, ""));
                Engine.Set(lapper, "_current" + text + "TextMeshShadow", Text(screen, "Current" + text + "Shadow", ""));
            }

            // The spin button wakes with the screen and works in the minigame's state.
            Engine.Set(lapper, "_spinButton", Button<PSFB_BaseLapperSpinButton>(screen, "RollDie", b => Engine.Set(b, "_validStates", new List<GameState> { GameState.MINI_GAME })));
            GameObject messageObject = Child(screen, "LapperWinMessage", false);
            PSFB_BaseLapperWinMessage message = messageObject.AddComponent<PSFB_BaseLapperWinMessage>();
            Engine.Set(message, "_winAmountText", Text(messageObject, "TotalWin", ""));
            messageObject.SetActive(true);
            Engine.Set(lapper, "_winMessage", message);

            GameObject simulator = Child(screen, "ServerSimulator", false);
            PSFB_BaseLapperServerSimulator serverSim = simulator.AddComponent<PSFB_BaseLapperServerSimulator>();
            foreach (string field in new[] { "FIELD_NAME_MultipliersField:Multipliers", "FIELD_NAME_FieldsTypesField:Fields_Types", "FIELD_NAME_TrailMultiplierField:Trail_Multipliers", "FIELD_NAME_IndexResultField:Current_Field_Idx", "DIELD_NAME_CurrentStepField:Current_Step", "FIELD_NAME_SpinResultField:Dice_Result", "FIELD_NAME_CurrentWinField:Current_Win", "FIELD_NAME_PaytableField:Multipliers" })
            {
                Engine.Set(serverSim, "YAML_DATA_" + field.Split(':')[0], "SFB_" + field.Split(':')[1]);
            }
            Engine.Set(serverSim, "_forceButton", Button<PSFB_BaseLapperForceButton>(screen, "ForceDie", b => Engine.Set(b, "_textMesh", ActiveText(b))));
            simulator.SetActive(true);
            Engine.Set(lapper, "_serverSim", serverSim);
            return lapper;
        }

        /// <summary>
        /// Big wins: a banner a stage (0 jackpot, 1 any, 2 small, 3 medium, 4 large) that the
        /// listener fills with the message and amount, the collider that dismisses it, and the
        /// big-win messages (the big-win camera and theme).
        /// </summary>
        static void BigWins(PSFB_ThemeManager themes, PSFB_FreeSpinsChanges freeSpins)
        {
            GameObject bigWins = Root("BigWins");
            BigWinListener listener = bigWins.AddComponent<BigWinListener>();
            string[] names = { "JackpotWin", "AnyWin", "SmallWin", "MediumWin", "LargeWin" };
            Engine.Set(listener, "_bigWins", names.Select(name =>
            {
                GameObject banner = Child(bigWins, name, false);
                banner.AddComponent<BoxCollider2D>();
                TextMesh amount = Text(banner, "Amount", "");
                Engine.Set(banner.AddComponent<PSFB_BigWinMessageController>(), "_textMesh", amount);
                return new BigWinData { name = name, obj = banner, messageTextMesh = new[] { Text(banner, "Message1", ""), Text(banner, "Message2", "") }, amountTextMesh = amount, sfx = Sound("BigWinData." + name) };
            }).ToArray());
            Child(bigWins, "DismissBigWin").AddComponent<BoxCollider2D>().gameObject.AddComponent<PSFB_DismissBigWin>();
            PSFB_BigWinMessages messages = bigWins.AddComponent<PSFB_BigWinMessages>();
            Camera camera = Child(bigWins, "BigWinCamera").AddComponent<Camera>();
            camera.enabled = false;
            Engine.Set(messages, "_bigWinCamera", camera);
            Engine.Set(messages, "_themeManager", themes);
            Engine.Set(messages, "_freeSpinsManager", freeSpins);
            Engine.Set(messages, "_bigWinThemeDurations", new[] { 2f, 2f, 5f, 5f, 8f });
        }

        /// <summary>
        /// The dev tools (demo and testing mode only): their show/hide button, the time scale, the
        /// forced reel result, a free spin, and the forced big wins menu.
        /// </summary>
        static void DevTools()
        {
            GameObject dev = Root("Dev");
            GameObject tools = Child(dev, "DevTools");
            GameObject toggle = Child(dev, "DevToolsButton", false);
            toggle.AddComponent<BoxCollider2D>();
            PSFB_DevToolsButton devButton = toggle.AddComponent<PSFB_DevToolsButton>();
            toggle.GetComponent<TextMesh>().text = "DEV\nTOOLS\nOFF";
            Engine.Set(devButton, "_developerTools", tools.transform);
            Engine.Set(devButton, "_devToolsParent", tools);
            Engine.Set(devButton, "_buttonBackground", Sprite(toggle, "Background"));
            toggle.SetActive(true);
            Button<PSFB_DevTimescaleSwitcher>(tools, "Timescale", b =>
            {
                Engine.Set(b, "_text", Text(b.gameObject, "Label", "Time\n1"));
                Engine.Set(b, "_timescales", new[]
                {
                    new PSFB_DevTimescaleSwitcher.TimescaleAndDuration { timeScale = 2f, duration = -1f },
                    new PSFB_DevTimescaleSwitcher.TimescaleAndDuration { timeScale = 5f, duration = 10f },
                    new PSFB_DevTimescaleSwitcher.TimescaleAndDuration { timeScale = 1f, duration = -1f },
                });
            });
            ForceResults(tools, 1);
            Button<PSFB_ForceFreespinsButton>(tools, "ForceFreeSpin");
            GameObject menu = Child(tools, "ForceBigWinMenu");
            Button<PSFB_ForceBigWinsMenu>(tools, "ForceBigWins", b => Engine.Set(b, "_menu", menu));
            string[] banners = { "JackpotWin", "AnyWin", "SmallWin", "MediumWin", "LargeWin" };
            foreach (BigWinStage stage in Enum.GetValues(typeof(BigWinStage)))
            {
                Button<PSFB_ForceBigWins>(menu, "Force" + banners[(int)stage], b =>
                {
                    Engine.Set(b, "_bigWin", stage);
                    Engine.Set(b, "_bigWinObject", Engine.Find("BigWins/" + banners[(int)stage]));
                    Engine.Set(b, "_animationLength", stage == BigWinStage.JACKPOT_WIN ? 8f : stage >= BigWinStage.MEDIUM_WIN ? 5f : 2f);
                });
            }
            dev.AddComponent<PSFB_AppPauseFix>();
        }

        /// <summary>
        /// Every sound field of the game's components gets a silent clip of a second (every empty
        /// place in a clip array of the game too), the themes and the spin loop loop, and every
        /// clip is registered with the sound manager: the game plays, fades and stops its clips by
        /// reference, and a null or unregistered clip stops a job.
        /// </summary>
        static void Sounds(IGB_SoundManager sound)
        {
            foreach (GameObject root in Engine.Roots)
            {
                foreach (Component component in root.GetComponentsInChildren<Component>(true).Where(c => c.GetType().Assembly == typeof(IG_MainGame).Assembly))
                {
                    for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            string name = type.Name + "." + field.Name;
                            if (field.FieldType == typeof(AudioClip) && field.GetValue(component) == null)
                            {
                                field.SetValue(component, Sound(name));
                            }
                            else if (field.FieldType == typeof(AudioClip[]) && type.Namespace == typeof(PSFB_ReelSet).Namespace)
                            {
                                AudioClip[] set = (AudioClip[])field.GetValue(component);
                                field.SetValue(component, set == null || set.Length == 0 ? new[] { Sound(name) } : set.Select((c, i) => c ?? Sound(name + i)).ToArray());
                            }
                        }
                    }
                }
            }
            Engine.Set(sound, "_audioClips", Clips.Values.Select(c => new MixedAudioClip { name = c.name, clip = c, volume = 1f, loop = Loops.Any(l => c.name.EndsWith("." + l)) }).ToList());
        }
    }
}
