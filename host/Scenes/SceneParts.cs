using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;

namespace Host.Scenes
{
    /// <summary>
    /// The parts the game scenes build the same way: objects, texts and buttons under a parent, the
    /// platform in demo mode, the sound manager, the prefabs, the message box, the bar, the reels,
    /// the main game with its data files, and the framework's panels, banners and dev buttons.
    /// Not a scene: it has no Build.
    /// </summary>
    public static class SceneParts
    {
        /// <summary>The symbols of the framework's example reels, which most games keep.</summary>
        public static readonly string[] SymbolNames = { "9", "10", "J", "Q", "K", "A", "Scatter", "Wild", "S1", "S2", "Jackpot", "MG1", "MG2" };

        /// <summary>The big-win stages in BigWinStage's order.</summary>
        public static readonly string[] Stages = { "Jackpot", "Any", "Small", "Medium", "Large" };

        /// <summary>Every clip made with Clip in this session, registered with the sound manager before it wakes.</summary>
        public static readonly List<MixedAudioClip> Clips = new List<MixedAudioClip>();

        /// <summary>The roots made with Root in this session to wake: WakeRoots wakes them in the order made.</summary>
        public static readonly List<GameObject> Roots = new List<GameObject>();

        /// <summary>
        /// The platform's part: testing mode (so the dev tools exist), the build number, the lobby
        /// client (demo mode unless --server) and the networker for the game. Live, with gameData,
        /// the lobby's part first: the game's configuration, which the game's start then reads.
        /// </summary>
        public static void Platform(Session session, string game, bool gameData = false)
        {
            LORVARENGameAttributes.isTestingMode = true;
            Engine.AddResource("game_build", new TextAsset("1"));
            new GameObject("LobbyClient").AddComponent<LobbyClient>().Initialize();
            LobbyClient.game.bDemo = session.Server == null;
            LORVARENNetworker.Initialize(game, "1", "elvaLia", string.Empty, session.Server ?? "http://127.0.0.1/");
            if (gameData && session.Server != null)
            {
                new LORVARENGameDataHandler().RequestGameData();
                while (LORVARENNetworker.busy)
                {
                    Engine.Step();
                }
            }
        }

        /// <summary>A data file of src/game/Data, as the TextAsset the inspector would hold.</summary>
        public static TextAsset Data(string game, string file)
        {
            string src = Path.GetDirectoryName(Application.streamingAssetsPath);
            return new TextAsset(File.ReadAllText(Path.Combine(src, game, "Data", file))) { name = Path.GetFileNameWithoutExtension(file) };
        }

        /// <summary>
        /// IG_MainGame on its sleeping object with the game's main, messages, minigames and extra
        /// YAML, its name (unless null) and the welcome message on or off.
        /// </summary>
        public static IG_MainGame MainGame(GameObject mainGameObject, string game, string gameName, bool welcome = true)
        {
            IG_MainGame mainGame = mainGameObject.AddComponent<IG_MainGame>();
            if (gameName != null)
            {
                Engine.Set(mainGame, "_gameName", gameName);
            }
            Engine.Set(mainGame, "_winDataFile", Data(game, "Main.yaml"));
            Engine.Set(mainGame, "_messagesDataFile", Data(game, "Messages.yaml"));
            Engine.Set(mainGame, "_miniGamesDataFile", Data(game, "MiniGames.yaml"));
            AlphaManagerValues alphaValues = Engine.Get<AlphaManagerValues>(mainGame, "_alphaManagerValues");
            alphaValues.DataFile = Data(game, "Extra.yaml");
            alphaValues.DisplayWelcomeMessage = welcome;
            Engine.Set(mainGame, "_alphaManagerValues", alphaValues);
            return mainGame;
        }

        /// <summary>The sound manager on its sleeping object, its four mixer groups on one mixer.</summary>
        public static IGB_SoundManager SoundManager(GameObject soundObject, out AudioMixer mixer)
        {
            IGB_SoundManager sound = soundObject.AddComponent<IGB_SoundManager>();
            mixer = new AudioMixer();
            foreach (string group in new[] { "_masterChannel", "_globalMusicMixerGroup", "_globalSFXMixerGroup", "_duckingMixingGroup" })
            {
                Engine.Set(sound, group, new AudioMixerGroup { audioMixer = mixer });
            }
            return sound;
        }

        /// <summary>A silent clip of that name, put in Clips.</summary>
        public static AudioClip Clip(string name, float length = 1f)
        {
            AudioClip clip = new AudioClip { name = name, length = length };
            Clips.Add(new MixedAudioClip { clip = clip, volume = 1f });
            return clip;
        }

        /// <summary>
        /// The root prefabs live under, inactive: they never wake, their copies do. Its canvas
        /// objects (with the session limit) are the resource "New Canvas Objects".
        /// </summary>
        public static GameObject Prefabs()
        {
            GameObject prefabs = Child(null, "Prefabs", false);
            GameObject canvasObjects = Child(prefabs, "New Canvas Objects");
            Child(canvasObjects, "SessionLimit").AddComponent<IGB_SessionLimit>();
            Engine.AddResource("New Canvas Objects", canvasObjects);
            return prefabs;
        }

        /// <summary>A symbol prefab a name, showing its name.</summary>
        public static List<GameObject> Symbols(GameObject prefabs, string[] names)
        {
            List<GameObject> symbols = new List<GameObject>();
            foreach (string name in names)
            {
                symbols.Add(Text(prefabs, "Symbol " + name, name).gameObject);
            }
            return symbols;
        }

        /// <summary>
        /// A root object, asleep until every field and sound is set; with wake, WakeRoots wakes it.
        /// </summary>
        public static GameObject Root(string name, bool wake = true)
        {
            GameObject root = Child(null, name, false);
            if (wake)
            {
                Roots.Add(root);
            }
            return root;
        }

        /// <summary>Wakes the roots made with Root in the order made.</summary>
        public static void WakeRoots()
        {
            foreach (GameObject root in Roots)
            {
                root.SetActive(true);
            }
        }

        /// <summary>An object under parent (a root when parent is null), asleep unless active.</summary>
        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            GameObject child = new GameObject(name);
            if (!active)
            {
                child.SetActive(false);
            }
            if (parent != null)
            {
                child.transform.SetParent(parent.transform);
            }
            return child;
        }

        public static TextMesh Text(GameObject parent, string name, string text)
        {
            TextMesh mesh = Child(parent, name).AddComponent<TextMesh>();
            mesh.text = text;
            return mesh;
        }

        public static SpriteRenderer Sprite(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<SpriteRenderer>();
        }

        public static GameObject Hidden(Component component)
        {
            component.gameObject.SetActive(false);
            return component.gameObject;
        }

        /// <summary>An object under parent at the world position x, y.</summary>
        public static Transform Marker(GameObject parent, string name, float x, float y)
        {
            Transform marker = Child(parent, name).transform;
            marker.position = new Vector3(x, y, 0f);
            return marker;
        }

        /// <summary>
        /// A clickable button: a collider, the button component, and (unless sprites is false)
        /// Active/Pressed/Inactive sprite children whose text names the phase, and its highlight
        /// where the button has one. Its fields are set while it sleeps.
        /// </summary>
        public static T Button<T>(GameObject parent, string name, Action<T> setUp = null, bool sprites = true) where T : IGB_Button
        {
            GameObject button = Child(parent, name, false);
            button.AddComponent<BoxCollider2D>();
            T component = button.AddComponent<T>();
            if (sprites)
            {
                Engine.Set(component, "_spriteActive", Text(button, "Active", name).gameObject);
                Engine.Set(component, "_spritePressed", Text(button, "Pressed", name + " (pressed)").gameObject);
                Engine.Set(component, "_spriteInactive", Text(button, "Inactive", name + " (off)").gameObject);
            }
            if (sprites && typeof(T).GetField("_spriteHighlight", BindingFlags.Instance | BindingFlags.NonPublic) != null)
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

        /// <summary>The text of a button's Active sprite, the label a force button writes.</summary>
        public static TextMesh[] ActiveText(Component button)
        {
            return new[] { button.transform.Find("Active").GetComponent<TextMesh>() };
        }

        /// <summary>A label under each phase sprite of a button that writes its own text there.</summary>
        public static void Labelled(IGB_Button button)
        {
            foreach (string phase in new[] { "Active", "Pressed", "Inactive" })
            {
                Text(button.transform.Find(phase).gameObject, "Label", "");
            }
        }

        /// <summary>
        /// The dev tools' reel force: its labels (with minigames "M n" labels) force forceAmount reels.
        /// </summary>
        public static IGB_ForceResults ForceResults(GameObject parent, int minigames, int forceAmount = 5)
        {
            return Button<IGB_ForceResults>(parent, "ForceResults", b =>
            {
                Engine.Set(b, "_textMesh", ActiveText(b));
                Engine.Set(b, "_howManyMinigames", minigames);
                Engine.Set(b, "_forceAmount", forceAmount);
            });
        }

        /// <summary>
        /// The message box on its object: a collider to tap it away, and its panel (hidden) with
        /// the title, message and instruction texts.
        /// </summary>
        public static T MessageBox<T>(GameObject messageBox) where T : IGB_MessageBox
        {
            messageBox.AddComponent<BoxCollider2D>();
            GameObject messagePanel = Child(messageBox, "Panel");
            T box = messageBox.AddComponent<T>();
            Engine.Set(box, "_messageBox", messagePanel);
            Engine.Set(box, "_titleText", Text(messagePanel, "Title", ""));
            Engine.Set(box, "_messageText", Text(messagePanel, "Message", ""));
            Engine.Set(box, "_instructionText", Text(messagePanel, "Instruction", ""));
            messagePanel.SetActive(false);
            return box;
        }

        /// <summary>
        /// The bar shown over every screen: the credit, bet and total bet labels and (unless
        /// alphaMessage is false) the alpha messages.
        /// </summary>
        public static GameObject Bar(GameObject bar, bool alphaMessage = true)
        {
            Text(bar, "Credit", "").gameObject.AddComponent<IGB_CreditLabel>();
            Text(bar, "Bet", "").gameObject.AddComponent<IGB_CurrentBetLabel>();
            Text(bar, "TotalBet", "").gameObject.AddComponent<IGB_TotalBetLabel>();
            if (alphaMessage)
            {
                Text(bar, "AlphaMessage", "").gameObject.AddComponent<IGB_AlphaMessage>();
            }
            return bar;
        }

        /// <summary>
        /// 5 reels of 3 symbol places under parent/Reels, asleep for the caller to wake: the set T,
        /// reel(set, reel object, index) for each reel before its places, and place(place object,
        /// row) the symbol of each place (an IGB_ReelSymbol unless given).
        /// </summary>
        public static T Reels<T>(GameObject parent, List<GameObject> symbols, Action<T, GameObject, int> reel, Func<GameObject, int, IGB_ReelSymbol> place = null) where T : IGB_ReelSet
        {
            GameObject reels = Child(parent, "Reels", false);
            T reelSet = reels.AddComponent<T>();
            List<IGB_ReelSymbol> places = new List<IGB_ReelSymbol>();
            for (int index = 0; index < 5; index++)
            {
                GameObject reelObject = Child(reels, "Reel" + (index + 1));
                reel(reelSet, reelObject, index);
                for (int row = 0; row < 3; row++)
                {
                    GameObject placeObject = Child(reelObject, "Row" + (row + 1));
                    places.Add(place != null ? place(placeObject, row) : placeObject.AddComponent<IGB_ReelSymbol>());
                }
            }
            Engine.Set(reelSet, "_symbols", places);
            Engine.Set(reelSet, "_staticSymbolPrefabs", symbols);
            return reelSet;
        }

        /// <summary>Procedural reels (an IGB_ProceduralReel a reel): moved by code.</summary>
        public static T ProceduralReels<T>(GameObject parent, List<GameObject> symbols) where T : IGB_ReelSet
        {
            return ProceduralReels<T>(parent, symbols, null);
        }

        /// <summary>Procedural reels whose places' symbols place makes, as for Reels.</summary>
        public static T ProceduralReels<T>(GameObject parent, List<GameObject> symbols, Func<GameObject, int, IGB_ReelSymbol> place) where T : IGB_ReelSet
        {
            List<IGB_ProceduralReel> reelList = new List<IGB_ProceduralReel>();
            return Reels<T>(parent, symbols, (set, reelObject, index) =>
            {
                IGB_ProceduralReel reel = reelObject.AddComponent<IGB_ProceduralReel>();
                Engine.Set(reel, "_reelIndex", index);
                reelList.Add(reel);
                Engine.Set(set, "_reels", reelList);
            }, place);
        }

        /// <summary>The win lines, one button T each: a click shows its line.</summary>
        public static void LineButtons<T>(GameObject main) where T : IGB_LineButton
        {
            GameObject winLines = Child(main, "WinLines");
            for (int line = 1; line <= 10; line++)
            {
                int id = line;
                Button<T>(winLines, "Line" + line, b =>
                {
                    IGB_WinLine winLine = b.gameObject.AddComponent<IGB_WinLine>();
                    Engine.Set(winLine, "_winLineID", id);
                    Engine.Set(winLine, "_winLine", Text(b.gameObject, "Drawn", "line " + id).gameObject);
                });
            }
        }

        /// <summary>
        /// The autospin panel P (asleep, for the caller to wake): the loss and win limits L (held
        /// down with canHoldDown), the spin count buttons C (5, 10, 25, 50, 100 unless given) and
        /// (unless start is false) the start button.
        /// </summary>
        public static P Autospin<P, L, C>(GameObject buttons, bool canHoldDown, bool start = true, int[] spinCounts = null) where P : IGB_AutospinPanel where L : IGB_AutospinLimitsButton where C : IGB_AutospinSelectButton
        {
            GameObject panelObject = Child(buttons, "AutospinPanel", false);
            P panel = panelObject.AddComponent<P>();
            GameObject content = Child(panelObject, "AutospinContent");
            AutospinLimits<L>(panel, buttons, content, canHoldDown);
            GameObject counts = Child(content, "SpinCounts");
            IGB_GroupButtonParent group = counts.AddComponent<IGB_GroupButtonParent>();
            List<IGB_AutospinSelectButton> selection = new List<IGB_AutospinSelectButton>();
            foreach (int spins in spinCounts ?? new[] { 5, 10, 25, 50, 100 })
            {
                selection.Add(Button<C>(counts, "Spins" + spins, b => b.spinsNumber = spins));
            }
            panel.countSelectionButtonGroup = group;
            Engine.Set(panel, "_selectionButtons", selection);
            if (start)
            {
                Button<IGB_StartAutospinButton>(content, "StartAutospin");
            }
            return panel;
        }

        /// <summary>
        /// The autospin panel's content (shown while it is open) with the loss and win limit texts,
        /// the spin count's text on buttons, and the loss and win limit buttons L (held down with
        /// canHoldDown) with the fields setUp sets of their own.
        /// </summary>
        public static void AutospinLimits<L>(IGB_AutospinPanel panel, GameObject buttons, GameObject content, bool canHoldDown, Action<L> setUp = null) where L : IGB_AutospinLimitsButton
        {
            panel._lossLimitValue = Text(content, "LossLimit", "");
            panel._maxWinValue = Text(content, "WinLimit", "");
            panel._autospinCountText = Text(buttons, "AutospinCount", "");
            Engine.Set(panel, "_autoPlayPanel", content);
            foreach (string limit in new[] { "LossUp", "LossDown", "WinUp", "WinDown" })
            {
                Engine.Set(panel, "_" + char.ToLower(limit[0]) + limit.Substring(1), Button<L>(content, limit, b =>
                {
                    b._autoPanelScript = panel;
                    b._lossLimit = limit.StartsWith("Loss");
                    b._increase = limit.EndsWith("Up");
                    if (canHoldDown)
                    {
                        Engine.Set(b, "_canHoldDown", true);
                    }
                    if (setUp != null)
                    {
                        setUp(b);
                    }
                }));
            }
        }

        /// <summary>The auto-gamble menu: the button that opens it and the threshold buttons in it.</summary>
        public static List<IGB_SelectGambleThreshold> GambleMenu(GameObject buttons)
        {
            GameObject menu = Child(buttons, "GambleMenu", false);
            IGB_OpenCloseGambleMenu open = Button<IGB_OpenCloseGambleMenu>(buttons, "GambleAmount", b => Engine.Set(b, "_gambleMenu", menu));
            GameObject thresholds = Child(menu, "Thresholds", false);
            Engine.Set(thresholds.AddComponent<IGB_GambleThresholdParent>(), "_autoAddButtonsToGamble", true);
            string[] names = { "GambleAll", "GambleAbove1", "GambleAbove2", "GambleAbove3", "GambleNone" };
            List<IGB_SelectGambleThreshold> list = new List<IGB_SelectGambleThreshold>();
            for (int i = 0; i < names.Length; i++)
            {
                int index = i;
                list.Add(Button<IGB_SelectGambleThreshold>(thresholds, names[i], b =>
                {
                    b.GambleAllButton = index == 0;
                    b.GambleNoneButton = index == names.Length - 1;
                    b._gambleThresholdIndex = index;
                    Engine.Set(b, "_activeText", b.transform.Find("Active").GetComponent<TextMesh>());
                    Engine.Set(b, "OpenCloseGambleMenuButton", open);
                }));
            }
            thresholds.SetActive(true);
            return list;
        }

        /// <summary>
        /// The gamble screen: the values, the collect confirmation, the multipliers, spin and
        /// collect (which asks first with confirmCollect).
        /// </summary>
        public static IGB_Gamble GambleScreen(GameObject screen, bool confirmCollect)
        {
            IGB_Gamble gamble = screen.AddComponent<IGB_Gamble>();
            foreach (string value in new[] { "AmountWon", "Stake", "SelectedMultiplier", "ProjectedWin" })
            {
                Engine.Set(gamble, "_" + char.ToLower(value[0]) + value.Substring(1) + "Text", Text(screen, value, ""));
            }
            Engine.Set(gamble, "_gambleScreen", screen);
            GameObject confirmation = Child(null, "CollectConfirmation", false);
            Text(confirmation, "Text", "Collect the amount won?");
            Button<IGB_GambleConfirmCollect>(confirmation, "ConfirmCollect");
            Button<IGB_GambleCancelCollect>(confirmation, "CancelCollect");
            Engine.Set(gamble, "_confirmationScreen", confirmation);
            GameObject multipliers = Child(screen, "Multipliers");
            multipliers.AddComponent<IGB_GambleSelectMultiplierParent>();
            for (int i = 1; i <= 3; i++)
            {
                Button<IGB_GambleSelectMultiplierChild>(multipliers, "Multiplier" + i, b => Engine.Set(b, "ButtonText", ActiveText(b)));
            }
            Button<IGB_GambleSpin>(screen, "GambleSpin");
            Button<IGB_GambleCollect>(screen, "Collect", b =>
            {
                if (confirmCollect)
                {
                    Engine.Set(b, "_displayConfirmation", true);
                }
            });
            return gamble;
        }

        /// <summary>A one-page feature info panel T; a click on it closes the page.</summary>
        public static T InfoPanel<T>(GameObject screen, string name, string text, string feature = "MINIGAME") where T : IGB_FeatureInstructions
        {
            GameObject panel = Child(screen, name);
            panel.AddComponent<BoxCollider2D>();
            T instructions = panel.AddComponent<T>();
            GameObject page = Hidden(Text(panel, "Page", text));
            Engine.Set(instructions, "_infoPanelPages", new[] { page });
            Engine.Set(instructions, "_featureType", feature);
            return instructions;
        }

        /// <summary>
        /// Exit: the stay/leave panel (asleep until opened) with its text, and the exit button E
        /// that opens it; stay and exit take the fields of their own as well.
        /// </summary>
        public static void Exit<S, E>(GameObject buttons, GameObject panel, Action<S> stay = null, Action<E> exit = null) where S : IGB_StayButton where E : IGB_ExitButton
        {
            Text(panel, "Text", "");
            S stayButton = Button<S>(panel, "Stay", stay);
            IGB_LeaveButton leave = Button<IGB_LeaveButton>(panel, "Leave");
            Engine.Set(stayButton, "_leaveButton", leave);
            Engine.Set(leave, "_stayButton", stayButton);
            Button<E>(buttons, "Exit", b =>
            {
                Engine.Set(b, "_exitPanel", panel);
                Engine.Set(b, "ExitText", panel.transform.Find("Text").GetComponent<TextMesh>());
                if (exit != null)
                {
                    exit(b);
                }
            });
        }

        /// <summary>The paytable's previous and next page buttons T.</summary>
        public static void PageButtons<T>(GameObject screen) where T : IGB_Button
        {
            Button<T>(screen, "PreviousPage", b => Engine.Set(b, "_moveArrow", true));
            Button<T>(screen, "NextPage", b =>
            {
                Engine.Set(b, "_moveArrow", true);
                Engine.Set(b, "_moveArrowNext", true);
            });
        }

        /// <summary>The paytable's close button T back to the main screen, with the fields of its own.</summary>
        public static T ClosePaytable<T>(GameObject screen, GameObject main, Action<T> setUp = null) where T : IGB_Button
        {
            return Button<T>(screen, "ClosePaytable", b =>
            {
                Engine.Set(b, "_mainScreen", main);
                Engine.Set(b, "_payTableScreen", screen);
                if (setUp != null)
                {
                    setUp(b);
                }
            });
        }

        /// <summary>The main screen's paytable button T that opens the screen, with the fields of its own.</summary>
        public static void ShowPaytable<T>(GameObject buttons, GameObject main, GameObject screen, Action<T> setUp = null) where T : IGB_ShowPaytableButton
        {
            Button<T>(buttons, "Paytable", b =>
            {
                Engine.Set(b, "_mainScreen", main);
                Engine.Set(b, "_payTable", screen);
                if (setUp != null)
                {
                    setUp(b);
                }
            });
        }

        /// <summary>Quick deposit: its button and the dev button F that flashes it.</summary>
        public static void QuickDeposit<F>(GameObject buttons) where F : IGB_Button
        {
            IGB_QuickDepositButton quickDeposit = Button<IGB_QuickDepositButton>(buttons, "QuickDeposit");
            Button<F>(buttons, "FlashDeposit", b =>
            {
                Engine.Set(b, "_textMesh", ActiveText(b));
                Engine.Set(b, "_quickDepositButton", quickDeposit);
            });
        }

        /// <summary>
        /// Big-win banners T under bigWins, one a stage (named stage + "Win"), each with a collider
        /// and its text, set on messages' _stageWinObject; setUp(banner, stage) sets the fields of
        /// its own, and hide hides each banner.
        /// </summary>
        public static void Banners<T>(Component messages, GameObject bigWins, string[] stages, bool hide, Action<T, string> setUp = null) where T : Component
        {
            foreach (string stage in stages)
            {
                GameObject banner = Child(bigWins, stage + "Win");
                banner.AddComponent<BoxCollider2D>();
                T controller = banner.AddComponent<T>();
                Engine.Set(controller, "_textMesh", Text(banner, "Text", ""));
                if (setUp != null)
                {
                    setUp(controller, stage);
                }
                Engine.Set(messages, "_" + char.ToLower(stage[0]) + stage.Substring(1) + "WinObject", controller);
                if (hide)
                {
                    banner.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A wheel with its anchors (anchor(rotation) of the game's anchor type) evenly round the
        /// circle; it reaches full speed in half a second and slows down over the stopping
        /// distance, crawling only over the last degree.
        /// </summary>
        public static void Spinner<A>(Component spinner, int anchors, Func<float, A> anchor)
        {
            Engine.Set(spinner, "_anchors", Enumerable.Range(0, anchors).Select(i => anchor(i * 360f / anchors)).ToArray());
            Engine.Set(spinner, "_spinningSpeed", 1440f);
            Engine.Set(spinner, "_speedUpCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f)));
            Engine.Set(spinner, "_slowDownCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.99f, 0.1f), new Keyframe(1f, 0f)));
        }

        /// <summary>The stage handler's screens: the main one, and the minigames' it changes to once a spin has ended.</summary>
        public static void Screens(IGB_GameStageHandler stageHandler, GameObject main, params GameObject[] miniGames)
        {
            Engine.Set(stageHandler, "_mainScreen", main);
            Engine.Set(stageHandler, "_miniGameScreens", miniGames);
            Engine.Set(stageHandler, "_miniGameChangeDelay", miniGames.Select(screen => StageChangeDelay.SPIN_ENDED).ToArray());
        }

        /// <summary>
        /// The splash: a canvas with the image that shows StreamingAssets/SplashScreen.jpg, and its
        /// loader T on a sleeping object (Awake reads the fields), for the caller to wake.
        /// </summary>
        public static T Splash<T>() where T : MonoBehaviour
        {
            GameObject root = new GameObject("SplashCanvas");
            root.AddComponent<Canvas>();
            UnityEngine.UI.Image image = Child(root, "SplashImage").AddComponent<UnityEngine.UI.Image>();
            T splash = Child(null, "SplashLoader", false).AddComponent<T>();
            Engine.Set(splash, "_splashImage", image);
            Engine.Set(splash, "_rootObject", root);
            return splash;
        }
    }
}
