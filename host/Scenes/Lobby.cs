/*
 * Runs eight platform jobs in a fixed order and prints a one-line summary of each. StartUp
 * initialises LobbyClient, whose static money, player, settings, cards and game objects the later
 * jobs read and change. So the jobs depend on running after it, and in this order. The money and
 * login jobs feed fake reply fields through LORVARENNetworker's dummy setters and read them back.
 * The push and tracking jobs watch Engine.LastRequest for requests sent. Reply and Logged wait for
 * real network replies with real-time sleeps between frames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// The platform layer at src/'s root, which the lobby app and the games share. The scene creates
    /// its components (LobbyClient, LORVARENNetworker, PushNotifications, Tracking, VibrateTest,
    /// ScrollRectSnap, QuadSizer), calls each job once on its own input and prints the result as
    /// "job N name: ...". Every server address sits under --server URL (else under
    /// LORVARENGameAttributes.serverBaseURL); push and tracking reach it.
    /// </summary>
    public static class Lobby
    {
        /// <summary>
        /// The order matters: the first job sets the server address and creates LobbyClient, which
        /// every later job uses.
        /// </summary>
        public static void Build(Session session)
        {
            Print(1, "start-up", StartUp(session));
            Print(2, "money", Money());
            Print(3, "player data", PlayerData());
            Print(4, "login replies", LoginReplies());
            Print(5, "push notifications", Push());
            Print(6, "tracking", Track());
            Print(7, "vibrate", Vibration());
            Print(8, "scroll snap and quad", ScrollAndQuad());
        }

        static void Print(int job, string name, string result)
        {
            // Prints, for example, "job 2 money: ...".
            Console.WriteLine("job " + job + " " + name + ": " + result);
        }

        /// <summary>game_data.txt, the lobby client with its brand, the URL registry and the networker.</summary>
        static string StartUp(Session session)
        {
            // The address is normalised to end in exactly one slash: "host//" and "host" both
            // become "host/".
            if (session.Server != null)
            {
                LORVARENGameAttributes.serverBaseURL = session.Server.TrimEnd('/') + "/";
            }
            // Init runs after the base URL is set.
            LORVARENGameAttributes.Init();
            Engine.AddResource("game_build", new TextAsset("1"));
            LobbyClient client = new GameObject("LobbyClient").AddComponent<LobbyClient>();
            client.Initialize();
            // Without a server the game runs in demo mode.
            LobbyClient.game.bDemo = session.Server == null;
            ITGURLManager.Initialise();
            LORVARENBrand brand = LobbyClient.brand;
            // The networker is set up with the brand's own server address and an empty fourth
            // argument.
            LORVARENNetworker.Initialize(LORVARENGameAttributes.appName, LORVARENGameAttributes.serverVersionApp, brand.name, string.Empty, brand.server);
            return "app " + LORVARENGameAttributes.appName + " " + LORVARENGameAttributes.serverVersionApp + (LORVARENGameAttributes.isTestingMode ? " (testing)" : "")
                + ", brand " + brand.name + " (support " + brand.support.longNumber + ", sms " + brand.support.shortNumber + ")"
                + ", client " + Engine.Get<string>(client, "clientName") + ", build " + Engine.Get<string>(client, "gameBuildNumber")
                + ", server " + brand.server + ", utils " + Engine.Get<string>(client, "utilsURL")
                + ", tracking " + ITGURLManager.GetURL("CALLBACK_ADVERTISING_TRACKING");
        }

        /// <summary>An amount per currency, token replacement, banking flags and book-keeping from a reply field.</summary>
        static string Money()
        {
            LORVARENMoney money = LobbyClient.money;
            List<string> amounts = new List<string>();
            // Each currency is formatted with the same 1999 amount. Currency 101 is then restored,
            // so every amount after the loop uses it.
            foreach (int currency in new[] { 101, 102, 103, 104 })
            {
                money.SetCurrency(currency);
                amounts.Add(money.MoneyAmount(1999));
            }
            money.SetCurrency(101);
            string tokens = money.TextWithReplacedTokens("{curr}10 or $20; {euro}5 <5 {pound}5 #5 {dollar}5");
            // Bits 1, 5, 11 and 17 are set; Flags later lists whichever bool fields came out true.
            money.bankingPermissions.SetupFromFlags((1 << 1) | (1 << 5) | (1 << 11) | (1 << 17));
            money.bankingUIFlags.SetupFromFlags((1L << 1) | (1L << 19));
            // The reply packet is cleared first, so BookKeeping is the only field Read sees.
            LORVARENNetworker.ClearResponsePacket();
            // Two 4-byte big-endian values, 2500 and then 300.
            LORVARENNetworker.SetDummyByteArray("BookKeeping", BigEndian(2500, 300));
            LobbyClient.bookKeeping.Read(LORVARENNetworker.GetField("BookKeeping"));
            return string.Join(" ", amounts) + ", £1.50 as " + money.MoneyAmount(150) + "; tokens \"" + tokens + "\""
                + "; permissions " + Flags(money.bankingPermissions) + "; web forms " + Flags(money.bankingUIFlags)
                + "; book-keeping cash " + money.MoneyAmount(LobbyClient.bookKeeping.cashCredit) + " bonus " + money.MoneyAmount(LobbyClient.bookKeeping.bonusCredit);
        }

        /// <summary>Credentials saved and loaded, account ID, cards, limits, countries, the starting VIP level.</summary>
        static string PlayerData()
        {
            LORVARENPlayer player = LobbyClient.player;
            LORVARENPlayerSettings settings = LobbyClient.settings;
            settings.username = "player1";
            settings.passCode = "1234";
            // The three save calls come before a fresh object loads them, so the result shows a
            // round trip through storage rather than the same object.
            settings.SaveSettings();
            settings.SaveUsername();
            settings.SavePasscode();
            LORVARENPlayerSettings loaded = new LORVARENPlayerSettings();
            loaded.LoadSettings();
            loaded.LoadUsername();
            loaded.LoadPasscode();
            player.accountID.Value = "A1001";

            LORVARENCardCollection cards = LobbyClient.cards;
            // Two cards are allocated. Each comma-separated list gives one value per card, in card
            // order.
            cards.AllocateCards(2);
            cards.PopulateCards("C1,C2", "************1111,************2222", "", "A Player,A Player", "0327,1130", "", "Visa,Mastercard", "Visa,Mastercard,Maestro");
            // Indexes start at zero, so this selects the second card; the summary adds 1 and
            // prints "card 2".
            cards.SelectCard(1);
            LORVARENCard card = cards.cards[cards.selectedCard];

            LORVARENResponsibleGambling limits = player.responsibleGambling;
            // The limits are checked before and after being set, to show the change.
            bool before = limits.LimitsExist();
            limits.maxDeposit = 10000;
            limits.nDays = 7;
            limits.UpdateLastDate("2024-01-31");

            // Entries are "name,prefix" separated by ";"; index 1 selects the second entry.
            player.countryList.MakeCountryList("United Kingdom,44;Ireland,353;");
            player.countryList.crtCountryIndex = 1;

            return "saved and loaded " + loaded.username + "/" + loaded.passCode + " (keep passcode " + loaded.bSavePasscode + ")"
                + "; account " + player.accountID.Value + " stored " + player.accountID.StoredValue + " changed " + player.accountID.ChangedAtLeastOnce
                + "; card " + (cards.selectedCard + 1) + " of " + cards.count + " " + cards.crtCard.cardID + " " + card.maskedNo + " " + card.brandName
                + " expires " + card.expiryDate + " (card 1 " + cards.cards[0].expiryDate + "), brands " + cards.nBrands
                + "; deposit limit " + LobbyClient.money.MoneyAmount(limits.maxDeposit) + " in " + limits.nDays + " days, limits " + before + " -> " + limits.LimitsExist()
                + "; country " + player.countryList.Country().name + " +" + player.countryList.Country().prefix + " of " + player.countryList.nCountries
                + "; vip " + player.vip;
        }

        /// <summary>Each login-data parser on a reply filled the way demo mode fills one, then on a reply missing a field.</summary>
        static string LoginReplies()
        {
            LORVARENNetworker.ClearResponsePacket();
            LORVARENNetworker.SetDummyByte("FreeSpins", 5);
            LORVARENNetworker.SetDummyInt("FreeSpinBet", 20);
            LORVARENNetworker.SetDummyByte("FreeSpinLines", 20);
            LORVARENNetworker.SetDummyString("QuestForFireJackpot", "250000");
            // The int arrays are sent as 4 bytes each: 25, 60, 125 and 25 values counting up from
            // 1.
            LORVARENNetworker.SetDummyByteArray("QuestForFireEggsMultipliers", BigEndian(Enumerable.Range(1, 25).ToArray()));
            LORVARENNetworker.SetDummyByteArray("QuestForFireWheelMultipliers", BigEndian(Enumerable.Range(1, 60).ToArray()));
            LORVARENNetworker.SetDummyString("AlienFarmInvasionJackpot", "125000");
            LORVARENNetworker.SetDummyByteArray("AlienFarmInvasionTractorMultipliers", BigEndian(Enumerable.Range(1, 125).ToArray()));
            LORVARENNetworker.SetDummyByteArray("AlienFarmInvasionFreezeMultipliers", BigEndian(Enumerable.Range(1, 25).ToArray()));
            LORVARENNetworker.SetDummyByte("BingoForChristmas", 1);
            LORVARENNetworker.SetDummyByte("IsVegasVegasEnabled", 1);
            LORVARENNetworker.SetDummyString("VegasVegasJackpot", "50000");
            LORVARENNetworker.SetDummyInt("MinBet_VV", 10);
            LORVARENNetworker.SetDummyInt("MaxBet_VV", 500);

            SlotGameLoginData slot = new SlotGameLoginData();
            bool slotParsed = SlotGameLoginData.ParseSlotFields(slot);
            LORVARENGame game = LobbyClient.game;
            // The full parses are kept on the game object; the summary reports these, not the
            // later parses.
            game.questForFireLoginData = QuestForFireLoginData.ParseFields();
            game.alienFarmLoginData = AlienFarmLoginData.ParseFields();
            game.bingoLoginData = BingoLoginData.ParseFields();
            // Two fields are removed and those parsers run again, showing what they return when a
            // field is missing: null or a parsed object.
            LORVARENNetworker.the.responsePacket.GetDictionary().Remove("QuestForFireWheelMultipliers");
            LORVARENNetworker.the.responsePacket.GetDictionary().Remove("FreeSpinBet");
            QuestForFireLoginData noWheel = QuestForFireLoginData.ParseFields();
            AlienFarmLoginData noBet = AlienFarmLoginData.ParseFields();

            QuestForFireLoginData quest = game.questForFireLoginData;
            AlienFarmLoginData farm = game.alienFarmLoginData;
            BingoLoginData bingo = game.bingoLoginData;
            return "slot " + slotParsed + ": " + slot.freeSpins + " free spins at " + slot.freeSpinsBet + " on " + slot.freeSpinsLines + " lines"
                + "; QuestForFire jackpot " + quest.jackpot + ", egg[2,3] " + quest.eggMults[2, 3] + ", wheel[4,11] " + quest.wheelMults[4, 11]
                + "; AlienFarm jackpot " + farm.jackpot + ", tractor[4,24] " + farm.tractorMults[4, 24] + ", freezer[4,4] " + farm.freezerMults[4, 4]
                + "; Bingo christmas " + bingo.bingoChristmas + ", VegasVegas " + bingo.SlotVegasVegasIsEnabled + " jackpot " + bingo.SlotVegasVegasJackpot
                + " bets " + bingo.SlotVegasVegasMinBet + "-" + bingo.SlotVegasVegasMaxBet + ", CatAndMouse " + bingo.SlotCatAndMouseIsEnabled
                + "; without QuestForFireWheelMultipliers " + (noWheel == null ? "null" : "parsed") + ", without FreeSpinBet " + (noBet == null ? "null" : "parsed");
        }

        /// <summary>Setup waits for the connection, registers with GCM; the device's callbacks post, take a message, unregister.</summary>
        static string Push()
        {
            // IsSetup is reset so that Setup runs its full path again in this run.
            Engine.Set(typeof(PushNotifications), "IsSetup", false);
            PushNotifications.readyToLaunchLobby = false;
            GCM.registeredCallback = null;
            ConnectionChecker.bOnline = false;
            PushNotifications.Setup();
            Engine.Run(0.1f);
            // While offline, neither the lobby flag nor the registration callback should be set
            // after 0.1 s.
            bool waited = !PushNotifications.readyToLaunchLobby && GCM.registeredCallback == null;
            ConnectionChecker.bOnline = true;
            Engine.Run(0.1f);
            bool registering = PushNotifications.readyToLaunchLobby && GCM.registeredCallback != null;

            WWW before = Engine.LastRequest;
            // The callback's post is awaited until the log shows "Push Notification web response",
            // for at most 5 s.
            string posted = Logged(() => GCM.registeredCallback("reg-1"), "Push Notification web response");
            // A request counts as sent only when LastRequest is a different object from the one
            // seen before the call.
            string address = Engine.LastRequest == before ? "nothing" : Engine.LastRequest.url;
            string stored = PlayerPrefs.GetString("registrationID", null);
            Logged(() => GCM.messageCallback(new Dictionary<string, object> { { "openRegister", 1 } }));
            before = Engine.LastRequest;
            GCM.unregisteredCallback("reg-1");
            string unregistered = Engine.LastRequest == before ? "nothing sent" : Reply(Engine.LastRequest);
            // One more frame runs after the unregister reply.
            Engine.Step();
            return "waited offline " + waited + ", online registers with GCM " + registering
                + "; id reg-1 posted to " + address + ": " + Outcome(posted) + " (stored " + (stored ?? "null") + ")"
                + "; message openRegister=1: lobby state " + LobbyUI.lobbyState
                + "; unregistered via " + unregistered + " (stored " + (PlayerPrefs.GetString("registrationID", null) ?? "null") + ")";
        }

        /// <summary>AppsFlyer set up; events (one unique event sent twice); the advertising callback's request and reply.</summary>
        static string Track()
        {
            // Initialised is reset, so the event sent before Start shows how tracking behaves
            // before it is set up.
            Engine.Set(typeof(Tracking), "Initialised", false);
            string events = Logged(() =>
            {
                Tracking.TrackEvent("before_start");
                Tracking.Start();
                Tracking.TrackEvent("lobby_opened", new EventData("screen", "home"));
                Tracking.TrackUniqueEvent("first_deposit", new EventData("amount", "10"));
                Tracking.TrackUniqueEvent("first_deposit", new EventData("amount", "10"));
            });
            // The prefix "log: Attribution: event " is 24 characters long, so Substring(24) leaves
            // only what follows it on each event line.
            string sent = string.Join(", ", events.Split('\n').Where(l => l.StartsWith("log: Attribution: event ")).Select(l => l.Substring(24).Trim()));
            bool callbacks = UnityEngine.Object.FindObjectOfType<AppsFlyerTrackerCallbacks>() != null;
            WWW before = Engine.LastRequest;
            Tracking.SendCallbackAdvertisingTrackingEvent(CallbackAdvertisingStage.INIT);
            return "AppsFlyer callbacks object " + callbacks + "; events sent: " + sent
                + "; advertising id " + Tracking.googleAdvertisingID + ", callback " + (Engine.LastRequest == before ? "not sent" : Reply(Engine.LastRequest));
        }

        /// <summary>VibrateTest's buttons with vibration on and off: whether each reached the Android vibrator.</summary>
        static string Vibration()
        {
            VibrateTest buttons = new GameObject("VibrateTest").AddComponent<VibrateTest>();
            List<string> calls = new List<string>();
            // Two settings times three buttons gives six entries, for example "off PulseOneSecond
            // skips Android".
            foreach (bool on in new[] { false, true })
            {
                LobbyGameSettings.the.bVibrate = on;
                foreach (Action button in new Action[] { buttons.PulseOneSecond, buttons.StartVibrate, buttons.StopVibrate })
                {
                    // A button counts as having reached Android only if its log contains "Vibrate
                    // Exception".
                    calls.Add((on ? "on " : "off ") + button.Method.Name + (Logged(button).Contains("Vibrate Exception") ? " asks Android" : " skips Android"));
                }
            }
            return string.Join(", ", calls) + "; Pulse(0.5) " + Vibrate.Pulse(0.5f) + " (no vibrator off-device)";
        }

        /// <summary>A list of five bets snapped by ScrollRectSnap, and a quad sized to the camera.</summary>
        static string ScrollAndQuad()
        {
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            QuadSizer quad = new GameObject("Quad").AddComponent<QuadSizer>();
            // The quad's scale is read before the camera size changes; the summary labels this
            // reading "size 5".
            string sized = quad.transform.localScale + " at " + quad.transform.eulerAngles.z;
            camera.orthographicSize = 3;
            quad.Resize();

            GameObject list = new GameObject("BetList");
            // The list stays inactive while ScrollRectSnap and its cover, overlay and label are
            // wired, so it wakes with all of them set.
            list.SetActive(false);
            ScrollRectSnap snap = list.AddComponent<ScrollRectSnap>();
            ScrollRect scroll = list.GetComponent<ScrollRect>();
            GameObject content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(list.transform);
            scroll.content = (RectTransform)content.transform;
            string[] options = { "10p", "20p", "50p", "£1", "£2" };
            for (int i = 0; i < options.Length; i++)
            {
                // Options sit one unit apart going down: y = 0, -1, -2, -3, -4.
                SceneParts.Child(content, "Option" + i).transform.position = new Vector3(0, -i, 0);
            }
            Engine.Set(snap, "_selectorCover", SceneParts.Child(list, "Cover"));
            Engine.Set(snap, "_selectorOverlay", SceneParts.Child(list, "Overlay"));
            Engine.Set(snap, "_selectorText", SceneParts.Child(list, "Label").AddComponent<Text>());
            list.SetActive(true);
            bool? changed = null;
            snap.OnSelectionMade += c => changed = c;
            snap.RefreshScreens("Bet ", options, 1);
            Engine.Run(0.5f);
            string shown = "\"" + Engine.Find("BetList/Label").GetComponent<Text>().text + "\" at " + scroll.verticalNormalizedPosition;

            // A drag to 0.3 followed by a release, then 2 s of frames, lets the snap settle before
            // the result is read.
            scroll.verticalNormalizedPosition = 0.3f;
            snap.OnDrag();
            snap.OnDragEnd();
            Engine.Run(2f);
            return "refreshed at " + shown + "; dragged to 0.3 and released: at " + scroll.verticalNormalizedPosition.ToString("0.##") + ", selected " + snap.selected
                + " \"" + Engine.Find("BetList/Label").GetComponent<Text>().text + "\", OnSelectionMade(" + changed + "), overlay at y " + Engine.Find("BetList/Overlay").transform.position.y
                + "; quad " + sized + " for size 5, " + quad.transform.localScale + " for size 3";
        }

        static byte[] BigEndian(params int[] values)
        {
            // Each int becomes 4 bytes, most significant first. For example, 2500 = 0x000009C4
            // becomes 00 00 09 C4.
            return values.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();
        }

        /// <summary>The names of an object's bool fields that are true.</summary>
        static string Flags(object flags)
        {
            // Only public fields of type bool are checked.
            return string.Join(",", flags.GetType().GetFields().Where(f => f.FieldType == typeof(bool) && (bool)f.GetValue(flags)).Select(f => f.Name));
        }

        static string Outcome(string log)
        {
            // The error text is checked first, because "web response error" also contains "web
            // response" and would otherwise count as OK.
            return log.Contains("web response error") ? "error" : log.Contains("web response") ? "OK" : "no reply";
        }

        /// <summary>The request's address and its reply: frames run 10 ms of real time apart until it is done (at most 5 s).</summary>
        static string Reply(WWW request)
        {
            // With a 10 ms sleep per frame, the 5 s cap allows roughly 500 frames at most.
            for (Stopwatch watch = Stopwatch.StartNew(); !request.isDone && watch.Elapsed.TotalSeconds < 5; )
            {
                Thread.Sleep(10);
                Engine.Step();
            }
            // Returns the URL followed by "no reply" if not done, "OK" if done with no error, or
            // the error text.
            return request.url + ": " + (!request.isDone ? "no reply" : string.IsNullOrEmpty(request.error) ? "OK" : request.error);
        }

        /// <summary>
        /// Runs the action and returns what it logged (still printed). With `until`, frames then run
        /// 10 ms of real time apart until that text is logged (at most 5 s): a reply over loopback
        /// takes real time, while simulated time would run on at once.
        /// </summary>
        static string Logged(Action action, string until = null)
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // The synchronised wrapper serialises concurrent writes to the capture buffer.
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                action();
                // With no `until`, the loop ends at once; otherwise it ends when the text appears
                // or after 5 s.
                for (Stopwatch watch = Stopwatch.StartNew(); until != null && !log.ToString().Contains(until) && watch.Elapsed.TotalSeconds < 5; )
                {
                    Thread.Sleep(10);
                    Engine.Step();
                }
            }
            finally
            {
                // The console is restored and the captured text replayed in finally, so neither is
                // lost if the action throws.
                Console.SetOut(console);
                console.Write(log.ToString());
            }
            return log.ToString();
        }
    }
}
