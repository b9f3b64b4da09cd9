/*
 * Reads a slot game's symbol list, paytable, free-spin tables, reel strips and win-line layouts
 * from one YAML document, then uses them to fabricate spin grids and evaluate them for line wins.
 * ParseYAML has to load symbols first, because the paytable and reel loaders translate symbol
 * names into indexes through _symbolsByString. Reel strips are grouped by a "win-lines-above"
 * threshold, and GetActiveReelStructure picks the group that matches the number of active lines.
 * CalculateWins passes each used line through CheckLineWin, which merges payline, minigame,
 * free-spin and jackpot checks into one result, and then keeps minigame awards only on the line
 * with the longest run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48.IG_ReelModuleSystem.Implemented.Standard {
    public class IG_StandardReelModule : IG_BaseReelModule {
        /// <summary>
        /// A paytable "value" equal to this string takes its payout from the root "jackpot-payout"
        /// scalar instead.
        /// </summary>
        protected const string JACKPOT_VALUE = "JACKPOT_VALUE";

        /// <summary>
        /// Free spins awarded per scatter count, stored in file order; CheckLineWin reads the
        /// equivalent table at index count - 1.
        /// </summary>
        protected int[] _freespinValues;
        protected int[] _freespinPayTable;
        /// <summary>
        /// Maps each paytable symbol-index sequence to its payout.
        /// </summary>
        protected Dictionary<IG_PaylineEntry, int> _paylines;
        
        public Dictionary<int, string> _symbolsByIndex { get; protected set; }
        public Dictionary<string, int> _symbolsByString { get; protected set; }
        /// <summary>
        /// Win-line threshold, then reel index, then that reel's strip as symbol indexes.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<int>>> _validReelSymbols { get; protected set; }
        /// <summary>
        /// Win-line number, then for each reel an array of row flags, already transposed by
        /// LoadReelsData.
        /// </summary>
        public Dictionary<int, int[][]> _winLines { get; protected set; }
        /// <summary>
        /// Minigame symbol to the length of its run from reel 0; rebuilt on every CheckLineWin
        /// call.
        /// </summary>
        private Dictionary<int, int> _bonusCountBackingStore = new Dictionary<int, int>();

        public Dictionary<int, int> _bonusCount {
            get { return _bonusCountBackingStore; }
            protected set { _bonusCountBackingStore = value; }
        }

        /// <summary>
        /// Raised once GenerateRandomResults has filled the grid, with this module as argument.
        /// </summary>
        public static event Action<IG_StandardReelModule> OnPostResultFabrication;

        public IG_StandardReelModule() {}

        /// <summary>
        /// Each loader parses the whole text again. The extra-file arguments are passed along, but
        /// these loaders do not read them.
        /// </summary>
        public override void ParseYAML(string dataFromFile, params string[] dataFromExtraFiles) {
            LoadSymbolData(dataFromFile, dataFromExtraFiles);
            LoadPaytableData(dataFromFile, dataFromExtraFiles);
            LoadFreespinsData(dataFromFile, dataFromExtraFiles);
            LoadReelsData(dataFromFile, dataFromExtraFiles);
        }

        protected virtual void LoadSymbolData(string dataFromFile, params string[] dataFromExtraFiles) {
            StringReader reader = new StringReader(dataFromFile);
            YamlStream stream = new YamlStream();
            stream.Load(reader);

            // The cast requires the first YAML document's root to be a mapping.
            YamlMappingNode rootNode = (YamlMappingNode)stream.Documents[0].RootNode; 

            _symbolsByIndex = new Dictionary<int, string>();
            _symbolsByString = new Dictionary<string, int>();

            YamlSequenceNode symbols = rootNode.Children[new YamlScalarNode("symbols")] as YamlSequenceNode;
            int symIdx = 0;
            // A symbol's index is its position in the "symbols" list; a repeated name makes Add
            // throw.
            foreach (YamlNode symbol in symbols.Children) {
                _symbolsByIndex.Add(symIdx, symbol.ToString());
                _symbolsByString.Add(symbol.ToString(), symIdx);
                symIdx++;
            }
            reader.Close();
        }

        protected virtual void LoadPaytableData(string dataFromFile, params string[] dataFromExtraFiles) {
            StringReader reader = new StringReader(dataFromFile);
            YamlStream stream = new YamlStream();
            stream.Load(reader);

            YamlMappingNode rootNode = (YamlMappingNode)stream.Documents[0].RootNode; 

            _paylines = new Dictionary<IG_PaylineEntry, int>();
            YamlSequenceNode paytable = rootNode.Children[new YamlScalarNode("paytable")] as YamlSequenceNode;
            int paylineCount = 0;
            
            // Each entry holds a "payline" list of symbol names and a "value". A name missing from
            // "symbols" throws KeyNotFoundException.
            foreach (YamlMappingNode paylineNode in paytable) {
                string outputStr = "Payline" + paylineCount + ": ";
                paylineCount++;

                YamlSequenceNode winLine = paylineNode.Children[new YamlScalarNode("payline")] as YamlSequenceNode;
                YamlScalarNode value = paylineNode.Children[new YamlScalarNode("value")] as YamlScalarNode;

                int[] symbols = new int[winLine.Children.Count];

                for (int i = 0; i < winLine.Children.Count; i++) {
                    symbols[i] = _symbolsByString[(winLine.Children[i] as YamlScalarNode).Value];
                    outputStr += (winLine.Children[i] as YamlScalarNode).Value + ",";
                }

                if (value.Value.Equals(JACKPOT_VALUE)) {
                    YamlScalarNode jackpotPayoutNode = rootNode.Children[new YamlScalarNode("jackpot-payout")] as YamlScalarNode;
                    _paylines.Add(new IG_PaylineEntry(symbols), int.Parse(jackpotPayoutNode.Value));
                } else {
                    _paylines.Add(new IG_PaylineEntry(symbols), int.Parse(value.Value));
                }

                if (IG_MainGame.DebugMode) {
                    Debug.Log(outputStr);
                }
            }

            reader.Close();
        }

        protected virtual void LoadFreespinsData(string dataFromFile, params string[] dataFromExtraFiles) {
            StringReader reader = new StringReader(dataFromFile);
            YamlStream stream = new YamlStream();
            stream.Load(reader);

            YamlMappingNode rootNode = (YamlMappingNode)stream.Documents[0].RootNode; 

            // "free-spins" and "scatter-paytable" are both read as integer lists in file order.
            YamlSequenceNode spinCount = rootNode.Children[new YamlScalarNode("free-spins")] as YamlSequenceNode;
            _freespinValues = new int[spinCount.Children.Count];

            for (int i = 0; i < _freespinValues.Length; i++) {
                _freespinValues[i] = int.Parse((spinCount.Children[i] as YamlScalarNode).Value);
            }

            YamlSequenceNode spinPayTable = rootNode.Children[new YamlScalarNode("scatter-paytable")] as YamlSequenceNode;
            _freespinPayTable = new int[spinPayTable.Children.Count];

            for (int i = 0; i < _freespinPayTable.Length; i++) {
                _freespinPayTable[i] = int.Parse((spinPayTable.Children[i] as YamlScalarNode).Value);
            }
            
            reader.Close();
        }
    
        protected virtual void LoadReelsData(string dataFromFile, string[] dataFromExtraFiles) {
            StringReader reader = new StringReader(dataFromFile);
            YamlStream stream = new YamlStream();
            stream.Load(reader);

            YamlMappingNode rootNode = (YamlMappingNode)stream.Documents[0].RootNode; 

            _validReelSymbols = new Dictionary<int, Dictionary<int, List<int>>>();

            YamlSequenceNode customReelsNode = rootNode.Children[new YamlScalarNode("custom-reels")] as YamlSequenceNode;

            string loadReelsData = "Loaded reelset data:\n";
            loadReelsData += "-------------\n";
            // Each item's "reel-definition" gives a threshold and its reels; two definitions with
            // the same threshold make Add throw.
            foreach (YamlNode customReelNode in customReelsNode.Children) {
                YamlMappingNode reelDefinitionNode = (customReelNode as YamlMappingNode).Children[new YamlScalarNode("reel-definition")] as YamlMappingNode;

                YamlScalarNode awardedLinesNode = reelDefinitionNode.Children[new YamlScalarNode("win-lines-above")] as YamlScalarNode;
                int awardedLinesCount = int.Parse(awardedLinesNode.Value);

                _validReelSymbols.Add(awardedLinesCount, new Dictionary<int, List<int>>());

                YamlSequenceNode reelsNode = reelDefinitionNode.Children[new YamlScalarNode("reels")] as YamlSequenceNode;
                int reelIndex = 0;
                foreach (YamlNode reelNode in reelsNode.Children) {
                    YamlSequenceNode reelLine = (reelNode as YamlMappingNode).Children[new YamlScalarNode("reel")] as YamlSequenceNode;

                    // Reel indexes follow list order from 0, which the debug loop below relies on
                    // when it reads keys 0 to Count - 1.
                    _validReelSymbols[awardedLinesCount].Add(reelIndex, new List<int>());

                    foreach (YamlNode symbolNode in reelLine.Children) {
                        int rowSymbolIndex = _symbolsByString[(symbolNode as YamlScalarNode).Value];
                        _validReelSymbols[awardedLinesCount][reelIndex].Add(rowSymbolIndex);
                    }

                    reelIndex++;
                }

                loadReelsData += "Win lines above: " + awardedLinesCount + "\n";
                for (int i = 0; i < _validReelSymbols[awardedLinesCount].Count; i++) {
                    loadReelsData += "[ ";
                    for (int j = 0; j < _validReelSymbols[awardedLinesCount][i].Count; j++) {
                        loadReelsData += _validReelSymbols[awardedLinesCount][i][j] + " ";
                    }
                    loadReelsData += "]\n";
                }

                loadReelsData += "-------------\n";
            }

            int currentValue = 0;
            Dictionary<int, int[][]> rawWinLines = new Dictionary<int, int[][]>();

            YamlSequenceNode winLinesNode = rootNode.Children[new YamlScalarNode("winlines")] as YamlSequenceNode;
            // Each "winlines" item becomes one win line numbered in file order; its "line" entries
            // are rows, each holding one flag per reel.
            foreach (YamlNode customWinLineNode in winLinesNode.Children) {   
                YamlSequenceNode winLineNode = (customWinLineNode as YamlMappingNode).Children[new YamlScalarNode("winline")] as YamlSequenceNode;
                int idx = 0; 
                int[][] newWinLinesIndexes = new int[winLineNode.Children.Count][];
                foreach (YamlNode lineNode in winLineNode.Children) {
                    YamlSequenceNode lineIndexNode = (lineNode as YamlMappingNode).Children[new YamlScalarNode("line")] as YamlSequenceNode;  

                    newWinLinesIndexes[idx] = new int[lineIndexNode.Children.Count];
                    for (int i = 0; i < lineIndexNode.Children.Count; i++) {
                        newWinLinesIndexes[idx][i] = int.Parse((lineIndexNode.Children[i] as YamlScalarNode).Value);
                    }

                    idx++;
                }
                rawWinLines.Add(currentValue, newWinLinesIndexes);
                currentValue++;
            }

            _winLines = new Dictionary<int, int[][]>();
            // Transposes rows by reels into reels by rows. Rows [0,0,0], [1,1,1], [0,0,0] become
            // [0,1,0] for each reel, so GetWinLineIndexes picks row 1 on every reel. The reel
            // count comes from the first row.
            foreach (KeyValuePair<int, int[][]> rawWinLine in rawWinLines) {
                int[][] winLineData = new int[rawWinLine.Value[0].Length][];
                
                for (int i = 0; i < winLineData.Length; i++) {
                    winLineData[i] = new int[rawWinLine.Value.Length];
                    
                    for (int e = 0; e < rawWinLine.Value.Length; e++) {
                        winLineData[i][e] = rawWinLine.Value[e][i];
                    }
                }
                
                _winLines.Add(rawWinLine.Key, winLineData);
            }

            if (IG_MainGame.DebugMode) {
                Debug.Log(this.GetType().ToString() + " Loaded YAML: " + loadReelsData); 
            } 

            reader.Close();
        }

        /// <summary>
        /// Picks the largest threshold that does not exceed the active win-line count: thresholds
        /// 0, 10 and 20 with 15 active lines select 10. When none qualifies it falls back to key 0,
        /// which has to exist.
        /// </summary>
        public override Dictionary<int, List<int>> GetActiveReelStructure() {
            int lastValueFound = -1;
            for (int i = 0; i < _validReelSymbols.Count; i++) {
                KeyValuePair<int, Dictionary<int, List<int>>> reel = _validReelSymbols.ElementAt(i);

                if (IG_LineManager.GetActiveWinLines() >= reel.Key && reel.Key > lastValueFound) {
                    lastValueFound = reel.Key;
                }
            }

            if (IG_MainGame.DebugMode) {
                Debug.Log(this.GetType().ToString() + " Choosing Reel Set: " + lastValueFound); 
            } 

            if (lastValueFound >= 0) {
                return _validReelSymbols[lastValueFound];
            }

            return _validReelSymbols[0];
        }

        public override bool HasActiveReelStructure() {
            if (_validReelSymbols != null && _validReelSymbols.Count > 0) {
                return true;
            }
            return false;
        }

        public override void CalculateWins<T>(ref Dictionary<int, T> winDictionary, int linesUsed, ref int[][] reelResults) {
            Dictionary<int, T> localWinResults = new Dictionary<int, T> ();
            moduleResults = localWinResults as Dictionary<int, IG_WinResult>;

            for (int i = 0; i < linesUsed; i++ ) {
                T winLine = CheckLineWin<T> (i, reelResults);
                if (winLine != null) {
                    if (!winLine.fullJackpotWin) {
                        localWinResults.Add (i, winLine);
                    } else {
                        localWinResults.Clear ();
                        localWinResults.Add (i, winLine);
                        break;
                    }
                }
            }

			// Finds the line with the longest minigame run; the strict comparison keeps the first
			// line on a tie. A line key can appear in bonusKeys more than once.
			int bonusSymbolKey = -1;
			int bonusSymbolOccurance = 0;
            List<int> bonusKeys = new List<int>();;
			for (int i = 0; i < localWinResults.Count; ++i) {
				KeyValuePair<int, T> result = localWinResults.ElementAt (i);
				for (int b = 0; b < result.Value.winSymbols.Count; ++b) {	
					if (IG_SymbolConfiguration.symbol_minigames.Contains (result.Value.winSymbols [b])) {
						if (result.Value.nSymbols [b] > bonusSymbolOccurance) {
							bonusSymbolKey = result.Key;
							bonusSymbolOccurance = result.Value.nSymbols [b];
						}
                        bonusKeys.Add(result.Key);
					}
				}
			}

            // On every other line the minigame entries are removed, and a line left with no
            // entries is dropped altogether.
            int key = 0;
			for (int i = 0; i < bonusKeys.Count; ++i) {
				key = bonusKeys [i];

				if (key != bonusSymbolKey) {
					for (int b = 0; b < localWinResults[key].winSymbols.Count; ++b) {	
						if (IG_SymbolConfiguration.symbol_minigames.Contains (localWinResults[key].winSymbols [b])) {							
							localWinResults[key].nSymbols.RemoveAt (b);
							localWinResults[key].winSymbols.RemoveAt (b);
						}	
					}

					if (localWinResults[key].nSymbols.Count == 0) {
						localWinResults.Remove (key);
					}
				}
			}

			// Merges into the caller's dictionary; a key that is already present keeps its old
			// value and a warning is logged.
			foreach (int wKey in localWinResults.Keys) {
				if (winDictionary.ContainsKey (wKey)) {
					Debug.LogWarning ("Win dictionary has received a duplicate win key: " + wKey);
					continue;
				}
				winDictionary [wKey] = localWinResults [wKey];
			}
        }

        /// <summary>
        /// Builds one result that can hold several award parts (payline, minigame run, scatter,
        /// jackpot), each adding to winSymbols and nSymbols. Returns null when nothing won.
        /// </summary>
        protected virtual T CheckLineWin<T>(int winLineIdx, int[][] reelResults) where T : IG_WinResult, new() {
            T result = new T ();

            result.winSymbols = new List<int>();
            result.nSymbols = new List<int>();

            // reelMatrix holds the row per reel for this line, and winLineIdxs holds the symbol
            // shown there, read from reelResults as [reel][row].
            int[] reelMatrix = GetWinLineIndexes(winLineIdx);
            int[] winLineIdxs = new int[reelMatrix.Length];
            bool win = false;

            for(int i = 0; i < winLineIdxs.Length; i++) {
                winLineIdxs[i] = reelResults[i][reelMatrix[i]];
            }

            Dictionary<IG_PaylineEntry, int> paylines = IG_Paytable.GetPaylines();

            // The first payline in dictionary order that matches wins. A position matches when the
            // symbols are equal, the payline has symbol_any there, or the shown symbol is wild.
            // Payline A,A,ANY therefore matches A,WILD,B.
            foreach (KeyValuePair<IG_PaylineEntry, int> paylineEntry in paylines) {
                bool paylineMatch = false;
                int[] dictSymbols = paylineEntry.Key.GetPayline();

                for (int i = 0; i < winLineIdxs.Length; i++) {
                    if (winLineIdxs[i] != dictSymbols[i]) {
                        if (dictSymbols[i] != IG_SymbolConfiguration.symbol_any && winLineIdxs[i] != IG_SymbolConfiguration.symbol_wild) {
                            break;
                        }
                    }

                    if (i == winLineIdxs.Length - 1) {
                        paylineMatch = true;
                    }
                }

                // Paylines starting with the free symbol are skipped here because scatters are
                // counted separately below. The symbol count comes from GetSymbolCount.
                if (paylineMatch && dictSymbols[0] != IG_SymbolConfiguration.symbol_free) {
                    win = true;
                    result.winSymbols.Add(dictSymbols[0]);
                    result.symbols = dictSymbols;
                    result.indexes = reelMatrix;
                    result.winAmount = paylineEntry.Value;
                    result.nSymbols.Add(GetSymbolCount(dictSymbols));
                    break;
                }
            }

			// A counter advances only while it equals the reel position, so only one minigame
			// symbol's unbroken run from reel 0 counts. M,M,M,X gives 3, while M,N with two
			// different minigame symbols stops at 1.
			_bonusCount.Clear ();
			foreach (int symbol in IG_SymbolConfiguration.symbol_minigames) {
				_bonusCount.Add (symbol, 0);
			}

            for (int i = 0; i < winLineIdxs.Length; i++) {
				if (IG_SymbolConfiguration.symbol_minigames.Contains (winLineIdxs [i]) && _bonusCount [winLineIdxs[i]] == i) {
					_bonusCount [winLineIdxs[i]]++;
				} else {
					break;
				}
            }

			int maxValue = _bonusCount.Values.Max ();

			// A run of two or more adds a zero-pay part and replaces result.symbols with the shown
			// line.
			if (maxValue > 1) {
                win = true;
				
                result.symbols = winLineIdxs;
                result.winSymbols.Add (winLineIdxs[0]);
                result.indexes = reelMatrix;
                result.winAmount = 0;
                result.nSymbols.Add (maxValue);
			}

         
            // Free symbols are counted anywhere on the line, not just consecutively. Four of them
            // read both tables at index 3, and the payout is added to any earlier amount.
            int freespinCount = 0;
            for (int i = 0; i < winLineIdxs.Length; i++) {
                if (winLineIdxs[i] == IG_SymbolConfiguration.symbol_free) {
                    freespinCount++;
                }
            }

            if (freespinCount >= 3) {
                win = true;
                result.symbols = winLineIdxs;
                result.indexes = reelMatrix;
                result.nSymbols.Add (freespinCount);
                result.winSymbols.Add(IG_SymbolConfiguration.symbol_free);
                result.freeSpins = IG_Paytable.GetFreeSpinAmountTable()[freespinCount - 1];
                result.winAmount += IG_Paytable.GetFreeSpinPayTable()[freespinCount - 1];
            }

            bool wJackpot = false;
            bool wWild = false;
            bool wOther = false;

            // The scan stops at the first symbol that is neither jackpot nor wild, so a single
            // other symbol rules out both jackpot cases.
            foreach(int i in winLineIdxs) {
                if(i == IG_SymbolConfiguration.symbol_jackpot) {
                    wJackpot = true;
                } else if(i == IG_SymbolConfiguration.symbol_wild) {
                    wWild = true;
                } else {
                    wOther = true;
                    break;
                }
            }

            result.fullJackpotWin = false;

            // Here we count a Full Jackpot with Wild
            if(wJackpot && wWild && !wOther) {
                result.winAmount = IG_Paytable.GetPaylineValue(new int[] { 
                    IG_SymbolConfiguration.symbol_jackpot, 
                    IG_SymbolConfiguration.symbol_jackpot, 
                    IG_SymbolConfiguration.symbol_jackpot, 
                    IG_SymbolConfiguration.symbol_jackpot,
                    IG_SymbolConfiguration.symbol_wild
                });

                result.nSymbols.Add (5);
                result.winSymbols.Add(IG_SymbolConfiguration.symbol_jackpot);
            }

            // Here we count a Full Jackpot without Wild
            if(wJackpot && !wWild && !wOther) {
                result.winAmount = IG_WinManager.JackpotValue;

                result.nSymbols.Add (5);
                result.winSymbols.Add(IG_SymbolConfiguration.symbol_jackpot);

                result.fullJackpotWin = true;
            }

            return win == true ? result : null;
        }

        /// <summary>
        /// Counts positions equal to the first symbol anywhere in the line, so A,B,A gives 2.
        /// </summary>
        protected virtual int GetSymbolCount(int[] winline) {
            int result = 0;           

            int lookFor = winline[0];
            for (int i = 0; i < winline.Length; i++) {
                if (winline[i] == lookFor) {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// For each reel, takes the row whose flag is 1. If several are flagged the last one wins,
        /// and if none is flagged the row is 0.
        /// </summary>
        protected virtual int[] GetWinLineIndexes(int winLineIdx) {
            int[] reelMatrix = new int[_winLines[winLineIdx].Length];
            
            for(int i = 0; i < reelMatrix.Length; i++) { 
                for(int j = 0, jLength = _winLines[winLineIdx][i].Length; j < jLength; j++) {
                    if(_winLines[winLineIdx][i][j] == 1) {
                        reelMatrix[i] = j;
                    }
                }
            }

            return reelMatrix;
        }

        /// <summary>
        /// Splits amount evenly over the reels with integer division; each reel contributes a
        /// consecutive strip window from a random start, wrapping at the end. An amount of 15 with
        /// width 5 gives 3 symbols per reel, and any remainder slots stay 0.
        /// </summary>
        public override int[] GenerateRandomExtraSymbols(int amount) {
            int[] returnArray = new int[amount];
            Dictionary<int, List<int>> reelStructure = GetActiveReelStructure();
            int reelSize = amount / IGB_ReelSet.main.ReelWidth;
            int aRIdx = 0;

            for (int i = 0; i < IGB_ReelSet.main.ReelWidth; i++) {
                int rI = IG_Random.RandomRangeInt(0, reelStructure[i].Count);
                int rIC = rI;

                for (int e = 0; e < reelSize; e++) {
                    returnArray[aRIdx] = reelStructure[i][rIC];
                    aRIdx++;
                    rIC++;
                    if (rIC == reelStructure[i].Count) {
                        rIC = 0;
                    }
                }
            }
            return returnArray;
        }

        /// <summary>
        /// Fills winResults in place: each reel gets a consecutive strip window from a random
        /// offset, wrapped with the modulo. forcedSymbol -1 uses the strips, -2 puts i + 1 on every
        /// row of reel i, and any other value puts forcedSymbol + 1 on the first forceAmount reels.
        /// </summary>
        public override int[][] GenerateRandomResults(int[][] winResults, int reels, int symbols, ref object metadata, int forcedSymbol = -1, bool firstRun = false, int forceAmount = 5) {
            Dictionary<int, List<int>> reelStructure = GetActiveReelStructure();

            for(int i = 0; i < winResults.Length; i++) {
                int randomIndexOffset = IG_Random.RandomInt(reelStructure[i].Count);
                int cI = randomIndexOffset;

                for(int e = 0; e < winResults[i].Length; e++) {
                    cI = randomIndexOffset + e;
                    cI %= reelStructure[i].Count;

                    if (i < forceAmount || forcedSymbol == -1 || forcedSymbol == -2) {
                        switch (forcedSymbol) {
                            case -1:
                                winResults[i][e] = reelStructure[i][cI];
                                break;
                            case -2:
                                winResults[i][e] = i + 1;
                                break;
                            default:
                                winResults[i][e] = forcedSymbol + 1;
                                break;                                
                        }
                    } else { //We overflow the forced symbol
                        // Later reels get shifted values. With forcedSymbol 2, reel 3 gets 6; with
                        // forcedSymbol 4, reel 4 gets 4 + 1 + (4 - 7) = 2.
                        if (forcedSymbol + 1 + i < 8) {
                            winResults[i][e] = forcedSymbol + 1 + i;
                        } else {
                            winResults[i][e] = forcedSymbol + 1 + (i - 7);
                        }
                    }

                    // On reel 1 only, and only while the debug flag is set, minigame symbols are
                    // replaced with 1.
                    if (i == 1 && IGB_DebugAutospinSelectButton.GetPreventMinigamesOnReel()) {
                        for (int m = 0; m < IG_ReelDefaults.MINIGAMES.Length; m++) {   
                            if (winResults[i][e] == IG_ReelDefaults.MINIGAMES[m]) {
                                winResults[i][e] = 1;
                            }
                        }
                    }
                }
            }
            
            if (OnPostResultFabrication != null) {
                OnPostResultFabrication (this);
            }

            return winResults;
        }

        /// <summary>
        /// The as-cast gives null when T is not IG_PaylineEntry, and the ref argument is
        /// overwritten either way.
        /// </summary>
        public override Dictionary<T, int> GetPaylines<T>(ref Dictionary<T, int> currentPaylines) {
            currentPaylines = _paylines as Dictionary<T, int>;
            return currentPaylines;
        }

        /// <summary>
        /// Sequences that are not in the paytable fall back to the base implementation.
        /// </summary>
        public override int GetPaylineValue(int[] payline, int currentValue) {
            IG_PaylineEntry paylineEntry = new IG_PaylineEntry(payline);
            if (_paylines.ContainsKey(paylineEntry)) {
                return _paylines[paylineEntry];
            }
            return base.GetPaylineValue(payline, currentValue);
        }

        /// <summary>
        /// Both table getters store the module's own array in the ref parameter and return it.
        /// </summary>
        public override int[] GetFreeSpinAmountTable(ref int[] currentTable) {
            currentTable = _freespinValues;
            return currentTable;
        }

        public override int[] GetFreeSpinPayTable(ref int[] currentTable) {
            currentTable = _freespinPayTable;
            return currentTable;
        }
    }
}
