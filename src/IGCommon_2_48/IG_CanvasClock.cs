namespace LordeLix.IGCommon_2_48
{
    using UnityEngine;

    /// <summary>
    /// This allows a digital clock to be shown and correctly during the description and idle game states.
    /// </summary>
    public class IG_CanvasClock : IG_Clock
    {
        /// <summary>
        /// Found on first update and then cached.
        /// </summary>
        protected UnityEngine.UI.Text _timeText;

        protected override void UpdateGUI(object sender, TimeUpdatedEventArgs e)
        {
            if (_timeText != null)
            {
                _timeText.text = FormatTime(e.Hour, e.Minute);
            }
            else
            {
                // Without a Text component, every update logs an error and no time is shown.
                if (GetComponent<UnityEngine.UI.Text>() != null)
                {
                    _timeText = GetComponent<UnityEngine.UI.Text>();
                    _timeText.text = FormatTime(e.Hour, e.Minute);
                }
                else
                {
                    Debug.LogError("Digital clock missing canvas text component.");
                }
            }
        }
    }   
}
