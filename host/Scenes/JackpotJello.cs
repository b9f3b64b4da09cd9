/*
 * Builds the Jackpot Jello scene object by object: SceneParts helpers create the objects, and
 * Engine.Set and Engine.Get read or write their private fields by name. Most objects start
 * inactive, get their fields filled, and are then switched on, so their wake-up code finds the
 * fields already set. Build fixes the order: platform, camera, sound manager (still asleep), music
 * and splash, then reels and buttons under Main, big wins, scenery, the stage handler and the
 * wheel screen. Clips goes to the sound manager only after every section has been built, and the
 * main game wakes after that. The one JELL_MusicManager is shared by the home, stay and paytable
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LordeLix.IGCommon_2_48;
using LordeLix.JackpotJello;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// Jackpot Jello: IG_MainGame in demo mode with the data of src/JackpotJello/Data, the sound
    /// manager with a "Main" and a "Menu" theme, JELL_Reels of 5 x 3 darkening symbols and ten win
    /// lines, the credit and bet readouts, the spin, bet, lines, autospin, mute, home (stay/leave)
    /// and paytable buttons, the big-win overlays, the free-spin scenery, the idle cosmetics, the
    /// dev force buttons, the splash and the Jello Wheel screen. Buttons and symbols show their
    /// name as text; art is a blank placeholder.
    /// </summary>
    public static class JackpotJello
    {
        /// <summary>
        /// The order counts: the symbol prefabs, the per-symbol win sounds and the paytable rows
        /// after "Any" are all built from this array in this order. So index 6 is the "Scatter"
        /// prefab, the "Win Scatter" clip and the seventh row after "Any".
        /// </summary>
        static readonly string[] SymbolNames = { "9", "10", "J", "Q", "K", "A", "Scatter", "Wild", "S1", "S2", "Jackpot", "MG1" };
        /// <summary>
        /// Each colour becomes a segment prefab and also names the pool field it goes into. For
        /// example, "Pink" is lowered and set as "_pinkSegment", so a colour with no matching field
        /// on the pool would not be wired.
        /// </summary>
        static readonly string[] SegmentColours = { "Pink", "Orange", "Green", "Yellow" };

        /// <summary>
        /// Builds the whole scene. Several steps depend on what earlier steps created, so moving a
        /// block can wake a component before its fields are filled.
        /// </summary>
        public static void Build(Session session)
        {
            Platform(session, "JackpotJello");

            GameObject camera = new GameObject("Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<JELL_Aspect>();
            // The sound manager comes back inactive and is switched on only after the main game,
            // once its clip list and themes are complete.
            IGB_SoundManager sound = Sound();
            JELL_MusicManager music = new GameObject("Music").AddComponent<JELL_MusicManager>();
            Splash<LordeLix.JackpotJello.SplashLoader>().gameObject.SetActive(true);
            GameObject prefabs = Prefabs();

            // The message box is created inactive so its press sound is in place before it wakes;
            // it is switched on at once after that.
            JELL_MessageBox box = MessageBox<JELL_MessageBox>(Child(null, "MessageBox", false));
            Engine.Set(box, "_pressSound", Clip("Press"));
            box.gameObject.SetActive(true);

            GameObject main = new GameObject("Main");
            // The wheel screen stays inactive here. The stage handler receives it through Screens,
            // and its contents are filled later by Wheel.
            GameObject wheel = Child(null, "JelloWheel", false);
            // The reel set built here is later given to the main game as _mainReels.
            JELL_Reels reelSet = Reels(main, prefabs);
            WinLines(main);

            GameObject bar = new GameObject("Bar");
            // Each readout starts as an empty text mesh, and its component is added to that same
            // object.
            Text(bar, "Credit", "").gameObject.AddComponent<JELL_Credit>();
            Text(bar, "Bet", "").gameObject.AddComponent<JELL_Bet>();
            Text(bar, "TotalBet", "").gameObject.AddComponent<JELL_TotalBet>();
            Text(bar, "AlphaMessage", "").gameObject.AddComponent<IGB_AlphaMessage>();

            GameObject buttons = Child(main, "Buttons");
            Button<JELL_SpinButton>(buttons, "Spin", b =>
            {
                // The spin faces are the button's own; autospin gets faces of its own.
                Engine.Set(b, "SpinActive", b.transform.Find("Active").gameObject);
                Engine.Set(b, "SpinPress", b.transform.Find("Pressed").gameObject);
                Engine.Set(b, "SpinInactive", b.transform.Find("Inactive").gameObject);
                // Two passes make six faces, with field names built as face plus state. For
                // example, "StartAutoActive" is labelled "Start autospin" and "StopAutoInactive"
                // is labelled "Stop autospin (off)".
                foreach (string face in new[] { "StartAuto", "StopAuto" })
                {
                    string label = face == "StartAuto" ? "Start autospin" : "Stop autospin";
                    Engine.Set(b, face + "Active", Text(b.gameObject, face + "Active", label).gameObject);
                    Engine.Set(b, face + "Press", Text(b.gameObject, face + "Press", label + " (pressed)").gameObject);
                    Engine.Set(b, face + "Inactive", Text(b.gameObject, face + "Inactive", label + " (off)").gameObject);
                }
                Engine.Set(b, "_spinSounds", new[] { Clip("Spin") });
                JELL_Idle_Script_ButtonAnimator pulse = b.gameObject.AddComponent<JELL_Idle_Script_ButtonAnimator>();
                Engine.Set(pulse, "_animationType", IG_IdleEventType.SPIN_FLASH);
                // The pulse curve goes 1 → 1.3 at the halfway point → 1, so the effect peaks
                // mid-cycle and ends where it began.
                Engine.Set(pulse, "_curve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.3f), new Keyframe(1f, 1f)));
            });
            Button<IGB_BetUpButton>(buttons, "BetUp");
            Button<IGB_BetDownButton>(buttons, "BetDown");
            Button<IGB_LinesUpButton>(buttons, "LinesUp");
            Button<IGB_LinesDownButton>(buttons, "LinesDown");
            Autospin(buttons);
            Exit(buttons, music);
            Paytable(buttons, main, music);
            Forces(buttons);

            BigWins(prefabs);
            Scenery();

            // The stage handler gets its screens and its transition sound while inactive, and only
            // then is switched on.
            GameObject stageObject = Child(null, "StageHandler", false);
            JELL_GameStageHandler stageHandler = stageObject.AddComponent<JELL_GameStageHandler>();
            Screens(stageHandler, main, wheel);
            Engine.Set(stageHandler, "_transition", Clip("Transition"));
            stageObject.SetActive(true);
            Wheel(wheel, prefabs);

            Engine.Set(sound, "_audioClips", Clips);

            // The main game last: its Start reads everything above.
            IG_MainGame mainGame = MainGame(Child(null, "MainGame", false), "JackpotJello", "Jackpot Jello");
            // The reel set is handed over while the main game is still inactive, so the main
            // game's Start already finds it.
            Engine.Set(mainGame, "_mainReels", reelSet);
            mainGame.gameObject.SetActive(true);
            // The sound manager wakes after the main game, with the full Clips list and both
            // themes already in place.
            sound.gameObject.SetActive(true);

            // The mute button reads IG_MainGame.Mute when it wakes, so after the main game has.
            Button<JELL_MuteButton>(buttons, "Mute", b =>
            {
                // The mute button gets exactly one "on" face and one "off" face.
                Engine.Set(b, "_onStates", new[] { Text(b.gameObject, "SoundOn", "Sound on").gameObject });
                Engine.Set(b, "_offStates", new[] { Text(b.gameObject, "SoundOff", "Sound off").gameObject });
            });
        }

        /// <summary>The sound manager (still asleep), its mixer groups and the two themes the music manager picks.</summary>
        static IGB_SoundManager Sound()
        {
            // The helper returns the inactive manager and, through out, the mixer that both theme
            // snapshots point at.
            IGB_SoundManager sound = SoundManager(Child(null, "SoundManager", false), out AudioMixer mixer);
            // The list is read from the manager and added to in place, so the themes land in
            // _mixerStates without being set back.
            List<IGB_SoundManager.AudioMixerState> themes = Engine.Get<List<IGB_SoundManager.AudioMixerState>>(sound, "_mixerStates");
            // Both themes use the same mixer, each with its own snapshot and a 60-second loop.
            // "Main" is tied to MAIN_GAME and "Menu" to INTRO.
            themes.Add(new IGB_SoundManager.AudioMixerState { Name = "Main", ActiveGameState = GameState.MAIN_GAME, Snapshot = new AudioMixerSnapshot { audioMixer = mixer }, Loop = Clip("MainTheme", 60f) });
            themes.Add(new IGB_SoundManager.AudioMixerState { Name = "Menu", ActiveGameState = GameState.INTRO, Snapshot = new AudioMixerSnapshot { audioMixer = mixer }, Loop = Clip("MenuTheme", 60f) });
            sound._playOnStateChange = true;
            return sound;
        }

        /// <summary>5 procedural reels of 3 darkening symbols; each symbol prefab is a sprite with its name.</summary>
        static JELL_Reels Reels(GameObject main, GameObject prefabs)
        {
            // One prefab per SymbolNames entry, each given a SpriteRenderer; all are created under
            // the prefabs object.
            List<GameObject> symbols = Symbols(prefabs, SymbolNames);
            symbols.ForEach(symbol => symbol.AddComponent<SpriteRenderer>());
            // The factory runs for every symbol place. Each place dims from white down to 40% grey
            // (0.4 on every colour channel, full alpha).
            JELL_Reels reelSet = ProceduralReels<JELL_Reels>(main, symbols, (placeObject, row) =>
            {
                JELL_SymbolDropping place = placeObject.AddComponent<JELL_SymbolDropping>();
                Engine.Set(place, "_colourBright", Color.white);
                Engine.Set(place, "_colourDark", new Color(0.4f, 0.4f, 0.4f, 1f));
                return place;
            });
            // One win clip per symbol, in SymbolNames order, named like "Win 9" or "Win Wild".
            Engine.Set(reelSet, "_winSymbolSounds", SymbolNames.Select(name => Clip("Win " + name)).ToList());
            // The spin loop is a 5-second clip; the stop sound is a single-entry array.
            Engine.Set(reelSet, "_spinLoop", Clip("SpinLoop", 5f));
            Engine.Set(reelSet, "_stopSounds", new[] { Clip("Stop") });
            reelSet.gameObject.SetActive(true);
            return reelSet;
        }

        /// <summary>Ten win lines: the drawn line (with its sorting order), the highlight and the marker shown while the line is not flashing.</summary>
        static void WinLines(GameObject main)
        {
            GameObject lines = Child(main, "WinLines");
            // Line IDs run from 1 to 10, and every per-line value below is derived from id.
            for (int id = 1; id <= 10; id++)
            {
                // Each line object is created inactive and switched on only after its renderer's
                // fields are filled.
                GameObject lineObject = Child(lines, "Line" + id, false);
                JELL_WinLineRenderer line = lineObject.AddComponent<JELL_WinLineRenderer>();
                GameObject drawn = Child(lineObject, "Line");
                drawn.AddComponent<LayerNameAndOrder>().orderInLayer = id;
                Engine.Set(line, "_winLineID", id);
                Engine.Set(line, "_winLine", drawn);
                Engine.Set(line, "_lineRenderer", drawn.AddComponent<LineRenderer>());
                Engine.Set(line, "_highlight", Sprite(lineObject, "Highlight"));
                // The inactive marker shows the line's number, for example "3" for Line3.
                Engine.Set(line, "_inactiveMarker", Text(lineObject, "Marker", id.ToString()).gameObject);
                lineObject.SetActive(true);
            }
        }

        /// <summary>
        /// The autospin panel on an always-active object: limits, spin counts and start, the
        /// open/close arrows it swaps, and an animator whose Open and Close clips it waits for.
        /// </summary>
        static void Autospin(GameObject buttons)
        {
            // The shared helper builds the panel with its limit and select buttons. The inner
            // _autoPlayPanel is then hidden, so the panel starts collapsed.
            JELL_AutoSpinPanel panel = Autospin<JELL_AutoSpinPanel, IGB_AutospinLimitsButton, IGB_AutospinSelectButton>(buttons, false);
            GameObject panelObject = panel.gameObject;
            Engine.Get<GameObject>(panel, "_autoPlayPanel").SetActive(false);
            Engine.Set(panel, "_autospinOpens", new[] { Text(panelObject, "OpenArrow", "^").gameObject });
            Engine.Set(panel, "_autoSpinClose", new[] { Text(panelObject, "CloseArrow", "v").gameObject });
            // Only the open arrow shows at first; the close arrow, found by the name Text gave it,
            // starts hidden.
            panelObject.transform.Find("CloseArrow").gameObject.SetActive(false);

            Animator animator = panelObject.AddComponent<Animator>();
            // The state lengths below come from these clips, so the Open and Close states last
            // exactly as long as the clips the panel holds (0.5 s each).
            AnimationClip open = Anim("Open", 0.5f), openIdle = Anim("OpenIdle", 1f), close = Anim("Close", 0.5f);
            AnimatorSetup.State(animator, "Closed", 1f);
            AnimatorSetup.State(animator, "Open", open.length);
            AnimatorSetup.State(animator, "OpenIdle", openIdle.length);
            AnimatorSetup.State(animator, "Close", close.length);
            // This gives the cycle Closed → (Open trigger) → Open for 0.5 s → OpenIdle, and back
            // through Close for 0.5 s → Closed.
            AnimatorSetup.Default(animator, "Closed");
            AnimatorSetup.Trigger(animator, "Open", null, "Open");
            AnimatorSetup.Trigger(animator, "Close", null, "Close");
            AnimatorSetup.AfterEnd(animator, "Open", "OpenIdle");
            AnimatorSetup.AfterEnd(animator, "Close", "Closed");
            Engine.Set(panel, "_anim", animator);
            Engine.Set(panel, "_openAnim", open);
            Engine.Set(panel, "_openIdleAnim", openIdle);
            Engine.Set(panel, "_closeAnim", close);
            Engine.Set(panel, "_openSound", Clip("PanelOpen"));
            Engine.Set(panel, "_closeSound", Clip("PanelClose"));
            // The panel wakes with its animator, clips and sounds set, and the button that opens
            // it is added only afterwards.
            panelObject.SetActive(true);
            Button<IGB_AutospinPanelButton>(buttons, "Autospin");
        }

        /// <summary>Home: the button and the stay/leave panel it opens.</summary>
        static void Exit(GameObject buttons, JELL_MusicManager music)
        {
            // The stay/leave panel starts hidden; the home button is given it to show.
            GameObject panel = Child(buttons, "ExitPanel", false);
            TextMesh text = Text(panel, "Text", "");
            JELL_StayButton stay = Button<JELL_StayButton>(panel, "Stay", b => Engine.Set(b, "_music", music));
            JELL_LeaveButton leave = Button<JELL_LeaveButton>(panel, "Leave");
            // Stay and leave each keep a reference to the other, so both must exist before either
            // link is set.
            Engine.Set(stay, "_leaveButton", leave);
            Engine.Set(leave, "_stayButton", stay);
            Button<JELL_HomeButton>(buttons, "Home", b =>
            {
                Engine.Set(b, "_exitPanel", panel);
                Engine.Set(b, "ExitText", text);
                Engine.Set(b, "_music", music);
            });
        }

        /// <summary>
        /// The paytable screen: a page of symbol wins and a page of wheel prizes with the gamble
        /// spinner, its page buttons and the way in and out.
        /// </summary>
        static void Paytable(GameObject buttons, GameObject main, JELL_MusicManager music)
        {
            // The paytable screen is built inactive, and the show/close buttons below are what
            // move between it and Main.
            GameObject screen = Child(null, "PaytableScreen", false);
            IGB_Paytable paytable = screen.AddComponent<IGB_Paytable>();
            JELL_PT_PaytableLoader loader = screen.AddComponent<JELL_PT_PaytableLoader>();
            screen.AddComponent<IGB_PaytableMinigamePageLoad>();

            GameObject winsPage = Child(screen, "WinsPage");
            // The first row is "Any" and has no text mesh. Then one row per symbol follows, 13
            // rows in all, each with an empty text for the loader to fill.
            List<Symbols> symbolWins = new List<Symbols> { new Symbols("Any") };
            foreach (string name in SymbolNames)
            {
                symbolWins.Add(new Symbols(name) { _symbolText = Text(winsPage, name, "") });
            }
            Engine.Set(loader, "_paytableSymbolWins", symbolWins);
            Engine.Set(loader, "_symbolWinsTextFormat", "x%1 pays %2");

            GameObject wheelPage = Child(screen, "WheelPage");
            List<MinigameField> wheelFields = new List<MinigameField>();
            // The wheel page has two prize fields, grouped under the minigame name "Jello Wheel".
            foreach (string name in new[] { "WheelWins", "WheelMax" })
            {
                wheelFields.Add(new MinigameField { _paytableMinigameWins = Text(wheelPage, name, "") });
            }
            Engine.Set(loader, "_minigamePaytables", new List<MinigameFieldsList> { new MinigameFieldsList { _minigameName = "Jello Wheel", _minigameFieldsList = wheelFields } });
            List<TextMesh> baseMultis = new List<TextMesh>();
            // Four stake texts, named "Stake2" to "Stake5".
            for (int i = 2; i <= 5; i++)
            {
                baseMultis.Add(Text(wheelPage, "Stake" + i, ""));
            }
            Engine.Set(loader, "_baseMultis", baseMultis);
            GameObject spinner = Child(wheelPage, "GambleWheel");
            Button<JELL_PT_GambleSpinner>(wheelPage, "GambleSpinner", b => Engine.Set(b, "_spinner", spinner));

            List<IGB_Page> pages = new List<IGB_Page>();
            // Each page's title is its object's name ("WinsPage" or "WheelPage"), and each page
            // shows only its own object.
            foreach (GameObject pageObject in new[] { winsPage, wheelPage })
            {
                IGB_Page page = pageObject.AddComponent<IGB_Page>();
                Engine.Set(page, "_titles", pageObject.name);
                Engine.Set(page, "_pages", new[] { pageObject });
                pages.Add(page);
            }
            Engine.Set(paytable, "_pages", pages);
            PageButtons<IGB_PaytableButton>(screen);
            // Both the close button and the open button get the shared music manager.
            ClosePaytable<JELL_ExitPaytableButton>(screen, main, b => Engine.Set(b, "_music", music));
            ShowPaytable<JELL_PaytableButton>(buttons, main, screen, b => Engine.Set(b, "_music", music));
        }

        /// <summary>The dev tools: a button showing the group of force buttons.</summary>
        static void Forces(GameObject buttons)
        {
            // The force group starts hidden, and the "Forces" button is given it to show.
            GameObject group = Child(buttons, "ForceButtons", false);
            // Each force button writes into the text mesh that ActiveText returns for that button.
            Button<JELL_ForceReels>(group, "ForceReels", b => Engine.Set(b, "_textMesh", ActiveText(b)));
            Button<JELL_ForceReelCount>(group, "ForceReelCount", b => Engine.Set(b, "_textMesh", ActiveText(b)));
            Button<JELL_ForceBigWin>(group, "ForceBigWin");
            Button<JELL_ActivateForces>(buttons, "Forces", b => Engine.Set(b, "_buttonGroup", group));
        }

        /// <summary>
        /// The big-win manager and JELL's listener: one overlay a stage (jackpot, any, small,
        /// medium, large) with its dropping-letter message, its amount and a tap to dismiss.
        /// </summary>
        static void BigWins(GameObject prefabs)
        {
            // The letter prefab lives under prefabs; every message uses it, and its move curve is
            // a straight line from 0 to 1.
            GameObject letter = Child(prefabs, "Letter");
            TextMesh letterText = letter.AddComponent<TextMesh>();
            letter.AddComponent<MeshRenderer>();
            JELL_BigWinLetter letterComponent = letter.AddComponent<JELL_BigWinLetter>();
            Engine.Set(letterComponent, "_textComponent", letterText);
            Engine.Set(letterComponent, "_moveAnimationCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));

            // The big-win root stays inactive until the listener holds all five overlays.
            GameObject bigWins = Child(null, "BigWins", false);
            bigWins.AddComponent<IGB_BigWinsManager>();
            BigWinListener listener = bigWins.AddComponent<BigWinListener>();
            Engine.Set(listener, "_bigWinsCamera", Child(bigWins, "BigWinsCamera").AddComponent<Camera>());
            List<BigWinData> data = new List<BigWinData>();
            // Five overlays in this order, each named after its stage, for example "SmallWin". The
            // BigWinData name is the bare stage name.
            foreach (string stage in new[] { "Jackpot", "Any", "Small", "Medium", "Large" })
            {
                GameObject overlay = Child(bigWins, stage + "Win", false);
                // The collider gives the overlay something to tap; DismissBigWin is told whether
                // this is the jackpot overlay, which is true only for "Jackpot".
                overlay.AddComponent<BoxCollider2D>();
                DismissBigWin dismiss = overlay.AddComponent<DismissBigWin>();
                Engine.Set(dismiss, "_isJackpot", stage == "Jackpot");
                // Each stage gets its own 3-second clip, for example "MediumWin".
                Engine.Set(dismiss, "_clip", Clip(stage + "Win", 3f));
                JELL_BigWinText message = Child(overlay, "Message").AddComponent<JELL_BigWinText>();
                Engine.Set(message, "_letterPrefab", letter);
                data.Add(new BigWinData { name = stage, obj = overlay, messageTextMesh = message, amountTextMesh = Text(overlay, "Amount", "") });
            }
            Engine.Set(listener, "_bigWins", data);
            bigWins.SetActive(true);
        }

        /// <summary>
        /// The background: free-spin manager, sky, jello hills and sun; the idle hills, the
        /// character that crosses them, the splatting jello men and the clouds; the idle manager.
        /// </summary>
        static void Scenery()
        {
            // The scenery stays inactive until every part below is wired.
            GameObject scenery = Child(null, "Scenery", false);
            scenery.AddComponent<IGB_IdleManager>();
            scenery.AddComponent<JELL_FreeSpinManager>();

            JELL_FreeSpins_Sky sky = Child(scenery, "Sky").AddComponent<JELL_FreeSpins_Sky>();
            Engine.Set(sky, "_renderer", sky.gameObject.AddComponent<SpriteRenderer>());
            // The sky holds two colours, a light blue base (0.5, 0.8, 1) and a violet (0.8, 0.4,
            // 1) for free spins.
            Engine.Set(sky, "_base", new Color(0.5f, 0.8f, 1f, 1f));
            Engine.Set(sky, "_free", new Color(0.8f, 0.4f, 1f, 1f));
            JELL_FreeSpin_JelloHills jelloHills = Child(scenery, "JelloHills").AddComponent<JELL_FreeSpin_JelloHills>();
            Engine.Set(jelloHills, "_changeSprite", jelloHills.gameObject.AddComponent<SpriteRenderer>());
            Engine.Set(jelloHills, "_startOffset", 90f);

            JELL_Idle_Sun sun = Child(scenery, "Sun").AddComponent<JELL_Idle_Sun>();
            Engine.Set(sun, "_sunMain", Child(sun.gameObject, "SunMain"));
            // The sun's attract curve rises from 0 to 1 and returns to 0 over two time units.
            Engine.Set(sun, "_attractMovement", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f), new Keyframe(2f, 0f)));

            // All three hills share these clips; each hill gets its own Animator.
            AnimationClip idle = Anim("HillIdle", 2f), attract = Anim("HillAttract", 1f), slide = Anim("HillSlide", 1f);
            for (int i = 0; i < 3; i++)
            {
                JELL_Idle_Hill hill = Child(scenery, "Hill" + (i + 1)).AddComponent<JELL_Idle_Hill>();
                Engine.Set(hill, "_animationType", IG_IdleEventType.LINE_MARKERS);
                Engine.Set(hill, "_anim", hill.gameObject.AddComponent<Animator>());
                Engine.Set(hill, "_idle", idle);
                Engine.Set(hill, "_attract", attract);
                Engine.Set(hill, "_character", slide);
                // The hills are staggered: delays of 0, 0.3 and 0.6 s, at locations 1, 3 and 5.
                Engine.Set(hill, "_delayTime", 0.3f * i);
                Engine.Set(hill, "_location", 2 * i + 1);
                Engine.Set(hill, "_sounds", new[] { Clip("Bounce") });
            }
            JELL_Idle_CharacterManager character = Child(scenery, "Character").AddComponent<JELL_Idle_CharacterManager>();
            Engine.Set(character, "_animationType", IG_IdleEventType.IDLE_ANIMATION);

            JELL_Idle_CharacterSplat splat = Child(scenery, "JelloMen").AddComponent<JELL_Idle_CharacterSplat>();
            Engine.Set(splat, "_animationType", IG_IdleEventType.IDLE_ANIMATION);
            // JelloMan is a private nested type, so it is found by reflection. The array is
            // created with that element type so that it can be stored in _jelloMen.
            Type jelloMan = typeof(JELL_Idle_CharacterSplat).GetNestedType("JelloMan", BindingFlags.NonPublic);
            Array men = Array.CreateInstance(jelloMan, 2);
            for (int i = 0; i < men.Length; i++)
            {
                GameObject man = Child(splat.gameObject, "JelloMan" + (i + 1));
                object entry = Activator.CreateInstance(jelloMan);
                jelloMan.GetField("man").SetValue(entry, man);
                // The sprite and its splat as the inspector sets them: Awake hides the man before it could find the splat.
                jelloMan.GetField("_sprite").SetValue(entry, man.AddComponent<SpriteRenderer>());
                jelloMan.GetField("_splat").SetValue(entry, Child(man, "Splat").AddComponent<ParticleSystem>());
                // Each man starts after a random delay between 0 and 0.5.
                jelloMan.GetField("randomStartDelay").SetValue(entry, new Vector2(0f, 0.5f));
                men.SetValue(entry, i);
            }
            Engine.Set(splat, "_jelloMen", men);
            Engine.Set(splat, "_splatSounds", new[] { Clip("Splat") });
            Engine.Set(splat, "_bounceSounds", new[] { Clip("Bounce") });

            JELL_Clouds clouds = Child(scenery, "Clouds").AddComponent<JELL_Clouds>();
            List<GameObject> cloudList = new List<GameObject>();
            for (int i = 0; i < 2; i++)
            {
                GameObject cloud = Child(clouds.gameObject, "Cloud" + (i + 1));
                cloud.AddComponent<Animator>();
                // Two clouds, placed at x = -1 and x = 0.5, both at height 1.
                cloud.transform.position = new Vector3(-1f + 1.5f * i, 1f, 0f);
                cloudList.Add(cloud);
            }
            Engine.Set(clouds, "_clouds", cloudList);
            Engine.Set(clouds, "_cloudBounce", Anim("CloudBounce", 2f));
            Engine.Set(clouds, "_moveSpeed", 0.3f);
            scenery.SetActive(true);
        }

        /// <summary>
        /// The Jello Wheel screen: manager and demo server, the wheel (spinner, eight sections
        /// and their anchors, the segment pool with one prefab a colour), pointer, stake text,
        /// spin and force buttons, and the wheel's big win on its own camera.
        /// </summary>
        static void Wheel(GameObject screen, GameObject prefabs)
        {
            // Everything here sits under the inactive wheel screen, so nothing wakes until the
            // screen is shown.
            GameObject managerObject = Child(screen, "WheelManager");
            JELL_W_Manager manager = managerObject.AddComponent<JELL_W_Manager>();
            JELL_W_DemoServer demoServer = managerObject.AddComponent<JELL_W_DemoServer>();

            GameObject wheel = Child(screen, "Wheel");
            JELL_ProceduralSpinner spinner = wheel.AddComponent<JELL_ProceduralSpinner>();
            JELL_W_SegmentManager segmentManager = wheel.AddComponent<JELL_W_SegmentManager>();
            List<GameObject> sections = new List<GameObject>();
            List<AnchorPoint> anchors = new List<AnchorPoint>();
            for (int i = 0; i < 8; i++)
            {
                GameObject section = Child(wheel, "Section" + (i + 1));
                // Eight sections, 45° apart: 0°, 45°, up to 315°.
                section.transform.localEulerAngles = new Vector3(0f, 0f, 45f * i);
                sections.Add(section);
                // Anchor i is the rotation that brings section i back to the top. For example, i =
                // 0 gives 360 % 360 = 0, i = 1 gives 315, and i = 7 gives 45; each is allowed ±5°
                // of deviance.
                anchors.Add(new AnchorPoint { rotation = (360f - 45f * i) % 360f, deviance = 5f });
            }
            Engine.Set(segmentManager, "_sections", sections);
            Engine.Set(spinner, "_anchors", anchors);
            Engine.Set(spinner, "_sparkelSound", Clip("Sparkle"));
            // The slow-down curve starts at 1 and eases to 0.25 by 95% of the time. It then drops
            // steeply (tangent -5) to 0, so the wheel stops at the very end.
            Engine.Set(spinner, "_slowDownCurve", new AnimationCurve(new Keyframe(0f, 1f, 0f, -0.8f), new Keyframe(0.95f, 0.25f, -0.8f, -5f), new Keyframe(1f, 0f, -5f, 0f)));

            JELL_W_SegmentPool pool = Child(screen, "SegmentPool").AddComponent<JELL_W_SegmentPool>();
            AnimationClip segmentIdle = Anim("SegmentIdle", 1f), segmentWin = Anim("SegmentWin", 1f);
            // Each colour prefab gets its own Animator but shares the idle and win clips, and is
            // stored in the pool field named after it.
            foreach (string colour in SegmentColours)
            {
                GameObject prefab = Child(prefabs, colour);
                JELL_W_Segment segment = prefab.AddComponent<JELL_W_Segment>();
                Engine.Set(segment, "_anim", prefab.AddComponent<Animator>());
                Engine.Set(segment, "_idle", segmentIdle);
                Engine.Set(segment, "_winAnim", segmentWin);
                Engine.Set(segment, "_multi", Text(prefab, "Multiplier", ""));
                Engine.Set(segment, "_sparkles", Child(prefab, "Sparkles").AddComponent<ParticleSystem>());
                Engine.Set(segment, "_tick", Clip("Tick"));
                Engine.Set(segment, "_winSound", Clip("SegmentWin"));
                Engine.Set(pool, "_" + colour.ToLower() + "Segment", prefab);
            }
            Engine.Set(segmentManager, "_pool", pool);

            GameObject pointer = Child(screen, "Pointer");
            pointer.AddComponent<Animator>();
            pointer.AddComponent<JELL_W_Pointer>();
            Engine.Set(Child(screen, "WheelUI").AddComponent<JELL_W_UI>(), "_text", Text(screen, "Stake", ""));

            JELL_W_Button_Spin spin = Button<JELL_W_Button_Spin>(screen, "SpinWheel", b => Engine.Set(b, "_attract", Text(b.gameObject, "Attract", "Spin the wheel!").gameObject));
            Button<JELL_W_Button_ForceResults>(screen, "ForceWheel", b => Engine.Set(b, "_textMesh", ActiveText(b)));

            // The wheel's big win is inactive until its camera, banner animator, clip, text and
            // sound are set.
            GameObject bigWinObject = Child(screen, "WheelBigWinCamera", false);
            Camera bigWinCamera = bigWinObject.AddComponent<Camera>();
            JELL_W_BigWin bigWin = bigWinObject.AddComponent<JELL_W_BigWin>();
            GameObject banner = Child(bigWinObject, "WheelBigWin");
            Engine.Set(bigWin, "_bigWinCam", bigWinCamera);
            Engine.Set(bigWin, "_anim", banner.AddComponent<Animator>());
            Engine.Set(bigWin, "_animatorObject", banner);
            Engine.Set(bigWin, "_bigWinAnim", Anim("WheelBigWin", 2f));
            Engine.Set(bigWin, "_winText", Text(banner, "Win", ""));
            Engine.Set(bigWin, "_winSound", Clip("WheelBigWin", 2f));
            bigWinObject.SetActive(true);

            // The manager's links are set last, after the spin button exists.
            Engine.Set(manager, "_demoServer", demoServer);
            Engine.Set(manager, "_segmentManager", segmentManager);
            Engine.Set(manager, "_spinButton", spin);
        }

        /// <summary>
        /// Returns a clip that carries only a name and a length; the callers use it for durations.
        /// </summary>
        static AnimationClip Anim(string name, float length)
        {
            return new AnimationClip { name = name, length = length };
        }
    }
}
