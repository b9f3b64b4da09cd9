using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Debug output for the dev tools.
    /// </summary>
    public static class XDebug
    {
        /// <summary>
        /// Writes one line to the debug log.
        /// </summary>
        public static void WriteLine(string line)
        {
            Debug.Log(line);
        }
    }
}
