// Stands in for the casino's game server, which is not part of this project: a plain HTTP server on
// 127.0.0.1 that speaks LORVARENNetworker's packet protocol and plays the slot for each session.
//
//   dotnet run --project stubs/Backend -- PORT [--game NAME | --data PATH] [--seed N] [--withdrawal PENCE [--auto-reverse]]
//
// --data is the game's main YAML (or its Data folder); the minigame and extra (alpha) YAMLs are found
// beside it. Without it src/<NAME>/Data is read (NAME defaults to IGCommon_2_48), else a small
// built-in slot. Any URL path is served (a path with a `utils` segment is the push and tracking
// utilities: answered "OK"); these path segments give the failure cases:
//   maintenance       status 100             unauthenticated   status 10, logout 1
//   delay/S           the reply after S s     fail/N            HTTP 500 to the first N requests on that path
// A GET of a path with a `quickdeposit` or `reversewithdrawal` segment is the casino's page for the
// game's web view (?session=ID): a deposit of Game.Deposit, or the reversal of the pending withdrawal
// that --withdrawal PENCE gives each new player (--auto-reverse: the server reverses it at the next spin).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Backend
{
    /// <summary>
    /// The HTTP side: a POST body is 0x0A and then the packet XOR 0x61; the reply is the packet XOR
    /// 0x61 with no flag byte (LORVARENNetworker.Scramble / Unscramble).
    /// </summary>
    public sealed class Server
    {
        public const byte SCRAMBLE_FLAG = 0x0A;
        public const byte SCRAMBLE_KEY = 0x61;

        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, int> _failures = new Dictionary<string, int>();
        public Game Game { get; private set; }
        /// <summary>The utility calls received (push registration, tracking callbacks), "METHOD path?query body".</summary>
        public readonly List<string> Calls = new List<string>();
        public string Url { get; private set; }

        public static int Main(string[] args)
        {
            int port = 0, seed = -1, withdrawal = 0;
            bool autoReverse = false;
            string game = "IGCommon_2_48", data = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--game" && i + 1 < args.Length) game = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
                else if (args[i] == "--withdrawal" && i + 1 < args.Length) withdrawal = int.Parse(args[++i]);
                else if (args[i] == "--auto-reverse") autoReverse = true;
                else int.TryParse(args[i], out port);
            }
            if (port <= 0) { Console.WriteLine("usage: Backend PORT [--game NAME | --data PATH] [--seed N] [--withdrawal PENCE [--auto-reverse]]"); return 1; }
            Server server = Start(port, SlotData.Load(data ?? SlotData.FindDataFolder(game)), seed >= 0 ? seed : (int?)null);
            server.Game.PendingWithdrawal = withdrawal;
            server.Game.AutoReverse = autoReverse;
            Console.WriteLine("backend listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public static Server Start(int port, SlotData data, int? seed = null)
        {
            Server server = new Server { Game = new Game(data, seed), Url = "http://127.0.0.1:" + port + "/" };
            server._listener.Prefixes.Add(server.Url);
            server._listener.Start();
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        public void Stop() => _listener.Close();

        void Loop()
        {
            while (_listener.IsListening)
            {
                try { HttpListenerContext context = _listener.GetContext(); new Thread(() => Handle(context)) { IsBackground = true }.Start(); }
                catch (Exception) { return; }
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                List<string> segments = new List<string>(path.Split('/', StringSplitOptions.RemoveEmptyEntries));
                int at = segments.IndexOf("delay");
                if (at >= 0 && at + 1 < segments.Count) Thread.Sleep((int)(double.Parse(segments[at + 1]) * 1000));
                at = segments.IndexOf("fail");
                if (at >= 0 && at + 1 < segments.Count)
                {
                    int count;
                    lock (_failures) _failures[path] = count = (_failures.TryGetValue(path, out count) ? count : 0) + 1;
                    if (count <= int.Parse(segments[at + 1]))
                    {
                        Console.WriteLine("backend: " + path + " -> HTTP 500 (failure " + count + ")");
                        context.Response.StatusCode = 500; context.Response.Close(); return;
                    }
                }

                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                byte[] bytes = body.ToArray();
                if (segments.Contains("utils"))     // the push and tracking utilities: a form POST or a GET, answered "OK"
                {
                    string call = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + (bytes.Length > 0 ? " " + Encoding.UTF8.GetString(bytes) : "");
                    lock (Calls) Calls.Add(call);
                    Console.WriteLine("backend: " + call);
                    context.Response.OutputStream.Write(Encoding.ASCII.GetBytes("OK"));
                    context.Response.Close();
                    return;
                }
                if (context.Request.HttpMethod == "GET" && (segments.Contains("quickdeposit") || segments.Contains("reversewithdrawal")))
                {
                    Console.WriteLine("backend: page " + context.Request.Url.PathAndQuery);
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(Game.Page(segments.Contains("quickdeposit"), context.Request.QueryString["session"])));
                    context.Response.Close();
                    return;
                }
                int start = bytes.Length > 0 && bytes[0] == SCRAMBLE_FLAG ? 1 : 0;    // no flag: a plain packet
                for (int i = start; start == 1 && i < bytes.Length; i++) bytes[i] ^= SCRAMBLE_KEY;
                Dictionary<string, byte[]> request = Wire.Parse(bytes, start);
                Packet reply = segments.Contains("maintenance") ? Packet.Failed(100, "The game server is in maintenance", false)
                    : segments.Contains("unauthenticated") ? Packet.Failed(10, "Your session has expired", true)
                    : Game.Answer(request);
                Console.WriteLine("backend: " + Wire.Text(request, "x-elvalia-request") + " action " + (int)Wire.Byte(request, "SlotMachineActionID")
                    + " -> status " + Encoding.ASCII.GetString(reply.Fields["x-elvalia-status"])
                    + (reply.Fields.ContainsKey("BookKeeping_CashCredit") ? ", credit " + Wire.ReadInt(reply.Fields, "BookKeeping_CashCredit") : ""));

                bytes = Wire.Form(reply.Fields);
                for (int i = 0; i < bytes.Length; i++) bytes[i] ^= SCRAMBLE_KEY;
                context.Response.ContentType = "application/vnd.valvirel.elvalia";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("backend: " + e.Message);
                try { context.Response.StatusCode = 500; context.Response.Close(); } catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// Packet fields, `name;length\r\nvalue\r\n` each, in order: single ints big-endian, int arrays
    /// little-endian row by row, bytes raw, strings UTF-8 (LORVARENPacket / LORVARENField).
    /// </summary>
    public static class Wire
    {
        public static Dictionary<string, byte[]> Parse(byte[] s, int i = 0)
        {
            Dictionary<string, byte[]> fields = new Dictionary<string, byte[]>();
            while (i < s.Length)
            {
                int semi = Array.IndexOf(s, (byte)';', i), crlf = Array.IndexOf(s, (byte)'\r', semi);
                int length = int.Parse(Encoding.ASCII.GetString(s, semi + 1, crlf - semi - 1));
                fields[Encoding.UTF8.GetString(s, i, semi - i)] = s.AsSpan(crlf + 2, length).ToArray();
                i = crlf + 2 + length + 2;
            }
            return fields;
        }

        public static byte[] Form(Dictionary<string, byte[]> fields)
        {
            MemoryStream buffer = new MemoryStream();
            foreach (KeyValuePair<string, byte[]> field in fields)
            {
                buffer.Write(Encoding.UTF8.GetBytes(field.Key + ";" + field.Value.Length + "\r\n"));
                buffer.Write(field.Value);
                buffer.Write(new byte[] { 13, 10 });
            }
            return buffer.ToArray();
        }

        public static byte[] Int(int n) => new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };

        public static byte[] Ints(IEnumerable<int> values) => values.SelectMany(BitConverter.GetBytes).ToArray();

        /// <summary>An int array field as the client sent it or Ints wrote it.</summary>
        public static int[] ReadInts(byte[] value) => Enumerable.Range(0, value.Length / 4).Select(i => BitConverter.ToInt32(value, i * 4)).ToArray();

        /// <summary>A missing or empty field reads 0xFF, as LORVARENField.GetByte gives it.</summary>
        public static byte Byte(Dictionary<string, byte[]> f, string name) => f.TryGetValue(name, out byte[] v) && v.Length > 0 ? v[0] : (byte)0xFF;

        public static int ReadInt(Dictionary<string, byte[]> f, string name)
            => f.TryGetValue(name, out byte[] v) && v.Length >= 4 ? (v[0] << 24) | (v[1] << 16) | (v[2] << 8) | v[3] : -1;

        public static string Text(Dictionary<string, byte[]> f, string name) => f.TryGetValue(name, out byte[] v) ? Encoding.UTF8.GetString(v) : null;
    }

    /// <summary>A reply's fields in the order they are written.</summary>
    public sealed class Packet
    {
        public readonly Dictionary<string, byte[]> Fields = new Dictionary<string, byte[]>();

        public static Packet Ok() => new Packet().Text("x-elvalia-status", "1");

        /// <summary>Status and logout are ASCII decimals, as LORVARENNetworker.ServerResponseCode / ServerLogoutCode read them.</summary>
        public static Packet Failed(int status, string message, bool logout) => new Packet().Text("x-elvalia-status", status.ToString())
            .Text("x-elvalia-status-message", message).Text("x-elvalia-logout", logout ? "1" : "0");

        public Packet Set(string name, byte[] value) { Fields[name] = value; return this; }
        public Packet Byte(string name, int value) => Set(name, new[] { (byte)value });
        public Packet Int(string name, int value) => Set(name, Wire.Int(value));
        public Packet Ints(string name, IEnumerable<int> values) => Set(name, Wire.Ints(values));
        public Packet Text(string name, string value) => Set(name, Encoding.UTF8.GetBytes(value));
    }
}
