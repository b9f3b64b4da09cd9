/*
 * Builds the Birds on a Winline scene in code: it creates the game objects, adds the game's and
 * the framework's components, and sets their private fields by name through Engine.Set. Objects
 * that must see their fields filled when they wake are made inactive and switched on afterwards:
 * the reels, the stage handler, the lapper's info panel, the sound manager and the main game.
 * Build runs in a fixed order: sounds and prefabs, the main screen's reels, bar and buttons, the
 * big wins, the stage handler, and then the two mini-game screens, which are filled only after the
 * stage handler holds them. The sound manager gets Clips after every Clip call of the build, and
 * the main game is made and started last, with the sound manager after it.
 */
using System.Collections.Generic;
using LordeLix.BirdsOnAWinline;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// Birds on a Winline: IG_MainGame in demo mode with the data of src/BirdsOnAWinline/Data, the
    /// sound manager with the game's named sounds, BOAW_ProceduralReelSet (5 reels of 3 darkening
    /// birds that are crushed, fly off and fly back in, between the two line-marker columns and
    /// the snake), the framework's spin, bet and line buttons, the big-win overlays of
    /// BigWinListener, BOAW_GameStageHandler with the bowl picker (mini game 1) and the lap (mini
    /// game 2), the idle line markers, and the dev tools (the framework's ForceResults, the force
    /// panel of big wins, a force button on each mini game). Buttons and symbols show their name
    /// as text; art is a blank placeholder.
    /// </summary>
    public static class BirdsOnAWinline
    {
        /// <summary>The sounds the game plays by name.</summary>
        static readonly string[] NamedSounds =
        {
            "BOAW_MG1_COLLECT_MESSAGE", "BOAW_MG1_LOSE_MESSAGE", "BOAW_MG1_PICK_LOSE", "BOAW_MG1_PICK_WIN", "BOAW_MG1_PICK_WIN_DUCKED",
            "BOAW_MG1_WIN_MESSAGE", "BOAW_MG1_MULTI_COUNT_UP_CLICK", "BOAW_MG1_MULTI_COUNT_UP_CLICK_DUCKED", "BOAW_MG1_BIRD_EAT_BITE",
            "BOAW_MG1_BIRD_EAT_BITE_DUCKED", "BOAW_MG1_BIRD_EAT_GULP", "BOAW_MG1_BIRD_EAT_GULP_DUCKED", "BOAW_MG1_BIRD_ENTRANCE",
            "BOAW_MG1_BIRD_EXIT", "BOAW_MG1_BIRD_SQUARK_AND_WING_FLAP", "BOAW_MG1_BIRD_WIN_SQUARK", "BOAW_MG2_THEME_VULTURE",
        };

        /// <summary>
        /// The lap has 14 spaces. This one count sets how many spaces are made, the angle step
        /// between them and the length of the pulse icons' empty text-animator array.
        /// </summary>
        const int LapLength = 14;

        public static void Build(Session session)
        {
            Platform(session, "BirdsOnAWinline");

            new GameObject("Camera").AddComponent<Camera>();
            // The sound manager starts inactive, so it does not wake before its clip list is set;
            // it is switched on only after the main game.
            IGB_SoundManager sound = SoundManager(Child(null, "SoundManager", false), out _);
            // The named clips are made here for their side effect alone; the returned clips are
            // dropped.
            foreach (string name in NamedSounds)
            {
                Clip(name);
            }

            // Prefabs live under an inactive root: they never wake, their copies do. A bird is a
            // sprite with its name and the animator its crush, flight and landing states drive.
            GameObject prefabs = Prefabs();
            List<GameObject> symbols = Symbols(prefabs, SymbolNames);
            // Each prefab gets a renderer and a BOAW_Symbol whose _symbolAnimator is an Animator
            // on the same object. The copies made from the prefabs carry both.
            foreach (GameObject symbol in symbols)
            {
                symbol.AddComponent<SpriteRenderer>();
                Engine.Set(symbol.AddComponent<BOAW_Symbol>(), "_symbolAnimator", symbol.AddComponent<Animator>());
            }

            MessageBox<IGB_MessageBox>(new GameObject("MessageBox"));

            // Main is a plain, active root. Picker and lapper start inactive, are handed to the
            // stage handler at 333 and are filled at 337-338.
            GameObject main = new GameObject("Main");
            GameObject picker = Child(null, "BowlPicker", false);
            GameObject lapper = Child(null, "Lapper", false);
            IGB_ReelSet reelSet = Reels(main, symbols);

            // The bar shown over every screen: credit, bet and the alpha messages.
            Bar(new GameObject("Bar"));

            // The buttons of the main game (BOAW has none of its own for these).
            GameObject buttons = Child(main, "Buttons");
            Button<IGB_SpinButton>(buttons, "Spin");
            Button<IGB_BetUpButton>(buttons, "BetUp");
            Button<IGB_BetDownButton>(buttons, "BetDown");
            Button<IGB_LinesUpButton>(buttons, "LinesUp");
            Button<IGB_LinesDownButton>(buttons, "LinesDown");
            ForceResults(buttons, 2, 3);
            // The force panel's buttons wake before the toggle hides the panel.
            GameObject forcePanel = Child(buttons, "ForcePanel");
            // The index is cast to BigWinStage, so Stages must list the stages in enum order. For
            // example, index 0 gives the first enum value and the button named "Force" +
            // Stages[0].
            for (int stage = 0; stage < Stages.Length; stage++)
            {
                // The copy is made once per pass. The for loop's stage is a single variable, so a
                // callback run after the loop would otherwise see Stages.Length instead of its own
                // stage.
                BigWinStage value = (BigWinStage)stage;
                Button<BOAW_ForceBigWin>(forcePanel, "Force" + Stages[stage], b =>
                {
                    Engine.Set(b, "_bigWin", value);
                    Engine.Set(b, "_parentPanel", forcePanel);
                });
            }
            // The toggle and every force button share the same panel object, so showing the panel
            // and having a button act on it both go through one reference.
            Button<BOAW_ToggleForceButtons>(buttons, "Forces", b => Engine.Set(b, "_panel", forcePanel));

            // The big wins are built before the stage handler and the main game, and so before
            // either wakes.
            BigWins();
            new GameObject("IdleManager").AddComponent<IGB_IdleManager>();

            // The stage handler's object stays inactive until Screens has given it the main,
            // picker and lapper roots, so it has them when it wakes at 334.
            GameObject stageObject = Child(null, "StageHandler", false);
            BOAW_GameStageHandler stageHandler = stageObject.AddComponent<BOAW_GameStageHandler>();
            Screens(stageHandler, main, picker, lapper);
            stageObject.SetActive(true);
            // Live play reads the lap layouts from the resume reply; demo reads them from the mini-game YAML.
            new GameObject("WheelStructure").AddComponent<BOAW_LoadWheelStructureData>();
            // The screens are filled after the handler is active. Their roots are still inactive,
            // so their components do not wake here.
            PickerScreen(picker);
            LapperScreen(lapper);

            // This comes after every Clip call of the build, including those in Reels, BigWins and
            // both screen builders.
            Engine.Set(sound, "_audioClips", Clips);

            // The main game last: its Start reads everything above.
            IG_MainGame mainGame = MainGame(Child(null, "MainGame", false), "BirdsOnAWinline", "Birds on a Winline");
            // _mainReels is set before the main game is switched on, so its Start finds the reel
            // set.
            Engine.Set(mainGame, "_mainReels", reelSet);
            mainGame.gameObject.SetActive(true);
            // The sound manager wakes only after the main game has been switched on.
            sound.gameObject.SetActive(true);
        }

        /// <summary>
        /// The reels at x -2..2 between the line columns (x -3 and 3), over the back panel, framed
        /// by the snake; each reel has a spot above it that its birds fly off to, and three
        /// darkening bird places. The columns hold the ten win lines and their idle markers.
        /// </summary>
        static IGB_ReelSet Reels(GameObject main, List<GameObject> symbols)
        {
            // The snake's head and tail animators are kept here and handed to the reel set at
            // 427-428.
            GameObject snake = Child(main, "Snake");
            snake.AddComponent<BOAW_SnakeCollapser>();
            Animator head = Child(snake, "SnakeHead").AddComponent<Animator>();
            Animator tail = Child(snake, "SnakeTail").AddComponent<Animator>();

            // The reel root stays inactive until 434, so BOAW_ProceduralReelSet wakes with every
            // field below already set.
            GameObject reels = Child(main, "Reels", false);
            BOAW_ProceduralReelSet reelSet = reels.AddComponent<BOAW_ProceduralReelSet>();
            GameObject back = Child(reels, "ReelsBack");
            back.AddComponent<SpriteRenderer>();
            GameObject origins = Child(reels, "Origins");
            GameObject[] columns = { Child(reels, "LeftLines"), Child(reels, "RightLines") };
            // Side 0 is the left column at x -3, and side 1 is the right column at x 3. The
            // matching origin objects under Origins are made here but are not moved.
            for (int side = 0; side < 2; side++)
            {
                columns[side].transform.position = new Vector3(side == 0 ? -3f : 3f, 0f, 0f);
                Engine.Set(reelSet, side == 0 ? "_leftLines" : "_rightLines", columns[side]);
                Engine.Set(reelSet, side == 0 ? "_leftLinesOrigin" : "_rightLinesOrigin", Child(origins, side == 0 ? "LeftLinesOrigin" : "RightLinesOrigin").transform);
            }
            // The win lines are numbered from 1 to 10, and that number is the _winLineID.
            for (int line = 1; line <= 10; line++)
            {
                GameObject lineObject = Child(columns[0], "Line" + line);
                IGB_WinLine winLine = lineObject.AddComponent<IGB_WinLine>();
                Engine.Set(winLine, "_winLineID", line);
                Engine.Set(winLine, "_winLine", Text(lineObject, "Drawn", "line " + line).gameObject);
                foreach (GameObject column in columns)
                {
                    // In the left column the marker is the line object itself, so it carries both
                    // IGB_WinLine and BOAW_WinLineIdle. The right column gets a separate "Marker"
                    // + line object that carries only the idle.
                    GameObject marker = column == columns[0] ? lineObject : Child(column, "Marker" + line);
                    BOAW_WinLineIdle idle = marker.AddComponent<BOAW_WinLineIdle>();
                    Engine.Set(idle, "_animationType", IG_IdleEventType.LINE_MARKERS);
                    Engine.Set(idle, "_inactiveNumber", Text(marker, "Number", line.ToString()).gameObject);
                }
            }

            // One linear 0-to-1 curve is shared by every bird place as its only flight curve.
            AnimationCurve flight = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            List<BOAW_ProceduralReel> reelList = new List<BOAW_ProceduralReel>();
            List<IGB_ReelSymbol> places = new List<IGB_ReelSymbol>();
            // Reel indices run 0-4, and object and field names use index + 1. The origin x is reel
            // - 2: reel 0 sits at -2, reel 2 at 0 and reel 4 at 2. Only the origins are placed,
            // not the reel objects.
            for (int reel = 0; reel < 5; reel++)
            {
                GameObject reelObject = Child(reels, "Reel" + (reel + 1));
                GameObject origin = Child(origins, "Reel" + (reel + 1) + "Origin");
                origin.transform.position = new Vector3(reel - 2f, 0f, 0f);
                Engine.Set(reelSet, "_reel" + (reel + 1), reelObject);
                Engine.Set(reelSet, "_reel" + (reel + 1) + "Origin", origin.transform);
                Transform offScreen = Child(reelObject, "OffScreen").transform;
                // The off-screen spot sits 3 units above its reel's own origin. Each bird place of
                // the reel starts its flight from there.
                offScreen.localPosition = new Vector3(0f, 3f, 0f);
                List<BOAW_ReelSymbol> birds = new List<BOAW_ReelSymbol>();
                // Row 0 is marked as the top and row 2 as the bottom, so the middle row has
                // neither flag.
                for (int row = 0; row < 3; row++)
                {
                    BOAW_DarkReelSymbol place = Child(reelObject, "Row" + (row + 1)).AddComponent<BOAW_DarkReelSymbol>();
                    Engine.Set(place, "_startingPosition", offScreen);
                    Engine.Set(place, "_flightCurves", new[] { flight });
                    Engine.Set(place, "_flightDuration", 0.5f);
                    Engine.Set(place, "_isTop", row == 0);
                    Engine.Set(place, "_isBottom", row == 2);
                    Engine.Set(place, "_colourBright", Color.white);
                    Engine.Set(place, "_colourDark", Color.gray);
                    birds.Add(place);
                    // places is a flat list in reel-major order, so a place's index is reel * 3 +
                    // row. For example, reel 2, row 1 is at index 7, out of 15 in all.
                    places.Add(place);
                }
                BOAW_ProceduralReel proceduralReel = reelObject.AddComponent<BOAW_ProceduralReel>();
                Engine.Set(proceduralReel, "_reelIndex", reel);
                Engine.Set(proceduralReel, "_BOAWSymbols", birds);
                reelList.Add(proceduralReel);
            }
            Engine.Set(reelSet, "_crushTarget", Child(origins, "CrushTarget").transform);
            Engine.Set(reelSet, "_closeDuration", 0.3f);
            Engine.Set(reelSet, "_openDuration", 0.3f);
            Engine.Set(reelSet, "_closeWaitDelay", 0.2f);
            // The same list object is given to both _reels and _boawlReels.
            Engine.Set(reelSet, "_reels", reelList);
            Engine.Set(reelSet, "_boawlReels", reelList);
            Engine.Set(reelSet, "_symbols", places);
            // The unspawned prefabs go in as the static symbol prefabs, next to the 15 live
            // places.
            Engine.Set(reelSet, "_staticSymbolPrefabs", symbols);
            Engine.Set(reelSet, "_snakeHeadAnimator", head);
            Engine.Set(reelSet, "_snakeTailAnimator", tail);
            // The shake animator sits on the reel root, so a shake moves every reel, the back
            // panel and the line columns together.
            Engine.Set(reelSet, "_reelShakeAnimator", reels.AddComponent<Animator>());
            Engine.Set(reelSet, "_featherParticles", Child(reels, "Feathers"));
            Engine.Set(reelSet, "_reelsBack", back);
            Engine.Set(reelSet, "_squashBirdsSounds", new[] { Clip("Squash1"), Clip("Squash2") });
            Engine.Set(reelSet, "_resultSound", Clip("Result"));
            reels.SetActive(true);
            return reelSet;
        }

        /// <summary>
        /// IGB_BigWinsManager and BigWinListener: one overlay a stage (index = BigWinStage), each
        /// dismissed by a tap.
        /// </summary>
        static void BigWins()
        {
            // Overlay index equals the BigWinStage value. Each overlay gets a 2D collider so that
            // a tap can reach DismissBigWin.
            GameObject bigWins = new GameObject("BigWins");
            bigWins.AddComponent<IGB_BigWinsManager>();
            BigWinListener listener = bigWins.AddComponent<BigWinListener>();
            BigWinData[] data = new BigWinData[Stages.Length];
            for (int stage = 0; stage < Stages.Length; stage++)
            {
                GameObject overlay = Child(bigWins, Stages[stage] + "Win");
                overlay.AddComponent<BoxCollider2D>();
                overlay.AddComponent<DismissBigWin>();
                // duckAllSounds is not set for any stage here.
                data[stage] = new BigWinData
                {
                    name = Stages[stage],
                    obj = overlay,
                    messageTextMesh = new[] { Text(overlay, "Message", "") },
                    amountTextMesh = Text(overlay, "Amount", ""),
                    sfx = Clip(Stages[stage] + "Win", 4f),
                };
                // Each overlay is hidden only after its data is built, so its texts are made while
                // it is still active.
                overlay.SetActive(false);
            }
            Engine.Set(listener, "_bigWins", data);
        }

        /// <summary>
        /// Mini game 1: the bird, three bowls (full, empty, fruit, pick marker and cover each, and
        /// what an unpicked bowl held), the multiplier, win and bet texts, collect, the info button
        /// and panel, the messages and the force button.
        /// </summary>
        static void PickerScreen(GameObject screen)
        {
            BOAW_MiniGame1 game = screen.AddComponent<BOAW_MiniGame1>();
            // This one bowl Animator is given to the game and to each of the three bowls.
            Animator bowls = Child(screen, "Bowls").AddComponent<Animator>();
            Engine.Set(game, "_bowlAnimator", bowls);
            GameObject bird = Child(screen, "Bird");
            // BOAW_MiniGame1BirdSounds sits on the same object as the bird's Animator. Unity sends
            // a state's animation events to components on that object.
            bird.AddComponent<BOAW_MiniGame1BirdSounds>();
            Engine.Set(game, "_birdAnimator", BirdAnimator(bird.AddComponent<Animator>()));
            Engine.Set(game, "_winMessageAnimator", Child(screen, "EndMessage").AddComponent<Animator>());
            GameObject multiplier = Child(screen, "Multiplier");
            Engine.Set(game, "_multiplierAnimator", multiplier.AddComponent<Animator>());
            Engine.Set(game, "_multiplierText", Text(multiplier, "MultiplierText", ""));
            GameObject ui = Child(screen, "PickerUI");
            Engine.Set(game, "_uiAnimator", ui.AddComponent<Animator>());

            // i is cast to BowlSide, so the order Left, Middle, Right must match the enum. Each
            // field name is "_" + lower-case side + part. For example, i = 1 gives _middleBowl,
            // _middleFull through _middleCover, _middleLoseMultiplier and _middleLoseText.
            string[] sides = { "Left", "Middle", "Right" };
            for (int i = 0; i < sides.Length; i++)
            {
                // This is a per-pass copy for the bowl's callback, for the same reason as the
                // stage copy at 319.
                BowlSide side = (BowlSide)i;
                BOAW_MiniGameBowl bowl = Button<BOAW_MiniGameBowl>(bowls.gameObject, sides[i] + "Bowl", b =>
                {
                    Engine.Set(b, "_side", side);
                    Engine.Set(b, "_bowlsAnimator", bowls);
                });
                Engine.Set(game, "_" + sides[i].ToLower() + "Bowl", bowl);
                foreach (string part in new[] { "Full", "Empty", "Fruit", "Pick", "Cover" })
                {
                    // Each bowl part is a text child of the bowl showing, for example, "Left
                    // full". The game holds its GameObject and not the TextMesh.
                    Engine.Set(game, "_" + sides[i].ToLower() + part, Text(bowl.gameObject, part, sides[i] + " " + part.ToLower()).gameObject);
                }
                Engine.Set(game, "_" + sides[i].ToLower() + "LoseMultiplier", Text(bowl.gameObject, "Held", ""));
                Engine.Set(game, "_" + sides[i].ToLower() + "LoseText", Text(bowl.gameObject, "Nothing", "empty").gameObject);
            }

            Engine.Set(game, "_betText", Text(ui, "PickerBet", ""));
            Engine.Set(game, "_winText", Text(ui, "PickerWin", ""));
            Engine.Set(game, "_collectedText", Text(ui, "Collected", ""));
            // The current win is shown as money, and the current multiplier as "X" and a number.
            Engine.Set(game, "_currentWinText", Pulse(ui, "CurrentWin", false));
            Engine.Set(game, "_currentMultiplierText", Pulse(ui, "CurrentMultiplier", true));
            Engine.Set(game, "_instructions", Text(ui, "Instructions", "Pick a bowl").gameObject);
            Engine.Set(game, "_orClick", Text(ui, "OrClick", "or collect").gameObject);
            Engine.Set(game, "_fruitParticles", Child(screen, "FruitParticles"));
            Engine.Set(game, "_loseText", Hidden(Text(multiplier, "LoseText", "No fruit!")));
            Engine.Set(game, "_collectButton", Button<BOAW_MiniGame1CollectButton>(screen, "Collect"));

            // The info panel is made inactive, with a 2D collider for clicks. The info button
            // reaches it only through its _panel.
            GameObject panel = Child(screen, "PickerInfoPanel", false);
            panel.AddComponent<BoxCollider2D>();
            BOAW_MiniGame1InfoPanel infoPanel = panel.AddComponent<BOAW_MiniGame1InfoPanel>();
            Text(panel, "Text", "Pick a bowl: a bowl of fruit multiplies the bet.");
            Engine.Set(infoPanel, "_openSound", Clip("InfoOpen"));
            Engine.Set(infoPanel, "_closeSound", Clip("InfoClose"));
            Engine.Set(game, "_infoPanel", infoPanel);
            Engine.Set(game, "_infoButton", Button<BOAW_MiniGame1InfoButton>(screen, "PickerInfo", b => Engine.Set(b, "_panel", panel)));

            Button<BOAW_MiniGame1ForceButton>(screen, "PickerForce", b => Engine.Set(b, "_texts", ActiveText(b)));
        }

        /// <summary>
        /// The picker's bird: it enters, eats from a winning bowl (bite, gulp, win squark), squarks
        /// and flaps on a loss, and flies off at the end, each with its sound event.
        /// </summary>
        static Animator BirdAnimator(Animator animator)
        {
            // The bird starts in Enter, and Enter goes on to Idle when it ends. Each side trigger
            // plays Eat, Lose plays Squark, and Exit plays Exit, which ends in Gone.
            AnimatorSetup.Default(animator, "Enter");
            AnimatorSetup.State(animator, "Enter", 1f, (0f, "PlayEnteranceSound"));
            AnimatorSetup.State(animator, "Idle", 0f);
            // Eat lasts 1.5 s. The bite is at 0.3 s, the gulp at 0.8 s and the win squark at 1.2
            // s, and the bird is back in Idle after 1.5 s.
            AnimatorSetup.State(animator, "Eat", 1.5f, (0.3f, "PlayEatBiteSound"), (0.8f, "PlayEatGulpSound"), (1.2f, "PlayBirdWinSquarkSound"));
            AnimatorSetup.State(animator, "Squark", 0.5f, (0f, "PlaySquarkAndWingFlapSound"));
            // Gone lasts 0 s and has no way out, so a bird that has left stays gone until the
            // animator is reset.
            AnimatorSetup.State(animator, "Exit", 1f, (0f, "PlayExitSound"));
            AnimatorSetup.State(animator, "Gone", 0f);
            AnimatorSetup.AfterEnd(animator, "Enter", "Idle");
            AnimatorSetup.AfterEnd(animator, "Eat", "Idle");
            AnimatorSetup.AfterEnd(animator, "Squark", "Idle");
            AnimatorSetup.AfterEnd(animator, "Exit", "Gone");
            foreach (string side in new[] { "Left", "Middle", "Right" })
            {
                AnimatorSetup.Trigger(animator, side, null, "Eat");
            }
            AnimatorSetup.Trigger(animator, "Lose", null, "Squark");
            AnimatorSetup.Trigger(animator, "Exit", null, "Exit");
            return animator;
        }

        /// <summary>
        /// Mini game 2: the lap of 14 spaces (sprites, highlights, colours, spot prizes), the two
        /// five-stage trails, the flying arrow, the dice drum, the bird, the spin and info buttons
        /// and panel, the totals, the win message, the vulture, the force button, clouds and blimp.
        /// </summary>
        static void LapperScreen(GameObject screen)
        {
            BOAW_MiniGame2 game = screen.AddComponent<BOAW_MiniGame2>();
            GameObject ui = Child(screen, "LapperUI");
            ui.AddComponent<Animator>();
            ui.AddComponent<BOAW_MiniGame2UI>();
            Engine.Set(game, "_betText", Text(ui, "LapperBet", ""));
            Engine.Set(game, "_multiplierTotalText", Pulse(ui, "TotalMultiplier", true));
            Engine.Set(game, "_currentWinText", Pulse(ui, "TotalWin", false));

            GameObject lap = Child(screen, "Lap");
            GameObject colours = Child(screen, "SegmentColours");
            GameObject highlights = Child(screen, "Highlights");
            List<Transform> targets = new List<Transform>();
            List<SpriteRenderer> active = new List<SpriteRenderer>(), win = new List<SpriteRenderer>();
            List<Animator> pulses = new List<Animator>();
            // Each list gets one entry per space in the same order, so index i in targets, active,
            // pulses and win all refer to space i.
            for (int i = 0; i < LapLength; i++)
            {
                GameObject space = Child(lap, "Space" + i);
                // The spaces lie on a circle of radius 2, with a negative angle step of 2π/14.
                // Space 0 is at (0, 2), space 1 at about (-0.87, 1.80) and space 7 at (0, -2), so
                // the numbers run counterclockwise from the top.
                float angle = -2f * Mathf.PI * i / LapLength;
                space.transform.position = new Vector3(2f * Mathf.Sin(angle), 2f * Mathf.Cos(angle), 0f);
                targets.Add(space.transform);
                GameObject icon = Child(space, "Icon");
                active.Add(icon.AddComponent<SpriteRenderer>());
                pulses.Add(icon.AddComponent<Animator>());
                win.Add(Sprite(space, "WinIcon"));
                GameObject prize = Child(space, "Prize");
                Text(prize, "Text", "");
                prize.AddComponent<BOAW_MiniGame2SpotPrize>();
                // The segment-colour and highlight sprites are made one per space, in space order,
                // under their own parents. They are not positioned.
                Sprite(colours, "Segment" + i);
                Sprite(highlights, "Highlight" + i);
            }
            BOAW_MiniGame2Lap lapComponent = lap.AddComponent<BOAW_MiniGame2Lap>();
            Engine.Set(lapComponent, "_activeSprites", active);
            Engine.Set(lapComponent, "_winSprites", win);
            BOAW_MiniGame2SegmentColour segmentColour = colours.AddComponent<BOAW_MiniGame2SegmentColour>();
            Engine.Set(segmentColour, "_greenTrailColour", Color.green);
            Engine.Set(segmentColour, "_purpleTrailColour", new Color(0.6f, 0.2f, 0.8f));
            Engine.Set(segmentColour, "_spotPrizeColour", Color.yellow);
            Engine.Set(segmentColour, "_gameOverColour", Color.black);
            highlights.AddComponent<BOAW_MiniGame2Highlights>();
            BOAW_MiniGame2PulseIcons pulseIcons = Child(screen, "PulseIcons").AddComponent<BOAW_MiniGame2PulseIcons>();
            Engine.Set(pulseIcons, "_spriteAnimators", pulses);
            // The text-animator array has one slot per space, and every slot is left null.
            Engine.Set(pulseIcons, "_textAnimators", new Animator[LapLength]);

            // Green gets colour 0 and purple colour 1. Each trail's stages 1-5 are made before the
            // trail component is added, and only stage 5 is marked as the last.
            foreach (string colour in new[] { "Green", "Purple" })
            {
                GameObject trailObject = Child(screen, colour + "Trail");
                for (int i = 0; i < 5; i++)
                {
                    GameObject stageObject = Child(trailObject, colour + "Stage" + (i + 1));
                    stageObject.AddComponent<Animator>();
                    BOAW_MiniGame2ColourTrailStages stage = stageObject.AddComponent<BOAW_MiniGame2ColourTrailStages>();
                    Engine.Set(stage, "_texts", new[] { Text(stageObject, "Text", "") });
                    Engine.Set(stage, "_isLastTrail", i == 4);
                }
                BOAW_MiniGame2ColourTrail trail = trailObject.AddComponent<BOAW_MiniGame2ColourTrail>();
                // The trail is stored as _greenTrail or _purpleTrail, from the lower-cased colour
                // name.
                Engine.Set(trail, "_colour", colour == "Green" ? 0 : 1);
                Engine.Set(game, "_" + colour.ToLower() + "Trail", trail);
            }

            GameObject arrow = Child(screen, "MoveArrow");
            arrow.AddComponent<SpriteRenderer>();
            BOAW_MiniGame2MoveArrow moveArrow = arrow.AddComponent<BOAW_MiniGame2MoveArrow>();
            Engine.Set(moveArrow, "_whooshSound", Clip("Whoosh"));
            Engine.Set(moveArrow, "_impactSound", Clip("Impact"));
            BOAW_MiniGame2ShowMultiplier showMultiplier = Child(screen, "ShowMultiplier").AddComponent<BOAW_MiniGame2ShowMultiplier>();
            Engine.Set(showMultiplier, "_smallMultiplierWinSound", Clip("SmallMultiplierWin"));
            Engine.Set(showMultiplier, "_bigMultiplierWinSound", Clip("BigMultiplierWin"));
            GameObject startText = Child(screen, "StartText");
            BOAW_MiniGame2StartText start = startText.AddComponent<BOAW_MiniGame2StartText>();
            Engine.Set(start, "_startText", Text(startText, "Start", "Spin the dice to start!").gameObject);
            Engine.Set(start, "_spotPrize", Text(startText, "SpotPrizes", "Land on a spot prize to win it").gameObject);

            // The drum: the face showing sits at y 0 and only it is visible; a pass down one gap
            // shows the next lower number.
            GameObject dice = Child(screen, "Dice");
            List<GameObject> numbers = new List<GameObject>();
            // The faces show the numbers 1-4 at local y 0, -0.04, 0.08 and 0.04. Face 1 sits at y
            // 0, so it is the one showing at the start.
            float[] heights = { 0f, -0.04f, 0.08f, 0.04f };
            for (int i = 0; i < heights.Length; i++)
            {
                GameObject number = Text(dice, "Number" + (i + 1), (i + 1).ToString()).gameObject;
                number.transform.localPosition = new Vector3(0f, heights[i], 0f);
                numbers.Add(number);
            }
            BOAW_MiniGame2Dice diceComponent = dice.AddComponent<BOAW_MiniGame2Dice>();
            Engine.Set(diceComponent, "_numbers", numbers);
            Engine.Set(diceComponent, "_startCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Engine.Set(diceComponent, "_finishCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Engine.Set(diceComponent, "_hideCuttoff", 0.02f);
            Engine.Set(diceComponent, "_spinClickSound", Clip("DiceClick"));

            // The info button and the spin button wake before the panel, which hides itself.
            BOAW_MiniGame1InfoButton info = Button<BOAW_MiniGame1InfoButton>(screen, "LapperInfo");
            // The spin button gets the info button made just above, so the info button must exist
            // first.
            BOAW_MiniGame2SpinButton spin = Button<BOAW_MiniGame2SpinButton>(screen, "LapSpin", b => Engine.Set(b, "_infoButton", info));
            // The panel stays inactive while its spin and info references are set, and is switched
            // on at 662.
            GameObject panel = Child(screen, "LapperInfoPanel", false);
            Engine.Set(info, "_panel", panel);
            panel.AddComponent<BoxCollider2D>();
            Text(panel, "Text", "Spin the dice: green and purple spaces climb their trails, spot prizes add their multiplier, the vulture ends the game.");
            BOAW_MiniGame2InfoPanel infoPanel = panel.AddComponent<BOAW_MiniGame2InfoPanel>();
            Engine.Set(infoPanel, "_spinButton", spin);
            Engine.Set(infoPanel, "_infoButton", info);
            Engine.Set(infoPanel, "_openSound", Clip("LapperInfoOpen"));
            Engine.Set(infoPanel, "_closeSound", Clip("LapperInfoClose"));
            panel.SetActive(true);

            GameObject birdObject = Child(screen, "LapBird");
            // The bird starts 3 units below the screen's centre, outside the radius-2 lap.
            // _targets then gives it the 14 space transforms in lap order.
            birdObject.transform.localPosition = new Vector3(0f, -3f, 0f);
            BOAW_MiniGame2Bird bird = birdObject.AddComponent<BOAW_MiniGame2Bird>();
            Engine.Set(bird, "_targets", targets);
            Engine.Set(bird, "_moveCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Engine.Set(bird, "_stepSounds", new[] { Clip("Step1"), Clip("Step2"), Clip("Step3"), Clip("Step4") });
            Engine.Set(bird, "_transitionSound", Clip("Transition"));

            GameObject message = Child(screen, "LapperWinMessage");
            BOAW_MiniGame2WinMessage winMessage = message.AddComponent<BOAW_MiniGame2WinMessage>();
            GameObject shown = Child(message, "Message");
            Text(shown, "Title", "You won");
            Engine.Set(winMessage, "_message", shown);
            Engine.Set(winMessage, "_amountText", Text(shown, "Amount", ""));
            BOAW_MiniGame2Vulcan vulture = Child(screen, "Vulture").AddComponent<BOAW_MiniGame2Vulcan>();
            // The vulture moves between the centre and (6, 3, 0).
            Engine.Set(vulture, "_onScreenPosition", new Vector3(0f, 0f, 0f));
            Engine.Set(vulture, "_offScreenPosition", new Vector3(6f, 3f, 0f));

            Button<BOAW_MiniGame2ForceButton>(screen, "LapperForce", b => Engine.Set(b, "_texts", ActiveText(b)));

            GameObject clouds = Child(screen, "Clouds");
            // The cloud component drives two child transforms, Cloud1 and Cloud2.
            Engine.Set(clouds.AddComponent<BOAW_MiniGame2Cloud>(), "_clouds", new[] { Child(clouds, "Cloud1").transform, Child(clouds, "Cloud2").transform });
            BOAW_MiniGame2BackgroundBlimp blimp = Child(screen, "Blimp").AddComponent<BOAW_MiniGame2BackgroundBlimp>();
            Engine.Set(blimp, "_offScreenPosition", 3f);
            Engine.Set(blimp, "_topPosition", 1f);
            Engine.Set(blimp, "_bottomPosition", 2f);
        }

        /// <summary>An amount text: money, or "X" and a multiplier.</summary>
        static BOAW_PulseCurrency Pulse(GameObject parent, string name, bool multiplier)
        {
            // The pulse component is added to the text's own object and holds that TextMesh as
            // _text. _isMultiplier selects money or the "X" multiplier form.
            TextMesh text = Text(parent, name, "");
            BOAW_PulseCurrency pulse = text.gameObject.AddComponent<BOAW_PulseCurrency>();
            Engine.Set(pulse, "_text", text);
            Engine.Set(pulse, "_isMultiplier", multiplier);
            return pulse;
        }
    }
}
