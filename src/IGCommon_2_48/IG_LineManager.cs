using System;
using System.IO;
using UnityEngine;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Keeps the number of active win lines and tells the win lines when to show. Lines are
    /// numbered from 1, and the active lines are always lines 1 up to the active count.
    /// </summary>
    public static class IG_LineManager
    {
        public static event EventHandler<IG_Event_WinLinesUpdatedEventArgs> WinLinesUpdated;

        /// <summary>
        /// Raised by HideWinLines; every IGB_WinLine hides itself.
        /// </summary>
        internal static event Action WinLinesHidden;

        /// <summary>
        /// When false, line counts in server replies are not applied here; the max bet line updater
        /// applies them instead.
        /// </summary>
        public static bool AllowImmediateUpdateFromServer = true;

        public static bool UseGlobalColour;
        public static Color GlobalColour;
        public static bool UseColouredHighlighting;
        /// <summary>
        /// A field, so line renderers can change its alpha in place.
        /// </summary>
        public static Color HighlightColour;
        public static bool ThickHighlight;

        private static byte _maxWinLines;
        private static byte _activeWinLines;

        /// <summary>
        /// Returns the number of win lines in the main YAML's "winlines" list.
        /// </summary>
        public static byte LoadLineData(string dataFileText)
        {
            StringReader reader = new StringReader(dataFileText);
            YamlStream stream = new YamlStream();
            stream.Load(reader);

            YamlMappingNode rootNode = (YamlMappingNode)stream.Documents[0].RootNode;
            YamlSequenceNode winLines = rootNode.Children[new YamlScalarNode("winlines")] as YamlSequenceNode;
            _maxWinLines = (byte)winLines.Children.Count;

            reader.Close();
            return _maxWinLines;
        }

        /// <summary>
        /// Every line starts active. Server line counts are listened for from here on.
        /// </summary>
        public static void Initialise(byte maxWinLines, bool useGlobalColour, Color globalColour, bool useColouredHighlighting, Color highlightColour, bool thickHighlight)
        {
            _maxWinLines = maxWinLines;
            _activeWinLines = maxWinLines;

            UseGlobalColour = useGlobalColour;
            GlobalColour = globalColour;
            UseColouredHighlighting = useColouredHighlighting;
            HighlightColour = highlightColour;
            ThickHighlight = thickHighlight;

            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
            IG_SlotNetworker.SpinResponded -= HandleSpinResponded;
            IG_SlotNetworker.SpinResponded += HandleSpinResponded;
        }

        public static byte GetActiveWinLines()
        {
            return _activeWinLines;
        }

        public static byte GetMaxWinLines()
        {
            return _maxWinLines;
        }

        /// <summary>
        /// Adds a line, up to the maximum, and updates the bet with the lines shown.
        /// </summary>
        public static void IncrementWinLines()
        {
            if (_activeWinLines < _maxWinLines)
            {
                _activeWinLines++;
                IG_BetManager.UpdateLabel(true);
            }
        }

        /// <summary>
        /// Removes a line, down to one, and updates the bet with the lines shown.
        /// </summary>
        public static void DecrementWinLines()
        {
            if (_activeWinLines > 1)
            {
                _activeWinLines--;
                IG_BetManager.UpdateLabel(true);
            }
        }

        public static void SetToMinWinLines()
        {
            SetWinLines(1, false);
        }

        public static void SetWinLines(byte lines, bool showVisuals)
        {
            UpdateWinLines(true, lines, true, showVisuals);
        }

        /// <summary>
        /// With fromUser, lines becomes the active line count (kept between 1 and the maximum) and
        /// all active lines are shown. Otherwise lines is the single line to show, and the count is
        /// unchanged. Without showVisuals a new line count is not shown: the lines are hidden
        /// again at once.
        /// </summary>
        public static void UpdateWinLines(bool fromUser, byte lines, bool raiseEvent = true, bool showVisuals = true)
        {
            IG_Event_WinLinesUpdatedEventArgs args;

            if (fromUser)
            {
                _activeWinLines = (byte)Mathf.Clamp(lines, 1, _maxWinLines);
                args = new IG_Event_WinLinesUpdatedEventArgs(_activeWinLines, true, true);
            }
            else
            {
                args = new IG_Event_WinLinesUpdatedEventArgs(lines, false, true);
            }

            if (raiseEvent && WinLinesUpdated != null)
            {
                WinLinesUpdated(null, args);
            }

            if (!showVisuals && fromUser)
            {
                HideWinLines();
            }
        }

        public static void HideWinLines()
        {
            if (WinLinesHidden != null)
            {
                WinLinesHidden();
            }
        }

        private static void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
        {
            UpdateWinLines(true, e.linesUsed, true, false);
        }

        /// <summary>
        /// A line count from the server that differs from the local one replaces it, and the total
        /// bet follows.
        /// </summary>
        private static void HandleSpinResponded(object sender, IG_Event_SpinResponded e)
        {
            if (AllowImmediateUpdateFromServer && e.linesUsed != _activeWinLines)
            {
                UpdateWinLines(true, (byte)e.linesUsed, true, false);
                IG_BetManager.UpdateLabel(false);
            }
        }
    }
}
