using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LordeLix.GulliversReels;
using LordeLix.GulliversReels.AppCommon;
using LordeLix.GulliversReels.DevTools;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// Gulliver's Reels: IG_MainGame in demo and debug mode with the data of
    /// src/GulliversReels/Data, the sound manager, GameStageHandler swapping the main screen and
    /// the Splat-a-Guard screen behind the transition curtain, GulliversReelSet of 5 x 3 symbols
    /// with a rope win line on each line button, Gulliver's legs and line markers, the free-spins
    /// guard and cart, the framework's bet and line buttons, the game's spin and autospin buttons
    /// and panel, the exit panel, the big-win overlays of BigWinListener (with IGB_BigWinsManager),
    /// the idle cosmetics, the splash and the dev tools (under Dev). Buttons and symbols show their
    /// name as text; art is a blank placeholder.
    /// </summary>
    public static class GulliversReels
    {
        static readonly string[] SymbolNames = { "9", "10", "J", "Q", "K", "A", "Scatter", "Wild", "Gulliver", "Ship", "Jackpot", "Guard" };
        static readonly string[] Guards = { "Soldier", "Knight", "Baron" };
        /// <summary>The row of each reel a win line crosses, as the main YAML's winlines draw them.</summary>
        static readonly int[][] LineRows =
        {
            new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 1, 2, 1, 0 }, new[] { 2, 1, 0, 1, 2 },
            new[] { 0, 0, 1, 2, 2 }, new[] { 2, 2, 1, 0, 0 }, new[] { 1, 0, 0, 0, 1 }, new[] { 1, 2, 2, 2, 1 }, new[] { 0, 1, 1, 1, 0 },
        };

        public static void Build(Session session)
        {
            Platform(session, "GulliversReels");

            new GameObject("Camera").AddComponent<Camera>();
            IGB_SoundManager sound = SoundManager(Root("SoundManager", false), out _);
            Splash<SplashLoader>().gameObject.SetActive(true);
            GameObject prefabs = Prefabs();
            MessageBox<IGB_MessageBox>(Root("MessageBox"));

            GameObject main = Root("Main");
            GameObject splatAGuard = Root("SplatAGuard", false);
            List<GameObject> places = new List<GameObject>();
            GulliversReelSet reelSet = Reels(main, prefabs, places);
            WinLines(main, places);
            Gulliver(main);
            Bar(Root("Bar"));

            GameObject buttons = Child(main, "Buttons");
            Button<SpinButton>(buttons, "Spin", b =>
            {
                Engine.Set(b, "SpinActive", b.transform.Find("Active").gameObject);
                Engine.Set(b, "SpinPress", b.transform.Find("Pressed").gameObject);
                Engine.Set(b, "SpinInactive", b.transform.Find("Inactive").gameObject);
                Engine.Set(b, "StartAutoActive", Hidden(Text(b.gameObject, "StartAuto", "Start autospin")));
                Engine.Set(b, "StopAutoActive", Hidden(Text(b.gameObject, "StopAuto", "Stop autospin")));
                Engine.Set(b, "_soundReleased", Clip("SpinPress"));
                Engine.Set(b, "_spinSounds", new[] { Clip("Spin1"), Clip("Spin2") });
            });
            Button<IGB_BetUpButton>(buttons, "BetUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_BetDownButton>(buttons, "BetDown", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_LinesUpButton>(buttons, "LinesUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<IGB_LinesDownButton>(buttons, "LinesDown", b => Engine.Set(b, "_canHoldDown", true));
            Autospin(buttons);
            Exit(buttons);
            GameObject deposit = Child(buttons, "Deposit");
            DepositButtonFlash flash = deposit.AddComponent<DepositButtonFlash>();
            Engine.Set(flash, "_upState", Text(deposit, "Up", "Deposit"));
            Engine.Set(flash, "_downState", Text(deposit, "Down", "Deposit (down)"));

            BigWins();
            Root("IdleManager").AddComponent<IGB_IdleManager>();

            // The curtain covers both screen swaps, so it sits outside both screens.
            GameObject curtainObject = Root("Curtain");
            TransitionCurtain curtain = curtainObject.AddComponent<TransitionCurtain>();
            GameObject clouds = Child(curtainObject, "Clouds");
            List<Renderer> dust = new List<Renderer>();
            for (int i = 0; i < 3; i++)
            {
                dust.Add(Sprite(clouds, "Cloud" + (i + 1)));
            }
            Engine.Set(curtain, "_container", clouds);
            Engine.Set(curtain, "_dustParticles", dust);
            Engine.Set(curtain, "_transitionOut", Clip("TransitionOut"));
            clouds.SetActive(false);

            SplatAGuard(splatAGuard, prefabs);

            GameStageHandler stageHandler = Root("StageHandler").AddComponent<GameStageHandler>();
            Screens(stageHandler, main, splatAGuard);
            Engine.Set(stageHandler, "_curtain", curtain);

            // Every clip the scene gave out, so the sound manager plays and stops them by clip and name.
            foreach (string name in new[] { "GR_MG_WHEEL_ROTATE_CLICK_LOOP", "GR_MG_WHEEL_ROTATE_CLICK_SLOW_DOWN" })
            {
                Clip(name);
            }
            Engine.Set(sound, "_audioClips", Clips);
            WakeRoots();

            // The main game: its Start, on the first frame, reads everything above.
            IG_MainGame mainGame = MainGame(Root("MainGame", false), "GulliversReels", "Gulliver's Reels");
            Engine.Set(mainGame, "_debugMode", true);
            Engine.Set(mainGame, "_mainReels", reelSet);
            mainGame.gameObject.SetActive(true);
            sound.gameObject.SetActive(true);

            // The dev tools ask the main game for its debug mode as they wake.
            Dev(main);
        }

        /// <summary>5 procedural reels of 3 symbol places (put in places), each place playing its symbol's win sound.</summary>
        static GulliversReelSet Reels(GameObject main, GameObject prefabs, List<GameObject> places)
        {
            GulliversReelSet reelSet = ProceduralReels<GulliversReelSet>(main, Symbols(prefabs, SymbolNames), (place, row) =>
            {
                place.transform.localPosition = new Vector3(0f, 1f - row, 0f);
                places.Add(place);
                return place.AddComponent<ReelSymbol>();
            });
            // Moved last, as a child keeps its world position when made: the places move with it.
            for (int reel = 0; reel < 5; reel++)
            {
                reelSet.transform.GetChild(reel).localPosition = new Vector3(1.2f * (reel - 2), 0f, 0f);
            }
            Engine.Set(reelSet, "_winSymbolSounds", SymbolNames.Select(name => Clip("Win " + name)).ToList());
            reelSet.gameObject.SetActive(true);
            return reelSet;
        }

        /// <summary>
        /// Ten win lines, one line button each beside the reels: the button's drawn line is a rope
        /// run through the symbol places of the line.
        /// </summary>
        static void WinLines(GameObject main, List<GameObject> places)
        {
            GameObject lines = Child(main, "WinLines");
            for (int line = 0; line < LineRows.Length; line++)
            {
                int id = line + 1;
                int[] rows = LineRows[line];
                Button<IGB_LineButton>(lines, "Line" + id, b =>
                {
                    GameObject rope = Child(b.gameObject, "Rope");
                    IGB_WinLine winLine = b.gameObject.AddComponent<IGB_WinLine>();
                    Engine.Set(winLine, "_winLineID", id);
                    Engine.Set(winLine, "_winLine", rope);
                    DrawRopeWinline drawn = b.gameObject.AddComponent<DrawRopeWinline>();
                    Engine.Set(drawn, "_lineRenderer", rope.AddComponent<LineRenderer>());
                    GameObject[] through = new GameObject[5];
                    for (int reel = 0; reel < 5; reel++)
                    {
                        through[reel] = places[reel * 3 + rows[reel]];
                    }
                    Engine.Set(drawn, "_linePositions", through);
                    // Moved last, so that the rope moves with it.
                    b.transform.localPosition = new Vector3(-3.2f, 1f - rows[0], 0f);
                });
            }
        }

        /// <summary>
        /// Gulliver over the reels: his legs (impact markers at the feet), the line markers they
        /// swing, the rope in his hand; the guard who gets angry and cheers; the free-spins cart and
        /// its path.
        /// </summary>
        static void Gulliver(GameObject main)
        {
            GameObject gulliver = Child(main, "Gulliver", false);
            GulliverProceduralAnimator animator = gulliver.AddComponent<GulliverProceduralAnimator>();
            foreach (string side in new[] { "Left", "Right" })
            {
                GameObject leg = Child(gulliver, side + "Leg");
                leg.transform.localPosition = new Vector3(side == "Left" ? -2.5f : 2.5f, 2f, 0f);
                GameObject marker = Child(leg, "Impact");
                marker.transform.localPosition = new Vector3(0f, -1f, 0f);
                Engine.Set(animator, "_" + side.ToLower() + "Leg", leg.transform);
                Engine.Set(animator, "_" + side.ToLower() + "ImpactMarker", marker.transform);
                Engine.Set(animator, "_" + side.ToLower() + "Anim", Child(gulliver, side + "LineMarkers").AddComponent<Animator>());
            }
            Engine.Set(animator, "_swingCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Engine.Set(animator, "_stompSounds", new[] { Clip("Stomp1"), Clip("Stomp2") });
            Engine.Set(animator, "_ropePull", Clip("RopePull"));
            GameObject rope = Child(gulliver, "Rope");
            DrawRope drawRope = rope.AddComponent<DrawRope>();
            LineRenderer ropeLine = rope.GetComponent<LineRenderer>();
            Engine.Set(drawRope, "_lineRenderer", ropeLine);
            Engine.Set(drawRope, "_endPoint", Child(gulliver, "RopeEnd").transform);
            gulliver.SetActive(true);

            Child(main, "FreeSpinsGuard").AddComponent<Animator>().gameObject.AddComponent<FreeSpinsGuard>();

            GameObject cart = Child(main, "FreeSpinsCart", false);
            FreeSpinsMachine machine = cart.AddComponent<FreeSpinsMachine>();
            Traverser ride = cart.AddComponent<Traverser>();
            // In from off screen on the left, over a bump, to the ground left of the reels.
            Path(main, "FreeSpinsCartPath", ride, new Vector3(-10f, -3f, 0f), new Vector3(-8f, -2f, 0f), new Vector3(-6f, -2f, 0f), new Vector3(-5f, -3f, 0f));
            Engine.Set(machine, "_traverser", ride);
            GameObject wheel = Child(cart, "Wheel");
            wheel.AddComponent<SpriteRenderer>().sprite = Square("CartWheel");
            Engine.Set(machine, "_wheel", wheel.transform);
            Engine.Set(machine, "_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            TextScaler count = cart.AddComponent<TextScaler>();
            Engine.Set(count, "_textMesh", Text(cart, "Count", ""));
            Engine.Set(machine, "_freeSpinsIndicator", count);
            cart.SetActive(true);
        }

        /// <summary>
        /// The autospin panel: limits, spin counts (the game's amount buttons in its group) and
        /// start on content that slides in over a fading backdrop; the game's panel button and the
        /// indicator that swings in along its path while autospin is chosen or running.
        /// </summary>
        static void Autospin(GameObject buttons)
        {
            GameObject panelObject = Child(buttons, "AutospinPanel", false);
            GameObject content = Child(panelObject, "AutospinContent");
            // The count group starts before the panel, which selects the default count as it starts.
            GameObject counts = Child(content, "SpinCounts");
            GroupButtonParent group = counts.AddComponent<GroupButtonParent>();
            AutospinPanel panel = panelObject.AddComponent<AutospinPanel>();
            PanelMovement movement = content.AddComponent<PanelMovement>();
            Engine.Set(movement, "_hiddenPosition", new Vector3(0f, -3f, 0f));
            FadeImage fade = Child(panelObject, "Backdrop").AddComponent<FadeImage>();
            Engine.Set(fade, "_renderer", fade.gameObject.AddComponent<SpriteRenderer>());
            Engine.Set(panel, "_panelMovement", movement);
            Engine.Set(panel, "_fadeImage", fade);
            AutospinLimits<IGB_AutospinLimitsButton>(panel, buttons, content, false);
            List<AutospinAmountButton> selection = new List<AutospinAmountButton>();
            foreach (int spins in new[] { 5, 10, 25, 50, 100 })
            {
                // An amount button shows its state through its Animator's "iState", not sprites.
                selection.Add(Button<AutospinAmountButton>(counts, "Spins" + spins, b =>
                {
                    b.spinsNumber = spins;
                    Text(b.gameObject, "Label", spins.ToString());
                    Engine.Set(b, "_animationController", b.GetComponent<Animator>());
                }, false));
            }
            panel.countSelectionButtonGroup = group;
            Engine.Set(panel, "_selectionButtons", selection);
            Engine.Set(panel, "_buttonGameObjects", selection);
            Engine.Set(panel, "_openSound", Clip("PanelOpen"));
            Engine.Set(panel, "_closeSound", Clip("PanelClose"));
            Button<IGB_StartAutospinButton>(content, "StartAutospin");
            // Moved last, so that its children move with it.
            content.transform.localPosition = new Vector3(0f, -3f, 0f);
            panelObject.SetActive(true);

            Button<AutospinPanelButton>(buttons, "Autospin", b =>
            {
                Engine.Set(b, "_closeRenderer", b.transform.Find("Active").gameObject.AddComponent<SpriteRenderer>());
                Engine.Set(b, "_closePressedRenderer", b.transform.Find("Pressed").gameObject.AddComponent<SpriteRenderer>());
                Engine.Set(b, "_closeSprite", Square("Close"));
                Engine.Set(b, "_closePressedSprite", Square("Close (pressed)"));
                GameObject flashing = Child(b.gameObject, "Flash");
                Engine.Set(flashing.AddComponent<FlashingButton>(), "_flashState", Hidden(Text(flashing, "FlashState", "Autospin!")));
                Engine.Set(b, "_flashingButton", flashing.GetComponent<FlashingButton>());
            });

            GameObject indicator = Child(buttons, "AutospinIndicator", false);
            AutospinIndicator swing = indicator.AddComponent<AutospinIndicator>();
            Engine.Set(swing, "_traverser", indicator.GetComponent<Traverser>());
            // Up from below the screen, in an arc, beside the autospin button.
            Path(buttons, "AutospinIndicatorPath", indicator.GetComponent<Traverser>(), new Vector3(4f, -6f, 0f), new Vector3(5f, -5f, 0f), new Vector3(4f, -4f, 0f));
            Engine.Set(swing, "_displayRotationEuler", new Vector3(0f, 0f, 30f));
            indicator.SetActive(true);
        }

        /// <summary>
        /// Exit: the framework's exit button opens the panel, whose procedural animator fades the
        /// overlay in and slides in the two hands, the framework's leave and stay buttons, and
        /// bounces them now and then. The stay hand closes the panel through its ClosePanel.
        /// </summary>
        static void Exit(GameObject buttons)
        {
            GameObject panel = Child(buttons, "ExitPanel", false);
            ExitPanelProceduralAnimator animator = panel.AddComponent<ExitPanelProceduralAnimator>();
            Engine.Set(animator, "_overlayRenderer", Sprite(panel, "Overlay"));
            Exit<IGB_StayButton, IGB_ExitButton>(buttons, panel, b =>
            {
                // The hand's UI button calls the panel's own close, as its onClick does in Unity:
                // the bounce and attract loop stop, the hands slide out, then MAIN_GAME. The
                // framework stay button, which would hide the panel at once, stays off: it is only
                // the leave button's pair.
                b.enabled = false;
                b.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(animator.ClosePanel);
            });
            Engine.Set(animator, "_exitHand", panel.transform.Find("Leave"));
            Engine.Set(animator, "_stayHand", panel.transform.Find("Stay"));
            Engine.Set(animator, "_exitHandHiddenPosition", new Vector3(-5f, 0f, 0f));
            Engine.Set(animator, "_exitHandDisplayPosition", new Vector3(-1f, 0f, 0f));
            Engine.Set(animator, "_stayHandHiddenPosition", new Vector3(5f, 0f, 0f));
            Engine.Set(animator, "_stayHandDisplayPosition", new Vector3(1f, 0f, 0f));
            Engine.Set(animator, "_openAnimCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Engine.Set(animator, "_closeAnimCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Engine.Set(animator, "_idle", new AnimationClip { name = "HandIdle", length = 1f });
            Engine.Set(animator, "attract", new AnimationClip { name = "HandAttract", length = 1f });
            Engine.Set(animator, "press", new AnimationClip { name = "HandPress", length = 0.5f });
            Engine.Set(animator, "_anim", panel.AddComponent<Animator>());
            Engine.Set(animator, "_bounceSound", Clip("Bounce"));
        }

        /// <summary>
        /// The big-win manager and the game's listener: one overlay an animation (jackpot, any,
        /// small, medium, large) with its message and amount.
        /// </summary>
        static void BigWins()
        {
            GameObject bigWins = Root("BigWins");
            bigWins.AddComponent<IGB_BigWinsManager>();
            BigWinListener listener = bigWins.AddComponent<BigWinListener>();
            List<BigWinData> data = new List<BigWinData>();
            foreach (string stage in Stages)
            {
                GameObject overlay = Child(bigWins, stage + "Win");
                data.Add(new BigWinData { name = stage, obj = overlay, topMessageTextMesh = Text(overlay, "Message", ""), amountTextMesh = Text(overlay, "Amount", "") });
                overlay.SetActive(false);
            }
            Engine.Set(listener, "_bigWins", data);
            Engine.Set(listener, "_lineWin", Clip("LineWin"));
        }

        /// <summary>
        /// The Splat-a-Guard screen: MFCore with the three guards (soldier, knight, baron: weak,
        /// medium, strong) at their spawn points, each with its wheel of segments, pointer and
        /// tooltip; Gulliver's foot over the display point, the fade overlay, the bet, the pick
        /// tooltip and the win and loss messages.
        /// </summary>
        static void SplatAGuard(GameObject screen, GameObject prefabs)
        {
            GameObject segmentPrefab = Child(prefabs, "WheelSegment");
            WheelSegment segment = segmentPrefab.AddComponent<WheelSegment>();
            GameObject label = Child(segmentPrefab, "Multiplier");
            label.transform.localPosition = new Vector3(0f, 1f, 0f);
            Engine.Set(segment, "_multiplierTextMesh", label.AddComponent<TextMesh>());
            Engine.Set(segment, "_multiplierTextRenderer", label.AddComponent<MeshRenderer>());
            Engine.Set(segment, "_backgroundImageRenderer", Sprite(segmentPrefab, "Background"));
            Engine.Set(segment, "_tintedColor", Color.gray);
            Engine.Set(segment, "_winSound", Clip("SegmentWin"));
            Engine.Set(segment, "_lossSound", Clip("SegmentLoss"));
            Type config = typeof(WheelSegment).GetNestedType("SegmentConfig", BindingFlags.NonPublic);
            Array types = Array.CreateInstance(config, 3);
            Color[] colours = { Color.red, Color.blue, new Color(1f, 0.5f, 0f) };
            for (int i = 0; i < types.Length; i++)
            {
                object entry = Activator.CreateInstance(config);
                config.GetField("scolour").SetValue(entry, colours[i]);
                config.GetField("tcolour").SetValue(entry, Color.white);
                types.SetValue(entry, i);
            }
            Engine.Set(segment, "_segments", types);

            MFCore core = screen.AddComponent<MFCore>();
            Type sessionType = typeof(MFCore).GetNestedType("SessonObject", BindingFlags.NonPublic);
            Array sessions = Array.CreateInstance(sessionType, Guards.Length);
            for (int i = 0; i < Guards.Length; i++)
            {
                Transform spawn = Marker(screen, Guards[i] + "Spawn", 3f * (i - 1), -2f);
                object entry = Activator.CreateInstance(sessionType);
                sessionType.GetField("guard").SetValue(entry, Guard(screen, Guards[i], (byte)i, segmentPrefab));
                sessionType.GetField("spawnPoint").SetValue(entry, spawn);
                sessions.SetValue(entry, i);
            }
            Engine.Set(core, "_sessionObjects", sessions);
            Engine.Set(core, "_betLabel", Text(screen, "Bet", ""));
            Engine.Set(core, "_displayPoint", Marker(screen, "DisplayPoint", 0f, -1f));
            Engine.Set(core, "_killPoint", Marker(screen, "KillPoint", 8f, 5f));

            GameObject overlay = Child(screen, "FadeOverlay");
            Fader fader = overlay.AddComponent<Fader>();
            Engine.Set(fader, "_renderer", overlay.AddComponent<SpriteRenderer>());
            Engine.Set(core, "_fadeOverlay", fader);

            GameObject tooltipObject = Child(screen, "PickTooltip");
            MFTooltip tooltip = tooltipObject.AddComponent<MFTooltip>();
            Engine.Set(tooltip, "_topText", Text(tooltipObject, "Top", "PICK A GUARD").gameObject);
            Engine.Set(tooltip, "_bottomText", Text(tooltipObject, "Bottom", "FOR GULLIVER TO SPLAT").gameObject);
            Engine.Set(core, "_tooltip", tooltip);
            Engine.Set(core, "_winMessage", Message(screen, "WinMessage", "SPLAT!", 5f, true));
            Engine.Set(core, "_lossMessage", Message(screen, "LossMessage", "THE GUARD ESCAPED", 1.4f, false));

            // Gulliver's foot hovers high over the display point and stamps on the impact marker.
            GameObject foot = Child(screen, "Foot");
            foot.transform.localPosition = new Vector3(0f, 4f, 0f);
            FootProceduralAnimator footAnimator = foot.AddComponent<FootProceduralAnimator>();
            SpriteRenderer footRenderer = foot.AddComponent<SpriteRenderer>();
            footRenderer.sprite = Square("Foot");
            Engine.Set(footAnimator, "_renderer", footRenderer);
            GameObject shadow = Child(prefabs, "Shadow");
            shadow.AddComponent<SpriteRenderer>().sprite = Square("Shadow");
            Engine.Set(footAnimator, "_shadowPrefab", shadow);
            Engine.Set(footAnimator, "_particlePrefab", Child(prefabs, "SmashDust"));
            Engine.Set(footAnimator, "_impactMarker", Marker(screen, "FootImpact", 0f, -1f));
        }

        /// <summary>A guard: clicked to be picked; its wheel pops up over it and spins.</summary>
        static GuardController Guard(GameObject screen, string name, byte type, GameObject segmentPrefab)
        {
            GameObject guardObject = Child(screen, name);
            guardObject.AddComponent<BoxCollider2D>();
            Text(guardObject, "Label", name);
            GuardController guard = guardObject.AddComponent<GuardController>();
            Engine.Set(guard, "_guardType", type);
            Engine.Set(guard, "_animator", guardObject.AddComponent<Animator>());

            GameObject wheelObject = Child(guardObject, "Wheel");
            Wheel wheel = wheelObject.AddComponent<Wheel>();
            GameObject spinnerObject = Child(wheelObject, "Spinner");
            ProceduralSpinner spinner = Spinner(spinnerObject);
            Engine.Set(wheel, "_spinner", spinner);
            Engine.Set(wheel, "_container", Child(spinnerObject, "Segments").transform);
            Engine.Set(wheel, "_segmentPrefab", segmentPrefab);
            Engine.Set(wheel, "_pointer", Child(wheelObject, "Pointer").AddComponent<WheelPointer>());
            GameObject tip = Child(wheelObject, "Tooltip");
            Engine.Set(wheel, "_toolTip", tip);
            Engine.Set(wheel, "_toolTipTextMesh", Text(tip, "Text", ""));
            Engine.Set(wheel, "_multiPopin", Clip("MultiPopIn"));
            Engine.Set(guard, "_wheel", wheel);
            // Moved last, so that its children move with it.
            wheelObject.transform.localPosition = new Vector3(0f, 2f, 0f);
            return guard;
        }

        /// <summary>The end message: a click or its animation's length closes it.</summary>
        static MFBigWin Message(GameObject screen, string name, string title, float length, bool amount)
        {
            GameObject messageObject = Child(screen, name);
            MFBigWin message = messageObject.AddComponent<MFBigWin>();
            GameObject container = Child(messageObject, "Container");
            Text(container, "Title", title);
            Engine.Set(message, "_container", container);
            // Off until Display turns it on, as the code turns it off after a click or timeout.
            BoxCollider2D collider = messageObject.AddComponent<BoxCollider2D>();
            collider.enabled = false;
            Engine.Set(message, "_collider", collider);
            Engine.Set(message, "_animLength", length);
            Engine.Set(message, "_messageSound", Clip(name));
            if (amount)
            {
                Engine.Set(message, "_winText", Text(container, "Amount", ""));
            }
            container.SetActive(false);
            return message;
        }

        /// <summary>
        /// The dev tools (debug, demo and testing mode): the force big win menu (a button a big
        /// win), the framework's reel forcing, the wheel result forcing and the spinner test.
        /// </summary>
        static void Dev(GameObject main)
        {
            GameObject dev = Child(main, "Dev", false);
            GameObject opened = Child(dev, "ForceBigWinsMenu");
            ForceBigWins menu = Button<ForceBigWins>(dev, "ForceBigWins", b =>
            {
                Engine.Set(b, "_openedState", opened);
                Engine.Set(b, "_closedState", Text(b.gameObject, "Closed", "Big wins").gameObject);
            });
            for (int i = 0; i < Stages.Length; i++)
            {
                BigWinStage stage = (BigWinStage)i;
                Button<ForceBigWinAnimation>(opened, "Force" + Stages[i], b =>
                {
                    Engine.Set(b, "_forceBigWinsButton", menu);
                    Engine.Set(b, "_forceState", stage);
                });
            }
            opened.SetActive(false);
            Button<IGB_ForceResults>(dev, "ForceReels", b => Engine.Set(b, "_textMesh", ActiveText(b)));
            Button<ForceMFResult>(dev, "ForceWheel", b => Engine.Set(b, "_textMesh", ActiveText(b)));

            ProceduralSpinner testWheel = Spinner(Child(dev, "TestWheel"));
            Button<SpinnerButton>(dev, "SpinnerTest", b =>
            {
                Engine.Set(b, "_spinners", new[] { testWheel });
                Engine.Set(b, "_debug", true);
            });
            dev.SetActive(true);
        }

        /// <summary>
        /// A wheel spinner of 8 stops, segment i at i × 45 degrees (a few degrees either way), that
        /// keeps a quarter of its speed until the last twentieth of the way.
        /// </summary>
        static ProceduralSpinner Spinner(GameObject spinnerObject)
        {
            ProceduralSpinner spinner = spinnerObject.AddComponent<ProceduralSpinner>();
            AnchorPoint[] anchors = new AnchorPoint[8];
            for (int i = 0; i < anchors.Length; i++)
            {
                anchors[i] = new AnchorPoint { rotation = i * 45f, deviance = 5f };
            }
            Engine.Set(spinner, "_anchors", anchors);
            Engine.Set(spinner, "_slowDownCurve", new AnimationCurve(new Keyframe(0f, 1f, 0f, -0.8f), new Keyframe(0.95f, 0.25f, -0.8f, -5f), new Keyframe(1f, 0f, -5f, 0f)));
            return spinner;
        }

        /// <summary>The traverser's path: a Bezier curve through the points, in world space.</summary>
        static void Path(GameObject parent, string name, Traverser traverser, params Vector3[] points)
        {
            BezierCurve path = Child(parent, name).AddComponent<BezierCurve>();
            Engine.Set(path, "_points", points);
            Engine.Set(traverser, "_path", path);
        }

        /// <summary>A blank sprite one unit square.</summary>
        static UnityEngine.Sprite Square(string name)
        {
            UnityEngine.Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
