using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// Picks the music theme: the menu theme while the paytable or the exit screen shows, the main
    /// theme otherwise, and no theme while the wheel's big win plays. Themes are the sound
    /// manager's mixer states, found by name.
    /// </summary>
    public class JELL_MusicManager : MonoBehaviour
    {
        [SerializeField]
        protected string _mainTheme = "Main";
        [SerializeField]
        protected string _menuTheme = "Menu";

        /// <summary>
        /// Set in Awake; the static big-win calls act on it.
        /// </summary>
        protected static JELL_MusicManager _instance;

        protected bool _onPaytable;
        protected bool _onExitScreen;

        protected void Awake()
        {
            _instance = this;
        }

        public void PayTableChanged(bool onPaytable)
        {
            _onPaytable = onPaytable;
            UpdateTheme();
        }

        public void ExitScreenChanged(bool onExitScreen)
        {
            _onExitScreen = onExitScreen;
            UpdateTheme();
        }

        /// <summary>
        /// Stops the theme so the big-win sound plays alone.
        /// </summary>
        public static void HasBigWin()
        {
            IGB_SoundManager.StopTheme();
        }

        public static void BigWinEnd()
        {
            _instance.UpdateTheme();
        }

        protected void UpdateTheme()
        {
            IGB_SoundManager.StartTheme(_onPaytable || _onExitScreen ? _menuTheme : _mainTheme);
        }
    }
}
