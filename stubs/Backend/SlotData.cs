// Part of the casino game server's stand-in (see Program.cs): the slot it plays, read from the
// game's YAML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using YamlDotNet.RepresentationModel;

namespace Backend
{
    /// <summary>
    /// The slot read from the game's YAML the way IG_StandardReelModule and IG_GambleManager read it:
    /// symbols, paytable, free spins, reel strips, win lines and the gamble feature; plus the
    /// minigame YAML's fields (IG_MiniGameClient's layout).
    /// </summary>
    public sealed class SlotData
    {
        const string BUILT_IN = @"
symbols: [ANY, NINE, TEN, JACK, QUEEN, KING, ACE, FREESPIN, WILD, S1, S2, JACKPOT, MG1, MG2]
jackpot-payout: 1000
paytable:
  - {payline: [JACKPOT, JACKPOT, JACKPOT, JACKPOT, JACKPOT], value: JACKPOT_VALUE}
  - {payline: [WILD, WILD, WILD, ANY, ANY], value: 50}
  - {payline: [ACE, ACE, ACE, ANY, ANY], value: 20}
  - {payline: [QUEEN, QUEEN, QUEEN, ANY, ANY], value: 10}
  - {payline: [NINE, NINE, NINE, ANY, ANY], value: 5}
free-spins: [0, 0, 5, 10, 20]
scatter-paytable: [0, 0, 2, 5, 10]
custom-reels:
  - reel-definition:
      win-lines-above: 0
      reels:
        - reel: [NINE, TEN, JACK, QUEEN, KING, ACE, WILD, MG1, FREESPIN, S1, TEN, JACKPOT, S2, MG2]
        - reel: [TEN, NINE, QUEEN, JACK, ACE, KING, MG1, S2, FREESPIN, TEN, WILD, JACKPOT, MG2, S1]
        - reel: [JACK, QUEEN, NINE, TEN, KING, MG1, ACE, FREESPIN, S1, WILD, TEN, JACKPOT, MG2, S2]
        - reel: [QUEEN, JACK, TEN, NINE, ACE, KING, MG2, FREESPIN, WILD, S2, TEN, JACKPOT, S1, MG1]
        - reel: [KING, ACE, NINE, TEN, JACK, QUEEN, FREESPIN, WILD, MG2, S1, TEN, JACKPOT, S2, MG1]
winlines:
  - winline: [{line: [0, 0, 0, 0, 0]}, {line: [1, 1, 1, 1, 1]}, {line: [0, 0, 0, 0, 0]}]
  - winline: [{line: [1, 1, 1, 1, 1]}, {line: [0, 0, 0, 0, 0]}, {line: [0, 0, 0, 0, 0]}]
  - winline: [{line: [0, 0, 0, 0, 0]}, {line: [0, 0, 0, 0, 0]}, {line: [1, 1, 1, 1, 1]}]
  - winline: [{line: [1, 0, 0, 0, 1]}, {line: [0, 1, 0, 1, 0]}, {line: [0, 0, 1, 0, 0]}]
  - winline: [{line: [0, 0, 1, 0, 0]}, {line: [0, 1, 0, 1, 0]}, {line: [1, 0, 0, 0, 1]}]
gamble-feature:
  thresholds: [2, 5, 10, MAX]
  settings: [2]
  house-edge: 5
";
        public string MainBody, ExtraBody, Source = "built-in slot";
        public List<string> Symbols;
        public List<KeyValuePair<int[], int>> Paytable = new List<KeyValuePair<int[], int>>();
        public int[] FreeSpins, ScatterPay, Thresholds = new int[0];
        public SortedDictionary<int, List<int[]>> Reels = new SortedDictionary<int, List<int[]>>();
        public List<int[]> WinLines = new List<int[]>();    // per win line, the row it takes on each reel
        /// <summary>The framework's ids (IG_ReelDefaults); every symbol after the jackpot starts a minigame.</summary>
        public int Any = 0, Free = 7, Wild = 8, Jackpot = 11;
        public List<int> Bonus;
        public float[] GambleMultipliers = new float[0]; public float HouseEdge;
        public int GambleLimit, MaxGambleMultiplier, GambleTrigger, TriggerDefault, DefaultThresholdIndex;
        public bool HasGamble;
        /// <summary>Per minigame (1..n): its fields' FieldName, Type and DefaultValue.</summary>
        public List<List<Tuple<string, string, YamlNode>>> MiniGames = new List<List<Tuple<string, string, YamlNode>>>();

        /// <summary>src/NAME/Data of the checkout this program sits in, or null.</summary>
        public static string FindDataFolder(string game)
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "src", "IGCommon_2_48")))
                        return Directory.Exists(Path.Combine(dir.FullName, "src", game, "Data")) ? Path.Combine(dir.FullName, "src", game, "Data") : null;
            return null;
        }

        /// <summary>PATH is the main YAML or its folder; the YAML files there are told apart by their root keys.</summary>
        public static SlotData Load(string path)
        {
            SlotData data = new SlotData();
            bool file = File.Exists(path);
            string folder = file ? Path.GetDirectoryName(Path.GetFullPath(path)) : path, main = file ? File.ReadAllText(path) : null, mini = null;
            foreach (string name in folder != null && Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).ToArray() : new string[0])
            {
                string text = name.EndsWith(".yaml") || name.EndsWith(".yml") ? File.ReadAllText(name) : "";
                YamlMappingNode root = Root(text);
                if (root == null) continue;
                if (main == null && root.Children.ContainsKey("custom-reels")) { main = text; path = name; }
                else if (mini == null && root.Children.ContainsKey("MiniGames")) mini = text;
                else if (data.ExtraBody == null && root.Children.ContainsKey("alpha-messages")) data.ExtraBody = Body(text);
            }
            if (main != null) data.Source = path;
            data.MainBody = Body(main ?? BUILT_IN);
            data.ReadMain(Root(data.MainBody));
            foreach (YamlMappingNode game in mini == null ? new YamlSequenceNode() : (YamlSequenceNode)Get(Root(mini), "MiniGames"))
                data.MiniGames.Add(((YamlSequenceNode)Get(game, "MiniGame")).Cast<YamlMappingNode>()
                    .Select(f => Tuple.Create(Get(f, "FieldName").ToString(), Get(f, "Type").ToString(), Get(f, "DefaultValue"))).ToList());
            return data;
        }

        static YamlMappingNode Root(string text)
        {
            try
            {
                YamlStream stream = new YamlStream();
                stream.Load(new StringReader(text));
                return stream.Documents.Count > 0 ? stream.Documents[0].RootNode as YamlMappingNode : null;
            }
            catch (Exception) { return null; }
        }

        /// <summary>The text the client saves; IG_MainGame puts "---\nversion: 1\n" in front of it itself.</summary>
        static string Body(string text) => Regex.Replace(text.Replace("\r", ""), @"^(---.*|version:.*)\n", "", RegexOptions.Multiline);

        static YamlNode Get(YamlMappingNode map, string key) => map.Children.TryGetValue(new YamlScalarNode(key), out YamlNode node) ? node : null;

        public static IEnumerable<string> Scalars(YamlNode node) => node is YamlSequenceNode seq ? seq.Children.SelectMany(Scalars) : new[] { node.ToString() };

        static float Number(YamlMappingNode map, string key) => Get(map, key) is YamlScalarNode node ? float.Parse(node.Value, CultureInfo.InvariantCulture) : 0;

        int[] Ids(YamlNode node) => Scalars(node).Select(s => Symbols.IndexOf(s)).ToArray();

        void ReadMain(YamlMappingNode root)
        {
            Symbols = Scalars(Get(root, "symbols")).ToList();
            Bonus = Enumerable.Range(Jackpot + 1, Math.Max(0, Symbols.Count - Jackpot - 1)).ToList();
            foreach (YamlMappingNode entry in (YamlSequenceNode)Get(root, "paytable"))
            {
                string value = Get(entry, "value").ToString();
                Paytable.Add(new KeyValuePair<int[], int>(Ids(Get(entry, "payline")), value == "JACKPOT_VALUE" ? (int)Number(root, "jackpot-payout") : int.Parse(value)));
            }
            FreeSpins = Scalars(Get(root, "free-spins")).Select(int.Parse).ToArray();
            ScatterPay = Scalars(Get(root, "scatter-paytable")).Select(int.Parse).ToArray();
            foreach (YamlMappingNode custom in (YamlSequenceNode)Get(root, "custom-reels"))
            {
                YamlMappingNode definition = (YamlMappingNode)Get(custom, "reel-definition");
                Reels[(int)Number(definition, "win-lines-above")] = ((YamlSequenceNode)Get(definition, "reels")).Select(r => Ids(Get((YamlMappingNode)r, "reel"))).ToList();
            }
            foreach (YamlMappingNode winLine in (YamlSequenceNode)Get(root, "winlines"))
            {
                int[][] rows = ((YamlSequenceNode)Get(winLine, "winline")).Select(r => Scalars(Get((YamlMappingNode)r, "line")).Select(int.Parse).ToArray()).ToArray();
                WinLines.Add(Enumerable.Range(0, rows[0].Length).Select(reel => Enumerable.Range(0, rows.Length).LastOrDefault(row => rows[row][reel] == 1)).ToArray());
            }

            if (!(Get(root, "gamble-feature") is YamlMappingNode gamble)) return;
            List<string> thresholds = Scalars(Get(gamble, "thresholds")).ToList();
            Thresholds = thresholds.Take(thresholds.Contains("MAX") ? thresholds.IndexOf("MAX") + 1 : thresholds.Count)
                .Select(t => t == "MAX" ? int.MaxValue : int.Parse(t)).ToArray();
            GambleMultipliers = Scalars(Get(gamble, "settings")).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            HouseEdge = Number(gamble, "house-edge");
            GambleLimit = (int)Number(gamble, "limit");
            MaxGambleMultiplier = (int)Number(gamble, "max-multiplier");
            GambleTrigger = (int)Number(gamble, "trigger-button");
            TriggerDefault = Number(gamble, "trigger-default") == 1 ? 1 : 0;
            DefaultThresholdIndex = Get(gamble, "default-threshold-index") != null ? (int)Number(gamble, "default-threshold-index") : Thresholds.Length - 1;
            HasGamble = (Thresholds.Length > 1 && GambleMultipliers.Length > 0 && GambleMultipliers[0] != 0) || GambleTrigger == 1;
        }

        /// <summary>A "sym" field holds one value per bonus symbol count; this is the one for `symbols`.</summary>
        public static YamlNode Slice(string type, YamlNode value, int symbols)
            => type.Contains("sym") && value is YamlSequenceNode slices ? slices.Children[Math.Clamp(symbols - 1, 0, slices.Children.Count - 1)] : value;

        /// <summary>
        /// A minigame field as the client reads it live: a lone int big-endian, int arrays
        /// little-endian, byte/sbyte/char one byte each, string UTF-8. forUpdater gives the whole
        /// value with every int little-endian, as IG_MinigameYamlUpdater decodes it.
        /// </summary>
        public static byte[] Encode(string type, YamlNode value, int symbols, bool forUpdater = false)
        {
            if (!forUpdater) value = Slice(type, value, symbols);
            if (type == "string") return System.Text.Encoding.UTF8.GetBytes(value.ToString());
            List<string> items = Scalars(value).ToList();
            if (type.StartsWith("int")) return value is YamlScalarNode && !forUpdater ? Wire.Int(int.Parse(items[0])) : Wire.Ints(items.Select(int.Parse));
            return items.Select(s => type.StartsWith("char") ? (byte)s[0] : type.StartsWith("sbyte") ? (byte)sbyte.Parse(s) : byte.Parse(s)).ToArray();
        }

        /// <summary>Stops on the strip set for the active lines, three rows a reel ([reel][row]), as IG_StandardReelModule draws them.</summary>
        public int[][] Draw(int lines, Random random)
        {
            List<int[]> strips = Reels.Where(r => r.Key <= lines).Select(r => r.Value).LastOrDefault() ?? Reels.First().Value;
            return strips.Select(strip => Enumerable.Range(random.Next(strip.Length), 3).Select(i => strip[i % strip.Length]).ToArray()).ToArray();
        }

        /// <summary>The win over the first `lines` win lines, scored as IG_StandardReelModule.CheckLineWin / CalculateWins do.</summary>
        public Outcome Evaluate(int[][] reels, int lines, int jackpotValue)
        {
            Outcome outcome = new Outcome();
            for (int line = 0; line < lines && line < WinLines.Count; line++)
            {
                int[] symbols = Enumerable.Range(0, reels.Length).Select(r => reels[r][WinLines[line][r]]).ToArray();
                int hit = Paytable.FindIndex(e => e.Key.Length >= symbols.Length && e.Key[0] != Free
                    && Enumerable.Range(0, symbols.Length).All(i => symbols[i] == e.Key[i] || e.Key[i] == Any || symbols[i] == Wild));
                bool win = hit >= 0;
                int amount = win ? Paytable[hit].Value : 0, spins = 0;
                int run = Bonus.Contains(symbols[0]) ? symbols.TakeWhile(s => s == symbols[0]).Count() : 0;
                if (run > 1)    // a bonus run pays nothing; the longest starts the minigame
                {
                    win = true;
                    amount = 0;
                    if (run > outcome.BonusCount) { outcome.BonusSymbol = symbols[0]; outcome.BonusCount = run; }
                }
                int free = symbols.Count(s => s == Free);
                if (free >= 3) { win = true; spins = FreeSpins[free - 1]; amount += ScatterPay[free - 1]; }
                bool onlyJackpot = symbols.All(s => s == Jackpot || s == Wild) && symbols.Contains(Jackpot);
                if (onlyJackpot && symbols.Contains(Wild))
                    amount = Paytable.Where(p => p.Key.SequenceEqual(new[] { Jackpot, Jackpot, Jackpot, Jackpot, Wild })).Select(p => p.Value).FirstOrDefault();
                if (!win) continue;
                if (onlyJackpot && !symbols.Contains(Wild))    // pays the live jackpot and drops every other line's win
                    return new Outcome { FullJackpot = true, Jackpot = jackpotValue, FreeSpins = spins };
                outcome.Multiple += amount;
                outcome.FreeSpins += spins;
            }
            return outcome;
        }
    }

    /// <summary>A spin's win: line-bet multiple (or the full jackpot), free spins, and the longest bonus run.</summary>
    public sealed class Outcome { public int Multiple, Jackpot, FreeSpins, BonusSymbol, BonusCount; public bool FullJackpot; }
}
