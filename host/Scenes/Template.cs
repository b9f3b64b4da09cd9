using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// The framework's own example game ("Template"): IG_MainGame in demo mode with the data files of
    /// src/IGCommon_2_48/Data, the sound manager, Example_GameStageHandler with the main, gamble and
    /// two minigame screens, a procedural reel set of 5 x 3 symbols, the credit and bet labels, the
    /// message box and the alpha bar, and the framework's buttons. A button shows its phase as the
    /// text of its Active/Pressed/Inactive child; a symbol shows its name.
    /// </summary>
    public static class Template
    {
        public static void Build(Session session)
        {
            BuildWith(session, ProceduralReels<IGB_ProceduralSpinningReelSet>);
        }

        /// <summary>The scene with the reel set that reels(main, symbol prefabs) puts under Main.</summary>
        internal static void BuildWith(Session session, System.Func<GameObject, List<GameObject>, IGB_ReelSet> reels, bool triggerGamble = false)
        {
            Platform(session, "Template", true);
            // The lobby's web pages (deposit, reverse withdrawal) are on the server's address: live only.
            string pages = session.Server == null ? null : session.Server.TrimEnd('/') + "/";
            IG_LobbyWeb.LobbyAddress.quickDepositURL = pages == null ? string.Empty : pages + "quickdeposit?session=";
            LORVARENDataStore.AddConfigData("PROTOCOL", new Dictionary<string, string> { { "reverseWithdrawalURL", pages + "reversewithdrawal?session=" } });

            new GameObject("Camera").AddComponent<Camera>();
            IGB_SoundManager sound = SoundManager(Child(null, "SoundManager", false), out _);

            // Prefabs live under an inactive root: they never wake, their copies do.
            GameObject prefabs = Child(null, "Prefabs", false);
            GameObject canvasObjects = Child(prefabs, "New Canvas Objects");
            Engine.AddResource("New Canvas Objects", canvasObjects);
            SessionLimit(new GameObject("SessionLimit"));
            // The quick deposit panel (resource "QuickDeposit"): its root and the page's web view.
            GameObject quickDeposit = Child(prefabs, "QuickDepositPanel");
            Engine.Set(quickDeposit.AddComponent<LordeLix.IGCommon_2_48.IG_QD.UIRoot>(), "webViewHandler", quickDeposit.AddComponent<IG_LobbyWeb.QuickDepositWebViewHandler>());
            Engine.AddResource("QuickDeposit", quickDeposit);
            List<GameObject> symbols = Symbols(prefabs, SymbolNames);
            MessageBox<IGB_MessageBox>(new GameObject("MessageBox"));

            // The screens. The gamble screen hides itself when IGB_Gamble wakes.
            GameObject main = new GameObject("Main");
            GameObject gamble = new GameObject("Gamble");
            GameObject miniGame1 = new GameObject("MiniGame1");
            GameObject miniGame2 = new GameObject("MiniGame2");
            miniGame1.SetActive(false);
            miniGame2.SetActive(false);

            IGB_ReelSet reelSet = reels(main, symbols);
            reelSet.gameObject.SetActive(true);
            LineButtons<IGB_LineButton>(main);

            // The bar shown over every screen: credit, bet and the alpha messages.
            GameObject bar = Bar(new GameObject("Bar"));
            Text(bar, "Clock", "").gameObject.AddComponent<IG_TextMeshClock>();
            Child(bar, "ClockPro").AddComponent<TMPro.TextMeshPro>().gameObject.AddComponent<IG_TextMeshProClock>();
            Child(bar, "CanvasClock").AddComponent<UnityEngine.UI.Text>().gameObject.AddComponent<IG_CanvasClock>();

            // Idle: the timer, and a responder that sets "Idle" on its Animator while the game waits.
            GameObject idle = new GameObject("Idle");
            idle.AddComponent<IGB_IdleManager>();
            Child(idle, "IdleCharacter").AddComponent<Animator>().gameObject.AddComponent<Example_IdleAnimationMechanim>();

            // The buttons of the main game.
            GameObject buttons = Child(main, "Buttons");
            Button<IGB_SpinButton>(buttons, "Spin");
            Button<IGB_SpinButtonSprites>(buttons, "SpinSprites", b =>
            {
                Engine.Set(b, "SpinActive", b.transform.Find("Active").gameObject);
                Engine.Set(b, "StartAutoActive", Hidden(Text(b.gameObject, "StartAuto", "Start Auto Spin")));
                Engine.Set(b, "StopAutoActive", Hidden(Text(b.gameObject, "StopAuto", "Stop Auto Spin")));
            });
            Button<IGB_SpinButtonTextMesh>(buttons, "SpinText", b => Engine.Set(b, "_buttonText", ActiveText(b)));
            Button<IGB_SpinButtonTextMeshPro>(buttons, "SpinTextPro", b => Engine.Set(b, "_buttonText", new[] { Child(b.gameObject, "Label").AddComponent<TMPro.TextMeshPro>() }));
            Button<IGB_BetUpButton>(buttons, "BetUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_BetDownButton>(buttons, "BetDown", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_LinesUpButton>(buttons, "LinesUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_LinesDownButton>(buttons, "LinesDown", b => Engine.Set(b, "_canHoldDown", true));
            // The mute button shows the sound setting as it wakes: it wakes after the main game.
            GameObject mute = Button<IGB_MuteButton>(buttons, "Mute", b =>
            {
                Engine.Set(b, "SoundOn", Text(b.gameObject, "SoundOn", "Sound on").gameObject);
                Engine.Set(b, "SoundOff", Text(b.gameObject, "SoundOff", "Sound off").gameObject);
            }).gameObject;
            mute.SetActive(false);
            ForceResults(buttons, 2, 3);
            Button<IGB_ClearFreeSpins>(buttons, "ClearFreeSpins");
            MaxBet(buttons);
            Autospin(buttons);
            List<IGB_SelectGambleThreshold> thresholdButtons = GambleMenu(buttons);
            Text(buttons, "SelectedThreshold", "").gameObject.AddComponent<IGB_SelectedGambleThresholdDisplay>();
            Exit<IGB_StayButton, IGB_ExitButton>(buttons, Child(buttons, "ExitPanel", false));
            Paytable(buttons, main);

            // Big wins: one banner a stage.
            GameObject bigWins = new GameObject("BigWins");
            Example_BigWinMessages bigWinMessages = bigWins.AddComponent<Example_BigWinMessages>();
            Engine.Set(bigWinMessages, "_bigWinCamera", Child(bigWins, "BigWinCamera").AddComponent<Camera>());
            Banners<Example_BigWinMessageController>(bigWinMessages, bigWins, new[] { "Any", "Small", "Medium", "Large", "Jackpot" }, true);

            ReverseWithdrawal();

            // The stage handler.
            GameObject stageObject = new GameObject("StageHandler");
            Example_GameStageHandler stageHandler = stageObject.AddComponent<Example_GameStageHandler>();
            Screens(stageHandler, main, miniGame1, miniGame2);
            Engine.Set(stageHandler, "_gambleScreen", gamble);
            Engine.Set(GambleScreen(gamble, true), "_gambleThresholdButtons", thresholdButtons.GetRange(1, thresholdButtons.Count - 2));
            Button<IGB_GambleForce>(gamble, "ForceWin", b => Engine.Set(b, "_forceWinButton", true));
            Button<IGB_GambleForce>(gamble, "ForceLoss");
            IGB_FeatureInstructions gambleInfo = InfoPanel<IGB_FeatureInstructions>(gamble, "GambleInfo", "Gamble: pick a multiplier and spin, or collect.", "GAMBLE");
            Engine.Set(stageHandler, "_gambleInfoPanel", gambleInfo);
            Button<IGB_FeatureInfoButton>(gamble, "GambleInfoButton", b => Engine.Set(b, "_instructionPanel", gambleInfo));
            Engine.Set(stageHandler, "_trailMinigameInfoPanel", InfoPanel<IGB_FeatureInstructions>(miniGame1, "TrailInfo", "Trail: spin the wheel to move along the trail."));

            TrailScreen(miniGame1);
            PickerScreen(miniGame2);

            // The main game last: its Start reads everything above.
            GameObject mainGameObject = Child(null, "MainGame", false);
            IG_MainGame mainGame = MainGame(mainGameObject, "IGCommon_2_48", null);
            Engine.Set(mainGame, "_mainReels", reelSet);
            if (triggerGamble)
            {
                // A win over the threshold lights the gamble button, and its trigger button turns gamble
                // on or off, in place of the auto-gamble menu's button.
                Object.DestroyImmediate(Engine.Find("GambleAmount"));
                Engine.Set(mainGame, "_winDataFile", new TextAsset(Data("IGCommon_2_48", "Main.yaml").text.Replace("trigger-button: 0", "trigger-button: 1")));
                IGB_GambleButton gambleButton = Button<IGB_GambleButton>(buttons, "GambleButton", Labelled);
                Button<IGB_TriggerGambleButton>(buttons, "TriggerGamble", b =>
                {
                    Labelled(b);
                    Engine.Set(b, "_gambleButton", gambleButton);
                });
            }
            mainGameObject.SetActive(true);
            mute.SetActive(true);
            // The sound manager reads the mute setting as it wakes, from the main game; the quick
            // deposit button subscribes to the credit event after the main game's credit manager.
            sound.gameObject.SetActive(true);
            QuickDeposit<IGB_FlashDepositButton>(buttons);

            // The max bet updaters start after the main game has read the max bet setting.
            Engine.Find("MaxBetPanel").AddComponent<IGB_MaxBet_BetUpdater>();
            Engine.Find("MaxBetPanel").AddComponent<IGB_MaxBet_LineUpdater>();
        }

        /// <summary>IGB_SpinningReelSet: an Animator a reel, which can take its symbols while it spins.</summary>
        internal static IGB_ReelSet SpinningReels(GameObject main, List<GameObject> symbols)
        {
            List<Animator> animators = new List<Animator>();
            return Reels<IGB_SpinningReelSet>(main, symbols, (set, reelObject, index) =>
            {
                animators.Add(SpinAnimator(reelObject.AddComponent<Animator>(), "RaiseReelCanUpdateEvent", (0.3f, "RaiseReelHasStoppedEvent")));
                Engine.Set(reelObject.AddComponent<IGB_SpinningReel>(), "_reelIndex", index);
                Engine.Set(set, "_animators", animators);
            });
        }

        /// <summary>IGB_SimpleAnimatedReelSet: its one Animator (added with it) swaps the symbols halfway through the stop.</summary>
        internal static IGB_ReelSet AnimatedReels(GameObject main, List<GameObject> symbols)
        {
            return Reels<IGB_SimpleAnimatedReelSet>(main, symbols, (set, reelObject, index) =>
            {
                if (index == 0)
                {
                    SpinAnimator(set.GetComponent<Animator>(), null, (0.3f, "ReelsCanChange"), (0.6f, "StopAnimationComplete"));
                }
            });
        }

        /// <summary>
        /// The art's reel animator: the integer SpinState moves Idle to Spin (1) and Spin to Stop (2);
        /// Spin loops every 0.2 s sending spinEvent, Stop sends its events and ends in Idle.
        /// </summary>
        static Animator SpinAnimator(Animator animator, string spinEvent, params (float, string)[] stopEvents)
        {
            AnimatorSetup.Default(animator, "Idle");
            AnimatorSetup.State(animator, "Idle", 0f);
            AnimatorSetup.State(animator, "Spin", 0.2f, (0.1f, spinEvent));
            AnimatorSetup.State(animator, "Stop", stopEvents[stopEvents.Length - 1].Item1, stopEvents);
            AnimatorSetup.Condition(animator, "SpinState", 1, "Idle", "Spin");
            AnimatorSetup.Condition(animator, "SpinState", 2, "Spin", "Stop");
            AnimatorSetup.AfterEnd(animator, "Stop", "Idle");
            return animator;
        }

        /// <summary>
        /// The session limit panel: the brand's coupled objects (the limit notice and the session
        /// time) and the close button.
        /// </summary>
        static void SessionLimit(GameObject limitObject)
        {
            GameObject panel = Child(limitObject, "Panel", false);
            IGB_SessionLimitCoupling coupling = new IGB_SessionLimitCoupling { brand = LORVARENBrand._brand_ids.BRAND_ELVALIA };
            coupling.limitStyleObject = Text(panel, "Limit", "Your session time limit has been reached.").gameObject;
            coupling.historyObject = Child(panel, "History");
            coupling.panelTextObject = Child(coupling.historyObject, "SessionTime").AddComponent<UnityEngine.UI.Text>();
            Child(panel, "Close").AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => IGB_SessionLimit.instance.ClosePanel());
            IGB_SessionLimit limit = limitObject.AddComponent<IGB_SessionLimit>();
            Engine.Set(limit, "_panel", panel);
            Engine.Set(limit, "_couplings", new[] { coupling });
        }

        /// <summary>
        /// Reverse withdrawal: the loading sign and the panel, whose web view covers its screen area.
        /// </summary>
        static void ReverseWithdrawal()
        {
            GameObject withdrawal = Child(null, "ReverseWithdrawal", false);
            GameObject loading = Hidden(Text(withdrawal, "Loading", "Loading..."));
            GameObject panel = new GameObject("Panel", typeof(RectTransform));
            panel.transform.SetParent(withdrawal.transform);
            panel.SetActive(false);
            IGB_ReverseWithdrawalWebViewHandler handler = panel.AddComponent<IGB_ReverseWithdrawalWebViewHandler>();
            Engine.Set(handler, "webViewInsetsRect", panel.transform);
            RW_UIRoot root = panel.AddComponent<RW_UIRoot>();
            Engine.Set(root, "webViewHandler", handler);
            IGB_WebReverseWithdrawal reverse = withdrawal.AddComponent<IGB_WebReverseWithdrawal>();
            Engine.Set(reverse, "_reverseWithdrawalRoot", root);
            Engine.Set(reverse, "_loadingObject", loading);
            withdrawal.SetActive(true);
        }

        /// <summary>Max bet: the button, its confirmation pop-up and the don't-show-again tick box.</summary>
        static void MaxBet(GameObject buttons)
        {
            GameObject maxBet = Child(buttons, "MaxBetPanel", false);
            IGB_MaxBet_Manager manager = maxBet.AddComponent<IGB_MaxBet_Manager>();
            GameObject popUp = Child(maxBet, "MaxBetPopUp");
            Text(popUp, "Text", "Play at the maximum bet?");
            Engine.Set(manager, "_button", Button<IGB_MaxBet_Button>(maxBet, "MaxBet"));
            Engine.Set(manager, "_tickBox", Button<IGB_MaxBet_TickBoxButton>(popUp, "DontShowAgain", b => Engine.Set(b, "_tickBoxTick", Text(b.gameObject, "Tick", "x").gameObject)));
            Button<IGB_MaxBet_Confirm_Button>(popUp, "MaxBetConfirm", b => Engine.Set(b, "_isConfirm", true));
            Button<IGB_MaxBet_Confirm_Button>(popUp, "MaxBetCancel");
            Engine.Set(manager, "_popUpPanel", popUp);
            maxBet.SetActive(true);
        }

        /// <summary>The autospin panel: limits, spin counts and start, opened by its button.</summary>
        static void Autospin(GameObject buttons)
        {
            IGB_AutospinPanel panel = Autospin<IGB_AutospinPanel, IGB_AutospinLimitsButton, IGB_AutospinSelectButton>(buttons, true);
            Button<IGB_StopAutospinButton>(buttons, "StopAutospin");
            DebugSpins(panel.countSelectionButtonGroup.gameObject, buttons);
            panel.gameObject.SetActive(true);
            Button<IGB_AutospinPanelButton>(buttons, "Autospin");
        }

        /// <summary>
        /// The debug spin count: its button among the counts opens a panel with the count typed, the
        /// minigame and time scale toggles, accept and cancel; IGB_DebugSpinsCancel resets it all.
        /// </summary>
        static void DebugSpins(GameObject counts, GameObject buttons)
        {
            GameObject panel = Child(buttons, "DebugSpinPanel", false);
            IGB_DebugAutospinSelectButton debug = Button<IGB_DebugAutospinSelectButton>(counts, "DebugSpins", b =>
            {
                Engine.Set(b, "_spinCountInputObject", panel);
                Engine.Set(b, "_inputField", Child(panel, "SpinCount").AddComponent<UnityEngine.UI.InputField>());
                Engine.Set(b, "_timeScaleInputField", Child(panel, "TimeScale").AddComponent<UnityEngine.UI.InputField>());
                foreach (string toggle in new[] { "AutoExitMinigames", "PreventMinigames", "UseTimeScale" })
                {
                    Engine.Set(b, "_" + char.ToLower(toggle[0]) + toggle.Substring(1) + "Toggle", Child(panel, toggle).AddComponent<UnityEngine.UI.Toggle>());
                }
            });
            Child(panel, "Accept").AddComponent<UnityEngine.UI.Button>().onClick.AddListener(debug.AcceptSpin);
            Child(panel, "Cancel").AddComponent<UnityEngine.UI.Button>().onClick.AddListener(debug.CancelSpin);
            Button<IGB_DebugSpinsCancel>(buttons, "DebugSpinsCancel");
        }

        /// <summary>The paytable screen with two pages, its page buttons and the way in and out.</summary>
        static void Paytable(GameObject buttons, GameObject main)
        {
            GameObject screen = Child(null, "PaytableScreen", false);
            IGB_Paytable paytable = screen.AddComponent<IGB_Paytable>();
            List<IGB_Page> pages = new List<IGB_Page>();
            List<GameObject> contents = new List<GameObject>();
            foreach (string title in new[] { "Wins", "Features" })
            {
                GameObject pageObject = Child(screen, title + "Page");
                IGB_Page page = pageObject.AddComponent<IGB_Page>();
                Engine.Set(page, "_titles", title);
                contents.Add(Text(pageObject, "Content", title).gameObject);
                Engine.Set(page, "_pages", new[] { contents[contents.Count - 1] });
                pages.Add(page);
            }
            Engine.Set(paytable, "_pages", pages);

            // The values: line wins of symbols 9 to A (by symbol id; 0 is Any) and free spins for 3 to 5 scatters.
            screen.AddComponent<BoxCollider2D>();
            screen.AddComponent<IGB_PaytableSwipe>();
            screen.AddComponent<IGB_PaytableMinigamePageLoad>();
            IGB_PaytableDataLoader loader = screen.AddComponent<IGB_PaytableDataLoader>();
            Symbols[] symbolWins = new Symbols[7];
            for (int i = 0; i < symbolWins.Length; i++)
            {
                symbolWins[i] = new Symbols(i == 0 ? "Any" : SymbolNames[i - 1]);
                symbolWins[i]._symbolText = i == 0 ? null : Text(contents[0], symbolWins[i]._symbolNames, "");
            }
            Engine.Set(loader, "_paytableSymbolWins", symbolWins);
            Engine.Set(loader, "_freeSpinsRewardsText", new[] { Text(contents[1], "FreeSpins3", ""), Text(contents[1], "FreeSpins4", ""), Text(contents[1], "FreeSpins5", "") });
            PageButtons<IGB_PaytableButton>(screen);
            ClosePaytable<IGB_ExitPayTable>(screen, main);
            ShowPaytable<IGB_ShowPaytableButton>(buttons, main, screen);
        }

        /// <summary>Minigame 1, the trail: position, win and wheel texts, and the spin button.</summary>
        static void TrailScreen(GameObject screen)
        {
            IGB_Example_MiniGame1Trail trail = screen.AddComponent<IGB_Example_MiniGame1Trail>();
            Engine.Set(trail, "_currentPositionText", Text(screen, "Position", ""));
            Engine.Set(trail, "_amountWonText", Text(screen, "AmountWon", ""));
            Engine.Set(trail, "_wheelResultText", Text(screen, "WheelResult", ""));
            List<TextMesh> wheel = new List<TextMesh>();
            for (int i = 1; i <= 5; i++)
            {
                wheel.Add(Text(screen, "Wheel" + i, ""));
            }
            Engine.Set(trail, "_spinnerMultipliersText", wheel);
            Button<IGB_Example_MiniGame1SpinButton>(screen, "SpinWheel");
        }

        /// <summary>Minigame 2, the picker: the texts and ten baskets to pick.</summary>
        static void PickerScreen(GameObject screen)
        {
            IGB_Example_MiniGame2Picker picker = screen.AddComponent<IGB_Example_MiniGame2Picker>();
            Engine.Set(picker, "_amountWonText", Text(screen, "AmountWon", ""));
            Engine.Set(picker, "_currentPickMultiplierText", Text(screen, "Multiplier", ""));
            Engine.Set(picker, "_currentPickIndexText", Text(screen, "PickIndex", ""));
            List<TextMesh> multipliers = new List<TextMesh>();
            List<GameObject> baskets = new List<GameObject>();
            for (int i = 0; i < 10; i++)
            {
                multipliers.Add(Text(screen, "Multiplier" + (i + 1), ""));
                byte basket = (byte)i;
                IGB_Example_MiniGame2PickButton pick = Button<IGB_Example_MiniGame2PickButton>(screen, "Basket" + (i + 1), b => Engine.Set(b, "BasketID", basket));
                pick.gameObject.AddComponent<TextMesh>();
                baskets.Add(pick.gameObject);
            }
            Engine.Set(picker, "_pickerMultipliersText", multipliers);
            Engine.Set(picker, "_pickerBasketValuesTextHolder", baskets);
        }
    }

    /// <summary>The Template game with the trigger gamble (trigger-button: 1).</summary>
    public static class TemplateTriggerGamble
    {
        public static void Build(Session session)
        {
            Template.BuildWith(session, ProceduralReels<IGB_ProceduralSpinningReelSet>, true);
        }
    }

    /// <summary>The Template game for a player with a session time limit of 1 minute.</summary>
    public static class TemplateSessionLimit
    {
        public static void Build(Session session)
        {
            Template.Build(session);
            LobbyClient.player.sessionLimit = 1;
        }
    }

    /// <summary>The Template game that the lobby asks to open quick deposit on load.</summary>
    public static class TemplateQuickDepositOnLoad
    {
        public static void Build(Session session)
        {
            PlayerPrefs.SetInt("openQuickDeposit", 1);
            Template.Build(session);
        }
    }

    /// <summary>The Template game on IGB_SpinningReelSet.</summary>
    public static class TemplateSpinning
    {
        public static void Build(Session session)
        {
            Template.BuildWith(session, Template.SpinningReels);
        }
    }

    /// <summary>The Template game on IGB_SimpleAnimatedReelSet.</summary>
    public static class TemplateAnimated
    {
        public static void Build(Session session)
        {
            Template.BuildWith(session, Template.AnimatedReels);
        }
    }
}
