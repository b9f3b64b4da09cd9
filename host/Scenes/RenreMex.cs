using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LordeLix.IGCommon_2_48;
using LordeLix.RenreMex;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// RenreMex in demo mode with the data of src/RenreMex/Data: the global scene references, the
    /// main screen (5 x 3 procedural reels, ten line buttons, the spin, bet, line, autospin,
    /// paytable and exit buttons, the free-spin ghost, the idle ghost), the exit panel, Cash Catch
    /// (MiniGame1: the octopus, the wheel of eight fish, the hook, the pole and bar multipliers),
    /// the big-win overlays, the paytable, the dev tools and the splash. The art's Animators are
    /// described only where the game waits on their states (the main screen's exit panel states,
    /// the hook, the pole multiplier, the multiplier pop-up, the big-win overlays, the paytable
    /// octopus, the free-spin backdrops). Every sound field gets a silent registered clip. A button
    /// shows its phase as the text of its Active/Pressed/Inactive child; a symbol shows its name.
    /// </summary>
    public static class RenreMex
    {
        static readonly string[] SymbolNames = { "9", "10", "J", "Q", "K", "A", "Scatter", "Wild", "S1", "S2", "Jackpot", "MG1" };

        public static void Build(Session session)
        {
            Platform(session, "RenreMex");

            // The camera pans between the paytable, the main screen and Cash Catch by triggers.
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.AddComponent<Camera>();
            Animator cameraAnimator = cameraObject.AddComponent<Animator>();
            IGB_SoundManager sound = SoundManager(Root("SoundManager"), out AudioMixer mixer);
            List<IGB_SoundManager.AudioMixerState> themes = Engine.Get<List<IGB_SoundManager.AudioMixerState>>(sound, "_mixerStates");
            foreach (string theme in new[] { "MainGame", "MiniGameMusic" })
            {
                themes.Add(new IGB_SoundManager.AudioMixerState { Name = theme, Snapshot = new AudioMixerSnapshot { audioMixer = mixer }, Loop = new AudioClip { name = theme, length = 60f } });
            }

            // The scene references first: the free-spin manager, the stay button and the stage
            // handler read them as they wake.
            GameObject global = Root("Global");
            global.AddComponent<CAAH_GlobalReferences>();
            CAAH_SceneReferences references = global.AddComponent<CAAH_SceneReferences>();
            Engine.Set(references, "_mainCameraAnimator", cameraAnimator);
            Root("BigWinsManager").AddComponent<CAAH_BigWinsManager>();
            Root("IdleManager").AddComponent<IGB_IdleManager>();
            Roots.Add(Splash<SplashLoader>().gameObject);
            List<GameObject> symbols = Symbols(Prefabs(), SymbolNames);

            CAAH_MessageBox box = MessageBox<CAAH_MessageBox>(Root("MessageBox"));
            Engine.Set(box, "_outtro", Child(box.gameObject, "MessageBoxOuttro"));
            Bar(Root("Bar"));

            // The main screen; its Animator hides it behind the exit panel and brings it back.
            GameObject main = Root("Main");
            Animator mainScreen = main.AddComponent<Animator>();
            AnimatorSetup.Default(mainScreen, "MainScreen");
            AnimatorSetup.State(mainScreen, "MainScreen", 0f);
            AnimatorSetup.State(mainScreen, "HideMainScreen", 0.5f);
            AnimatorSetup.State(mainScreen, "HideExitPanel", 0.5f);
            AnimatorSetup.Trigger(mainScreen, "StartEnterAnimation", null, "HideMainScreen");
            AnimatorSetup.Trigger(mainScreen, "StartExitAnimation", "HideMainScreen", "HideExitPanel");
            AnimatorSetup.AfterEnd(mainScreen, "HideExitPanel", "MainScreen");
            StateEvents(mainScreen, "HideMainScreen", "HideExitPanel");
            Engine.Set(references, "_mainScreenAnimator", mainScreen);
            Engine.Set(references, "_mainGame", main);
            Engine.Set(references, "_backgroundAnimator", FreeSpinBackdrop(Child(main, "Background")));

            Material fadeOut = new Material((Shader)null);
            CAAH_ProceduralSpinningReelSet reelSet = Reels(main, symbols, fadeOut);
            WinLines(main);
            FreeSpins(main, references);
            GameObject buttons = Child(main, "Buttons");
            CAAH_SpinButtonSprites spin = Button<CAAH_SpinButtonSprites>(buttons, "Spin", b =>
            {
                Engine.Set(b, "SpinActive", b.transform.Find("Active").gameObject);
                Engine.Set(b, "StartAutoActive", Hidden(Text(b.gameObject, "StartAuto", "Start Auto Spin")));
                Engine.Set(b, "StopAutoActive", Hidden(Text(b.gameObject, "StopAuto", "Stop Auto Spin")));
            });
            Engine.Set(spin.gameObject.AddComponent<CAAH_ButtonFlash>(), "_animationType", IG_IdleEventType.SPIN_FLASH);
            Button<CAAH_BetUpButton>(buttons, "BetUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<CAAH_BetDownScript>(buttons, "BetDown", b => Engine.Set(b, "_canHoldDown", true));
            Button<CAAH_LineUpButton>(buttons, "LinesUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<CAAH_LineDownButton>(buttons, "LinesDown", b => Engine.Set(b, "_canHoldDown", true));
            Autospin(buttons);
            Idle(main, references);
            Exit(buttons, mainScreen, references);
            Paytable(buttons, main, references);

            GameObject miniGame1 = Root("MiniGame1", false);
            CAAH_CashCatchInstructions info = CashCatch(miniGame1, references);
            BigWins(references);
            DevTools();

            GameObject stageObject = Root("StageHandler");
            CAAH_GameStageHandler stage = stageObject.AddComponent<CAAH_GameStageHandler>();
            Screens(stage, main, miniGame1);
            Engine.Set(stage, "_trailMinigameInfoPanel", info);
            Engine.Set(stage, "_fadeOutMat", fadeOut);

            // The main game last: its Start reads everything above.
            Engine.Set(MainGame(Root("MainGame"), "RenreMex", "RenreMex"), "_mainReels", reelSet);

            Sounds(sound);
            Engine.Find("MainGame").SetActive(true);
            WakeRoots();
        }

        /// <summary>CAAH_StateEvents on each named state: their enter and exit go to CAAH_StateEventsLogic.</summary>
        static void StateEvents(Animator animator, params string[] states)
        {
            foreach (string state in states)
            {
                AnimatorSetup.Behaviour(animator, state, ScriptableObject.CreateInstance<CAAH_StateEvents>());
            }
        }

        /// <summary>An Animator that plays the state once per trigger and rests in "Idle" between.</summary>
        static Animator OneShot(GameObject owner, string trigger, string state, float length)
        {
            Animator animator = owner.AddComponent<Animator>();
            AnimatorSetup.Default(animator, "Idle");
            AnimatorSetup.State(animator, "Idle", 0f);
            AnimatorSetup.State(animator, state, length);
            AnimatorSetup.Trigger(animator, trigger, null, state);
            AnimatorSetup.AfterEnd(animator, state, "Idle");
            return animator;
        }

        /// <summary>A backdrop whose Animator moves between "MainGame" and "FreeSpin" on the free-spin triggers.</summary>
        static Animator FreeSpinBackdrop(GameObject owner)
        {
            Animator animator = owner.AddComponent<Animator>();
            AnimatorSetup.Default(animator, "MainGame");
            AnimatorSetup.State(animator, "MainGame", 0f);
            AnimatorSetup.State(animator, "FreeSpin", 0f);
            AnimatorSetup.Trigger(animator, "EnterFreeSpin", "MainGame", "FreeSpin");
            AnimatorSetup.Trigger(animator, "LeaveFreeSpin", "FreeSpin", "MainGame");
            return animator;
        }

        /// <summary>
        /// Five procedural reels of three symbol places, a place above each reel shown only while
        /// it spins, and the material the wins tint.
        /// </summary>
        static CAAH_ProceduralSpinningReelSet Reels(GameObject main, List<GameObject> symbols, Material fadeOut)
        {
            CAAH_ProceduralSpinningReelSet reelSet = ProceduralReels<CAAH_ProceduralSpinningReelSet>(main, symbols);
            List<IGB_ReelSymbol> extras = new List<IGB_ReelSymbol>();
            foreach (Transform reel in reelSet.transform)
            {
                extras.Add(Child(reel.gameObject, "Extra").AddComponent<IGB_ReelSymbol>());
            }
            Engine.Set(reelSet, "_extraSymbols", extras);
            Engine.Set(reelSet, "_fadeoutmat", fadeOut);
            Engine.Set(reelSet, "_delayForWinEvents", 0.2f);
            reelSet.gameObject.SetActive(true);
            return reelSet;
        }

        /// <summary>
        /// Ten line buttons, each its win line: a click shows the line, and its pressed sprite
        /// flashes for four seconds and fades.
        /// </summary>
        static void WinLines(GameObject main)
        {
            GameObject lines = Child(main, "WinLines");
            for (int i = 1; i <= 10; i++)
            {
                int id = i;
                Button<CAAH_LineButton>(lines, "Line" + i, b =>
                {
                    IGB_WinLine winLine = b.gameObject.AddComponent<IGB_WinLine>();
                    Engine.Set(winLine, "_winLineID", id);
                    Engine.Set(winLine, "_winLine", Hidden(Text(b.gameObject, "Drawn", "line " + id)));
                    Engine.Set(b, "_line", winLine);
                    GameObject pressed = b.transform.Find("Pressed").gameObject;
                    pressed.SetActive(false);
                    Sprite(pressed, "Flash");
                    pressed.AddComponent<CAAH_LineButtonPressedEffect>();
                });
            }
        }

        /// <summary>The free-spin backdrop, its banner and the ghost that rides along while free spins last.</summary>
        static void FreeSpins(GameObject main, CAAH_SceneReferences references)
        {
            GameObject freeSpins = Child(main, "FreeSpins");
            Engine.Set(references, "_freeSpinAnimator", FreeSpinBackdrop(freeSpins));
            GameObject banner = Hidden(Text(freeSpins, "FreeSpinsBanner", "FREE SPINS"));
            GameObject ghost = Hidden(Text(freeSpins, "FreeSpinGhost", "free-spin ghost"));
            Engine.Set(references, "_freeSpinGhost", ghost);
            CAAH_FreeSpinManager manager = freeSpins.AddComponent<CAAH_FreeSpinManager>();
            Engine.Set(manager, "_freeSpinsOBjectsToTurnOn", new[] { banner, ghost });
            Engine.Set(manager, "_freeSpinsOBjectsToTurnOff", new[] { banner, ghost });
        }

        /// <summary>
        /// Autospin: the button, and the panel of 10/20/50/100 spin counts with the loss and win
        /// limits; the outtro object shows while the panel is shut.
        /// </summary>
        static void Autospin(GameObject buttons)
        {
            CAAH_AutoSpinPanel panel = Autospin<CAAH_AutoSpinPanel, CAAH_AutospinLimitButton, CAAH_AutoSpinButton>(buttons, true, true, new[] { 10, 20, 50, 100 });
            Engine.Set(panel, "_outtro", Child(buttons, "AutospinOuttro"));
            Engine.Set(panel, "_defaultSelectedButtonID", 0);
            panel.gameObject.SetActive(true);
            Button<IGB_AutospinPanelButton>(buttons, "Autospin");
        }

        /// <summary>
        /// The idle responders: the ghost that shows itself when the game idles and shrinks away
        /// after, its sounds, and the bubbles.
        /// </summary>
        static void Idle(GameObject main, CAAH_SceneReferences references)
        {
            GameObject ghostObject = Child(main, "IdleGhost", false);
            Animator ghostAnimator = OneShot(ghostObject, "StartAnimation", "GhostAppears", 1f);
            Engine.Set(references, "_idleGhostAnimator", ghostAnimator);
            CAAH_GhostExit ghost = ghostObject.AddComponent<CAAH_GhostExit>();
            Engine.Set(ghost, "_idleAnimationType", "AnimatorAnimation");
            Engine.Set(ghost, "_animationType", IG_IdleEventType.IDLE_ANIMATION);
            Engine.Set(ghost, "_ghostChild", Text(ghostObject, "Ghost", "idle ghost").transform);
            Engine.Set(ghostObject.AddComponent<CAAH_IdleGhostSounds>(), "_ghostExit", ghost);
            ghostObject.SetActive(true);

            GameObject bubbles = Child(main, "Bubbles", false);
            Child(bubbles, "BubbleParticles").AddComponent<ParticleSystem>();
            CAAH_IdleAnimationResponder responder = bubbles.AddComponent<CAAH_IdleAnimationResponder>();
            Engine.Set(responder, "_idleAnimationType", "ParticleAnimation");
            Engine.Set(responder, "_animationType", IG_IdleEventType.LINE_MARKERS);
            bubbles.SetActive(true);
        }

        /// <summary>
        /// Exit: the button, the particles it lets out, and the stay/leave panel that the main
        /// screen's Animator shows once it has hidden the main screen.
        /// </summary>
        static void Exit(GameObject buttons, Animator mainScreen, CAAH_SceneReferences references)
        {
            GameObject effects = Child(buttons, "ExitEffects", false);
            Engine.Set(references, "_exitPanelParticleSystem", effects.AddComponent<ParticleSystem>());
            GameObject panel = Root("ExitPanel", false);
            TextMesh text = Text(panel, "Text", "");
            CAAH_AnimationAudioHelper fart = Child(panel, "GhostFart").AddComponent<CAAH_AnimationAudioHelper>();
            CAAH_StayButton stay = Button<CAAH_StayButton>(panel, "Stay", b => Engine.Set(b, "_fartSound", fart));
            CAAH_LeaveButton leave = Button<CAAH_LeaveButton>(panel, "Leave", b => Engine.Set(b, "_stayButtonOverride", stay));
            Engine.Set(stay, "_leaveButton", leave);
            Engine.Set(references, "_stayButton", stay);
            Engine.Set(references, "_leaveButton", leave);
            Engine.Set(Root("ExitPanelGhost").AddComponent<CAAH_ExitPanelGhost>(), "_exitPanel", panel);
            Button<CAAH_ExitButton>(buttons, "Exit", b =>
            {
                Engine.Set(b, "_exitPanel", effects);
                Engine.Set(b, "ExitText", text);
                Engine.Set(b, "_transtionAnimator", mainScreen);
            });
        }

        /// <summary>
        /// The paytable to the left of the main screen: the wins page, the features page and the
        /// Cash Catch page, a button for each page, the arrows, the octopus and the way back.
        /// </summary>
        static void Paytable(GameObject buttons, GameObject main, CAAH_SceneReferences references)
        {
            GameObject screen = Root("PaytableScreen", false);
            Engine.Set(references, "_paytable", screen);
            screen.AddComponent<BoxCollider2D>();
            screen.AddComponent<CAAH_PaytableSwipe>();
            screen.AddComponent<IGB_PaytableMinigamePageLoad>();
            CAAH_Paytable paytable = screen.AddComponent<CAAH_Paytable>();
            CAAH_PaytableDataLoader loader = screen.AddComponent<CAAH_PaytableDataLoader>();
            Engine.Set(paytable, "_pageNumberText", Text(screen, "PageNumber", "PAGE 1 OF 3"));
            List<IGB_Page> pages = new List<IGB_Page>();
            List<GameObject> contents = new List<GameObject>();
            string[] titles = { "Wins", "Features", "Cash Catch" };
            for (int i = 0; i < titles.Length; i++)
            {
                string name = titles[i].Replace(" ", "");
                GameObject pageObject = Child(screen, name + "Page");
                IGB_Page page = pageObject.AddComponent<IGB_Page>();
                // The art opens on the first page: the others' contents start hidden.
                contents.Add(Child(pageObject, name + "Content", i == 0));
                Engine.Set(page, "_titles", titles[i]);
                Engine.Set(page, "_pages", new[] { contents[i] });
                pages.Add(page);
                int number = i;
                Button<CAAH_PaytableButton>(screen, name + "Tab", b => Engine.Set(b, "_pageNumber", number));
            }
            Engine.Set(paytable, "_pages", pages.ToArray());

            // The values: line wins by symbol id, the free spins, the jackpot-wild combination and
            // Cash Catch's prizes for 5 down to 2 bonus symbols.
            Symbols[] wins = new Symbols[11];
            for (int id = 0; id < wins.Length; id++)
            {
                wins[id] = new Symbols(id == 0 ? "Any" : SymbolNames[id - 1]);
                if ((id >= 1 && id <= 6) || id == 9 || id == 10)
                {
                    wins[id]._symbolText = Text(contents[0], "Pays" + wins[id]._symbolNames, "");
                }
            }
            Engine.Set(loader, "_paytableSymbolWins", wins);
            Engine.Set(loader, "_freeSpinsDescriptionText", Text(contents[1], "FreeSpinsDescription", "3, 4 and 5 FREE SPIN symbols award %1, %2 and %3 free spins"));
            Engine.Set(loader, "_paytableFreeSpinsWins", Text(contents[1], "FreeSpinsPays", ""));
            Engine.Set(loader, "_jackpotWildComboDescriptionText", Text(contents[1], "JackpotWild", "4 JACKPOT + WILD pays x%1"));
            MinigameField cashCatch = new MinigameField
            {
                _paytableMinigameWins = Text(contents[2], "CashCatchPays", ""),
                _minigameBarFieldName = "Cash_Ahoy_Spinner_Bar_Multipliers",
                _minigameFishFieldName = "Cash_Ahoy_Spinner_Fish_Multiplier",
                _minigameAmountOfFishFieldName = "Cash_Ahoy_Spinner_WheelLive",
            };
            Engine.Set(loader, "_minigamePaytables", new List<MinigameFieldsList> { new MinigameFieldsList { _minigameName = "Cash Catch", _minigameFieldsList = new List<MinigameField> { cashCatch } } });

            PageButtons<CAAH_PaytableButton>(screen);
            Button<CAAH_PaytableOctopus>(contents[2], "PaytableOctopus", b => Engine.Set(b, "_octopusAnimator", OneShot(b.gameObject, "StartAnimation", "PaytableOctopusWokenAnimation", 2f)));
            Button<CAAH_LeavePaytableButton>(screen, "ClosePaytable");
            ShowPaytable<CAAH_ShowPaytableButton>(buttons, main, screen);
        }

        /// <summary>
        /// Cash Catch: the wheel of eight fish (each a live and a caught look and its multiplier),
        /// the glows counting the fish caught, the four bar multipliers on the pole, the octopus,
        /// the hook, the pole and pop-up multipliers, the count-up, the collect banner, the texts,
        /// the spin button and the two instruction pages with their info button.
        /// </summary>
        static CAAH_CashCatchInstructions CashCatch(GameObject screen, CAAH_SceneReferences references)
        {
            Engine.Set(references, "_miniGame1", screen);
            CAAH_CashCatch cashCatch = screen.AddComponent<CAAH_CashCatch>();
            TextMesh amountWon = Text(screen, "AmountWon", "");
            TextMesh multiplier = Text(screen, "Multiplier", "");
            Engine.Set(cashCatch, "_amountWonText", amountWon);
            Engine.Set(cashCatch, "_currentMultiplierText", multiplier);
            Engine.Set(cashCatch, "_currentBetText", Text(screen, "Bet", ""));

            GameObject wheel = Child(screen, "Wheel");
            ProceduralSpinner spinner = wheel.AddComponent<ProceduralSpinner>();
            Spinner(spinner, 8, rotation => new AnchorPoint { rotation = rotation });
            Engine.Set(cashCatch, "_proceduralSpinner", spinner);
            List<CAAH_FishProperties> fish = new List<CAAH_FishProperties>();
            List<TextMesh> fishTexts = new List<TextMesh>();
            for (int i = 1; i <= 8; i++)
            {
                GameObject fishObject = Child(wheel, "Fish" + i);
                CAAH_FishProperties properties = fishObject.AddComponent<CAAH_FishProperties>();
                Engine.Set(properties, "_aliveFish", Text(fishObject, "AliveFish", "fish").gameObject);
                Engine.Set(properties, "_deadFish", Hidden(Text(fishObject, "DeadFish", "caught")));
                fishTexts.Add(Text(fishObject, "FishMultiplier", ""));
                fish.Add(properties);
            }
            Engine.Set(cashCatch, "_fish", fish);
            Engine.Set(cashCatch, "_listOfFishTexts", fishTexts);

            GameObject glowObject = Child(screen, "Glows");
            CAAH_CashCatchGlow glow = glowObject.AddComponent<CAAH_CashCatchGlow>();
            Engine.Set(glow, "_glows", Enumerable.Range(1, 8).Select(i => Child(glowObject, "Glow" + i)).ToList());
            Engine.Set(references, "_glow", glow);

            GameObject pole = Child(screen, "Pole");
            List<TextMesh> bars = Enumerable.Range(1, 4).Select(i => Text(pole, "Bar" + i, "")).ToList();
            List<CAAH_SimpleAnimations> barAnimations = bars.Select(b => b.gameObject.AddComponent<CAAH_SimpleAnimations>()).ToList();
            barAnimations.ForEach(a => Engine.Set(a, "_startingLerpType", CAAH_SimpleAnimations.LerpType.Scale));
            CAAH_CashCatchPoleMultipliers poleMultipliers = pole.AddComponent<CAAH_CashCatchPoleMultipliers>();
            Engine.Set(poleMultipliers, "_poleMultipliers", bars);
            Engine.Set(poleMultipliers, "_poleMultiplierAnimations", barAnimations);
            Engine.Set(cashCatch, "_listOfBarTexts", bars);
            Engine.Set(references, "_poleMultipliers", poleMultipliers);
            Engine.Set(references, "_poleMultipliersGameObject", bars.Select(b => b.gameObject).ToList());

            // The pole multiplier throws the caught fish's multiplier onto the total, and shows
            // the bar multiplier won when the round ends.
            GameObject poleMultiplier = Child(screen, "PoleMultiplier");
            Animator poleAnimator = OneShot(poleMultiplier, "StartMultiplierAnimation", "MultiplierThrowAwayAnimation", 1f);
            for (int i = 1; i <= 4; i++)
            {
                AnimatorSetup.State(poleAnimator, "BarMultiplier" + i, 2f);
                AnimatorSetup.Trigger(poleAnimator, "StartBarMultiplier" + i, null, "BarMultiplier" + i);
                AnimatorSetup.AfterEnd(poleAnimator, "BarMultiplier" + i, "Idle");
            }
            StateEvents(poleAnimator, "MultiplierThrowAwayAnimation");
            Engine.Set(references, "_poleMultiplierAnimator", poleAnimator);
            Engine.Set(references, "_throwAwayMultiplierTextAmount", Text(poleMultiplier, "ThrowAwayMultiplier", ""));
            Engine.Set(cashCatch, "_throwAwayMultiplier", new RuntimeAnimatorController { name = "ThrowAwayMultiplier" });
            Engine.Set(cashCatch, "_barMultiplier", new RuntimeAnimatorController { name = "BarMultiplier" });

            GameObject hook = Child(screen, "FishHook");
            Animator hookAnimator = OneShot(hook, "WinResult", "FishHookWinAnimation", 1f);
            AnimatorSetup.State(hookAnimator, "FishHookDeadAnimation", 1f);
            AnimatorSetup.Trigger(hookAnimator, "LossResult", null, "FishHookDeadAnimation");
            AnimatorSetup.AfterEnd(hookAnimator, "FishHookDeadAnimation", "Idle");
            StateEvents(hookAnimator, "FishHookDeadAnimation");
            Engine.Set(references, "_fishHookAnimator", hookAnimator);

            GameObject popUp = Child(screen, "MultiplierPopUp");
            Animator popUpAnimator = OneShot(popUp, "StartAnimation", "MultiplierAnimation", 0.5f);
            StateEvents(popUpAnimator, "MultiplierAnimation");
            Engine.Set(references, "_multiplierAnimator", popUpAnimator);
            Engine.Set(references, "_finalMutliplierTextAmount", Hidden(Text(popUp, "FinalMultiplier", "")).GetComponent<TextMesh>());

            GameObject octopus = Child(screen, "Octopus");
            Engine.Set(references, "_octopusAnimator", octopus.AddComponent<Animator>());
            Engine.Set(octopus.AddComponent<CAAH_SimpleAnimations>(), "_startingLerpType", CAAH_SimpleAnimations.LerpType.Rotate);
            GameObject seaweed = Child(screen, "Seaweed");
            Engine.Set(seaweed.AddComponent<CAAH_DelayIdleAnimation>(), "_idleAnimator", seaweed.AddComponent<Animator>());

            GameObject collect = Child(screen, "Collect");
            Engine.Set(references, "_collectAnimator", collect.AddComponent<Animator>());
            Engine.Set(references, "_collectTextAmount", Text(collect, "CollectAmount", ""));

            // The count-up of the multiplier and the win, with its sound.
            GameObject countUp = Child(screen, "CountUp");
            CAAH_TextAnimator textAnimator = countUp.AddComponent<CAAH_TextAnimator>();
            GameObject countUpSound = Child(countUp, "CountUpSound", false);
            Engine.Set(countUpSound.AddComponent<CAAH_AnimationAudioHelper>(), "_disableOnSoundFinished", true);
            Engine.Set(textAnimator, "_multiplierTextMesh", multiplier);
            Engine.Set(textAnimator, "_currentWinTextMesh", amountWon);
            Engine.Set(textAnimator, "_duration", 1f);
            Engine.Set(textAnimator, "_soundToPlay", countUpSound);
            Engine.Set(references, "_textAnimator", textAnimator);

            CAAH_CashCatchSpinButton spin = Button<CAAH_CashCatchSpinButton>(screen, "CashCatchSpin", b =>
            {
                Engine.Set(b, "_spinners", new[] { spinner });
                Engine.Set(b, "_touchToSpinTextMesh", Text(b.gameObject, "TouchToSpin", "TOUCH TO SPIN").gameObject);
                Engine.Set(b, "_validStates", new List<GameState> { GameState.MINI_GAME });
            });
            Engine.Set(cashCatch, "_spinnerButton", spin);

            // The instructions: two pages a click turns, shown through their own camera.
            GameObject infoObject = Child(screen, "CashCatchInfo", false);
            infoObject.AddComponent<BoxCollider2D>();
            CAAH_CashCatchInstructions info = infoObject.AddComponent<CAAH_CashCatchInstructions>();
            Engine.Set(info, "_infoPanelPages", new[]
            {
                Hidden(Text(infoObject, "Page1", "Spin the wheel: every live fish caught adds its multiplier.")),
                Hidden(Text(infoObject, "Page2", "Catch 2, 4, 6 or 8 fish to unlock the bar multipliers. A dead fish ends the game.")),
            });
            Engine.Set(info, "_featureType", "MINI_GAME");
            Engine.Set(info, "_outtroSoundEffect", Child(screen, "InstructionsOuttro"));
            Camera instructionsCamera = Child(screen, "InstructionsCamera", false).AddComponent<Camera>();
            Engine.Set(references, "_minigame1InstructionsCamera", instructionsCamera);
            Engine.Set(info, "_instructionsButton", Button<CAAH_CashCatchFeatureInfoButton>(screen, "CashCatchInfoButton", b => Engine.Set(b, "_instructionPanel", info)));
            infoObject.SetActive(true);

            // The dev tool that forces the next wheel result (demo and testing mode only).
            Button<CAAH_CashCatchForceButton>(screen, "CashCatchForce", b => Engine.Set(b, "_textMesh", ActiveText(b)));
            return info;
        }

        /// <summary>
        /// The big-win overlays (any, small, medium, large, jackpot), each an Animator whose one
        /// animation hides the overlay as it ends, the title and amount, and the camera that shows
        /// them; a tap on an overlay other than the jackpot dismisses it.
        /// </summary>
        static void BigWins(CAAH_SceneReferences references)
        {
            GameObject bigWins = Root("BigWins");
            CAAH_BigWinListener listener = bigWins.AddComponent<CAAH_BigWinListener>();
            Camera camera = Child(bigWins, "BigWinCamera").AddComponent<Camera>();
            camera.enabled = false;
            Engine.Set(listener, "_bigWinCamera", camera);
            Engine.Set(references, "_bigWinsCamera", camera);
            // The art's animations end half a second before the listener's wait for the stage.
            foreach ((string stage, float length) in new[] { ("any", 1.5f), ("small", 1.5f), ("medium", 4.5f), ("large", 4.5f), ("jackpot", 7.5f) })
            {
                string name = char.ToUpper(stage[0]) + stage.Substring(1);
                GameObject overlay = Child(bigWins, name + "Win", false);
                overlay.AddComponent<BoxCollider2D>();
                Animator animator = overlay.AddComponent<Animator>();
                AnimatorSetup.Default(animator, "WinAnimation");
                AnimatorSetup.State(animator, "WinAnimation", length);
                AnimatorSetup.State(animator, "WinAnimationFinished", 0f);
                AnimatorSetup.AfterEnd(animator, "WinAnimation", "WinAnimationFinished");
                AnimatorSetup.Behaviour(animator, "WinAnimation", ScriptableObject.CreateInstance<CAAH_BigWinAnimationFinishedState>());
                CAAH_BigWinMessageController controller = overlay.AddComponent<CAAH_BigWinMessageController>();
                Engine.Set(controller, "_animationTitleText", Text(overlay, "Title", ""));
                Engine.Set(controller, "_textMesh", Text(overlay, "Amount", ""));
                Engine.Set(references, "_" + stage + "Wins", animator);
                Engine.Set(listener, "_" + stage + "WinObject", controller);
                Engine.Set(listener, "_" + stage + "WinsController", controller);
            }
        }

        /// <summary>
        /// The dev tools: the forced reel result and the big-win menu with a button for each big
        /// win (demo and testing mode only), and a test wheel with its spin button.
        /// </summary>
        static void DevTools()
        {
            GameObject dev = Root("Dev");
            dev.AddComponent<CAAH_AppPauseFix>();
            ForceResults(dev, 1);
            GameObject dropDown = Child(dev, "WinsDropDown", false);
            Button<CAAH_BigWinsForceButton>(dev, "BigWinsForce", b => Engine.Set(b, "_winsDropDown", dropDown));
            for (int id = 0; id < Stages.Length; id++)
            {
                int bigWin = id;
                Button<CAAH_ForceBigWinsAnimationButton>(dropDown, "Force" + Stages[id], b => Engine.Set(b, "_bigWinID", bigWin));
            }

            // A test wheel; its button's onClick calls SpinnerLogic.StartSpin, which logs the stop.
            ProceduralSpinner testWheel = Child(dev, "TestWheel").AddComponent<ProceduralSpinner>();
            Spinner(testWheel, 8, rotation => new AnchorPoint { rotation = rotation });
            GameObject spinnerTest = Child(dev, "SpinnerTest");
            SpinnerLogic logic = spinnerTest.AddComponent<SpinnerLogic>();
            Engine.Set(logic, "_spinners", new[] { testWheel });
            Engine.Set(logic, "_debug", true);
            spinnerTest.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(logic.StartSpin);
        }

        /// <summary>
        /// Every sound field of the game's components gets a silent clip of a second (every clip
        /// array or list of the game one clip, and every CAAH_AudioData its clip), and every clip is
        /// registered with the sound manager: the game plays, fades and stops its clips by
        /// reference, and a null or unregistered clip stops a job.
        /// </summary>
        static void Sounds(IGB_SoundManager sound)
        {
            Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
            Func<string, AudioClip> clip = name => clips.TryGetValue(name, out AudioClip c) ? c : clips[name] = new AudioClip { name = name, length = 1f };
            foreach (GameObject root in Engine.Roots)
            {
                foreach (Component component in root.GetComponentsInChildren<Component>(true).Where(c => c.GetType().Assembly == typeof(IG_MainGame).Assembly))
                {
                    for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    {
                        bool game = type.Namespace == typeof(CAAH_CashCatch).Namespace;
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            string name = type.Name + "." + field.Name;
                            object value = field.GetValue(component);
                            if (field.FieldType == typeof(AudioClip) && value == null)
                            {
                                field.SetValue(component, clip(name));
                            }
                            else if (field.FieldType == typeof(AudioClip[]) && game && ((AudioClip[])value).Length == 0)
                            {
                                field.SetValue(component, new[] { clip(name) });
                            }
                            else if (field.FieldType == typeof(List<AudioClip>) && game && ((List<AudioClip>)value).Count == 0)
                            {
                                ((List<AudioClip>)value).Add(clip(name));
                            }
                            else if (value is CAAH_AudioData data && data.audioFile == null)
                            {
                                data.audioFile = clip(name);
                            }
                        }
                    }
                }
            }
            foreach (IGB_SoundManager.AudioMixerState theme in Engine.Get<List<IGB_SoundManager.AudioMixerState>>(sound, "_mixerStates"))
            {
                clips[theme.Name] = theme.Loop;
            }
            Engine.Set(sound, "_audioClips", clips.Values.Select(c => new MixedAudioClip { name = c.name, clip = c }).ToList());
        }
    }
}
