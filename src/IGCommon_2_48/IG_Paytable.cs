/*
 * Static access point for paytable and payline queries. Every query is forwarded to
 * IGB_ModuleManager.instance, so that instance must exist before any of these methods is called.
 * The only state kept here is the minigame data string stored by Initialise.
 */
using System.Collections.Generic;
using LordeLix.IGCommon_2_48.IG_ReelModuleSystem;
using ITGCommon.ITGCommon_ITGenetic;

namespace LordeLix.IGCommon_2_48
{
    public static class IG_Paytable
    {
        public static string _minigameRawData { get; private set; }

        public static void Initialise(string dataFromFile, string minigameData)
        {
            _minigameRawData = minigameData;
        }
        
        public static int[] GetFreeSpinAmountTable()
        {
            return IGB_ModuleManager.instance.GetFreeSpinAmountTable();
        }

        public static int[] GetFreeSpinPayTable()
        {
            return IGB_ModuleManager.instance.GetFreeSpinPayTable();
        }

        public static int GetPaylineValue (int[] payline)
        {
            return IGB_ModuleManager.instance.GetPaylineValue(payline);
        }

        public static Dictionary<IG_PaylineEntry, int> GetPaylines()
        {
            return IGB_ModuleManager.instance.GetPaylines<IG_PaylineEntry>();
        }

        /// <summary>
        /// Copies each payline key's array into a jagged array in the dictionary's enumeration
        /// order and drops the int values. For example, 20 entries give a 20-row array, and an
        /// empty dictionary gives an empty array.
        /// </summary>
        public static int[][] GetPaylinesAsArray()
        {
            Dictionary<IG_PaylineEntry, int> paylinesList = GetPaylines();
            int[][] paylines = new int[paylinesList.Count][];
            int i = 0;
            foreach (KeyValuePair<IG_PaylineEntry, int> data in paylinesList)
            {
                paylines[i] = data.Key.GetPayline();
                i++;
            }
            return paylines;
        }
    }
}
