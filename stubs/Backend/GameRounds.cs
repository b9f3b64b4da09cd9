// Part of the casino game server's stand-in (see Program.cs): the minigame rounds and the gamble
// whose fields only one game's live code reads, played by the rules that game's code gives. A game
// is known by its minigame YAML's field names; its round is drawn from that YAML's values and the
// request's fields (the shared rules in Game.cs know no game).
using System;
using System.Collections.Generic;
using System.Linq;
using YamlDotNet.RepresentationModel;

namespace Backend
{
    public sealed partial class Game
    {
        /// <summary>QuaroTra's Fight Klub: the chance each move wheel wins, safest first (KK_FightKlub's odds), and the moves a round has.</summary>
        static readonly double[] FIGHT_KLUB_ODDS = { 5.0 / 6, 0.75, 0.5, 0.25, 1.0 / 6 };
        const int FIGHT_KLUB_MOVES = 3;
        /// <summary>LumberjackPots' trap-board wheel: moves of 1 to this (LUPO_Minigame2Controller's values on the wheel).</summary>
        const int TRAP_WHEEL = 6;
        /// <summary>Birds On A Winline's picker: the chance a bowl holds a multiplier on the first and on the second pick (BOAW_MiniGame1's odds).</summary>
        static readonly double[] BOWL_ODDS = { 0.666, 0.5 };
        /// <summary>The Template's trail: its last field, which pays EndOfTrailPrize line bets and ends it (IGB_Example_MiniGame1Trail).</summary>
        const int TRAIL_END = 7;

        /// <summary>LumberjackPots reads its minigames' paytables from every resume (LUPO_GameStageHandler.HandleResumeResponded), whatever the stage.</summary>
        Packet Resumed(Packet reply)
        {
            foreach (var f in _data.MiniGames.SelectMany(g => g).Where(f => f.Item1.StartsWith("LumberjackPots_") && f.Item1.EndsWith("Paytable")))
                reply.Set(f.Item1, SlotData.Encode(f.Item2, f.Item3, 0));
            return reply;
        }

        /// <summary>A minigame field's YAML value, the one for the bonus count where it holds one per count.</summary>
        YamlNode Value(Player p, string name)
        {
            var field = Fields(p.MiniGame).First(f => f.Item1 == name);
            return SlotData.Slice(field.Item2, field.Item3, p.BonusCount);
        }

        /// <summary>A YAML value's ints; row picks one of its rows.</summary>
        static int[] Ints(YamlNode value, int row = -1)
            => SlotData.Scalars(row >= 0 ? ((YamlSequenceNode)value).Children[row] : value).Select(int.Parse).ToArray();

        /// <summary>
        /// The board or wheel a round starts with, where the game's live code reads it from the
        /// server: LumberjackPots' four tree multipliers (distinct, from the row for the bonus
        /// count) and trap board; QuaroTra's Fly Katcher wheel (one of its paytable's wheels) and
        /// Fight Klub's multipliers and first three wheels; Jackpot Jello's stake; SuperFruitBandit's
        /// trail.
        /// </summary>
        public void StartRound(Player p)
        {
            Dictionary<string, byte[]> f = p.MiniFields;
            JackpotJelloStake(f);
            if (f.ContainsKey("SFB_Multipliers")) SuperFruitBanditTrail(p);
            int row = p.BonusCount - 1;
            if (f.ContainsKey("LumberjackPots_Picker_Multipliers"))
            {
                int[] all = Ints(Value(p, "LumberjackPots_Picker_AllMultipliers"), row);
                f["LumberjackPots_Picker_Multipliers"] = Wire.Ints(all.OrderBy(m => _random.Next()).Take(f["LumberjackPots_Picker_Multipliers"].Length / 4));
            }
            if (f.ContainsKey("LumberjackPots_Trap_Multipliers")) f["LumberjackPots_Trap_Multipliers"] = Wire.Ints(Ints(Value(p, "LumberjackPots_Trap_Paytable"), row));
            if (f.ContainsKey("KarateKash_FlyKatcher_Paytable"))
            {
                YamlSequenceNode wheels = (YamlSequenceNode)Value(p, "KarateKash_FlyKatcher_Paytable");
                f["KarateKash_FlyKatcher_Mutlipliers"] = Wire.Ints(Ints(wheels, _random.Next(wheels.Children.Count)));
            }
            if (f.ContainsKey("KarateKash_FightKlub_Paytable"))
            {
                f["KarateKash_FightKlub_Multipliers"] = Wire.Ints(Ints(Value(p, "KarateKash_FightKlub_Paytable")));
                f["KarateKash_FightKlub_VisibleWheels"] = new byte[] { 0, 1, 2 };
            }
        }

        /// <summary>
        /// A spin of one of these games' rounds, the picked place being MinigameOption_PickLocationIdx;
        /// false for another game's minigame; end is set when the round ends. Wins are line bet times
        /// the multiplier. GulliversReels: the picked guard's wheel stops on one of its multipliers, one
        /// spin. LumberjackPots: a tree gives free spins (one chance in the trees) or one of the
        /// multipliers shown, one pick; on the trap board the wheel moves the policeman 1 to 6
        /// fields, a trap (0) or the last field ends it. QuaroTra: the Fly Katcher wheel stops on
        /// one of its multipliers, one spin; a Fight Klub move wins its multiplier by its wheel's
        /// odds, the picked wheel swaps with a hidden one, three moves. The Template's trail: the
        /// first spin wins a multiplier where it stands; then a multiplier moves one field on and
        /// adds its win, 0 does nothing, -1 steps back (not below field 0), -2 ends it, and the last
        /// field adds EndOfTrailPrize and ends it. Birds On A Winline's lapper,
        /// the lapper trails, Monster Munch and Cash Catch: see their methods.
        /// </summary>
        bool PlayRound(Player p, ref bool end)
        {
            if (BirdsOnAWinlineLapper(p, ref end)) return true;
            Dictionary<string, byte[]> f = p.MiniFields;
            int place = f.TryGetValue("MinigameOption_PickLocationIdx", out byte[] pick) && pick.Length > 0 ? pick[0] : 0;
            if (f.ContainsKey("GulliversReels_Fight_WheelIndex"))
            {
                int[] wheel = Ints(Value(p, "GulliversReels_Fight_Multipliers"), place);
                int index = _random.Next(wheel.Length);
                f["GulliversReels_Fight_WheelIndex"] = new[] { (byte)index };
                f["GulliversReels_Fight_PickedGuard"] = new[] { (byte)place };
                p.MiniWon = wheel[index] * p.LineBet;
                end = true;
                return true;
            }
            if (f.ContainsKey("LumberjackPots_Picker_Multipliers"))
            {
                int[] shown = Wire.ReadInts(f["LumberjackPots_Picker_Multipliers"]);
                bool spins = _random.Next(shown.Length + 1) == 0;
                int multiplier = spins ? 0 : shown[_random.Next(shown.Length)];
                sbyte won = (sbyte)(spins ? Ints(Value(p, "LumberjackPots_Picker_FreeSpinsPaytable"))[p.BonusCount - 1] : 0);
                f["LumberjackPots_Picker_CurrentMultiplierPick"] = Wire.Int(multiplier);
                f["LumberjackPots_Picker_CurrentFreeSpinsPick"] = new[] { (byte)won };
                p.MiniWon = multiplier * p.LineBet;
                p.FreeSpins = Math.Min(255, p.FreeSpins + won);
                end = true;
                return true;
            }
            if (f.ContainsKey("LumberjackPots_Trap_FieldIndex"))
            {
                int[] board = Wire.ReadInts(f["LumberjackPots_Trap_Multipliers"]);
                int move = _random.Next(TRAP_WHEEL) + 1, field = Math.Min((sbyte)f["LumberjackPots_Trap_FieldIndex"][0] + move, board.Length - 1);
                f["LumberjackPots_Trap_FieldIndex"] = new[] { (byte)field };
                f["LumberjackPots_Trap_Wheel"] = new[] { (byte)move };
                if (board[field] > 0) f["LumberjackPots_Trap_Pick"] = Wire.Int(board[field]);
                p.MiniWon += Math.Max(board[field], 0) * p.LineBet;
                end = board[field] <= 0 || field == board.Length - 1;
                return true;
            }
            if (f.ContainsKey("KarateKash_FlyKatcher_Mutlipliers"))
            {
                int[] wheel = Wire.ReadInts(f["KarateKash_FlyKatcher_Mutlipliers"]);
                int multiplier = wheel[_random.Next(wheel.Length)];
                f["KarateKash_FlyKatcher_Pick"] = Wire.Int(multiplier);
                p.MiniWon = multiplier * p.LineBet;
                end = true;
                return true;
            }
            if (f.ContainsKey("KarateKash_FightKlub_Multipliers"))
            {
                int multiplier = _random.NextDouble() < FIGHT_KLUB_ODDS[place] ? Wire.ReadInts(f["KarateKash_FightKlub_Multipliers"])[place] : 0;
                byte[] visible = f["KarateKash_FightKlub_VisibleWheels"];
                int[] hidden = Enumerable.Range(0, FIGHT_KLUB_ODDS.Length).Where(w => !visible.Contains((byte)w)).ToArray();
                visible[Array.IndexOf(visible, (byte)place)] = (byte)hidden[_random.Next(hidden.Length)];
                f["KarateKash_FightKlub_CurrentPick"] = Wire.Int(multiplier);
                f["KarateKash_FightKlub_SpinNr"] = new[] { (byte)(f["KarateKash_FightKlub_SpinNr"][0] + 1) };
                p.MiniWon += multiplier * p.LineBet;
                end = f["KarateKash_FightKlub_SpinNr"][0] >= FIGHT_KLUB_MOVES;
                return true;
            }
            if (f.ContainsKey("GameTemplate_Trail_CurrentFieldIdx"))
            {
                int[] wheel = Wire.ReadInts(f["GameTemplate_Trail_Multipliers"]).Where(m => p.MiniPicks > 0 || m > 0).ToArray();
                int result = wheel[_random.Next(wheel.Length)], field = Wire.ReadInt(f, "GameTemplate_Trail_CurrentFieldIdx");
                if (p.MiniPicks++ == 0) p.MiniWon = result * p.LineBet;
                else if (result > 0) { field++; p.MiniWon += result * p.LineBet; }
                else if (result == -1) field = Math.Max(field - 1, 0);
                if (field == TRAIL_END) p.MiniWon += Wire.ReadInt(f, "EndOfTrailPrize") * p.LineBet;
                f["GameTemplate_Trail_CurrentFieldIdx"] = Wire.Int(field);
                f["GameTemplate_Trail_CurrentPick"] = Wire.Int(result);
                end = result == -2 || field == TRAIL_END;
                return true;
            }
            string dice = p.MiniFields.Keys.FirstOrDefault(k => k.EndsWith("Dice_Result"));
            if (dice != null && p.MiniFields.Keys.Any(k => k.EndsWith("Current_Field_Idx"))) end = Lapper(p, dice.Substring(0, dice.Length - "Dice_Result".Length));
            else if (p.MiniFields.ContainsKey("Reel_Monster_Slots_Spinner_Landed")) end = MonsterMunch(p);
            else if (p.MiniFields.ContainsKey("Cash_Ahoy_Spinner_WheelLive")) end = CashCatch(p);
            else return false;
            return true;
        }

        /// <summary>Jackpot Jello's wheel pays JackpotJello_JelloWheel_Stake line bets a multiplier: the Stakes entry for the symbols won.</summary>
        static void JackpotJelloStake(Dictionary<string, byte[]> fields)
        {
            if (fields.TryGetValue("JackpotJello_JelloWheel_Stakes", out byte[] stakes)) fields["JackpotJello_JelloWheel_Stake"] = stakes;
        }

        /// <summary>The line bets a multiplier pays: Jackpot Jello's stake, 1 for other games.</summary>
        static int Stake(Player p) => p.MiniFields.TryGetValue("JackpotJello_JelloWheel_Stake", out byte[] stake) ? stake[0] : 1;

        /// <summary>Jackpot Jello's wheel stops on the segment drawn (JELL_W_Manager reads JackpotJello_JelloWheel_MultiplierIndex).</summary>
        static void JackpotJelloWheel(Player p, int index)
        {
            if (p.MiniFields.ContainsKey("JackpotJello_JelloWheel_MultiplierIndex")) p.MiniFields["JackpotJello_JelloWheel_MultiplierIndex"] = new[] { (byte)index };
        }

        /// <summary>
        /// Birds On A Winline's picker (BOAW_MiniGame1): the pick goes to the picked bowl of
        /// BirdsOnAWinline_Picker_PickedBowls (-1 unpicked), Picker_Current_Pick holds the running
        /// total and Picker_Stage is 1 after the first pick. The bowl holds the pick by the game's
        /// odds, else it is empty: a loss, which pays nothing and ends it, as the second pick does.
        /// </summary>
        void BirdsOnAWinlinePicker(Player p, int pick, int place, ref bool end)
        {
            const string PICKER = "BirdsOnAWinline_Picker_";
            if (!p.MiniFields.TryGetValue(PICKER + "PickedBowls", out byte[] bowls)) return;
            if (_random.NextDouble() >= BOWL_ODDS[p.MiniFields[PICKER + "Stage"][0]]) pick = 0;
            if (place >= 0 && place < bowls.Length / 4) Array.Copy(BitConverter.GetBytes(pick), 0, bowls, place * 4, 4);
            if (pick <= 0) p.MiniWon = 0;
            p.MiniFields[PICKER + "Current_Pick"] = Wire.Int(p.MiniWon / p.LineBet);
            end = pick <= 0 || p.MiniFields[PICKER + "Stage"][0] == 1;
            p.MiniFields[PICKER + "Stage"] = new byte[] { 1 };
        }

        /// <summary>
        /// Birds On A Winline's lapper (BOAW_MiniGame2): the die (1 to 4, the faces of
        /// BOAW_MiniGame2ForceButton) moves the bird on from Lapper_WheelIndex round the lap (the
        /// WheelStructure row for the symbols won). A green (-1) or purple (-2) space moves that
        /// trail a stage on, a spot prize (0 or more) adds its value to Lapper_SpotPrizes; a vulture
        /// (-3) or a trail's last stage ends it. The win is the line bet times both trails'
        /// multipliers and the spot prizes. False for other games.
        /// </summary>
        bool BirdsOnAWinlineLapper(Player p, ref bool end)
        {
            const string LAPPER = "BirdsOnAWinline_Lapper_";
            if (!p.MiniFields.ContainsKey(LAPPER + "DiceResult")) return false;
            Func<string, int[]> ints = name => Wire.ReadInts(p.MiniFields[LAPPER + name]);
            int[] lap = ints("WheelStructure");
            int dice = _random.Next(4) + 1, at = (p.MiniFields[LAPPER + "WheelIndex"][0] + dice) % lap.Length;
            int spots = Wire.ReadInt(p.MiniFields, LAPPER + "SpotPrizes") + Math.Max(lap[at], 0), multiple = spots;
            p.MiniFields[LAPPER + "DiceResult"] = new[] { (byte)dice };
            p.MiniFields[LAPPER + "WheelIndex"] = new[] { (byte)at };
            p.MiniFields[LAPPER + "SpotPrizes"] = Wire.Int(spots);
            end = lap[at] == -3;
            foreach (string trail in new[] { "Green", "Purple" })
            {
                int[] multipliers = ints(trail + "TrailMultipliers");
                int stage = p.MiniFields[LAPPER + "Current" + trail + "Index"][0];
                if (lap[at] == (trail == "Green" ? -1 : -2)) p.MiniFields[LAPPER + "Current" + trail + "Index"] = new[] { (byte)(stage = (stage + 1) % 256) };
                end |= stage == multipliers.Length - 1;
                multiple += stage < multipliers.Length ? multipliers[stage] : 0;
            }
            p.MiniWon = multiple * p.LineBet;
            return true;
        }

        /// <summary>Birds On A Winline reads its lapper's whole WheelStructure, a row for each number of symbols, from the resume reply (BOAW_LoadWheelStructureData).</summary>
        Packet BirdsOnAWinlineResume(Packet reply)
        {
            var lap = _data.MiniGames.SelectMany(g => g).FirstOrDefault(f => f.Item1 == "BirdsOnAWinline_Lapper_WheelStructure");
            return lap == null ? reply : reply.Set(lap.Item1, SlotData.Encode(lap.Item2, lap.Item3, 0, true));
        }

        /// <summary>
        /// SuperFruitBandit's gamble (PSFB_Gamble): a first spin lands the Bob card one time in 13, which
        /// wins nothing yet and goes on to the Bob wheel (Super_Fruit_Bandit_Gamble_Stage 11), whose
        /// spin gives the stake back one time in two. True while the gamble goes on.
        /// </summary>
        bool BobCard(Player p, bool spin, ref int amount)
        {
            const string STAGE = "Super_Fruit_Bandit_Gamble_Stage";
            if (!_data.MiniGames.SelectMany(g => g).Any(f => f.Item1 == "SFB_Multipliers")) return false;    // not SuperFruitBandit
            if (p.MiniFields.Remove(STAGE))
            {
                if (spin) amount = _random.Next(2) == 0 ? p.Stake : 0;
                return false;
            }
            if (!spin || _random.Next(13) != 0) return false;
            p.MiniFields[STAGE] = new byte[] { 11 };
            Console.WriteLine("backend: gamble on " + p.Stake + " -> the Bob card");
            return true;
        }

        /// <summary>
        /// A lapper trail (ReelMonsters' Swamp Thang, SuperFruitBandit's wheel): a die of 1 to 6 moves
        /// the player on round the trail; the field pays line bet times its multiplier; a big win (type 2)
        /// or hidden win (3) pays once and turns blank, and landing on a blank (0) ends the round.
        /// </summary>
        bool Lapper(Player p, string prefix)
        {
            string multipliers = Fields(p.MiniGame).First(f => f.Item2 == "int[]" && f.Item1.EndsWith("Trail_Multipliers")).Item1;
            byte[] types = p.MiniFields[prefix + "Fields_Types"];
            int[] trail = Wire.ReadInts(p.MiniFields[multipliers]);
            int dice = _random.Next(1, 7), place = (p.MiniFields[prefix + "Current_Field_Idx"][0] + dice) % types.Length;
            bool over = types[place] == 0;
            if (!over) p.MiniWon += trail[place] * p.LineBet;
            if (types[place] >= 2) { types[place] = 0; trail[place] = 0; }
            p.MiniFields[prefix + "Dice_Result"] = new[] { (byte)dice };
            p.MiniFields[prefix + "Current_Field_Idx"] = new[] { (byte)place };
            p.MiniFields[multipliers] = Wire.Ints(trail);
            return over;
        }

        /// <summary>
        /// SuperFruitBandit's trail, built as PSFB_BaseLapperServerSimulator builds it from SFB_Multipliers:
        /// small wins of the first two multipliers by turns, four traps apart from field 7 on, and
        /// between fields 1 and 15 two big wins and a hidden one (a multiple of 5 from the last
        /// multiplier to twice it).
        /// </summary>
        void SuperFruitBanditTrail(Player p)
        {
            int[] multipliers = Wire.ReadInts(p.MiniFields["SFB_Multipliers"]), trail = Wire.ReadInts(p.MiniFields["SFB_Trail_Multipliers"]);
            byte[] types = new byte[trail.Length];
            int last = multipliers.Length - 1, low = (multipliers[last] + 4) / 5 * 5;
            multipliers[last] = low + 5 * _random.Next((2 * multipliers[last] - low) / 5 + 1);
            for (int i = 0; i < trail.Length; i++) { trail[i] = multipliers[i % 2]; types[i] = 1; }
            for (int trap = 0; trap < 4; trap++)
            {
                int n;
                do n = _random.Next(7, trail.Length - 1); while (trail[n] == 0 || trail[n - 1] == 0 || trail[n + 1] == 0);
                trail[n] = 0; types[n] = 0;
            }
            for (int big = 0; big < 3; big++)
            {
                int n;
                do n = _random.Next(1, 16); while (types[n] != 1);
                trail[n] = multipliers[big + 2]; types[n] = (byte)(big < 2 ? 2 : 3);
            }
            p.MiniFields["SFB_Trail_Multipliers"] = Wire.Ints(trail);
            p.MiniFields["SFB_Fields_Types"] = types;
        }

        /// <summary>
        /// ReelMonsters' Monster Munch: the wheel stops on one of its foods; a food pays line bet
        /// times its multiplier and is eaten (Landed 1), and a stop on an eaten one (a bomb) ends it.
        /// </summary>
        bool MonsterMunch(Player p)
        {
            byte[] landed = p.MiniFields["Reel_Monster_Slots_Spinner_Landed"], foods = p.MiniFields["Reel_Monster_Slots_Spinner_Multipliers"];
            int pick = _random.Next(landed.Length);
            bool over = landed[pick] == 1;
            if (!over) p.MiniWon += foods[pick] * p.LineBet;
            landed[pick] = 1;
            p.MiniFields["Reel_Monster_Slots_Spinner_CurrentPickIdx"] = new[] { (byte)pick };
            return over;
        }

        /// <summary>
        /// RenreMex's Cash Catch: the wheel stops on one of its fish; a live one is caught (turns
        /// dead) and adds the fish multiplier, and 2, 4, 6 and 8 caught unlock the bar multipliers;
        /// the win is line bet times both. A dead fish, or the whole wheel caught, ends it.
        /// </summary>
        bool CashCatch(Player p)
        {
            byte[] live = p.MiniFields["Cash_Ahoy_Spinner_WheelLive"];
            int pick = _random.Next(live.Length), caught = p.MiniFields["Cash_Ahoy_Spinner_Fish_Caught"][0];
            int accumulated = Wire.ReadInt(p.MiniFields, "Cash_Ahoy_Spinner_Accumulated_Fish_Multiplier"), bar = Wire.ReadInt(p.MiniFields, "Cash_Ahoy_Spinner_Bar_Multiplier");
            bool over = live[pick] != 1;
            if (!over)
            {
                live[pick] = 0;
                caught++;
                accumulated += Wire.ReadInt(p.MiniFields, "Cash_Ahoy_Spinner_Fish_Multiplier");
                int[] bars = Wire.ReadInts(p.MiniFields["Cash_Ahoy_Spinner_Bar_Multipliers"]);
                if (caught >= 2) bar = bars[Math.Min(caught / 2, bars.Length) - 1];
                p.MiniWon = (accumulated + bar) * p.LineBet;
            }
            p.MiniFields["Cash_Ahoy_Spinner_WheelIndex"] = new[] { (byte)pick };
            p.MiniFields["Cash_Ahoy_Spinner_Fish_Caught"] = new[] { (byte)caught };
            p.MiniFields["Cash_Ahoy_Spinner_Accumulated_Fish_Multiplier"] = Wire.Int(accumulated);
            p.MiniFields["Cash_Ahoy_Spinner_Bar_Multiplier"] = Wire.Int(bar);
            return over || caught == live.Length;
        }
    }
}
