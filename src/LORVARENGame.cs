/*
 * Holds the brand and per-game state for one game session. The constructor builds the brand from
 * the static LORVARENGameAttributes.brandID. IsBingo tests the game name, not the attribute flag.
 * SaveDemoConfig copies four demo settings from a string map into PlayerPrefs and skips any value
 * that is missing, not an integer, or zero.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Construction runs InitGame, which reads LORVARENGameAttributes.brandID, so that attribute must
/// be set before a game is created.
/// </summary>
public class LORVARENGame {

    // === BEGIN PUBLIC ===

    // Core properties.
    public LORVARENBrand brand;

    // Per-spin properties.
    internal long jackpot;
    internal int nFreeSpins;
    internal int freeSpinLines;
    internal int freeSpinBet;

    // Per-session properties.
    public bool bDemo;

    // Per-game properties.
    public BingoLoginData bingoLoginData = null;
    public QuestForFireLoginData questForFireLoginData = null;
    public AlienFarmLoginData alienFarmLoginData = null;

    public bool manditoryRegistrationEmail;
    public bool filterReferredContacts = true;

    // === END PUBLIC ===
    
    public LORVARENGame()
    {
        InitGame();
    }

    // Public methods.
    public void InitGame()
    {
        brand = new LORVARENBrand();
		brand.Init (LORVARENGameAttributes.brandID);
    }

    public bool IsBingo()
    {
        // Case-insensitive substring test, so a name such as "MegaBingo" counts. It is separate
        // from LORVARENGameAttributes.isBingo, which SetGameDetails uses.
        return LORVARENGameAttributes.gameName.ToLower().Contains("bingo");
    }

    public void SaveDemoConfig(Dictionary<string,string> args)
    {
        // Passing 0 as ignoreValue means a "0" in args never overwrites a stored setting.
        SavePref(args, "Config_Demo_Min_Bet", 0);
        SavePref(args, "Config_Demo_Max_Bet", 0);
        SavePref(args, "Config_Demo_Default_Bet", 0);
        SavePref(args, "Config_Demo_Starting_Credit", 0);
    }

    private void SavePref(Dictionary<string, string> args, string key, int ignoreValue = int.MaxValue)
    {
        int value = int.MaxValue;

        // A missing key, text that is not an integer, or a value equal to ignoreValue leaves the
        // existing PlayerPrefs entry untouched. For example, "10" stores 10, while "abc" or "0"
        // under SaveDemoConfig stores nothing.
        if (args.ContainsKey(key) && int.TryParse(args[key], out value) && value != ignoreValue)
        {
            PlayerPrefs.SetInt(key, value);
            Debug.Log(key + " is set to: " + PlayerPrefs.GetInt(key, -1));
        }
    }
}
