using System;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Raised by IG_LineManager.WinLinesUpdated. With DisplayAllLines, LineNumber is the number of
    /// active lines; otherwise it is the one line to show.
    /// </summary>
    public class IG_Event_WinLinesUpdatedEventArgs : EventArgs
    {
        public readonly int LineNumber;
        public readonly bool DisplayAllLines;
        /// <summary>
        /// Whether the shown lines fade out by themselves.
        /// </summary>
        public readonly bool AutoFade;

        public IG_Event_WinLinesUpdatedEventArgs(int lineNumber, bool displayAllLines, bool autoFade)
        {
            LineNumber = lineNumber;
            DisplayAllLines = displayAllLines;
            AutoFade = autoFade;
        }
    }
}
