/*
 * Runs the Template game live against a fresh Server, whose player under the key "" a test may
 * replace before the scene starts. xUnit builds a new instance for every test and calls Dispose
 * after it, so each test gets its own server, failure list and cleared files. The tests compare
 * what the scene shows with the server's Player record. Others drive LORVARENNetworker directly at
 * server paths such as fail/n/, delay/s/, maintenance/ and unauthenticated/ to cause retries,
 * timeouts and error statuses, reading the results from RequestFailed, response codes and private
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend;
using Host;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using YamlDotNet.RepresentationModel;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// The Template game played live (--server) against the backend stand-in, started here on a free
    /// loopback port. The game's downloaded files are removed before and after each test.
    /// </summary>
    public class LiveTests : IDisposable
    {
        /// <summary>
        /// The data is loaded anew for each test, so one test can edit it before a session
        /// downloads it without changing other tests.
        /// </summary>
        readonly SlotData _data = SlotData.Load(SlotData.FindDataFolder("IGCommon_2_48"));
        /// <summary>
        /// This field is not readonly because StartMiniGame swaps in a seeded server; Dispose stops
        /// whichever server is current.
        /// </summary>
        Server _server;
        readonly List<IG_Event_RequestFailed> _failures = new List<IG_Event_RequestFailed>();
        readonly string _files;

        public LiveTests()
        {
            _server = StartServer(_data);
            _files = Application.persistentDataPath;
            // ShouldLogOut is static, and the unauthenticated case leaves it true, so every test
            // resets it to false first.
            IG_SlotNetworker.ShouldLogOut = false;
            // RequestFailed is static; the handler is removed in Dispose so failures from one test
            // do not reach the next one's list.
            IG_SlotNetworker.RequestFailed += Failed;
        }

        public void Dispose()
        {
            _server.Stop();
            IG_SlotNetworker.RequestFailed -= Failed;
            RemoveDownloads();
        }

        void Failed(object sender, IG_Event_RequestFailed e)
        {
            _failures.Add(e);
        }

        /// <summary>
        /// This is the record the live session plays as; it is read fresh on each use, because the
        /// tests replace the entry.
        /// </summary>
        Player Player { get { return _server.Game.Players[""]; } }

        /// <summary>The scene started live, the resume answered and its message boxes closed.</summary>
        Session Start(params string[] commands)
        {
            Session session = StartLive("Template", _server);
            Run(session, commands);
            return session;
        }

        [Fact]
        public void ResumeSetsTheGameAndASpinPlaysTheServersReels()
        {
            // Replacing the player before the start means the resume delivers these values to the
            // scene.
            _server.Game.Players[""] = new Player { Cash = 50000, LineBet = 20, Lines = 7, FreeSpins = 2, ThresholdIndex = 2 };
            List<int[][]> paytables = new List<int[][]>();
            EventHandler<IG_Event_PaytableReceived> paytable = (s, e) => paytables.Add(e.reelsPaytable);
            IG_SlotNetworker.PaytableReceived += paytable;
            Session session = Start();
            IG_SlotNetworker.PaytableReceived -= paytable;

            // Exactly one paytable arrives during the start, with one row for each paytable entry
            // in the data.
            Assert.Equal(_data.Paytable.Count, paytables.Single().Length);
            Assert.Equal((50000, 20, 7, 2, 0), (IG_CreditManager.Credit, IG_BetManager.CurrentBet, (int)IG_LineManager.GetActiveWinLines(), IG_FreeSpinManager.FreeSpins, IGB_GameStageHandler.CurrentStage));
            // The thresholds come from the resume, and int.MaxValue is the last of the five.
            Assert.Equal(new[] { 0, 5, 10, 20, int.MaxValue }, IG_GambleManager.GambleThresholds);
            Assert.Equal(2, IG_GambleManager.ThresholdIndex);

            // Run returns the scene's state dump. After one spin the free spins drop from 2 to 1,
            // the bet and lines stay as set, and the dump lists the server's reels as "[a b c] [d
            // e f]".
            string state = Run(session, "click Spin", "wait 6", "state");

            Assert.Equal((20, 7, 1), (Player.LineBet, Player.Lines, Player.FreeSpins));
            Assert.Contains("reels: " + string.Join(" ", Player.Reels.Select(r => "[" + string.Join(" ", r) + "]")), state);
            Assert.Equal(Player.Cash, IG_CreditManager.Credit);
            Assert.Equal(Player.AmountWon, IG_LastWinData.totalWin);
        }

        [Fact]
        public void AResumeWithTheGambleNoneIndexReachesTheReelsAndTheMenuLightsNone()
        {
            // The server's gamble-none index is one past the thresholds.
            _server.Game.Players[""] = new Player { Cash = 50000, LineBet = 20, Lines = 7, ThresholdIndex = 5 };
            // Index 5 is one past the last threshold index, 4, and the scene keeps it as it is
            // rather than leaving the main game.
            Session session = Start();
            Assert.Equal((GameState.MAIN_GAME, 5), (IG_MainGame.GetCurrentState(), IG_GambleManager.ThresholdIndex));

            Run(session, "click GambleAmount", "click GambleAmount", "click GambleAmount");
            Assert.True(Active("GambleNone/Highlight"));
        }

        [Theory]
        [InlineData("GambleSpin", 2000)]
        [InlineData("Collect", 1000)]
        public void AGambleIsPlayedOrCollectedLive(string button, int won)
        {
            // Stage 1 resumes into a pending gamble of 1000 on a stake of 1000. Playing it wins
            // 2000 here, collecting keeps 1000, and either way the server pays it into cash.
            _server.Game.Players[""] = new Player { Cash = 50000, LineBet = 100, Lines = 10, Stage = 1, Stake = 1000, AmountWon = 1000, ThresholdIndex = 1 };
            Session session = Start("click GambleInfo", "click Multiplier1", "click " + button, "click ConfirmCollect", "wait 3");

            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal((0, 50000 + won), (Player.Stage, Player.Cash));
            Assert.Equal(50000 + won, IG_CreditManager.Credit);
        }

        /// <summary>The scene started live with the player (credit 50000, line bet 100) in minigame number, the server seeded with seed.</summary>
        Session StartMiniGame(int number, int seed = 1)
        {
            // The running server is stopped first, so only the seeded one is left for Dispose.
            _server.Stop();
            _server = StartServer(_data, seed);
            // Minigame n is played at stage n + 1 (1 at 2, 2 at 3). Its fields start from the
            // data's defaults, encoded the way the server sends them.
            _server.Game.Players[""] = new Player { Cash = 50000, LineBet = 100, Lines = 10, Stage = number + 1, MiniGame = number,
                MiniFields = _data.MiniGames[number - 1].ToDictionary(f => f.Item1, f => SlotData.Encode(f.Item2, f.Item3, 3)) };
            return Start();
        }

        [Fact]
        public void AMinigameSpinsAndCollectsLive()
        {
            Session session = StartMiniGame(1);
            Assert.True(IG_MainGame.IsStateActive(GameState.MINI_GAME));

            // One wheel spin leaves the minigame open at stage 2. RequestCollect then ends it and
            // pays the win into credit.
            Run(session, "click SpinWheel", "wait 1");
            int won = Player.MiniWon;
            Assert.Equal("Amount Won: " + IG_CreditManager.FormatCurrency(won, false), Text("MiniGame1/AmountWon"));
            Assert.Equal(2, Player.Stage);

            IG_MiniGameClient.RequestCollect();
            Run(session, "wait 3");
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(50000 + won, IG_CreditManager.Credit);
        }

        [Fact]
        public void TheTrailMovesLiveByItsWheelToItsEndPaid()
        {
            Session session = StartMiniGame(1);
            int position = 0, won = 0, result = 0;
            // The loop follows the trail until the server moves the stage off 2, mirroring its
            // moves. Results 3, 2, -1, -2 trace as: first spin wins 300 at position 0, 2 moves to
            // 1 (+200), -1 steps back to 0, and -2 ends the trail, for 500 in all.
            for (int spin = 0; Player.Stage == 2; spin++)
            {
                Run(session, "click SpinWheel", "wait 2");
                result = IG_MiniGameClient.GetData<int>("GameTemplate_Trail_CurrentPick");
                // The first spin wins a multiplier where the trail starts; -1 steps back, 0 does nothing.
                Assert.True(spin > 0 || result > 0);
                if (spin > 0 && result > 0) position++;
                else if (spin > 0 && result == -1) position = Math.Max(position - 1, 0);
                // Reaching position 7 adds a bonus of 5000 on top of the spin's own prize.
                won += Math.Max(result, 0) * 100 + (position == 7 ? 50 * 100 : 0);
                Assert.Equal("Current Position: " + position, Text("MiniGame1/Position"));
            }
            Assert.True(result == -2 || position == 7);
            Run(session, "wait 3");
            Assert.Equal((won, 50000 + won), (Player.MiniWon, IG_CreditManager.Credit));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void ThePickerDrawsEachEntryOnceLiveAndEndsOnZero()
        {
            // Seed 2: the third pick is -1, which is only used up; the fifth is 0.
            Session session = StartMiniGame(2, 2);
            List<int> picks = new List<int>();
            for (int basket = 1; Player.Stage == 3; basket++)
            {
                Run(session, "click Basket" + basket, "wait 2");
                picks.Add(IG_MiniGameClient.GetData<int>("GameTemplate_Picker_CurrentPick"));
            }
            Assert.True(picks[0] > 0);
            // No entry repeats. Only the positive picks pay, at 100 each: 4, 2, -1, 3, 0 pays 900.
            Assert.Equal(picks.Count, picks.Distinct().Count());
            Assert.Contains(-1, picks);
            Assert.Equal(0, picks.Last());
            Run(session, "wait 3");
            Assert.Equal((picks.Where(p => p > 0).Sum() * 100, GameState.MAIN_GAME), (Player.MiniWon, IG_MainGame.GetCurrentState()));
            Assert.Equal(50000 + Player.MiniWon, IG_CreditManager.Credit);
        }

        [Fact]
        public void TheGameDataIsSavedAndTheNextStartUsesIt()
        {
            // The server's multipliers for the trail differ from the embedded minigame YAML's.
            int at = _data.MiniGames[0].FindIndex(f => f.Item1 == "GameTemplate_Trail_Multipliers");
            // The server's trail multipliers are swapped for new values, so the saved file and the
            // game's text can only match if the download was used.
            _data.MiniGames[0][at] = Tuple.Create(_data.MiniGames[0][at].Item1, "int[]", (YamlNode)new YamlSequenceNode(
                new[] { 9, 8, 7, 6, 5, 0, -1, -2 }.Select(n => new YamlScalarNode(n.ToString()))));
            // Printed captures what the Session prints while it starts.
            string log = Printed(() => new Session("Template", _server.Url));

            Assert.Equal(_data.MainBody, File.ReadAllText(Path.Combine(_files, "NewYAML.yaml")));
            Assert.Equal(_data.ExtraBody, File.ReadAllText(Path.Combine(_files, "NewYAMLExtra.yaml")));
            // The saved fields file starts with the comma-separated field names, then the comment
            // line, which is the layout built by hand below.
            Assert.StartsWith("GameTemplate_Trail_Multipliers,GameTemplate_Picker_Multipliers\n#Minigames multipliers\n", File.ReadAllText(Path.Combine(_files, "Multipliers.yaml")));
            Assert.Equal((2, 500, 100, 1000000), (PlayerPrefs.GetInt("Config_Demo_Min_Bet"), PlayerPrefs.GetInt("Config_Demo_Max_Bet"), PlayerPrefs.GetInt("Config_Demo_Default_Bet"), PlayerPrefs.GetInt("Config_Demo_Starting_Credit")));
            Assert.Contains("Using downloaded main YAML", log);
            Assert.Contains("Using downloaded minigame YAML", log);
            Assert.Contains("DefaultValue: [9, 8, 7, 6, 5, 0, -1, -2]", Engine.Get<string>(UnityEngine.Object.FindObjectOfType<IG_MainGame>(), "_minigameDataFileText"));
        }

        [Fact]
        public void AServerFieldPatchesOnlyTheFieldOfItsWholeName()
        {
            // Jackpot Jello's stake follows its stakes, whose name begins with the stake's.
            string stake = "JackpotJello_JelloWheel_Stake", stakes = stake + "s";
            // Each field line reads name:Base64 of its bytes. The stakes field's name starts with
            // the stake field's name, so a patch matched only on that start would write one value
            // into both fields.
            string fields = stakes + "," + stake + "\n#Minigames multipliers\n" + stakes + ":" + Convert.ToBase64String(new byte[] { 2, 2, 3, 4, 6 }) + "\n" + stake + ":" + Convert.ToBase64String(new byte[] { 9 }) + "\n";
            string yaml = new GameObject().AddComponent<IG_MinigameYamlUpdater>().ReplaceYamlFields(Host.Scenes.SceneParts.Data("JackpotJello", "MiniGames.yaml").text, fields);

            Assert.Contains("FieldName: " + stakes + "\n        Type: \"byte[]sym\"\n        DefaultValue: [2, 2, 3, 4, 6]\n", yaml);
            Assert.Contains("FieldName: " + stake + "\n        Type: \"byte\"\n        DefaultValue: 9\n", yaml);
        }

        [Fact]
        public void CharDataIsSentAsSignedBytes()
        {
            Start();
            // The packet is read straight from the networker. Each char is stored as a signed
            // byte, so 'a' reads back as 97.
            LORVARENPacket packet = LORVARENNetworker.the.crtPacket;
            IG_MiniGameClient.SetData("Letter", 'a');
            IG_MiniGameClient.SetData("Letters", new[] { 'a', 'b' });
            IG_MiniGameClient.SetData("Letters2D", new[] { new[] { 'c' } });
            IG_MiniGameClient.SetData("Letters3D", new[] { new[] { new[] { 'd' } } });

            Assert.Equal((sbyte)'a', packet.GetFieldSByte("Letter"));
            Assert.Equal(new sbyte[] { 97, 98 }, packet.GetFieldSByteArray("Letters"));
            Assert.Equal((sbyte)'c', packet.GetFieldSByteArray2d("Letters2D", 1, 1)[0][0]);
            Assert.Equal((sbyte)'d', packet.GetFieldSByteArray3d("Letters3D", 1, 1, 1)[0][0][0]);
        }

        [Fact]
        public void ARequestSentFromAnAnswersHandlerIsSent()
        {
            Session session = Start();
            List<LORVARENNetworker._responseCodes> codes = new List<LORVARENNetworker._responseCodes>();
            // With fail/1/ the first request fails. Its handler points back at the server and
            // requests again, and the OK handler sends a third request, which must go out rather
            // than be refused as busy.
            LORVARENNetworker.ResetServerURL(_server.Url + "fail/1/");
            // The error's handler retries at once; the retry's handler sends the next request.
            LORVARENNetworker.Request(error =>
            {
                codes.Add(error);
                LORVARENNetworker.ResetServerURL(_server.Url);
                LORVARENNetworker.Request(ok => { codes.Add(ok); LORVARENNetworker.Request(codes.Add); });
            }, false, 0);
            Run(session, "wait 2");

            Assert.Equal(new[] { LORVARENNetworker._responseCodes.RESP_NETWORK_ERROR, LORVARENNetworker._responseCodes.RESP_OK, LORVARENNetworker._responseCodes.RESP_OK }, codes);
            Assert.False(LORVARENNetworker.busy);
        }

        [Fact]
        public void TheDemoBetsDownloadedLiveAreSavedForTheNextDemoStart()
        {
            Start();
            // A demo Build of Template after the live start opens with the downloaded bet of 100,
            // which on 10 lines gives 1000.
            Run(Build("Template"), "wait 3");

            Assert.Equal((100, 1000), (IG_BetManager.CurrentBet, IG_BetManager.TotalBet));
        }
    
        [Fact]
        public void ANetworkErrorIsRetriedASecondApartThenReported()
        {
            Session session = Start();
            // fail/2/ fails two attempts, and the third is answered. The private attempt counter
            // stops at 2, and no failure is reported.
            LORVARENNetworker.ResetServerURL(_server.Url + "fail/2/");
            IG_SlotNetworker.RequestResume();
            Run(session, "wait 3");
            Assert.Equal(2, Engine.Get<int>(LORVARENNetworker.the, "crtAttempt"));    // the third attempt is answered
            Assert.Empty(_failures);

            // With fail/3/ all three attempts fail. Two one-second gaps put the report 2 to 2.2 s
            // after the request, and it asks for a kick.
            LORVARENNetworker.ResetServerURL(_server.Url + "fail/3/");
            float start = Time.time;
            IG_SlotNetworker.RequestResume();
            while (_failures.Count == 0 && Time.time < start + 10)
            {
                Engine.Step();
            }
            Assert.InRange(Time.time - start, 2f, 2.2f);
            Assert.Equal(("Sorry, could not reach the game server", true), (_failures.Single().message, _failures.Single().bKick));
            Assert.Equal("Network Error", Text("MessageBox/Panel/Title"));

            // A request sent at once after the failure gets its own reply, once.
            int resumed = 0;
            EventHandler<IG_Event_ResumeResponded> resume = (s, e) => resumed++;
            IG_SlotNetworker.ResumeResponded += resume;
            LORVARENNetworker.ResetServerURL(_server.Url);
            IG_SlotNetworker.RequestResume();
            Run(session, "wait 2");
            IG_SlotNetworker.ResumeResponded -= resume;
            Assert.Equal(1, resumed);
        }

        [Fact]
        public void TheWatchdogTimesARequestOutAndItsLateAnswerIsDropped()
        {
            Session session = Start();
            List<string> answers = new List<string>();
            // The suffix marks the answer that carries SlotMachinePaytable, which tells the resume
            // answer apart from any other.
            LORVARENNetworker.ResponseHandler handler = c => answers.Add(c + (LORVARENNetworker.GetField("SlotMachinePaytable") != null ? " resume" : ""));
            LORVARENNetworker.ResetServerURL(_server.Url + "delay/6/");
            LORVARENNetworker.SetFieldString("x-elvalia-request", "GameData");
            float start = Time.time;
            // The server holds the answer for 6 s. The watchdog allows 5 s at least, even though 1
            // s is asked for, so RESP_TIMEOUT arrives after 5 to 5.1 s.
            LORVARENNetworker.Request(handler, false, 0, 1f);    // 5 s at the least
            while (answers.Count == 0)
            {
                Engine.Step();
            }
            Assert.InRange(Time.time - start, 5f, 5.1f);

            // The next request, sent at once, gets its own answer and not the late one.
            LORVARENNetworker.ResetServerURL(_server.Url + "delay/2/");
            LORVARENNetworker.SetFieldString("x-elvalia-request", "Game");
            LORVARENNetworker.SetFieldByte("SlotMachineActionID", 14);
            LORVARENNetworker.Request(handler);
            Run(session, "wait 3");
            Assert.Equal(new[] { "RESP_TIMEOUT", "RESP_OK resume" }, answers);
        }

        [Theory]
        [InlineData("maintenance/", "The game server is in maintenance", "Network Error", false)]
        [InlineData("unauthenticated/", "Your session has expired", "Server Timeout", true)]
        public void AStatusOtherThanOkShowsTheFrameworksMessage(string path, string message, string title, bool logout)
        {
            Session session = Start();
            // maintenance/ reports without a kick under the "Network Error" title, while
            // unauthenticated/ kicks and sets ShouldLogOut.
            LORVARENNetworker.ResetServerURL(_server.Url + path);
            IG_SlotNetworker.RequestResume();
            Run(session, "wait 1");

            Assert.Equal((message, logout), (_failures.Single().message, _failures.Single().bKick));
            Assert.Equal(title, Text("MessageBox/Panel/Title"));
            Assert.Equal(logout, IG_SlotNetworker.ShouldLogOut);
        }

        [Fact]
        public void ASecondRequestWhileOneIsInFlightIsRefused()
        {
            Session session = Start();
            // While the resume waits 0.5 s for its answer, a second request is refused at once,
            // before any frame runs.
            LORVARENNetworker.ResetServerURL(_server.Url + "delay/0.5/");
            List<LORVARENNetworker._responseCodes> codes = new List<LORVARENNetworker._responseCodes>();
            IG_SlotNetworker.RequestResume();
            LORVARENNetworker.Request(codes.Add);
            Assert.Equal(new[] { LORVARENNetworker._responseCodes.RESP_NETWORK_ERROR }, codes);

            int collected = 0;
            EventHandler<IG_Event_GambleCollected> collect = (s, e) => collected++;
            IG_SlotNetworker.GambleCollected += collect;
            // The gamble-collect request sent while the resume is still in flight is dropped: no
            // event, no failure, and the networker is idle again 1 s later.
            IG_SlotNetworker.RequestGambleCollect();    // the slot handlers drop it
            Run(session, "wait 1");
            IG_SlotNetworker.GambleCollected -= collect;
            Assert.Equal(0, collected);
            Assert.Empty(_failures);
            Assert.False(LORVARENNetworker.busy);
        }
    }
}
