using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Backend;
using Host;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;

namespace Games.Tests
{
    /// <summary>
    /// What the scene tests share: a scene as the host builds it, with nothing forced and a seeded
    /// IG_Random, the host's commands, and the texts and objects the tests read.
    /// </summary>
    static class ScenePlay
    {
        /// <summary>
        /// Builds the scene (live with a server) with nothing forced: a force button's start sets
        /// its own reel count. IG_Random is seeded after the build, since the main game's start
        /// seeds it from the clock.
        /// </summary>
        public static Session Build(string scene, string server = null)
        {
            IG_ReelManager.ForceAmount = 5;
            Session session = new Session(scene, server);
            IG_ReelManager.ForceValue = -1;
            Seed(7);
            return session;
        }

        /// <summary>The scene built with fresh PlayerPrefs, after the welcome box is closed, then the commands.</summary>
        public static Session Start(string scene, params string[] commands)
        {
            return Start(scene, new[] { "click MessageBox", "wait 1" }, commands);
        }

        /// <summary>As Start, for a scene whose welcome box shows a second on.</summary>
        public static Session StartAfterASecond(string scene, params string[] commands)
        {
            return Start(scene, new[] { "wait 1", "click MessageBox" }, commands);
        }

        /// <summary>The scene built with fresh PlayerPrefs, after the welcome commands, then the commands.</summary>
        static Session Start(string scene, string[] welcome, string[] commands)
        {
            Engine.ResetPlayerPrefs();
            Session session = Build(scene);
            Run(session, welcome);
            Run(session, commands);
            return session;
        }

        /// <summary>A Template scene after its start with the demo's starting credit, the welcome message dismissed.</summary>
        public static Session StartTemplate(string scene = "Template", int credit = 1000000)
        {
            Engine.ResetPlayerPrefs();
            // saved as the scene's own, which the start reads
            Application.productName = scene;
            PlayerPrefs.SetInt("Config_Demo_Starting_Credit", credit);
            Session session = Build(scene);
            Run(session, "wait 3", "click MessageBox");
            return session;
        }

        /// <summary>
        /// The backend stand-in for the live Template game on a free loopback port, its draws from
        /// the seed, with the game's downloads removed, fresh PlayerPrefs and the networker free.
        /// </summary>
        public static Server StartServer(SlotData data, int seed = 1)
        {
            Application.productName = "Template";
            RemoveDownloads();
            Engine.ResetPlayerPrefs();
            LORVARENNetworker.busy = false;
            return Server.Start(FreePort(), data, seed);
        }

        /// <summary>
        /// The game's scene played live against the backend stand-in for the game's data, seeded
        /// with seed; the server stops and the game's downloads go when play ends.
        /// </summary>
        public static void PlayLive(string game, int seed, Action<Session, Player> play)
        {
            Server server = StartServer(SlotData.Load(SlotData.FindDataFolder(game)), seed);
            try
            {
                Session session = StartLive(game, server);
                play(session, server.Game.Players[""]);
            }
            finally
            {
                server.Stop();
                RemoveDownloads();
            }
        }

        /// <summary>The scene started live against the server, the resume answered and its message boxes closed.</summary>
        public static Session StartLive(string scene, Server server)
        {
            Session session = Build(scene, server.Url);
            Run(session, "wait 1", "click MessageBox", "click MessageBox");
            return session;
        }

        /// <summary>
        /// The game's scene started live against the backend stand-in, its player (credit 50000, line
        /// bet 100) in the minigame as a spin of the bonus symbols (on the first reels) starts it;
        /// the server seeded with seed.
        /// </summary>
        public static Session StartLiveMiniGame(string game, int number, int symbols, out Server server, int seed = 1)
        {
            SlotData data = SlotData.Load(SlotData.FindDataFolder(game));
            server = StartServer(data, seed);
            int bonus = data.Bonus[number - 1];
            Player player = new Player { Cash = 50000, LineBet = 100, Lines = 10, Stage = number + 1, MiniGame = number, BonusSymbol = bonus, BonusCount = symbols,
                Reels = Enumerable.Range(0, 5).Select(reel => Enumerable.Repeat(reel < symbols ? bonus : 1, 3).ToArray()).ToArray(),
                MiniFields = data.MiniGames[number - 1].ToDictionary(f => f.Item1, f => SlotData.Encode(f.Item2, f.Item3, symbols)) };
            server.Game.StartRound(player);
            server.Game.Players[""] = player;
            Session session = StartLive(game, server);
            RemoveDownloads();
            return session;
        }

        /// <summary>
        /// The live minigame of StartLiveMiniGame, played: the server stopped, the game back on the
        /// reels, something won and paid, and the host's credit the server's.
        /// </summary>
        public static void AssertMiniGamePaidLive(Server server, Player player)
        {
            server.Stop();
            Xunit.Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Xunit.Assert.True(player.MiniWon > 0);
            Xunit.Assert.Equal(50000 + player.MiniWon, player.Cash);
            Xunit.Assert.Equal(player.Cash, IG_CreditManager.Credit);
        }

        /// <summary>IG_Random from the seed: the same seed, the same outcomes.</summary>
        public static void Seed(ulong seed)
        {
            Engine.Set(typeof(IG_Random), "_randomNumberGenerator", new MersenneTwister(seed));
            Engine.Set(typeof(IG_Random), "_hasInitialised", true);
        }

        /// <summary>Carries out the commands; returns what they printed.</summary>
        public static string Run(Session session, params string[] commands)
        {
            StringWriter output = new StringWriter();
            foreach (string command in commands)
            {
                session.Execute(command, output);
            }
            return output.ToString();
        }

        /// <summary>The commands that click ForceResults, count times.</summary>
        public static string[] Force(int count)
        {
            return Clicks("ForceResults", count);
        }

        /// <summary>The commands that click ForceResults count times, spin and wait the seconds.</summary>
        public static string[] ForceAndSpin(int count, float seconds)
        {
            return Force(count).Concat(new[] { "click Spin", Wait(seconds) }).ToArray();
        }

        /// <summary>The command that waits the seconds.</summary>
        public static string Wait(float seconds)
        {
            return "wait " + seconds.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The command that clicks the object, count times.</summary>
        public static string[] Clicks(string path, int count)
        {
            return Enumerable.Repeat("click " + path, count).ToArray();
        }

        /// <summary>What the action printed to the console.</summary>
        public static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static string Text(string path)
        {
            return Engine.Find(path).GetComponent<TextMesh>().text;
        }

        public static bool Active(string path)
        {
            return Engine.Find(path).activeInHierarchy;
        }

        /// <summary>Removes the files a live game downloads (its YAML and multipliers) and its saved PlayerPrefs (the demo bets).</summary>
        public static void RemoveDownloads()
        {
            foreach (string file in new[] { "NewYAML.yaml", "NewYAMLExtra.yaml", "Multipliers.yaml", "prefs" })
            {
                File.Delete(Path.Combine(Application.persistentDataPath, file));
            }
        }

        /// <summary>A free loopback port for the backend stand-in.</summary>
        public static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }
    }
}
