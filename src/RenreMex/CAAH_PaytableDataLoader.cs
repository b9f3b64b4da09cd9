/*
 * Fills paytable text meshes with values read from the game's paytable tables: symbol line wins,
 * free spin counts and pays, the jackpot-with-wild combination and minigame 1 win amounts. The
 * serializable classes above hold the scene's text meshes and the field names looked up in the
 * minigame data. LoadData runs the loaders only after game initialisation has finished. It fills
 * minigame texts only when the minigame page loader instance exists. Line wins come from
 * GetPaylineValue, which turns a symbol and a count into a five-position payline. Texts are
 * written by replacing "%1"-style placeholders, either in format strings or in the text already on
 * a mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Symbols.
	/// </summary>
	[Serializable]
	public class Symbols
	{
		/// <summary>
		/// Label of the symbol; Start fills it from _symbolNames when it builds the array itself.
		/// </summary>
		[SerializeField]
		public string				_symbolNames;						/// <summary>Symbol names</summary>
		[SerializeField]
		public TextMesh				_symbolText;						/// <summary>Symbol texts</summary>

		public Symbols(string symbolName)
		{
			_symbolNames = symbolName;
		}
	}

	/// <summary>
	/// MinigameField.
	/// </summary>
	[Serializable]
	public class MinigameField
	{
		[SerializeField]
		public TextMesh				_paytableMinigameWins;				/// <summary>Paytable Minigame wins</summary>
		/// <summary>
		/// LoadMinigame1Data passes the bar name to GetArrayForSymbols and both fish names to
		/// GetIntArray.
		/// </summary>
		[SerializeField]
		public string				_minigameBarFieldName;				/// <summary>Minigame bar field names</summary>
		[SerializeField]
		public string				_minigameFishFieldName;				/// <summary>Minigame fish field names</summary>
		[SerializeField]
		public string				_minigameAmountOfFishFieldName;		/// <summary>Minigame number of fish field names</summary>
		[SerializeField]
		public string				_minigameFieldName;					/// <summary>Minigame field name in the minigame YAML</summary>
	}

	/// <summary>
	/// MinigameFieldList.
	/// </summary>
	[Serializable]
	public class MinigameFieldsList
	{
		[SerializeField]
		public string				_minigameName;						/// <summary>Minigame names</summary>
		[SerializeField]
		public List<MinigameField>	_minigameFieldsList;				/// <summary>List of minigame fields</summary>
	}

}

namespace LordeLix.RenreMex
{
	/// <summary>
	/// CAAH Paytable page loader.
	/// </summary>
	[ExecuteInEditMode]																							//-------------------------
	public class CAAH_PaytableDataLoader : MonoBehaviour													// Work with Paytable
	{
		#region ConstantValues
		/// <summary>
		/// Symbol ids, which match positions in _symbolNames: 0 "Any", 7 "Scatter", 8 "Wild", 11
		/// "Jackpot".
		/// </summary>
		public const int					WILD						= 8;												// Work with Paytable
		public const int					ANY							= 0;												// Work with Paytable
		public const int					JACKPOT						= 11;												// Work with Paytable
		public const int					FREE_SPINS					= 7;												// Work with Paytable
		/// <summary>
		/// The win loops run m from 4 down to 1 and use m + 1 as the count, so listed line wins
		/// cover 5 down to 2 symbols.
		/// </summary>
		public const int					MINIMUM_SYMBOL_COUNT		= 1;												// Work with Paytable
		public const int					MAXIMUM_SYMBOL_COUNT		= 4;												// Work with Paytable
		protected const int					MINIGAME_AMOUNT				= 2;												// Work with Paytable
		/// <summary>
		/// Free spin tables are indexed by symbol count minus one, so index 2 holds the entry for 3
		/// symbols.
		/// </summary>
		protected const int					FREE_SPINS_OFFSET			= 2;												// Work with Paytable
		protected const int					MINIGAME_OFFSET				= 2;												// Work with Paytable
		protected const int					NUMBER_OF_FREE_SPIN_REWARDS	= 3;												// Work with Paytable
		#endregion

		[SerializeField]																						//-------------------------
		[Header("Wins for individual symbols (leave Any / Free Spins / Minigames empty)")]						//-------------------------
		protected Symbols[]					_paytableSymbolWins;												// Work with Paytable

		[SerializeField]																						//-------------------------
		[Header("Wild fields: x300 (after jackpot wild visual representation)")]								//-------------------------
		protected TextMesh					_jackpotWildComboRepresentationText;								// Work with Paytable

		[SerializeField]																						//-------------------------
		[Header("Wild fields: x300 (in the jackpot wild text)")]												//-------------------------
		protected TextMesh					_jackpotWildComboDescriptionText;									// Work with Paytable

		[SerializeField]																						//-------------------------
		[Header("Free spins fields")]																			//-------------------------
		protected TextMesh[]				_numberOfFreeSpinSymbolsText;										// Work with Paytable
		[TextArea(3, 10)]																						//-------------------------
		[SerializeField]																						//-------------------------
		protected string					numberOfFreeSpinSymbolsTextFormat	= "%1X";						// Work with Paytable
		[SerializeField]																						//-------------------------
		protected TextMesh[]				_freeSpinsRewardsText;												// Work with Paytable
		[TextArea(3, 10)]																						//-------------------------
		[SerializeField]																						//-------------------------
		protected string					_freeSpinsRewardsTextFormat			= "=X%1 free spins";			// Work with Paytable
		[SerializeField]																						//-------------------------
		protected TextMesh					_paytableFreeSpinsWins;												// Work with Paytable

		[Header("'3, 4 and 5 FREE SPIN symbols award %1, %2 and %3' text")]										//-------------------------
		[SerializeField]																						//-------------------------
		protected TextMesh					_freeSpinsDescriptionText;											// Work with Paytable

		[SerializeField]																						//-------------------------
		protected string					_freeSpinsWinsTextFormat			= "x%1 pays x%2";				// Work with Paytable

		[Header("Minigame fields")]																				//-------------------------
		[SerializeField]																						//-------------------------
		protected List<MinigameFieldsList>	_minigamePaytables;													// Work with Paytable

		[SerializeField]																						//-------------------------
		protected string					_minigameWinsTextFormat				= "x%1 pays up to x%3\n";		// Work with Paytable

		protected static Dictionary<IG_PaylineEntry, int>	_paylines;												// Work with Paytable

		#region SymbolNames //---------------------------------------------------------------------------------Paytable/Paytable. Edit only
		[SerializeField]																						//-------------------------
		protected string					_symbolWinsTextFormat				= "x%1 pays x%2";				// Work with Paytable

		protected static string[]			_symbolNames	=	{ "Any", "9", "10", "J", "Q", "K", "A", "Scatter", "Wild",
																"S1", "S2", "Jackpot", "MG1", "MG2"
															};
		#endregion

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected virtual void Start()
		{
			// Builds one entry per symbol name only when nothing is assigned. These entries have
			// no text mesh, so LoadWinsData skips them.
			if(_paytableSymbolWins == null)
			{
				_paytableSymbolWins = new Symbols[_symbolNames.Length];
				for(int i = 0; i < _paytableSymbolWins.Length; i++)
				{
					_paytableSymbolWins[i] = new Symbols(_symbolNames[i]);
				}
			}
		}

		/// <summary>
		/// Load data.
		/// </summary>
		public virtual void LoadData()
		{
			//Only load once the game initialization has finished
			if(IG_MainGame.InitialisationFinised)
			{
				LoadFreeSpinData();

				LoadWinsData();

				LoadJackpotWildData();

				if(IGB_PaytableMinigamePageLoad.instance != null)
				{
					IGB_PaytableMinigamePageLoad.instance.LoadData();
					if(_minigamePaytables != null)
					{
						for(int i = 0; i < _minigamePaytables.Count; i++)
						{
							// Minigames are numbered from 1 here, to match the cases in
							// LoadMinigameData.
							LoadMinigameData(i + 1, _minigamePaytables[i]._minigameFieldsList.ToArray());
						}
					}
				}
				else
				{
					Debug.LogError("Base_PaytableMinigamePageLoad is null");
				}
			}
		}

		#region Jackpot Wild	//-------------------------------------------------------------------Paytable/Paytable
		protected virtual void LoadJackpotWildData()
		{
			if(_jackpotWildComboRepresentationText != null)
			{
				// Looks up four jackpot symbols followed by a wild. The replace works on the
				// mesh's own text, so "%1" is gone after the first call and later calls leave the
				// text as it is.
				_jackpotWildComboRepresentationText.text = _jackpotWildComboRepresentationText.text.Replace("%1", GetPaylineValue(JACKPOT, MAXIMUM_SYMBOL_COUNT, true).ToString());
			}

			if(_jackpotWildComboDescriptionText != null)
			{
				_jackpotWildComboDescriptionText.text = _jackpotWildComboDescriptionText.text.Replace("%1", GetPaylineValue(JACKPOT, MAXIMUM_SYMBOL_COUNT, true).ToString());
			}
		}
		#endregion

		#region LoadData //-----------------------------------------------------------------------------------Paytable/Paytable
		protected virtual void LoadFreeSpinData()
		{
			const string f = "%";
			int[]		freeSpinAmountTable,
						freeSpinPayTable;

			string freeSpinDescriptorText = string.Empty;
			if(_freeSpinsDescriptionText != null)
			{
				freeSpinDescriptorText = _freeSpinsDescriptionText.text;
			}

			freeSpinAmountTable	= IG_Paytable.GetFreeSpinAmountTable();
			freeSpinPayTable	= IG_Paytable.GetFreeSpinPayTable();

			if(_paytableFreeSpinsWins != null)
			{
				_paytableFreeSpinsWins.text = string.Empty;
			}

			if(freeSpinAmountTable != null && _numberOfFreeSpinSymbolsText != null)
			{
				for(int i = 0; i < _numberOfFreeSpinSymbolsText.Length; i++)
				{
					if(_numberOfFreeSpinSymbolsText[i] != null)
					{
						// Mesh i shows 2 + i + 1: the first mesh reads 3, the next 4, and so on.
						_numberOfFreeSpinSymbolsText[i].text = numberOfFreeSpinSymbolsTextFormat.Replace("%1", (FREE_SPINS_OFFSET + i + 1).ToString());
					}
				}
			}

			if(freeSpinAmountTable != null && _freeSpinsRewardsText != null)
			{
				for(int i = 0; i < _freeSpinsRewardsText.Length; i++)
				{
					if(_freeSpinsRewardsText[i] != null)
					{
						// freeSpinAmountTable needs at least _freeSpinsRewardsText.Length + 2
						// entries; mesh 0 reads index 2, the entry for 3 symbols.
						_freeSpinsRewardsText[i].text = _freeSpinsRewardsTextFormat.Replace("%1", freeSpinAmountTable[i + FREE_SPINS_OFFSET].ToString());
					}
				}
			}

			if(freeSpinAmountTable != null)
			{
				for(int i = 0; i < NUMBER_OF_FREE_SPIN_REWARDS; i++)
				{
					// Replaces "%1", "%2" and "%3" with entries 2, 3 and 4, the awards for 3, 4
					// and 5 symbols, so the table needs at least five entries.
					freeSpinDescriptorText = freeSpinDescriptorText.Replace(f + (i + 1), freeSpinAmountTable[i + FREE_SPINS_OFFSET].ToString());
				}

				if(_freeSpinsDescriptionText != null)
				{
					_freeSpinsDescriptionText.text = freeSpinDescriptorText;
				}
			}

			if(freeSpinAmountTable != null && _paytableFreeSpinsWins != null)
			{
				// Walks down from the last entry to index 2. With five entries it writes lines for
				// x5, x4 and x3, highest count first.
				for(int x = freeSpinPayTable.Length - 1; x > 1; x--)
				{
					_paytableFreeSpinsWins.text += _freeSpinsWinsTextFormat.Replace("%1", (x + 1).ToString()).Replace("%2", freeSpinPayTable[x].ToString()) + "\n";
				}
			}
		}

		protected virtual void LoadWinsData()
		{
			if(_paytableSymbolWins != null)
			{
				string winString;

				for(int i = 0; i < _paytableSymbolWins.Length; i++)
				{
					if(_paytableSymbolWins[i]._symbolText != null)
					{
						winString = string.Empty;

						// Counts are listed as 5, 4, 3, 2 in that order. The jackpot's five-symbol
						// line is skipped, and counts with no win are left out. Example with
						// assumed wins 100, 40, 10 and 0: the text becomes "x5 pays x100\nx4 pays
						// x40\nx3 pays x10".
						for(int m = MAXIMUM_SYMBOL_COUNT; m >= MINIMUM_SYMBOL_COUNT; m--)
						{
							int winAmount = GetPaylineValue(i, m + 1, false);
							if(!(i == JACKPOT && m >= MAXIMUM_SYMBOL_COUNT))
							{
								if(winAmount > 0)
								{
									// A line break goes in front of every line after the
									// five-symbol one.
									winString += (m < MAXIMUM_SYMBOL_COUNT ? "\n" : string.Empty) + _symbolWinsTextFormat.Replace("%1", (m + 1).ToString()).Replace("%2", winAmount.ToString());
								}
							}
						}

						_paytableSymbolWins[i]._symbolText.text = winString;
					}
				}
			}
		}

		protected virtual void LoadMinigameData(int minigameNumber, MinigameField[] _minigameFields)
		{
			if(_minigameFields != null)
			{
				// Only minigame 1 has text to fill; numbers 2, 3 and any other do nothing.
				switch(minigameNumber)
				{
					case 1:
						LoadMinigame1Data(_minigameFields);
						break;
					case 2:
						break;
					case 3:
						break;
					default:
						break;
				}
			}
		}
		#endregion

		#region LoadMinigames //------------------------------------------------------------------------------Paytable/Paytable
		protected virtual void LoadMinigame1Data(MinigameField[] _minigameFields)
		{
			int	paytableMinigameWinAmount	= 0;

			// Only the first field entry of the list is used.
			if(_minigameFields != null && _minigameFields.Length > 0
				&&_minigameFields[0]._paytableMinigameWins != null)
			{
				_minigameFields[0]._paytableMinigameWins.text = string.Empty;
				// q runs from 5 down to 2, giving one line per symbol count.
				for(int q = MAXIMUM_SYMBOL_COUNT + MINIMUM_SYMBOL_COUNT; q >= MAXIMUM_SYMBOL_COUNT - MINIGAME_OFFSET; q--)
				{
					paytableMinigameWinAmount = 0;

					int[]		barsArray,
								fishArray,
								areTherFishArray;

					// All three arrays are fetched anew on each pass, so the leading-zero trim
					// below is applied to a fresh array every time.
					barsArray		= IGB_PaytableMinigamePageLoad.GetArrayForSymbols(_minigameFields[0]._minigameBarFieldName, q);
					fishArray		= IGB_PaytableMinigamePageLoad.GetIntArray(_minigameFields[0]._minigameFishFieldName);
					areTherFishArray	= IGB_PaytableMinigamePageLoad.GetIntArray(_minigameFields[0]._minigameAmountOfFishFieldName);

					if(barsArray != null)
					{
						// The base amount is the last entry of the bar array for q symbols.
						paytableMinigameWinAmount += barsArray[barsArray.Length - 1];

						// A leading zero is trimmed before indexing. The fish value for q is then
						// read at q - 2, e.g. index 3 for q = 5.
						if(fishArray[0] == 0)	{	fishArray = fishArray.Skip(1).ToArray();	}

						for(int m = 0; m < areTherFishArray.Length; m++)
						{
							// The fish value is added once for each positive entry in the
							// amount-of-fish array, so two positive entries add it twice.
							if(areTherFishArray[m] > 0)
							{
								paytableMinigameWinAmount += fishArray[q - MINIGAME_OFFSET];
							}
						}
						_minigameFields[0]._paytableMinigameWins.text	+= _minigameWinsTextFormat;
						// Placeholders in earlier lines were already replaced, so this replace
						// over the whole text changes only the line just appended.
						_minigameFields[0]._paytableMinigameWins.text	=	_minigameFields[0]._paytableMinigameWins.text.Replace("%1", q.ToString()).Replace("%3", paytableMinigameWinAmount.ToString());
					}
					else
					{
						Debug.LogError("Something went wrong with LoadMinigame1Data() method");
					}
				}
			}
		}
		#endregion

		#region PayLines //-----------------------------------------------------------------------------------Paytable/Paytable
		public virtual int GetPaylineValue(int symbol, int count, bool wild)
		{
			// Positions after the first count are filled with WILD for a wild combo and with ANY
			// otherwise.
			int		wildOrAny = wild ? WILD
								: ANY;
			int[]	symbols = new int [5];

			// Always builds five positions. For example, (11, 4, true) gives [11, 11, 11, 11, 8]
			// and (6, 3, false) gives [6, 6, 6, 0, 0]; a count of 5 or more fills all five
			// positions with the symbol.
			for(int i = 0; i <= MAXIMUM_SYMBOL_COUNT; i++)
			{
				if(i < count)
				{
					symbols[i] = symbol;
				}
				else
				{
					symbols[i] = wildOrAny;
				}
			}

			return IG_Paytable.GetPaylineValue(symbols);
		}
		#endregion
	}
}
