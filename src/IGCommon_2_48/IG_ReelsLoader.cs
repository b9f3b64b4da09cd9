using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Keeps the reels of the last real-money spin, so they can be shown again on the next launch.
    /// </summary>
    public static class IG_ReelsLoader
    {
        private const string LAST_REELS_KEY = "LastReels";

        /// <summary>
        /// Stored reel by reel: rows are separated by commas and reels by semicolons, e.g.
        /// "3,5,1;2,2,7".
        /// </summary>
        public static void Save(int[][] results)
        {
            string[] reels = new string[results.Length];

            for (int i = 0; i < results.Length; i++)
            {
                reels[i] = string.Join(",", results[i]);
            }

            PlayerPrefs.SetString(LAST_REELS_KEY, string.Join(";", reels));
        }
    }
}
