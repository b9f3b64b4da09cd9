/*
 * Writes the paytable texts from the game's pay data. Free spin rewards come from IG_Paytable's
 * free spin table. Each symbol gets one text listing what lines of 5 down to 2 of it pay. Each
 * minigame gets the top win per bonus symbol count, read through IGB_PaytableMinigamePageLoad.
 * LoadData drives the whole pass and reads nothing before initialisation has finished. It parses
 * the minigame YAML in the same call, before any minigame text is built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Fills the paytable texts from IG_Paytable and the minigame YAML: symbol wins, free spins and
    /// one block of fields per minigame. Games override the Load methods for their own layouts.
    /// </summary>
    [ExecuteInEditMode]
    public class IGB_PaytableDataLoader : MonoBehaviour
    {
        /// <summary>
        /// The count loops add one to these bounds, so symbol wins are shown for 2 to 5 symbols on
        /// a line.
        /// </summary>
        public const int MINIMUM_SYMBOL_COUNT = 1;
        public const int MAXIMUM_SYMBOL_COUNT = 4;
        /// <summary>
        /// The free spin tables are read from index 2, so the first reward shown is for 3 symbols.
        /// </summary>
        protected const int FREE_SPINS_OFFSET = 2;
        /// <summary>
        /// Taken from MAXIMUM_SYMBOL_COUNT it gives the smallest minigame count shown: 4 - 2 = 2.
        /// </summary>
        protected const int MINIGAME_OFFSET = 2;

        [SerializeField]
        [Header("Wins for individual symbols, indexed by symbol id")]
        protected Symbols[] _paytableSymbolWins;
        [SerializeField]
        protected string _symbolWinsTextFormat = "x%1 pays x%2";

        [SerializeField]
        [Header("Free spins fields")]
        protected TextMesh[] _freeSpinsRewardsText;
        [SerializeField]
        protected string _freeSpinsRewardsTextFormat = "=X%1 free spins";

        [SerializeField]
        [Header("Minigame fields, one entry per minigame")]
        protected List<MinigameFieldsList> _minigamePaytables;
        [SerializeField]
        protected string _minigameWinsTextFormat = "x%1 pays up to x%3\n";

        /// <summary>
        /// Loads every text; does nothing until the game initialisation has finished.
        /// </summary>
        public virtual void LoadData()
        {
            // A call made too early is skipped silently, so the caller has to call again once
            // initialisation is done.
            if (IG_MainGame.InitialisationFinised)
            {
                LoadFreeSpinData();

                LoadWinsData();

                // Minigame texts need the loader's parsed fields, so without the loader none are
                // written, while the free spin and symbol texts above already are.
                if (IGB_PaytableMinigamePageLoad.instance != null)
                {
                    IGB_PaytableMinigamePageLoad.instance.LoadData();
                    if (_minigamePaytables != null)
                    {
                        for (int i = 0; i < _minigamePaytables.Count; i++)
                        {
                            // Minigames are numbered from 1, so list index 0 is minigame 1.
                            LoadMinigameData(i + 1, _minigamePaytables[i]._minigameFieldsList.ToArray());
                        }
                    }
                }
                else
                {
                    Debug.LogError("IGB_PaytableMinigamePageLoad is null");
                }
            }
        }

        protected virtual void LoadFreeSpinData()
        {
            int[] freeSpinAmountTable = IG_Paytable.GetFreeSpinAmountTable();

            if (freeSpinAmountTable != null && _freeSpinsRewardsText != null)
            {
                for (int i = 0; i < _freeSpinsRewardsText.Length; i++)
                {
                    if (_freeSpinsRewardsText[i] != null)
                    {
                        // Text i shows table entry i + 2, so text 0 gets the reward for 3 symbols;
                        // the table needs at least two more entries than there are texts.
                        _freeSpinsRewardsText[i].text = _freeSpinsRewardsTextFormat.Replace("%1", freeSpinAmountTable[i + FREE_SPINS_OFFSET].ToString());
                    }
                }
            }
        }

        protected virtual void LoadWinsData()
        {
            if (_paytableSymbolWins != null)
            {
                for (int i = 0; i < _paytableSymbolWins.Length; i++)
                {
                    if (_paytableSymbolWins[i]._symbolText != null)
                    {
                        string winString = string.Empty;

                        // m runs 4 down to 1 and the line priced is m + 1 symbols long, so the
                        // text lists 5, 4, 3 then 2 symbols; counts that pay nothing are left out.
                        for (int m = MAXIMUM_SYMBOL_COUNT; m >= MINIMUM_SYMBOL_COUNT; m--)
                        {
                            int winAmount = GetPaylineValue(i, m + 1, false);
                            if (winAmount > 0)
                            {
                                // A line break goes before each line except the 5-symbol one; with
                                // pays of 100 for 5 and 20 for 4 the text is x5 pays x100, a new
                                // line, then x4 pays x20.
                                winString += (m < MAXIMUM_SYMBOL_COUNT ? "\n" : string.Empty) + _symbolWinsTextFormat.Replace("%1", (m + 1).ToString()).Replace("%2", winAmount.ToString());
                            }
                        }

                        _paytableSymbolWins[i]._symbolText.text = winString;
                    }
                }
            }
        }

        protected virtual void LoadMinigameData(int minigameNumber, MinigameField[] _minigameFields)
        {
            if (_minigameFields != null)
            {
                // Only minigames 1 and 2 have builders; later list entries are ignored unless a
                // game overrides this method.
                switch (minigameNumber)
                {
                    case 1:
                        LoadMinigame1Data(_minigameFields);
                        break;
                    case 2:
                        LoadMinigame2Data(_minigameFields);
                        break;
                    default:
                        break;
                }
            }
        }

        protected virtual void LoadMinigame1Data(MinigameField[] _minigameFields)
        {
            LoadMinigameMaximumWins(_minigameFields);
        }

        protected virtual void LoadMinigame2Data(MinigameField[] _minigameFields)
        {
            LoadMinigameMaximumWins(_minigameFields);
        }

        /// <summary>
        /// Writes one line per bonus symbol count, 5 down to 2, with the largest value of the
        /// first field's row for that count.
        /// </summary>
        protected void LoadMinigameMaximumWins(MinigameField[] _minigameFields)
        {
            if (_minigameFields.Length > 0 && _minigameFields[0]._paytableMinigameWins != null)
            {
                // Cleared first because the loop appends, so repeated loads do not pile up lines.
                _minigameFields[0]._paytableMinigameWins.text = string.Empty;
                // q goes 5, 4, 3, 2 and each count reads YAML row q - 1 of the first field, so
                // that field needs at least five rows.
                for (int q = MAXIMUM_SYMBOL_COUNT + MINIMUM_SYMBOL_COUNT; q >= MAXIMUM_SYMBOL_COUNT - MINIGAME_OFFSET; q--)
                {
                    int[] wins = IGB_PaytableMinigamePageLoad.GetArrayForSymbols(_minigameFields[0]._minigameFieldName, q);
                    if (wins != null)
                    {
                        _minigameFields[0]._paytableMinigameWins.text += _minigameWinsTextFormat;
                        // Replace runs over the whole text, but earlier lines have already lost
                        // their placeholders, so only the newly appended line changes; a row of
                        // 10, 50 and 200 for q = 5 gives x5 pays up to x200.
                        _minigameFields[0]._paytableMinigameWins.text = _minigameFields[0]._paytableMinigameWins.text.Replace("%1", q.ToString()).Replace("%3", IGB_PaytableMinigamePageLoad.GetMinMaxForArray(wins)[1].ToString());
                    }
                    else
                    {
                        Debug.LogError("IGB_PaytableDataLoader: no minigame values for " + _minigameFields[0]._minigameFieldName);
                    }
                }
            }
        }

        /// <summary>
        /// The pay of count symbols on a line, the other positions padded with wilds or with any
        /// symbol.
        /// </summary>
        protected int GetPaylineValue(int symbol, int count, bool wild)
        {
            int wildOrAny = wild ? IG_SymbolConfiguration.symbol_wild : IG_SymbolConfiguration.symbol_any;
            // Five positions, one per reel: symbol 3 with count 3 and wild false gives 3, 3, 3,
            // any, any, and a count of 5 or more fills every position with the symbol.
            int[] symbols = new int[MAXIMUM_SYMBOL_COUNT + 1];

            for (int i = 0; i <= MAXIMUM_SYMBOL_COUNT; i++)
            {
                symbols[i] = i < count ? symbol : wildOrAny;
            }

            return IG_Paytable.GetPaylineValue(symbols);
        }
    }
}
