using System.Collections;
using System.Collections.Generic;
using System.IO;
using LordeLix.IGCommon_2_48.IG_ReelModuleSystem;
using UnityEngine;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Base of every reel set. IG_ReelManager asks it to spin and to stop on the results; the reel
    /// set asks for the results with RequestSpin once its spin has started, and reports the wins
    /// through the stop event's callback once its reels have stopped.
    /// This base spins and stops at once; derived sets animate in between.
    /// </summary>
    public abstract class IGB_ReelSet : MonoBehaviour
    {
        /// <summary>
        /// The main game's reel set: the first to wake, or the one IG_MainGame names.
        /// </summary>
        public static IGB_ReelSet main;

        /// <summary>
        /// Number of reels. The main set reads it from the main YAML.
        /// </summary>
        public int ReelWidth = 5;

        /// <summary>
        /// Number of rows. The main set reads it from the main YAML.
        /// </summary>
        [SerializeField]
        protected int ReelHeight = 3;

        /// <summary>
        /// The symbol places, reel by reel: with a height of 3, reel 1 holds places 3, 4 and 5.
        /// </summary>
        [SerializeField]
        protected IGB_ReelSymbol[] _symbols;

        /// <summary>
        /// State the symbols take while the reels spin.
        /// </summary>
        [SerializeField]
        protected ReelSymbolState _spinningState = ReelSymbolState.Static;

        /// <summary>
        /// Prefabs per symbol index (result value - 1) for each symbol state.
        /// </summary>
        [SerializeField]
        protected GameObject[] _staticSymbolPrefabs;
        [SerializeField]
        protected GameObject[] _idleSymbolPrefabs;
        [SerializeField]
        protected GameObject[] _winSymbolPrefabs;

        /// <summary>
        /// Win sound per symbol index.
        /// </summary>
        [SerializeField]
        protected AudioClip[] _winSymbolSounds;

        /// <summary>
        /// Seconds each win line is shown for.
        /// </summary>
        [SerializeField]
        protected float _winAnimationTime = 2f;

        /// <summary>
        /// While the win lines cycle, a line's win sound plays while the lines shown are fewer than
        /// this.
        /// </summary>
        [SerializeField]
        protected float _winSoundPlayCount = 1f;
        protected float _playedWinSoundCount;

        protected Coroutine _winAnimationCoroutine;

        /// <summary>
        /// Sets the main reel set and reads its size from the first win line of the main YAML: the
        /// number of rows in "winline" is the height and the length of a "line" the width.
        /// </summary>
        public static void Initialise(IGB_ReelSet mainReels, string dataFileText)
        {
            if (mainReels != null)
            {
                main = mainReels;
            }

            if (main == null)
            {
                return;
            }

            StringReader reader = new StringReader(dataFileText);
            YamlStream stream = new YamlStream();
            stream.Load(reader);

            YamlMappingNode rootNode = (YamlMappingNode)stream.Documents[0].RootNode;
            YamlSequenceNode winLines = rootNode.Children[new YamlScalarNode("winlines")] as YamlSequenceNode;
            YamlSequenceNode rows = (winLines.Children[0] as YamlMappingNode).Children[new YamlScalarNode("winline")] as YamlSequenceNode;
            YamlSequenceNode firstRow = (rows.Children[0] as YamlMappingNode).Children[new YamlScalarNode("line")] as YamlSequenceNode;

            main.ReelHeight = rows.Children.Count;
            main.ReelWidth = firstRow.Children.Count;

            reader.Close();
        }

        protected virtual void Awake()
        {
            if (main == null)
            {
                main = this;
            }

            IG_ReelManager.StartSpin -= SpinReels;
            IG_ReelManager.StartSpin += SpinReels;
            IG_ReelManager.StopSpin -= StopReels;
            IG_ReelManager.StopSpin += StopReels;

            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
        }

        /// <summary>
        /// Clears the wins shown, puts the symbols in the spinning state and asks for the results.
        /// </summary>
        protected virtual void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            IG_LineManager.HideWinLines();

            if (_winAnimationCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_winAnimationCoroutine);
            }

            ResetAllSymbolStates(_spinningState);

            RequestSpin(evt.IsAutoSpin, evt.IsMaxBet);
        }

        /// <summary>
        /// Shows the results, then reports the wins.
        /// </summary>
        protected virtual void StopReels(object sender, IG_Event_ReelStopEventArgs evt)
        {
            ApplyReelResults(evt.results, ReelSymbolState.Idle);

            Dictionary<int, IG_WinResult> wins = ReactToWins(evt.linesUsed, evt.results);

            if (evt.onComplete != null)
            {
                evt.onComplete(null, new IG_Event_ReelStopCompleteArgs(wins));
            }
        }

        /// <summary>
        /// Asks IG_ReelManager for this spin's results.
        /// </summary>
        protected void RequestSpin(bool autospin, bool maxBet)
        {
            IG_ReelManager.RequestSpin(autospin, maxBet, ReelWidth, ReelHeight);
        }

        /// <summary>
        /// Finds the wins on the stopped reels and shows them.
        /// </summary>
        protected virtual Dictionary<int, IG_WinResult> ReactToWins(int linesUsed, int[][] reelResults)
        {
            Dictionary<int, IG_WinResult> wins = IG_WinManager.CheckForWins<IG_WinResult>(linesUsed, reelResults);

            return ShowWins(wins);
        }

        /// <summary>
        /// Shows every win at once, then cycles through them one line at a time. With a single
        /// win, the cycle only repeats its sound.
        /// </summary>
        protected Dictionary<int, IG_WinResult> ShowWins(Dictionary<int, IG_WinResult> wins)
        {
            _playedWinSoundCount = 0;

            if (wins.Count > 0)
            {
                foreach (KeyValuePair<int, IG_WinResult> entry in wins)
                {
                    AnimateWinSymbols(entry.Key + 1, entry.Value, ReelHeight);
                }

                if (_winAnimationCoroutine != null)
                {
                    IG_MainGame.RemoteStopCoroutine(_winAnimationCoroutine);
                }
                _winAnimationCoroutine = IG_MainGame.RemoteStartCoroutine(CycleWinAnimation(wins, ReelHeight, wins.Count == 1));
            }

            return wins;
        }

        /// <summary>
        /// Shows line number line (from 1) and puts its winning symbols, counted from reel 1, in
        /// the win state. soundOnly plays the sound alone.
        /// </summary>
        protected virtual void AnimateWinSymbols(int line, IG_WinResult win, int reelHeight, bool soundOnly = false, bool processSound = true)
        {
            int[] symbolIndexes = win.GetSymbolIndexes(reelHeight);

            if (!soundOnly)
            {
                IG_LineManager.UpdateWinLines(false, (byte)line);

                for (int i = 0; i < win.winSymbols.Count; i++)
                {
                    for (int j = 0; j < win.nSymbols[i] && j < symbolIndexes.Length; j++)
                    {
                        if (symbolIndexes[j] < _symbols.Length)
                        {
                            _symbols[symbolIndexes[j]].SetState(ReelSymbolState.Win, true);
                        }
                    }
                }
            }

            if (processSound && symbolIndexes.Length > 0 && symbolIndexes[0] < _symbols.Length)
            {
                _symbols[symbolIndexes[0]].PlayWinSound();
            }
        }

        /// <summary>
        /// Runs until the next spin stops it: after _winAnimationTime, each win is shown alone for
        /// _winAnimationTime in turn.
        /// </summary>
        protected virtual IEnumerator CycleWinAnimation(Dictionary<int, IG_WinResult> wins, int reelHeight, bool soundOnly = false)
        {
            yield return new WaitForSeconds(_winAnimationTime);

            while (true)
            {
                foreach (KeyValuePair<int, IG_WinResult> win in wins)
                {
                    if (!soundOnly)
                    {
                        ResetAllSymbolStates(ReelSymbolState.Idle);
                        IG_LineManager.HideWinLines();
                    }

                    _playedWinSoundCount++;

                    AnimateWinSymbols(win.Key + 1, win.Value, reelHeight, soundOnly, _playedWinSoundCount < _winSoundPlayCount);
                    yield return new WaitForSeconds(_winAnimationTime);
                }
            }
        }

        protected virtual void ResetAllSymbolStates(ReelSymbolState state)
        {
            for (int i = 0; i < _symbols.Length; i++)
            {
                _symbols[i].SetState(state, true);
            }
        }

        /// <summary>
        /// Puts the results ([reel][row] of result values) into the symbol places and sets them to
        /// state.
        /// </summary>
        protected void ApplyReelResults(int[][] results, ReelSymbolState state)
        {
            for (int reel = 0; reel < results.Length && reel < ReelWidth; reel++)
            {
                for (int row = 0; row < results[reel].Length && row < ReelHeight; row++)
                {
                    int place = reel * ReelHeight + row;
                    if (place >= _symbols.Length)
                    {
                        continue;
                    }

                    ApplySymbol(place, results[reel][row], state);
                }
            }
        }

        /// <summary>
        /// Puts the symbol of a result value into one symbol place and sets it to state.
        /// </summary>
        protected void ApplySymbol(int place, int result, ReelSymbolState state)
        {
            int symbolIndex = result - 1;
            _symbols[place].Initialize(symbolIndex,
                                       GetSymbol(ReelSymbolState.Static, symbolIndex),
                                       GetSymbol(ReelSymbolState.Idle, symbolIndex),
                                       GetSymbol(ReelSymbolState.Win, symbolIndex),
                                       GetWinSound(symbolIndex), 1, GetWinAnimationTime());
            _symbols[place].SetState(state, true);
        }

        /// <summary>
        /// The prefab of a symbol index for a state, or null when none is set.
        /// </summary>
        protected GameObject GetSymbol(ReelSymbolState state, int symbolIndex)
        {
            GameObject[] prefabs = _staticSymbolPrefabs;

            if (state == ReelSymbolState.Idle)
            {
                prefabs = _idleSymbolPrefabs;
            }
            else if (state == ReelSymbolState.Win)
            {
                prefabs = _winSymbolPrefabs;
            }

            if (prefabs == null || symbolIndex < 0 || symbolIndex >= prefabs.Length)
            {
                return null;
            }

            return prefabs[symbolIndex];
        }

        protected AudioClip GetWinSound(int symbolIndex)
        {
            if (_winSymbolSounds == null || symbolIndex < 0 || symbolIndex >= _winSymbolSounds.Length)
            {
                return null;
            }

            return _winSymbolSounds[symbolIndex];
        }

        /// <summary>
        /// Seconds one win line is shown for; others wait this long for the wins to be seen.
        /// </summary>
        public virtual float GetWinAnimationTime()
        {
            return _winAnimationTime;
        }

        /// <summary>
        /// Seconds autospin waits after a win while the trigger gamble is available.
        /// </summary>
        public virtual float GetTriggeredGambleWinAnimationTime()
        {
            return GetWinAnimationTime();
        }

        /// <summary>
        /// Shows the resumed reels, or random ones from the reel strips when the resume has none.
        /// </summary>
        protected virtual void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
        {
            int[][] results;

            if (e.CanGetReelData())
            {
                results = IGB_ModuleManager.instance.OnResumeResponded(e.GetReelData(), e.linesUsed);
            }
            else
            {
                results = IGB_ModuleManager.instance.GenerateRandomResults(ReelWidth, ReelHeight, -1, true);
            }

            ApplyReelResults(results, ReelSymbolState.Idle);
        }

        protected virtual void OnDestroy()
        {
            IG_ReelManager.StartSpin -= SpinReels;
            IG_ReelManager.StopSpin -= StopReels;
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;

            if (main == this)
            {
                main = null;
            }
        }
    }
}
