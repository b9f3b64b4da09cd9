/*
 * Builds a slot-game scene in code with three screens: the main reel screen, the fly-catching
 * minigame and the fighting minigame. It also builds the paytable, the big-win presentation and
 * the dev tools, and sets each component's fields by name through Engine.Set. Build is the only
 * entry point; each helper builds one section and returns the component that Build or another
 * helper still has to wire. The order matters. The Coin prefab must exist before Coins looks it up
 * by path. The screens must exist before the stage handler finds their halves by name. The sound
 * pass runs after every component has been added, because it walks all roots. The MoveWheels table
 * is read only by FightKlub, both to split each wheel's segments into winning and losing ids and
 * to count the wheels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LordeLix.IGCommon_2_48;
using LordeLix.QuaroTra;
using LordeLix.QuaroTra.Spine.Unity;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Scenes.SceneParts;
using AnchorPoint = LordeLix.GulliversReels.AnchorPoint;
using ProceduralSpinner = LordeLix.GulliversReels.ProceduralSpinner;

namespace Host.Scenes
{
    /// <summary>
    /// QuaroTra in demo mode with the data of src/QuaroTra/Data: the main screen (5 x 3 procedural
    /// reels, win lines, the spin, bet, line, autospin, paytable and exit buttons, the free-spin
    /// kites), Fly Katcher (MiniGame1) and Fight Klub (MiniGame2) with the kid and the jerk on the
    /// skeleton stand-in, the big-win listener, the paytable, the dev tools and the idle
    /// responders. Every sound field gets a silent registered clip. A button shows its phase as
    /// the text of its Active/Pressed/Inactive child; a symbol shows its name.
    /// </summary>
    public static class QuaroTra
    {
        /// <summary>Segments of each Fight Klub move wheel: 0 lands a win, 1 a loss (as its help page shows them).</summary>
        static readonly int[][] MoveWheels =
        {
            new[] { 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0 },
            new[] { 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0 },
            new[] { 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1 },
            new[] { 0, 1, 1, 1, 0, 1, 1, 1, 0, 1, 1, 1 },
            new[] { 0, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1 },
        };

        /// <summary>
        /// Runs top to bottom so that every object a later step finds by name or path already
        /// exists when that step runs, and the sound pass at the end sees every component.
        /// </summary>
        public static void Build(Session session)
        {
            Platform(session, "QuaroTra");

            // The kid and the jerk stand in the main game only on screens at least 1.7 wide.
            new GameObject("Camera").AddComponent<Camera>().aspect = 16f / 9f;
            // The sound manager is kept so that Sounds can hand it the finished clip list at the
            // end; the second output of SoundManager is not needed and is discarded.
            IGB_SoundManager sound = SoundManager(Root("SoundManager"), out _);
            Root("BigWinsManager").AddComponent<IGB_BigWinsManager>();
            Root("IdleManager").AddComponent<IGB_IdleManager>();
            // One idle-sounds component is shared by the autospin, exit and paytable buttons,
            // which all receive this same instance.
            KAKA_IdleSounds idleSounds = Root("IdleSounds").AddComponent<KAKA_IdleSounds>();
            Engine.Set(idleSounds, "_animationType", IG_IdleEventType.IDLE_ANIMATION);

            // Prefabs live under an inactive root: they never wake, their copies do.
            GameObject prefabs = Prefabs();
            // The symbol list feeds the reels, while SymbolNames also names the paytable's pay
            // texts, where symbol id i maps to SymbolNames[i - 1].
            List<GameObject> symbols = Symbols(prefabs, SymbolNames);
            // Coins finds this object later by the path "Prefabs/Coin", so its name and its parent
            // must stay as they are.
            GameObject coin = Child(prefabs, "Coin");
            coin.AddComponent<SpriteRenderer>();
            coin.AddComponent<KK_3D_SpinningCoin>();
            GameObject word = Text(prefabs, "BigWinWord", "").gameObject;
            // The presentation component is passed to BigWins, where the big-win listener receives
            // it as its presentation object.
            KK_BigWin_PresentationMessage presentation = word.AddComponent<KK_BigWin_PresentationMessage>();
            Engine.Set(presentation, "_text", word.GetComponent<TextMesh>());
            Engine.Set(presentation, "_textGrowth", 50);

            MessageBox<KAKA_MessageBox>(Root("MessageBox"));
            // The bar must have an "AlphaMessage" child; if Find returns null, GetComponent
            // throws. The text goes to the stage handler's alpha message field.
            TextMesh alpha = Bar(Root("Bar")).transform.Find("AlphaMessage").GetComponent<TextMesh>();

            // The main screen: its upper half holds the sky, the reels and the lines, its lower
            // half the buttons; the stage handler wipes both halves off for a minigame.
            GameObject main = Root("Main");
            // Both halves are named so the stage handler can receive their transforms, and they
            // are moved between the on-screen and off-screen markers set below.
            GameObject upper = Child(main, "Upper");
            GameObject lower = Child(main, "Lower");
            Clouds(upper);
            // This single material instance is given both to the reel set as its static material
            // and to the stage handler, so both refer to the same object.
            Material staticSymbols = new Material((Shader)null);
            KK_ProceduralReelSet reelSet = Reels(upper, symbols, staticSymbols);
            WinLines(upper);
            KK_FreeSpinChanges freeSpins = FreeSpins(upper);

            GameObject buttons = Child(lower, "Buttons");
            // The spin button also carries an idle animation, flagged as a UI button, that plays
            // the spin-flash idle event.
            KAKA_SpinButton spin = Button<KAKA_SpinButton>(buttons, "Spin");
            KK_IdleAnimation spinPulse = spin.gameObject.AddComponent<KK_IdleAnimation>();
            Engine.Set(spinPulse, "_isUIButton", true);
            Engine.Set(spinPulse, "_animationType", IG_IdleEventType.SPIN_FLASH);
            // The four bet and line buttons are the only main-screen buttons given the hold-down
            // flag.
            Button<KAKA_Bet_Up>(buttons, "BetUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<KAKA_Bet_Down>(buttons, "BetDown", b => Engine.Set(b, "_canHoldDown", true));
            Button<KAKA_Line_Up>(buttons, "LinesUp", b => Engine.Set(b, "_canHoldDown", true));
            Button<KAKA_Line_Down>(buttons, "LinesDown", b => Engine.Set(b, "_canHoldDown", true));
            Autospin(buttons, idleSounds);
            Exit(buttons, idleSounds);
            Paytable(buttons, main, idleSounds);

            // Both minigame roots are created with false, like the other parts here that start
            // hidden.
            GameObject miniGame1 = Root("MiniGame1", false);
            GameObject miniGame2 = Root("MiniGame2", false);
            // The Fly Katcher info panel is returned here because the stage handler needs it as
            // its first minigame info panel.
            KAKA_InfoBox flyInfo = InfoPanel<KAKA_InfoBox>(miniGame1, "FlyKatcherInfo", "Katch a fly: the chopsticks take it to the magnifier wheel, which multiplies your bet.");
            FlyKatcher(miniGame1);
            // The characters sit under their own root, outside both minigame screens, so one pair
            // serves the main screen and Fight Klub.
            Characters();
            // FightKlub returns its instruction panel, which the stage handler takes as its second
            // minigame info panel.
            KK_FightKlub_Instructions fightInfo = FightKlub(miniGame2);

            // Needs the free-spin changes and the presentation message built above, so it comes
            // after both.
            BigWins(freeSpins, presentation);
            DevTools();

            // The stage handler: the wipe between the screens and the fight's entrance.
            GameObject stageObject = Root("StageHandler");
            KK_GameStageHandler stage = stageObject.AddComponent<KK_GameStageHandler>();
            // Screens receives the main screen and both minigame roots, so it must run after all
            // three exist.
            Screens(stage, main, miniGame1, miniGame2);
            Engine.Set(stage, "_minigame1InfoPanel", flyInfo);
            Engine.Set(stage, "_minigame2InfoPanel", fightInfo);
            Engine.Set(stage, "_staticSymbolsMat", staticSymbols);
            Engine.Set(stage, "_reelLineMat", new Material((Shader)null));
            Engine.Set(stage, "_lineMarkerMat", new Material((Shader)null));
            Engine.Set(stage, "_alphaMessageText", alpha);
            Engine.Set(stage, "_mainScreenUpperObject", upper.transform);
            Engine.Set(stage, "_mainScreenLowerObject", lower.transform);
            // The upper half leaves the screen by going 12 units up and the lower half by going 12
            // down; both come back to y 0.
            Engine.Set(stage, "_upperOffScreenPos", Marker(stageObject, "UpperOffScreen", 0f, 12f));
            Engine.Set(stage, "_lowerOffScreenPos", Marker(stageObject, "LowerOffScreen", 0f, -12f));
            Engine.Set(stage, "_upperOnScreenPos", Marker(stageObject, "UpperOnScreen", 0f, 0f));
            Engine.Set(stage, "_lowerOnScreenPos", Marker(stageObject, "LowerOnScreen", 0f, 0f));
            // The bonsai tree slides in from x 12 and stops at x 5.
            Engine.Set(stage, "_bonsaiTreeOffScreen", Marker(stageObject, "BonsaiTreeOffScreen", 12f, 0f));
            Engine.Set(stage, "_bonsaiTreeOnScreen", Marker(stageObject, "BonsaiTreeOnScreen", 5f, 0f));
            // The kid and the jerk meet at x -1.5 and x 1.5, both at y -2, three units apart.
            Engine.Set(stage, "_kidMiddle", Marker(stageObject, "KidMiddle", -1.5f, -2f));
            Engine.Set(stage, "_jerkMiddle", Marker(stageObject, "JerkMiddle", 1.5f, -2f));
            // Index 0 is Fly Katcher and index 1 is Fight Klub in both arrays; each lookup needs
            // the "Upper" or "Lower" child that FlyKatcher and FightKlub create.
            Engine.Set(stage, "_minigameUpperObject", new[] { miniGame1.transform.Find("Upper"), miniGame2.transform.Find("Upper") });
            Engine.Set(stage, "_minigameLowerObject", new[] { miniGame1.transform.Find("Lower"), miniGame2.transform.Find("Lower") });
            // The path matches the BonsaiTree child that FlyKatcher creates under its upper half.
            Engine.Set(stage, "_bonsaiTree", miniGame1.transform.Find("Upper/BonsaiTree"));
            // The Wham pivot was created inactive by FightKlub. Passing true to
            // GetComponentInChildren lets the next two lookups see components on inactive objects;
            // without it they would find nothing.
            Transform wham = miniGame2.transform.Find("Upper/Wham");
            Engine.Set(stage, "_whamPivot", wham);
            Engine.Set(stage, "_whamSprite", wham.GetComponentInChildren<SpriteRenderer>(true));
            Engine.Set(stage, "_fightKlubText", wham.GetComponentInChildren<TextMesh>(true));
            // Moving off screen and back on takes one second each, and the wham lasts half a
            // second.
            Engine.Set(stage, "_moveOffScreenDuration", 1f);
            Engine.Set(stage, "_moveOnScreenDuration", 1f);
            Engine.Set(stage, "_whamDuration", 0.5f);
            Engine.Set(stage, "_kidMoveSpeed", 5f);
            Engine.Set(stage, "_jerkMoveSpeed", 5f);
            Engine.Set(stage, "_kidTimeScale", 1f);
            Engine.Set(stage, "_jerkTimeScale", 1f);

            // The main game last: its Start reads everything above.
            Engine.Set(MainGame(Root("MainGame"), "QuaroTra", "QuaroTra"), "_mainReels", reelSet);

            // Runs after every component has been added, because it fills only the fields of
            // components that are reachable from the roots at this point.
            Sounds(sound);
            // The main game is switched on only after the sound pass, so its sound fields and the
            // manager's clip list are already filled when it becomes active.
            Engine.Find("MainGame").SetActive(true);
            WakeRoots();
        }

        /// <summary>The sky: two drifting cloud groups and a turning sun clipped to the upper half.</summary>
        static void Clouds(GameObject upper)
        {
            // The cloud controller moves two cloud groups at speed 0.5.
            GameObject sky = Child(upper, "Clouds");
            CloudController clouds = sky.AddComponent<CloudController>();
            Engine.Set(clouds, "_cloudGroup1", Child(sky, "Clouds1"));
            Engine.Set(clouds, "_cloudGroup2", Child(sky, "Clouds2"));
            Engine.Set(clouds, "_speed", 0.5f);
            GameObject spinner = Child(sky, "Sun");
            spinner.AddComponent<KK_Spinning_2D>();
            // The sun gets a mesh renderer with its own material, and a clipping component that
            // takes the upper half as its clipping area.
            MeshRenderer clipped = spinner.AddComponent<MeshRenderer>();
            clipped.sharedMaterial = new Material((Shader)null);
            Engine.Set(spinner.AddComponent<SCS_ClippingObject>(), "_clippingAreaParent", upper);
        }

        /// <summary>Five procedural reels of three symbol places, and the reel set that darkens them on wins.</summary>
        static KK_ProceduralReelSet Reels(GameObject upper, List<GameObject> symbols, Material staticSymbols)
        {
            // Builds the 5 x 3 procedural reels from the symbol prefabs, then sets the reel set's
            // static material, its darkened colour and its win-event delay.
            KK_ProceduralReelSet reelSet = ProceduralReels<KK_ProceduralReelSet>(upper, symbols);
            Engine.Set(reelSet, "_staticMaterial", staticSymbols);
            // Grey is the colour used for darkening on wins, and win events wait 0.2 seconds.
            Engine.Set(reelSet, "_darkenedColour", Color.grey);
            Engine.Set(reelSet, "_delayForWinEvents", 0.2f);
            reelSet.gameObject.SetActive(true);
            return reelSet;
        }

        /// <summary>Ten win lines; a shown line brings out its marker beside the reels.</summary>
        static void WinLines(GameObject upper)
        {
            GameObject lines = Child(upper, "WinLines");
            // Line ids run from 1 to 10, not from 0, and both the object names and the _winLineID
            // values use them.
            for (int i = 1; i <= 10; i++)
            {
                // For i = 3 this builds WinLines/WinLine3/Line3, and Marker3 sits directly under
                // WinLines, hidden, rather than under its win line.
                GameObject winLine = Child(lines, "WinLine" + i);
                IGB_WinLine line = winLine.AddComponent<IGB_WinLine>();
                GameObject shown = Child(winLine, "Line" + i);
                // The marker is passed to the handler on the shown line, so the handler on Line i
                // holds Marker i.
                Engine.Set(shown.AddComponent<Win_Line_Handler>(), "_winLineMarker", Child(lines, "Marker" + i, false));
                Engine.Set(line, "_winLineID", i);
                Engine.Set(line, "_winLine", shown);
            }
        }

        /// <summary>The free-spin kites, bet-lines cover and counter (each with an Animator), and the sky they redden.</summary>
        static KK_FreeSpinChanges FreeSpins(GameObject upper)
        {
            GameObject freeSpins = Child(upper, "FreeSpins");
            KK_FreeSpinChanges changes = freeSpins.AddComponent<KK_FreeSpinChanges>();
            // Each part name is appended to "_freeSpins" to build a field name, for example
            // "_freeSpinsLeftKite", so these names must match the component's fields exactly.
            foreach (string part in new[] { "LeftKite", "RightKite", "BetLinesCover", "Count" })
            {
                // Every part starts hidden and gets its own Animator.
                GameObject partObject = Child(freeSpins, part, false);
                partObject.AddComponent<Animator>();
                Engine.Set(changes, "_freeSpins" + part, partObject);
            }
            // The Count part is found again by name because the loop did not keep its object.
            GameObject count = freeSpins.transform.Find("Count").gameObject;
            // The counter lives on Count and writes into a FreeSpinsLeft text under it.
            Engine.Set(count.AddComponent<KK_FreeSpinCounter>(), "_freeSpinsCountText", Text(count, "FreeSpinsLeft", ""));
            Engine.Set(changes, "_backgroundSky", Sprite(upper, "Sky"));
            Engine.Set(changes, "_backgroundCoverSky", Sprite(upper, "CoverSky"));
            // The sky uses white normally and red as the free-spin colour.
            Engine.Set(changes, "_originalSky", Color.white);
            Engine.Set(changes, "_redSky", Color.red);
            return changes;
        }

        /// <summary>
        /// Autospin: the button, and the fan of 10/20/25/50 spin counts with the loss limits (the
        /// lanterns) and the win limits around the start button.
        /// </summary>
        static void Autospin(GameObject buttons, KAKA_IdleSounds idleSounds)
        {
            GameObject panelObject = Child(buttons, "AutospinPanel");
            KK_AutospinPanel panel = panelObject.AddComponent<KK_AutospinPanel>();
            GameObject fan = Child(panelObject, "AutospinFan");
            // The fan's Animator enters "Open" each time the fan is shown, which KK_AutospinFanOpen
            // reports to the panel. Nothing plays a closing state: the fan is hidden when shut.
            Animator fanAnimator = fan.AddComponent<Animator>();
            // One "Open" state of 0.5 seconds, which is also the default state, so the Animator
            // enters it whenever the fan becomes active.
            AnimatorSetup.State(fanAnimator, "Open", 0.5f);
            AnimatorSetup.Default(fanAnimator, "Open");
            KK_AutospinFanOpen open = ScriptableObject.CreateInstance<KK_AutospinFanOpen>();
            // The behaviour attached to the Open state is set to report an open fan.
            open.isOpen = true;
            AnimatorSetup.Behaviour(fanAnimator, "Open", open);
            // These three panel fields are public and are assigned directly; the rest are set by
            // name.
            panel._lossLimitValue = Text(fan, "LossLimit", "");
            panel._maxWinValue = Text(fan, "WinLimit", "");
            panel._autospinCountText = Text(buttons, "AutospinCount", "");
            Engine.Set(panel, "_autoPlayPanel", fan);
            // The autospin count text is given two positions: AutospinCountShown as its original
            // location and AutospinCountHidden as its off-screen spot.
            Engine.Set(panel, "_originalCountLocation", Child(buttons, "AutospinCountShown").transform);
            Engine.Set(panel, "_offScreen", Child(buttons, "AutospinCountHidden").transform);
            List<IGB_AutospinLimitsButton> limits = new List<IGB_AutospinLimitsButton>();
            foreach (string limit in new[] { "LossUp", "LossDown", "WinUp", "WinDown" })
            {
                // Each lambda captures this iteration's limit, because a foreach variable is a
                // fresh variable on every pass.
                Action<IGB_AutospinLimitsButton> setUp = b =>
                {
                    b._autoPanelScript = panel;
                    // For "LossDown" the button gets _lossLimit true and _increase false; for
                    // "WinUp" it gets false and true.
                    b._lossLimit = limit.StartsWith("Loss");
                    b._increase = limit.EndsWith("Up");
                };
                // Loss buttons are KK_LimitsButton and win buttons are KAKA_MaxWinButton, both
                // cast to their common limits-button base so they fit one list.
                IGB_AutospinLimitsButton button = limit.StartsWith("Loss") ? (IGB_AutospinLimitsButton)Button<KK_LimitsButton>(fan, limit, setUp) : Button<KAKA_MaxWinButton>(fan, limit, setUp);
                // The field name is "_" followed by the limit with a lower-case first letter, so
                // "WinUp" is stored in "_winUp".
                Engine.Set(panel, "_" + char.ToLower(limit[0]) + limit.Substring(1), button);
                limits.Add(button);
            }
            Engine.Set(panel, "_limitButtons", limits);
            GameObject counts = Child(fan, "SpinCounts");
            IGB_GroupButtonParent group = counts.AddComponent<IGB_GroupButtonParent>();
            List<IGB_AutospinSelectButton> selection = new List<IGB_AutospinSelectButton>();
            // Four count buttons, added in this order, so list index 0 is the 10-spin button.
            foreach (int spins in new[] { 10, 20, 25, 50 })
            {
                // The lambda captures spins from the foreach, so each button keeps its own count.
                IGB_AutospinSelectButton count = Button<IGB_AutospinSelectButton>(counts, "Spins" + spins, b => b.spinsNumber = spins);
                // Field names are built from the count, for example "_25Spins" and
                // "_25StartRotation"; every count gets a start rotation of 90.
                Engine.Set(panel, "_" + spins + "Spins", count.gameObject);
                Engine.Set(panel, "_" + spins + "StartRotation", 90f);
                selection.Add(count);
            }
            panel.countSelectionButtonGroup = group;
            // The same list object is set as both the selection buttons and the autospin buttons,
            // so the panel reaches one list through both fields.
            Engine.Set(panel, "_selectionButtons", selection);
            Engine.Set(panel, "_autospinButtons", selection);
            // Default id 0 selects the first button added, the 10-spin one.
            Engine.Set(panel, "_defaultSelectedButtonID", 0);
            Engine.Set(panel, "_openDuration", 0.5f);
            Engine.Set(panel, "_closeDuration", 0.5f);
            Button<IGB_StartAutospinButton>(fan, "StartAutospin");
            // The main-bar button that opens the fan shares the idle sounds passed in from Build.
            Button<KK_AutospinPanelButton>(buttons, "Autospin", b => Engine.Set(b, "_idleSounds", idleSounds));
        }

        /// <summary>Exit: the button and the stay/leave panel it opens, with the panel's Animator.</summary>
        static void Exit(GameObject buttons, KAKA_IdleSounds idleSounds)
        {
            // The panel starts hidden, and its handler drives the Animator on the same object.
            GameObject panel = Child(buttons, "ExitPanel", false);
            Engine.Set(panel.AddComponent<ExitScreenHandler>(), "_exitPanelAnimator", panel.AddComponent<Animator>());
            KK_StayInGame stay = Button<KK_StayInGame>(panel, "Stay", b => Engine.Set(b, "_stayAnimationTime", 0.5f));
            KK_LeaveButton leave = Button<KK_LeaveButton>(panel, "Leave", b => Engine.Set(b, "_exitAnimationTime", 0.5f));
            // Stay and leave each hold the other, so these links are set only after both buttons
            // exist.
            Engine.Set(stay, "_leaveButton", leave);
            Engine.Set(leave, "_stayButton", stay);
            TextMesh text = Text(panel, "Text", "");
            // The exit button gets the panel it opens, the panel's text and the shared idle
            // sounds; the field names are used exactly as written, one of them without a leading
            // underscore.
            Button<KAKA_ExitButton>(buttons, "Exit", b =>
            {
                Engine.Set(b, "_exitPanel", panel);
                Engine.Set(b, "ExitText", text);
                Engine.Set(b, "_idleSounds", idleSounds);
            });
        }

        /// <summary>
        /// The paytable screen: the wins page, the Fly Katcher page (its fly flies to the
        /// magnifier) and the Fight Klub page, a lantern button for each page and for the next
        /// and previous page, the close button, and the button on the main screen that opens it.
        /// </summary>
        static void Paytable(GameObject buttons, GameObject main, KAKA_IdleSounds idleSounds)
        {
            GameObject screen = Root("PaytableScreen", false);
            // The page-change sound component also keeps the page list and is later given to the
            // close button.
            KAKA_PaytableChangePageSound paytable = screen.AddComponent<KAKA_PaytableChangePageSound>();
            screen.AddComponent<IGB_PaytableMinigamePageLoad>();
            KK_PaytableDataLoader loader = screen.AddComponent<KK_PaytableDataLoader>();
            List<IGB_Page> pages = new List<IGB_Page>();
            List<TextMesh> contents = new List<TextMesh>();
            string[] titles = { "Wins", "Fly Katcher", "Fight Klub" };
            for (int i = 0; i < titles.Length; i++)
            {
                // Spaces are removed from the title for object names, so "Fly Katcher" gives
                // FlyKatcherPage and FlyKatcherTab while the page keeps the spaced title.
                string name = titles[i].Replace(" ", "");
                GameObject pageObject = Child(screen, name + "Page");
                IGB_Page page = pageObject.AddComponent<IGB_Page>();
                TextMesh content = Text(pageObject, "Content", "");
                contents.Add(content);
                Engine.Set(page, "_titles", titles[i]);
                Engine.Set(page, "_pages", new[] { content.gameObject });
                pages.Add(page);
                // The loop index is copied because a for variable is one variable shared by all
                // iterations; without the copy, a lambda that ran after the loop would read 3.
                int number = i;
                KK_PaytableButton tab = Button<KK_PaytableButton>(screen, name + "Tab", b => Engine.Set(b, "_pageNumber", number));
                GameObject highlight = Child(pageObject, "Highlight", false);
                // The highlight starts hidden and is given the tab's Active child, which Button
                // builds as one of its phase children.
                Engine.Set(highlight.AddComponent<KK_PaytableHighlightButton>(), "_active", tab.transform.Find("Active").gameObject);
                Engine.Set(page, "_highlight", highlight);
            }
            Engine.Set(paytable, "_pages", pages);

            // Wins: the pays of the card symbols (indexed by symbol id) and the free spins.
            Symbols[] wins = Enumerable.Range(0, 7).Select(i => new Symbols(i == 0 ? "Any" : SymbolNames[i - 1])).ToArray();
            // The loop starts at 1, so the "Any" entry gets no text; for i = 1 the text is named
            // "Pays" plus the first symbol name.
            for (int i = 1; i < wins.Length; i++)
            {
                wins[i]._symbolText = Text(contents[0].gameObject, "Pays" + wins[i]._symbolNames, "");
            }
            Engine.Set(loader, "_paytableSymbolWins", wins);
            // The range 3, 4, 5 makes the texts FreeSpins3, FreeSpins4 and FreeSpins5 on the Wins
            // page.
            Engine.Set(loader, "_freeSpinsRewardsText", Enumerable.Range(3, 3).Select(n => Text(contents[0].gameObject, "FreeSpins" + n, "")).ToArray());
            List<MinigameFieldsList> minigames = new List<MinigameFieldsList>();
            foreach (string field in new[] { "KarateKash_FlyKatcher_Paytable", "KarateKash_FightKlub_Paytable" })
            {
                // Before each add, the list count picks the page: 0 + 1 selects contents[1], the
                // Fly Katcher page, and 1 + 1 selects contents[2], Fight Klub. The field array
                // must therefore follow the title order.
                MinigameField minigame = new MinigameField { _paytableMinigameWins = contents[minigames.Count + 1], _minigameFieldName = field };
                minigames.Add(new MinigameFieldsList { _minigameName = field, _minigameFieldsList = new List<MinigameField> { minigame } });
            }
            Engine.Set(loader, "_minigamePaytables", minigames);

            // The Fly Katcher page's content object also holds the page's fly sound and the
            // instruction fly.
            GameObject flyPage = contents[1].gameObject;
            flyPage.AddComponent<KAKA_PaytableFlySound>();
            KK_Paytable_FlyKatcherPage flyKatcherPage = flyPage.AddComponent<KK_Paytable_FlyKatcherPage>();
            KK_InstructionFly fly = Child(flyPage, "InstructionFly").AddComponent<KK_InstructionFly>();
            // The instruction fly circles the PageFlyZone point, and its one hat starts hidden.
            Engine.Set(fly, "_middlePoint", Child(flyPage, "PageFlyZone").transform);
            Engine.Set(fly, "_hats", new[] { Child(fly.gameObject, "Hat", false) });
            Engine.Set(flyKatcherPage, "_fly", fly);
            Engine.Set(flyKatcherPage, "_spinner", Child(flyPage, "PageMagnifier"));
            // The magnifier text starts as "x?", and the timer limit and the magnify time are both
            // one second.
            Engine.Set(flyKatcherPage, "_text", new[] { Text(flyPage, "MagnifierText", "x?") });
            Engine.Set(flyKatcherPage, "_timerLimit", 1f);
            Engine.Set(flyKatcherPage, "_magnifyActive", 1f);

            // Page buttons go on the paytable screen itself, and the close and open buttons each
            // receive the main screen.
            PageButtons<KK_PaytableButton>(screen);
            ClosePaytable<KAKA_PaytableCloseButton>(screen, main, b => Engine.Set(b, "_changeSoundPaytable", paytable));
            ShowPaytable<KAKA_OpenPaytableButton>(buttons, main, screen, b => Engine.Set(b, "_idleSounds", idleSounds));
        }

        /// <summary>
        /// Fly Katcher: three flies (each one a button) buzzing about their zones, the chopstick
        /// hand that catches the picked one, the magnifier wheel of six multipliers, the bet panel
        /// and the win texts, and the end transition with its coins.
        /// </summary>
        static void FlyKatcher(GameObject screen)
        {
            // The halves must be named "Upper" and "Lower", because the stage handler finds them
            // by those names.
            GameObject upperHalf = Child(screen, "Upper");
            GameObject lowerHalf = Child(screen, "Lower");
            Child(upperHalf, "BonsaiTree");
            // The shadow is a second text that takes its parent text from the title.
            DropShadowText shadow = Text(upperHalf, "TitleShadow", "").gameObject.AddComponent<DropShadowText>();
            Engine.Set(shadow, "_parentText", Text(upperHalf, "Title", "FLY KATCHER"));
            Engine.Set(shadow, "_shadowText", shadow.GetComponent<TextMesh>());

            KK_FlyKatcher katcher = screen.AddComponent<KK_FlyKatcher>();
            Engine.Set(katcher, "_amountWonText", Text(lowerHalf, "AmountWon", ""));
            Engine.Set(katcher, "_wheelResultText", Text(lowerHalf, "WheelResult", ""));
            GameObject betPanel = Child(lowerHalf, "BetPanel");
            Engine.Set(katcher, "_betPanel", betPanel);
            Engine.Set(katcher, "_betText", Text(betPanel, "Bet", ""));
            // The prompt text gets a mesh renderer and an overflow resizer in addition to its text
            // mesh.
            GameObject katchAFly = Text(lowerHalf, "KatchAFly", "KATCH A FLY!").gameObject;
            katchAFly.AddComponent<MeshRenderer>();
            katchAFly.AddComponent<TextMeshOverflowResizer>();
            Engine.Set(katcher, "_katchAFly", katchAFly);

            GameObject magnifier = Child(upperHalf, "Magnifier");
            // The magnifier sits at x 3, the same spot as the MagnifySpot marker that the hand
            // moves to.
            magnifier.transform.position = new Vector3(3f, 0f, 0f);
            ProceduralSpinner wheel = magnifier.AddComponent<ProceduralSpinner>();
            // Six segments, each anchor point taking the rotation that Spinner passes in; the six
            // multiplier texts below match them one to one.
            Spinner(wheel, 6, rotation => new AnchorPoint { rotation = rotation });
            Engine.Set(katcher, "_magnifySpinner", wheel);
            Engine.Set(katcher, "_spinnerMultipliersText", Enumerable.Range(1, 6).Select(i => Text(magnifier, "Multiplier" + i, "")).ToArray());
            Engine.Set(katcher, "_overlayForSpinner", Sprite(upperHalf, "SpinnerOverlay"));

            // The end transition starts hidden and carries its own coin shower, which waits 0.2
            // seconds before playing.
            GameObject endTransition = Child(lowerHalf, "EndTransition", false);
            KK_FlyKatcher_EndTransition end = endTransition.AddComponent<KK_FlyKatcher_EndTransition>();
            Engine.Set(end, "_coinParticles", Coins(endTransition, "FlyKatcherCoins"));
            Engine.Set(end, "_waitBeforePlayingParticles", 0.2f);
            Engine.Set(katcher, "_endTransition", endTransition);
            Engine.Set(katcher, "_endTransitionDuration", 1.5f);
            Engine.Set(katcher, "_scalingTextDuration", 0.5f);
            Engine.Set(katcher, "_countDuration", 0.5f);
            Engine.Set(katcher, "_darkenDuration", 0.5f);
            Engine.Set(katcher, "_fadeDuration", 0.3f);

            GameObject hand = Child(upperHalf, "ChopstickHand");
            Hand_Controller handController = hand.AddComponent<Hand_Controller>();
            GameObject chopstick = Child(hand, "Chopstick");
            Engine.Set(handController, "_chopstick", chopstick.transform);
            // The chopstick hand starts at (-6, -4) and the magnifier hand at (6, -4), on opposite
            // sides below the magnifier.
            Engine.Set(handController, "_origin", Marker(upperHalf, "HandOrigin", -6f, -4f));
            Engine.Set(handController, "_magnifySpot", Marker(upperHalf, "MagnifySpot", 3f, 0f));
            Engine.Set(handController, "_magnifyHand", Child(upperHalf, "MagnifierHand").transform);
            Engine.Set(handController, "_magnifyOrigin", Marker(upperHalf, "MagnifierHandOrigin", 6f, -4f));
            Engine.Set(handController, "_speed", 20f);
            Engine.Set(handController, "_flyDistance", 0.1f);
            Engine.Set(handController, "_chopstickTargetRotation", 20f);
            Engine.Set(handController, "_chopstickClosingDuration", 0.3f);
            Engine.Set(handController, "_moveToMagnifyDuration", 0.5f);
            Engine.Set(handController, "_waitBeforeSpinning", 0.2f);

            List<Fly_Controller> flies = new List<Fly_Controller>();
            List<Transform> middles = new List<Transform>(), zones = new List<Transform>(), origins = new List<Transform>();
            // Three flies, whose zones sit at x -4, -1.5 and 1 and y 1, and whose origins sit
            // higher at the same x and y 6.
            for (int i = 0; i < 3; i++)
            {
                zones.Add(Marker(upperHalf, "FlyZone" + (i + 1), -4f + 2.5f * i, 1f));
                origins.Add(Marker(upperHalf, "FlyOrigin" + (i + 1), -4f + 2.5f * i, 6f));
                GameObject middle = Child(upperHalf, "FlyMiddle" + (i + 1));
                middles.Add(middle.transform);
                // The byte copy is made per iteration, so each fly button keeps its own number
                // from 0 to 2.
                byte number = (byte)i;
                KK_FlyKatcher_SpinButton flyButton = Button<KK_FlyKatcher_SpinButton>(middle, "Fly" + (i + 1), b => Engine.Set(b, "_flyNumber", number));
                GameObject flyObject = flyButton.gameObject;
                // The fly is switched off while its controller is added and set up, and switched
                // back on at the end, so it becomes active again only with every field filled in.
                flyObject.SetActive(false);
                Fly_Controller fly = flyObject.AddComponent<Fly_Controller>();
                Engine.Set(fly, "_middlePoint", middle.transform);
                Engine.Set(fly, "_originalParent", middle.transform);
                // While caught, a fly belongs under the chopstick; its original parent, the middle
                // point, is where it returns.
                Engine.Set(fly, "_handPivotParent", chopstick.transform);
                Engine.Set(fly, "_magnifyObject", magnifier);
                Engine.Set(fly, "_hats", new[] { Child(flyObject, "Hat", false) });
                Engine.Set(fly, "_speed", 3f);
                flyObject.SetActive(true);
                flies.Add(fly);
            }
            // The hand controller and the minigame hold the same list object of flies.
            Engine.Set(handController, "_flys", flies);
            Engine.Set(katcher, "_handyHand", handController);
            Engine.Set(katcher, "_flys", flies);
            Engine.Set(katcher, "_flyMiddles", middles);
            Engine.Set(katcher, "_flyZones", zones);
            Engine.Set(katcher, "_middleOrigins", origins);
        }

        /// <summary>
        /// The kid and the jerk, on the skeleton stand-in: each is tapped through its click
        /// handler and stands at its origin until Fight Klub calls it to the middle.
        /// </summary>
        static void Characters()
        {
            // Both character handlers are added to this shared Characters object, while each body
            // carries only its collider, click handler, skeleton and renderer.
            GameObject characters = Root("Characters");
            foreach (string who in new[] { "Kid", "Jerk" })
            {
                GameObject body = Child(characters, who);
                body.AddComponent<BoxCollider2D>();
                IGB_Button tap = who == "Kid" ? (IGB_Button)body.AddComponent<KK_Kid_ClickHandler>() : body.AddComponent<KK_Jerk_ClickHandler>();
                MonoBehaviour handler = who == "Kid" ? (MonoBehaviour)characters.AddComponent<KK_Kid_CharacterHandler>() : characters.AddComponent<KK_Jerk_CharacterHandler>();
                // The field prefix is "_kid" or "_jerk", so the next lines set fields such as
                // "_kidSpine" and "_jerkRootObject".
                string field = "_" + who.ToLower();
                Engine.Set(handler, field + "Spine", body.AddComponent<SkeletonAnimation>());
                Engine.Set(handler, field + "SpineMeshRenderer", body.AddComponent<MeshRenderer>());
                Engine.Set(handler, field + "RootObject", body);
                Engine.Set(handler, field + "OriginTargetTransform", Child(characters, who + "Origin").transform);
                // The animation names are the names of the matching enum, in declaration order.
                Engine.Set(handler, field + "SpineAnimationNames", Enum.GetNames(who == "Kid" ? typeof(KidSpineAnimations) : typeof(JerkSpineAnimations)));
                // The kid stands on screen at x -7 and the jerk at x 7, both at y -3; off screen
                // they are at x ±20.
                Engine.Set(handler, "_onScreen", new Vector3(who == "Kid" ? -7f : 7f, -3f, 0f));
                Engine.Set(handler, "_offScreen", new Vector3(who == "Kid" ? -20f : 20f, -3f, 0f));
                Engine.Set(handler, field + "Button", tap);
            }
        }

        /// <summary>
        /// Fight Klub: five move wheels (three shown, two held back), the sensei and his fan, the
        /// speech bubble, the WHAM! of each hit, the texts and the end screen.
        /// </summary>
        static KK_FightKlub_Instructions FightKlub(GameObject screen)
        {
            GameObject upperHalf = Child(screen, "Upper");
            GameObject lowerHalf = Child(screen, "Lower");
            // The pivot starts hidden; the stage handler reaches it by the path "Upper/Wham" and
            // takes its sprite and title text.
            GameObject whamPivot = Child(upperHalf, "Wham", false);
            Sprite(whamPivot, "WhamBurst");
            Text(whamPivot, "FightKlubTitle", "FIGHT KLUB");

            KK_FightKlub fight = screen.AddComponent<KK_FightKlub>();
            // The amount-won text is also where every flying multiplier ends up.
            TextMesh amountWon = Text(lowerHalf, "AmountWon", "");
            Engine.Set(fight, "_amountWonText", amountWon);
            Engine.Set(fight, "_betText", Text(lowerHalf, "Bet", ""));
            Engine.Set(fight, "_spinsRemainingText", Text(lowerHalf, "SpinsRemaining", ""));
            Engine.Set(fight, "_fadedInSpinsTextColour", Color.white);
            GameObject animatedParts = Child(upperHalf, "EndScreen", false);
            Engine.Set(fight, "_animatedParts", animatedParts);
            Engine.Set(fight, "_endText", Text(animatedParts, "EndText", ""));
            Engine.Set(fight, "_endWonAmountText", Text(animatedParts, "EndWonAmount", ""));
            Engine.Set(fight, "_coinParticles", Coins(animatedParts, "FightKlubCoins"));
            GameObject sensei = Child(upperHalf, "Sensei");
            // The sensei starts at y 10, the same height as the SenseiOffScreen marker, and moves
            // to y 3 on screen.
            sensei.transform.position = new Vector3(0f, 10f, 0f);
            Engine.Set(fight, "_senseiObject", sensei);
            Engine.Set(fight, "_senseiAnimator", sensei.AddComponent<Animator>());
            Engine.Set(fight, "_senseiOnScreenPos", Marker(upperHalf, "SenseiOnScreen", 0f, 3f));
            Engine.Set(fight, "_senseiOffScreenPos", Marker(upperHalf, "SenseiOffScreen", 0f, 10f));
            Engine.Set(fight, "_scaleInDelay", 0.1f);
            Engine.Set(fight, "_countUpDuration", 0.5f);
            Engine.Set(fight, "_kidAndJerkWalkingSpeed", 5f);
            Engine.Set(fight, "_waitForAnimationTime", 3f);
            Engine.Set(fight, "_senseiMoveTime", 0.5f);

            // The speech bubble is a child of the sensei, pulses, and starts hidden under the
            // bubble manager.
            GameObject bubble = Text(sensei, "SpeechBubble", "PICK A MOVE!").gameObject;
            bubble.AddComponent<KK_SpeechTextPulser>();
            bubble.SetActive(false);
            Engine.Set(sensei.AddComponent<KK_SpeechBubbleManager>(), "_speechBubble", bubble);

            KK_FK_WhamHandler whamHandler = upperHalf.AddComponent<KK_FK_WhamHandler>();
            GameObject hit = Child(upperHalf, "Hit");
            Engine.Set(whamHandler, "_whamNULL", hit.transform);
            Engine.Set(whamHandler, "_whamSprite", Sprite(hit, "HitBurst"));
            // Marker names are capitalised, so "punch" gives the marker PunchHit in the field
            // "_punchPos"; all six markers sit at (0, -1).
            foreach (string move in new[] { "punch", "smash", "dragon", "fury", "spider", "lose" })
            {
                Engine.Set(whamHandler, "_" + move + "Pos", Marker(upperHalf, char.ToUpper(move[0]) + move.Substring(1) + "Hit", 0f, -1f));
            }
            // The five clips are named in the same "Type.field" form that Sounds uses; if the
            // sound pass reaches this array, it finds it non-empty and registers these clips
            // rather than replacing them.
            Engine.Set(whamHandler, "_punchSFXs", Enumerable.Range(1, 5).Select(i => new AudioClip { name = "KK_FK_WhamHandler._punchSFXs" + i, length = 1f }).ToArray());
            Engine.Set(whamHandler, "_visibleDuration", 0.5f);
            Engine.Set(whamHandler, "_fadeDuration", 0.3f);

            Transform offScreen = Marker(upperHalf, "WheelOffScreen", 0f, -12f);
            Transform middle = Marker(upperHalf, "WheelMiddle", 0f, 0f);
            // Three slots at x -4, 0 and 4, all at y -2.
            Transform[] onScreen = Enumerable.Range(0, 3).Select(i => Marker(upperHalf, "WheelSlot" + (i + 1), -4f + 4f * i, -2f)).ToArray();
            List<KK_FightKlubPick> picks = new List<KK_FightKlubPick>();
            List<TextMesh> multipliers = new List<TextMesh>();
            // The loop runs once per MoveWheels row, which gives five wheels.
            for (int i = 0; i < MoveWheels.Length; i++)
            {
                byte id = (byte)i;
                // Each move starts hidden and is switched on only after its pick is fully set up.
                GameObject move = Child(upperHalf, "Move" + (i + 1), false);
                GameObject spinnerObject = Child(move, "Wheel");
                ProceduralSpinner spinner = spinnerObject.AddComponent<ProceduralSpinner>();
                // Twelve segments, one for each entry of a MoveWheels row.
                Spinner(spinner, 12, rotation => new AnchorPoint { rotation = rotation });
                GameObject flash = Child(spinnerObject, "WinningFlash", false);
                Engine.Set(flash.AddComponent<WinningFlash>(), "_flashingSprite", flash.AddComponent<SpriteRenderer>());
                Engine.Set(flash.GetComponent<WinningFlash>(), "_speed", 2f);
                GameObject multiplier = Child(move, "Multiplier");
                multipliers.Add(multiplier.AddComponent<TextMesh>());
                KK_FK_MultiplierHandler flying = multiplier.AddComponent<KK_FK_MultiplierHandler>();
                Engine.Set(flying, "_originalParent", move.transform);
                // A won multiplier flies from its move past the sensei to the amount-won text.
                Engine.Set(flying, "_targetTransform", amountWon.transform);
                Engine.Set(flying, "_aboveFanTransform", sensei.transform);
                Engine.Set(flying, "_scaleDuration", 0.3f);
                Engine.Set(flying, "_movementDuration", 0.3f);
                Engine.Set(flying, "_waitAfterFanMove", 0.2f);

                move.AddComponent<BoxCollider2D>();
                KK_FightKlubPick pick = move.AddComponent<KK_FightKlubPick>();
                Engine.Set(pick, "_spriteActive", Text(move, "Active", "Move" + (i + 1)).gameObject);
                Engine.Set(pick, "_spriteInactive", Text(move, "Inactive", "Move" + (i + 1) + " (off)").gameObject);
                // A wheel can be picked only while no move is being fought.
                Engine.Set(pick, "_validStates", new List<GameState> { GameState.MINI_GAME });
                Engine.Set(pick, "_moveID", id);
                Engine.Set(pick, "_offScreenPos", offScreen);
                Engine.Set(pick, "_middlePos", middle);
                Engine.Set(pick, "_onScreenPos", onScreen);
                Engine.Set(pick, "_spinner", spinner);
                // ToArray runs at once, so the loop variable is read during this pass. Row 0, for
                // example, gives winning ids 0-2, 4-8, 10 and 11, and losing ids 3 and 9.
                Engine.Set(pick, "_winningIDs", Enumerable.Range(0, 12).Where(s => MoveWheels[i][s] == 0).ToArray());
                Engine.Set(pick, "_losingIDs", Enumerable.Range(0, 12).Where(s => MoveWheels[i][s] == 1).ToArray());
                // The same flash object is repeated twelve times, so every segment refers to that
                // one flash.
                Engine.Set(pick, "_winningFlash", Enumerable.Repeat(flash, 12).ToArray());
                Engine.Set(pick, "_multiplier", flying);
                // The win animation is picked by wheel index: wheel 0 is the front punch and wheel
                // 4 the crane kick; a sixth MoveWheels row would index past this five-entry array.
                Engine.Set(pick, "_winAnimation", new[] { KidSpineAnimations.FRONT_PUNCH, KidSpineAnimations.FRONT_KICK, KidSpineAnimations.UPPERCUT, KidSpineAnimations.FLYING_KICK, KidSpineAnimations.CRANE_KICK }[i]);
                Engine.Set(pick, "_loseAnimation", KidSpineAnimations.FALL);
                Engine.Set(pick, "_winWait", 0.3f);
                Engine.Set(pick, "_loseWait", 0.3f);
                Engine.Set(pick, "_scaleInDuration", 0.2f);
                Engine.Set(pick, "_scaleOutDuration", 0.2f);
                Engine.Set(pick, "_moveToMiddleDuration", 0.3f);
                Engine.Set(pick, "_colourFadeDuration", 0.3f);
                move.SetActive(true);
                picks.Add(pick);
            }
            Engine.Set(fight, "_moveWheels", picks);
            Engine.Set(fight, "_multiplierText", multipliers);

            // The help: its page cycles the five wheels with their multipliers; the info button
            // opens it again.
            KK_FightKlub_Instructions info = InfoPanel<KK_FightKlub_Instructions>(lowerHalf, "FightKlubInfo", "Pick a move: win the fight to add its multiplier x bet. Three moves.");
            // The Page child comes from InfoPanel, and the wheel help is built on it.
            GameObject page = info.transform.Find("Page").gameObject;
            KK_InstructionPanelWheel wheelHelp = page.AddComponent<KK_InstructionPanelWheel>();
            Engine.Set(wheelHelp, "_multiplierText", Text(page, "WheelMultiplier", ""));
            // Twelve segment sprites, one for each wheel segment.
            Engine.Set(wheelHelp, "_segments", Enumerable.Range(1, 12).Select(s => Sprite(page, "Segment" + s)).ToArray());
            Engine.Set(wheelHelp, "_moveText", Sprite(page, "MoveName"));
            Engine.Set(wheelHelp, "_moveTextOptions", new Sprite[5]);
            Engine.Set(wheelHelp, "_delayBetweenChange", 1f);
            // The panel and its info button point at each other; the button also keeps the page.
            Engine.Set(info, "_infoButton", Button<KK_FK_FixInfoButton>(lowerHalf, "FightKlubInfoButton", b =>
            {
                Engine.Set(b, "_instructionPanel", info);
                Engine.Set(b, "_infoPage", page);
            }));
            return info;
        }

        /// <summary>
        /// Big wins: a banner a stage (0 jackpot, 1 any, 2 small, 3 medium, 4 large) that the
        /// listener fills with one flying word a word of the message and the amount, the coin
        /// showers, and the collider that dismisses the presentation.
        /// </summary>
        static void BigWins(KK_FreeSpinChanges freeSpins, KK_BigWin_PresentationMessage presentation)
        {
            GameObject bigWins = Root("BigWins");
            KK_BigWinListener listener = bigWins.AddComponent<KK_BigWinListener>();
            // The array order gives the stage numbers: 0 jackpot, 1 any, 2 small, 3 medium, 4
            // large; each banner starts hidden.
            Engine.Set(listener, "_bigWins", new[] { "JackpotWin", "AnyWin", "SmallWin", "MediumWin", "LargeWin" }.Select(n => Child(bigWins, n, false)).ToArray());
            Engine.Set(listener, "_freeSpinChanges", freeSpins);
            Engine.Set(listener, "_presentationObject", presentation);
            // Three hidden coin showers, BigWinCoins1 to BigWinCoins3, are given to the listener
            // as its pooled particles.
            Engine.Set(listener, "_pooledParticles", Enumerable.Range(1, 3).Select(i => Coins(bigWins, "BigWinCoins" + i)).ToArray());
            // The dismiss object gets a collider and the dismiss component on the same object.
            Child(bigWins, "DismissBigWin").AddComponent<BoxCollider2D>().gameObject.AddComponent<KK_DismissBigWin>();
        }

        /// <summary>A shower of three falling coins, asleep until a win starts it.</summary>
        static KK_ObjectPooledParticles Coins(GameObject parent, string name)
        {
            GameObject shower = Child(parent, name, false);
            KK_ObjectPooledParticles particles = shower.AddComponent<KK_ObjectPooledParticles>();
            // The prefab is found by path, so Coins must run after Build has created Prefabs/Coin.
            Engine.Set(particles, "_prefab", new[] { Engine.Find("Prefabs/Coin") });
            // The pool holds three copies of the coin.
            Engine.Set(particles, "_poolSize", 3);
            return particles;
        }

        /// <summary>
        /// The dev tools (demo and testing mode only): their show/hide button, the forced reel
        /// result, the forced Fight Klub outcome and the big-win menu.
        /// </summary>
        static void DevTools()
        {
            GameObject dev = Root("Dev");
            GameObject tools = Child(dev, "DevTools");
            // The show/hide button is created under Dev, next to the tools it toggles, not inside
            // them.
            Button<ShowHideDevTools>(dev, "DevToolsButton", b => Engine.Set(b, "_devTools", tools));
            ForceResults(tools, 2);
            // The force button writes into the text mesh of its own Active child.
            Button<KK_FightKlub_Force>(tools, "ForceFightKlub", b => Engine.Set(b, "_textMesh", b.transform.Find("Active").GetComponent<TextMesh>()));
            GameObject menu = Text(tools, "ForceBigWin", "Force Big Win").gameObject;
            menu.AddComponent<BoxCollider2D>();
            ForceBigWinsDropDown dropDown = menu.AddComponent<ForceBigWinsDropDown>();
            List<GameObject> forces = new List<GameObject>();
            foreach (BigWinStages stage in new[] { BigWinStages.JACKPOT_WIN, BigWinStages.ANY_WIN, BigWinStages.SMALL_WIN, BigWinStages.MEDIUM_WIN, BigWinStages.LARGE_WIN })
            {
                // "JACKPOT_WIN" splits to "JACKPOT", which becomes "J" plus "ackpot", giving
                // ForceJackpot; ANY_WIN gives ForceAny.
                string name = "Force" + stage.ToString().Split('_')[0][0] + stage.ToString().Split('_')[0].Substring(1).ToLower();
                GameObject force = Text(tools, name, name).gameObject;
                force.AddComponent<BoxCollider2D>();
                Engine.Set(force.AddComponent<ForceBigWins>(), "_stage", stage);
                // Each force option starts hidden, and the drop-down holds all five in stage
                // order.
                force.SetActive(false);
                forces.Add(force);
            }
            Engine.Set(dropDown, "_forces", forces);
            dev.AddComponent<KAKA_AppPauseFix>();
        }

        /// <summary>
        /// Every sound field of the game's components gets a silent clip of a second (every clip
        /// array of the game one clip), and every clip is registered with the sound manager: the
        /// game plays, fades and stops its clips by reference, and a null or unregistered clip
        /// stops a job.
        /// </summary>
        static void Sounds(IGB_SoundManager sound)
        {
            // Clips are keyed by name, so each name yields one clip, which every field with that
            // name shares.
            Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
            // Returns the existing clip for a name, or creates a one-second clip, stores it and
            // returns it in one assignment expression.
            Func<string, AudioClip> clip = name => clips.TryGetValue(name, out AudioClip c) ? c : clips[name] = new AudioClip { name = name, length = 1f };
            foreach (GameObject root in Engine.Roots)
            {
                // Passing true includes inactive objects, which matters because many parts here
                // start hidden; the assembly filter keeps only the game's own components.
                foreach (Component component in root.GetComponentsInChildren<Component>(true).Where(c => c.GetType().Assembly == typeof(IG_MainGame).Assembly))
                {
                    // Walks from the component's type up to MonoBehaviour, because GetFields on a
                    // derived type does not return its bases' private fields. DeclaredOnly makes
                    // each level list only its own fields, so no field is visited twice.
                    for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // A field is named after the type that declares it, so an inherited
                            // field gets the same name, and therefore the same clip, on every
                            // subclass.
                            string name = type.Name + "." + field.Name;
                            // Only single-clip fields that are still null are filled.
                            if (field.FieldType == typeof(AudioClip) && field.GetValue(component) == null)
                            {
                                field.SetValue(component, clip(name));
                            }
                            else if (field.FieldType == typeof(AudioClip[]) && type.Namespace == typeof(KK_FlyKatcher).Namespace)
                            {
                                AudioClip[] set = (AudioClip[])field.GetValue(component);
                                // A null or empty array is replaced by a one-element array holding
                                // the clip for this field's name.
                                if (set == null || set.Length == 0)
                                {
                                    field.SetValue(component, new[] { clip(name) });
                                }
                                else
                                {
                                    // A filled array keeps its clips, and each is registered under
                                    // its own name, replacing any clip already stored under that
                                    // name.
                                    foreach (AudioClip given in set)
                                    {
                                        clips[given.name] = given;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The manager gets one mixed clip per distinct name, each carrying that clip's name
            // and the clip itself.
            Engine.Set(sound, "_audioClips", clips.Values.Select(c => new MixedAudioClip { name = c.name, clip = c }).ToList());
        }
    }
}
