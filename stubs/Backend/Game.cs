// Part of the casino game server's stand-in (see Program.cs): the player sessions and the answers
// to each request the game sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using YamlDotNet.RepresentationModel;

namespace Backend
{
    /// <summary>One player's game, kept per session ID. Money is in pence; bets are line bets.</summary>
    public sealed class Player
    {
        public int Cash, LineBet, Lines, FreeSpins, Stage, ThresholdIndex, AutoGamble, GambleAvailable;
        public int AmountWon, Stake, BonusSymbol, BonusCount, MiniGame, MiniWon, MiniPicks;
        /// <summary>The minigame list entries drawn so far, by index.</summary>
        public HashSet<int> MiniDrawn = new HashSet<int>();
        /// <summary>A withdrawal (pence) waiting to be paid out, offered for reversal; and one the server reversed itself, told once.</summary>
        public int Withdrawal, Reversed;
        public int[][] Reels;
        public Dictionary<string, byte[]> MiniFields = new Dictionary<string, byte[]>();
    }

    /// <summary>
    /// Answers what IG_SlotNetworker, IG_MiniGameRequestHandler, IGB_TriggerRequestHandler and
    /// LORVARENGameDataHandler send: "Game" actions 14 resume, 11 spin, 12 gamble (21) / collect (22),
    /// 13 minigame, 16 trigger gamble; and "GameData".
    /// </summary>
    public sealed partial class Game
    {
        public const int JACKPOT_SEED = 100000;
        public int MinBet = 2, MaxBet = 500, DefaultBet = 100, StartingCredit = 1000000, JackpotValue = JACKPOT_SEED;
        /// <summary>The deposit page pays in Deposit; a new player has PendingWithdrawal waiting, reversed by the next spin when AutoReverse.</summary>
        public int Deposit = 10000, PendingWithdrawal;
        public bool AutoReverse;
        public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        readonly SlotData _data;
        readonly Random _random;

        public Game(SlotData data, int? seed)
        {
            _data = data;
            _random = seed.HasValue ? new Random(seed.Value) : new Random();
            Console.WriteLine("backend: slot from " + data.Source + ", " + data.WinLines.Count + " lines, " + data.MiniGames.Count + " minigames");
        }

        public Packet Answer(Dictionary<string, byte[]> request)
        {
            lock (this)
            {
                string type = Wire.Text(request, "x-elvalia-request");
                if (type == "GameData") return GameData(request);
                if (type != "Game") return Packet.Failed(12, "Request not implemented: " + type, false);
                Player p = PlayerOf(Wire.Text(request, "x-elvalia-sessionid"));
                switch (Wire.Byte(request, "SlotMachineActionID"))
                {
                    case 14:    // the paytable goes as rows of five symbol ids and the value, as IG_ResumeHandler reads it
                        return BirdsOnAWinlineResume(State(Resumed(Packet.Ok()).Int("SlotMachinePaytableSymbolCount", _data.Paytable.Count)
                            .Ints("SlotMachinePaytable", _data.Paytable.SelectMany(e => e.Key.Concat(new int[5]).Take(5).Append(e.Value)))
                            .Int("MinBet", MinBet).Int("MaxBet", MaxBet).Int("DefaultBet", DefaultBet).Byte("GameState_GambleFeatureThreshold", p.ThresholdIndex), p));
                    case 11: return Spin(p, request);
                    case 12: return Gamble(p, request);
                    case 13: return MiniGame(p, request);
                    case 16:
                        if (p.GambleAvailable != 1) return Packet.Failed(19, "No gamble available", false);
                        p.GambleAvailable = 0; p.Stage = 1;
                        return State(Packet.Ok(), p);
                }
                return Packet.Failed(12, "Action not implemented", false);
            }
        }

        Player PlayerOf(string session)
        {
            if (!Players.TryGetValue(session ?? "", out Player p))
            {
                Players[session ?? ""] = p = new Player { Cash = StartingCredit, LineBet = DefaultBet, Lines = _data.WinLines.Count,
                    ThresholdIndex = _data.DefaultThresholdIndex, AutoGamble = _data.TriggerDefault, Withdrawal = PendingWithdrawal };
            }
            return p;
        }

        /// <summary>
        /// The casino's deposit or withdrawal page for the game's web view: it names the messages its
        /// script sends (uniwebview://...), the balance after paying in Deposit or reversing the
        /// pending withdrawal, then the close.
        /// </summary>
        public string Page(bool deposit, string session)
        {
            lock (this)
            {
                Player p = PlayerOf(session);
                p.Cash += deposit ? Deposit : p.Withdrawal;
                if (!deposit) p.Withdrawal = 0;
                return "<html><body>\n<a href=\"uniwebview://updateBookKeeping?cashCredit=" + p.Cash + "&bonusCredit=0\">Balance</a>\n<a href=\"uniwebview://"
                    + (deposit ? "closeQuickDeposit" : "closeReverseWithdraw") + "\">Close</a>\n</body></html>\n";
            }
        }

        /// <summary>The state every "Game" reply carries; each reader takes the fields it needs.</summary>
        Packet State(Packet reply, Player p)
        {
            reply.Int("GameState_JackpotValue", JackpotValue).Int("GameState_BetAmount", p.LineBet).Byte("GameState_Lines", p.Lines)
                .Int("BookKeeping_CashCredit", p.Cash).Int("BookKeeping_BonusCredit", 0).Byte("GameState_FreeSpinsAvailable", p.FreeSpins)
                .Ints("GameState_GambleThresholds", _data.Thresholds.Length > 0 ? _data.Thresholds : new[] { int.MaxValue })
                .Int("GameState_AmountWonOnReels", p.AmountWon).Byte("GameState_AutoGambleTrigger", p.AutoGamble)
                .Byte("GameState_GambleAvailable", p.GambleAvailable).Byte("GameState_BonusSymbol", p.BonusSymbol).Byte("GameState_BonusSymbolCount", p.BonusCount);
            string[] rows = { "GameState_TopLine", "GameState_MiddleLine", "GameState_BottomLine" };
            for (int row = 0; p.Reels != null && row < 3; row++) reply.Set(rows[row], p.Reels.Select(r => (byte)r[row]).ToArray());
            foreach (KeyValuePair<string, byte[]> field in p.MiniFields) reply.Set(field.Key, field.Value);
            if (p.Withdrawal > 0) reply.Text("ReverseWithdrawalsNotification", "Your withdrawal of " + p.Withdrawal + "p is pending: reverse it to play on.")
                .Byte("ShowReverseWithdrawal", 1).Int("ReverseWithdrawalAmount", p.Withdrawal);
            if (p.Reversed > 0) reply.Text("AutoReverseWithdrawalsNotification", "Your pending withdrawal of " + p.Reversed + "p was reversed to your balance.")
                .Int("ReverseWithdrawalAmount", p.Reversed);
            p.Reversed = 0;
            return reply.Byte("GameState_Stage", p.Stage);
        }

        /// <summary>
        /// Takes the stake (or a free spin), draws the reels and scores the active lines. A win that
        /// passes the gamble checks (IG_GambleManager.CheckCanEnterGambleFeature) is held for the
        /// gamble, offered first when the client plays with the trigger button and auto gamble off;
        /// any other win is paid. A bonus win starts its minigame (stage = minigame + 1).
        /// </summary>
        Packet Spin(Player p, Dictionary<string, byte[]> request)
        {
            if (p.Stage != 0) return Packet.Failed(19, "Please finish the feature in progress first", false);
            int bet = Wire.ReadInt(request, "BetInfo_BetAmount"), lines = Wire.Byte(request, "BetInfo_Lines");
            if (bet < MinBet || bet > MaxBet || lines < 1 || lines > _data.WinLines.Count) return Packet.Failed(11, "Invalid bet", false);
            bool free = p.FreeSpins > 0, trigger = request.ContainsKey("SlotMachineAutoGambleTrigger");
            if (!free && p.Cash + p.Stake < bet * lines) return Packet.Failed(18, "Insufficient credit", false);
            p.Cash += p.Stake;    // a held win not taken to the gamble is paid
            p.Stake = p.GambleAvailable = 0;
            if (free) p.FreeSpins--;
            else { p.Cash -= bet * lines; JackpotValue += bet * lines / 100; }
            p.LineBet = bet; p.Lines = lines;
            if (AutoReverse && p.Withdrawal > 0) { p.Cash += p.Withdrawal; p.Reversed = p.Withdrawal; p.Withdrawal = 0; }
            p.ThresholdIndex = Wire.Byte(request, "BetInfo_GambleThreshold");
            p.AutoGamble = trigger ? Wire.Byte(request, "SlotMachineAutoGambleTrigger") : _data.TriggerDefault;

            p.Reels = _data.Draw(lines, _random);
            Outcome outcome = _data.Evaluate(p.Reels, lines, JackpotValue);
            p.AmountWon = outcome.FullJackpot ? outcome.Jackpot : bet * outcome.Multiple;
            if (outcome.FullJackpot) JackpotValue = JACKPOT_SEED;
            p.FreeSpins = Math.Min(255, p.FreeSpins + outcome.FreeSpins);
            p.BonusSymbol = outcome.BonusSymbol;
            p.BonusCount = outcome.BonusCount;
            if (outcome.BonusCount > 1)    // the minigame's fields start at its YAML defaults
            {
                p.MiniGame = _data.Bonus.IndexOf(outcome.BonusSymbol) + 1;
                p.Stage = p.MiniGame + 1;
                p.MiniWon = p.MiniPicks = 0;
                p.MiniDrawn.Clear();
                p.MiniFields = Fields(p.MiniGame).ToDictionary(f => f.Item1, f => SlotData.Encode(f.Item2, f.Item3, p.BonusCount));
                p.MiniFields["MinigameState_AmountWon"] = Wire.Int(0);
                StartRound(p);
            }

            int multiple = p.AmountWon / bet;
            if (p.AmountWon > 0 && p.Stage == 0 && !free && p.FreeSpins == 0 && _data.HasGamble
                && p.ThresholdIndex < _data.Thresholds.Length && multiple >= _data.Thresholds[p.ThresholdIndex]
                && (_data.GambleLimit == 0 || p.AmountWon <= _data.GambleLimit) && (_data.MaxGambleMultiplier == 0 || multiple <= _data.MaxGambleMultiplier))
            {
                p.Stake = p.AmountWon;
                if (trigger && p.AutoGamble == 0) p.GambleAvailable = 1;
                else p.Stage = 1;
            }
            else p.Cash += p.AmountWon;
            Console.WriteLine("backend: spin " + bet + " x " + lines + " lines, reels " + string.Join(" ", p.Reels.Select(r => string.Join(",", r)))
                + " -> won " + p.AmountWon + ", stage " + p.Stage + ", free spins " + p.FreeSpins);
            return State(Packet.Ok(), p);
        }

        /// <summary>A gamble wins with chance (1 - edge) / multiplier and pays the stake times it, rounded up.</summary>
        Packet Gamble(Player p, Dictionary<string, byte[]> request)
        {
            if (p.Stage != 1) return Packet.Failed(19, "No gamble in progress", false);
            int action = Wire.Byte(request, "SlotMachineGambleActionID"), option = Wire.Byte(request, "SlotMachineGambleOption"), amount = p.Stake;
            if (action != 22)
            {
                if (action != 21 || option >= _data.GambleMultipliers.Length) return Packet.Failed(11, "Invalid gamble", false);
                float multiplier = _data.GambleMultipliers[option];
                amount = _random.NextDouble() < (1 - _data.HouseEdge / 100) / multiplier ? (int)Math.Ceiling(p.Stake * multiplier) : 0;
            }
            if (BobCard(p, action == 21, ref amount)) return State(Packet.Ok().Int("GameState_GambleFeatureWonAmount", 0), p);
            p.Cash += amount;
            Console.WriteLine("backend: " + (action == 22 ? "collect " : "gamble x" + _data.GambleMultipliers[option] + " on ") + p.Stake + " -> " + amount);
            p.Stake = p.Stage = 0;
            return State(Packet.Ok().Int("GameState_GambleFeatureWonAmount", amount), p);
        }

        List<Tuple<string, string, YamlNode>> Fields(int number)
            => number <= _data.MiniGames.Count ? _data.MiniGames[number - 1] : new List<Tuple<string, string, YamlNode>>();

        /// <summary>
        /// Keeps the game's own request fields; a spin or custom pick draws one entry of the
        /// minigame's multiplier list (its first int field named ...Multipliers, the row for the
        /// bonus symbols won), the first draw a multiplier (an entry above 0): line bet times stake
        /// times a positive entry is won and the entry is written to the "...Pick" int fields and,
        /// unless negative, to the picked place (MinigameOption_...Idx) of sbyte[] place lists still
        /// at -1. With a place list each entry is drawn once, and the minigame ends, paid, stage 0,
        /// on collect, on an entry of 0 or with the list used up; a negative entry is only used up.
        /// Without one it ends after its one draw, as a wheel spun once. A game whose code reads
        /// fields of its own has them in GameRounds.cs.
        /// </summary>
        Packet MiniGame(Player p, Dictionary<string, byte[]> request)
        {
            if (p.Stage < 2) return Packet.Failed(19, "No minigame in progress", false);
            foreach (KeyValuePair<string, byte[]> f in request.Where(f => !f.Key.StartsWith("x-") && f.Key != "Stamp" && !f.Key.StartsWith("SlotMachine")))
                p.MiniFields[f.Key] = f.Value;
            bool end = Wire.Byte(request, "SlotMachineMiniGameActionID") == 32;
            if (!end && !PlayRound(p, ref end))
            {
                var list = Fields(p.MiniGame).FirstOrDefault(f => f.Item1.Contains("Multipliers") && f.Item2.StartsWith("int"));
                int[] multipliers = list == null ? new[] { 1, 2, 3, 5, 0 } : SlotData.Scalars(SlotData.Slice(list.Item2, list.Item3, p.BonusCount)).Select(int.Parse).ToArray();
                bool places = Fields(p.MiniGame).Any(f => f.Item2 == "sbyte[]");
                int[] open = Enumerable.Range(0, multipliers.Length).Where(i => (p.MiniPicks > 0 || multipliers[i] > 0) && !(places && p.MiniDrawn.Contains(i))).ToArray();
                int index = open[_random.Next(open.Length)], pick = multipliers[index];
                p.MiniDrawn.Add(index);
                int place = request.Where(f => f.Key.StartsWith("MinigameOption_") && f.Key.EndsWith("Idx")).Select(f => (int)f.Value[0]).DefaultIfEmpty(-1).First();
                p.MiniWon += Math.Max(pick, 0) * p.LineBet * Stake(p);
                foreach (var f in Fields(p.MiniGame).Where(f => f.Item2 == "int" && f.Item1.EndsWith("Pick"))) p.MiniFields[f.Item1] = Wire.Int(pick);
                foreach (var f in Fields(p.MiniGame).Where(f => f.Item2 == "sbyte[]" && place >= 0 && pick >= 0 && place < p.MiniFields[f.Item1].Length && p.MiniFields[f.Item1][place] == 0xFF))
                    p.MiniFields[f.Item1][place] = (byte)pick;
                end = pick == 0 || ++p.MiniPicks >= multipliers.Length || !places;
                JackpotJelloWheel(p, index);
                BirdsOnAWinlinePicker(p, pick, place, ref end);
            }
            p.MiniFields["MinigameState_AmountWon"] = Wire.Int(p.MiniWon);
            if (end) { p.Cash += p.MiniWon; p.Stage = 0; }
            Console.WriteLine("backend: minigame " + p.MiniGame + " action " + Wire.Byte(request, "SlotMachineMiniGameActionID") + " -> won " + p.MiniWon + (end ? ", paid" : ""));
            return State(Packet.Ok(), p);
        }

        /// <summary>The YAMLs go only when the client's checksum is not the main YAML's MD5 (IG_FileUtility.Md5Sum).</summary>
        Packet GameData(Dictionary<string, byte[]> request)
        {
            Packet reply = Packet.Ok();
            string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(_data.MainBody)));
            if (!string.Equals(Wire.Text(request, "Config_Game_Yaml_Checksum"), md5, StringComparison.OrdinalIgnoreCase))
            {
                reply.Text("Config_Game_Yaml", Convert.ToBase64String(Encoding.UTF8.GetBytes(_data.MainBody)));
                if (_data.ExtraBody != null) reply.Text("Config_Game_Yaml_Extra", Convert.ToBase64String(Encoding.UTF8.GetBytes(_data.ExtraBody)));
            }
            var multipliers = _data.MiniGames.SelectMany(g => g).Where(f => f.Item1.Contains("Multipliers")).GroupBy(f => f.Item1).Select(g => g.First()).ToList();
            if (multipliers.Count > 0) reply.Text("Config_Game_Multiplier_Fields", string.Join(",", multipliers.Select(f => f.Item1)));
            foreach (var f in multipliers) reply.Set(f.Item1, SlotData.Encode(f.Item2, f.Item3, 0, true));
            return reply.Int("Config_Demo_Min_Bet", MinBet).Int("Config_Demo_Max_Bet", MaxBet)
                .Int("Config_Demo_Default_Bet", DefaultBet).Int("Config_Demo_Starting_Credit", StartingCredit);
        }
    }
}
