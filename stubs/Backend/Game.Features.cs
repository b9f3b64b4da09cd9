// Part of the casino game server's stand-in (see Program.cs): the minigames whose live code reads
// fields of their own, played by the rules their demo code fakes (the server's part in play for real).
using System;
using System.Linq;

namespace Backend
{
    public sealed partial class Game
    {
        /// <summary>Sets a minigame up beyond its YAML defaults, where the game's live code expects the server to.</summary>
        public void StartOwnRule(Player p)
        {
            if (p.MiniFields.ContainsKey("SFB_Multipliers")) SuperFruitBanditTrail(p);
        }

        /// <summary>
        /// Plays a spin of a minigame that has a rule of its own: false when it has none (the
        /// common pick rule plays it); over says it ended.
        /// </summary>
        bool PlayOwnRule(Player p, ref bool over)
        {
            string dice = p.MiniFields.Keys.FirstOrDefault(k => k.EndsWith("Dice_Result"));
            if (dice != null && p.MiniFields.Keys.Any(k => k.EndsWith("Current_Field_Idx"))) over = Lapper(p, dice.Substring(0, dice.Length - "Dice_Result".Length));
            else if (p.MiniFields.ContainsKey("Reel_Monster_Slots_Spinner_Landed")) over = MonsterMunch(p);
            else if (p.MiniFields.ContainsKey("Cash_Ahoy_Spinner_WheelLive")) over = CashCatch(p);
            else return false;
            return true;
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

        static int[] IntArray(byte[] field) => Enumerable.Range(0, field.Length / 4).Select(i => BitConverter.ToInt32(field, 4 * i)).ToArray();

        /// <summary>
        /// A lapper trail (ReelMonsters' Swamp Thang, SuperFruitBandit's wheel): a die of 1 to 6 moves
        /// the player on round the trail; the field pays line bet times its multiplier; a big win (type 2)
        /// or hidden win (3) pays once and turns blank, and landing on a blank (0) ends the round.
        /// </summary>
        bool Lapper(Player p, string prefix)
        {
            string multipliers = Fields(p.MiniGame).First(f => f.Item2 == "int[]" && f.Item1.EndsWith("Trail_Multipliers")).Item1;
            byte[] types = p.MiniFields[prefix + "Fields_Types"];
            int[] trail = IntArray(p.MiniFields[multipliers]);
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
            int[] multipliers = IntArray(p.MiniFields["SFB_Multipliers"]), trail = IntArray(p.MiniFields["SFB_Trail_Multipliers"]);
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
                int[] bars = IntArray(p.MiniFields["Cash_Ahoy_Spinner_Bar_Multipliers"]);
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
