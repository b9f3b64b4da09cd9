// Part of the casino game server's stand-in (see Program.cs): the minigame rounds whose fields only
// one game's live code reads (GulliversReels, LumberjackPots, QuaroTra). A game is known by its
// minigame YAML's field names; its round is drawn from that YAML's values and the request's fields.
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
        /// Fight Klub's multipliers and first three wheels.
        /// </summary>
        void StartRound(Player p)
        {
            Dictionary<string, byte[]> f = p.MiniFields;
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
        /// odds, the picked wheel swaps with a hidden one, three moves.
        /// </summary>
        bool PlayRound(Player p, ref bool end)
        {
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
                int[] shown = Read(f["LumberjackPots_Picker_Multipliers"]);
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
                int[] board = Read(f["LumberjackPots_Trap_Multipliers"]);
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
                int[] wheel = Read(f["KarateKash_FlyKatcher_Mutlipliers"]);
                int multiplier = wheel[_random.Next(wheel.Length)];
                f["KarateKash_FlyKatcher_Pick"] = Wire.Int(multiplier);
                p.MiniWon = multiplier * p.LineBet;
                end = true;
                return true;
            }
            if (f.ContainsKey("KarateKash_FightKlub_Multipliers"))
            {
                int multiplier = _random.NextDouble() < FIGHT_KLUB_ODDS[place] ? Read(f["KarateKash_FightKlub_Multipliers"])[place] : 0;
                byte[] visible = f["KarateKash_FightKlub_VisibleWheels"];
                int[] hidden = Enumerable.Range(0, FIGHT_KLUB_ODDS.Length).Where(w => !visible.Contains((byte)w)).ToArray();
                visible[Array.IndexOf(visible, (byte)place)] = (byte)hidden[_random.Next(hidden.Length)];
                f["KarateKash_FightKlub_CurrentPick"] = Wire.Int(multiplier);
                f["KarateKash_FightKlub_SpinNr"] = new[] { (byte)(f["KarateKash_FightKlub_SpinNr"][0] + 1) };
                p.MiniWon += multiplier * p.LineBet;
                end = f["KarateKash_FightKlub_SpinNr"][0] >= FIGHT_KLUB_MOVES;
                return true;
            }
            return false;
        }

        /// <summary>An int array field as the client sent or the server wrote it (little-endian).</summary>
        static int[] Read(byte[] value) => Enumerable.Range(0, value.Length / 4).Select(i => BitConverter.ToInt32(value, i * 4)).ToArray();
    }
}
