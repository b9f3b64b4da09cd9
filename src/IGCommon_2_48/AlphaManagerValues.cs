/*
 * Inspector settings for alpha messages: a data file asset, hidden YAML text, four message
 * strings, and a switch for the welcome message. Header attributes only label groups in the Unity
 * inspector.
 */
using LordeLix.GulliversReels.AppCommon;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// AlphaManager V6.20 use alphaDataFile only
    /// </summary>
    [System.Serializable]
    public struct AlphaManagerValues
    {
        [HeaderAttribute ("Please assign an alpha messages data file:")]
        public TextAsset DataFile;
        /// <summary>
        /// Hidden from the inspector but still serialized, so it can hold text loaded from the data
        /// file.
        /// </summary>
        [HideInInspector]
        public string yamlData;


        /// <summary>
        /// The headers state that message fields left blank take default values.
        /// </summary>
        [HeaderAttribute ("These messages will set themselves to default if left blank:")]
        [HeaderAttribute ("Message should be \"Welcome to <name of game>\":")]
        public string _welcomeAlphaMessage;       // Set in App_ messages data file
        public string AutospinAlphaMessageText;
        public string GambleAlphaMessageText;
        public string JackpotAlphaMessageText;

        /// <summary>
        /// Controls only the welcome message, not the other three.
        /// </summary>
        [HeaderAttribute ("Use this to turn the welcome message on and off:")]
        public bool DisplayWelcomeMessage;
    }
}
