/*
 * Clock that writes the formatted time into a TextMeshPro. It fetches the component the first time
 * an update arrives and caches it; without one, each update logs an error instead of drawing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LordeLix.IGCommon_2_48
{
    public class IG_TextMeshProClock : IG_Clock
    {
        protected TextMeshPro _textMeshPro = null;

        protected override void UpdateGUI(object sender, TimeUpdatedEventArgs e)
        {
            if (_textMeshPro != null)
            {
                _textMeshPro.text = FormatTime(e.Hour, e.Minute);
            }
            else if (GetComponent<TextMeshPro>() != null)
            {
                _textMeshPro = GetComponent<TextMeshPro>();
                _textMeshPro.text = FormatTime(e.Hour, e.Minute);
            }
            else
            {
                Debug.LogError("Digital clock missing text mesh pro component.");
            }
        }
    }
}
