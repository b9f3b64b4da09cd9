/*
 * Clock that writes the formatted time into a TextMesh. It looks the component up on first use and
 * caches it; if none is found, every update logs an error.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.IGCommon_2_48
{
    public class IG_TextMeshClock : IG_Clock
    {
        protected TextMesh _textMesh = null;

        protected override void UpdateGUI(object sender, TimeUpdatedEventArgs e)
        {
            if(_textMesh != null)
			{
                _textMesh.text = FormatTime(e.Hour, e.Minute);
			}
            else if(GetComponent<TextMesh>() != null)
            {
                _textMesh = GetComponent<TextMesh>();
                _textMesh.text = FormatTime(e.Hour, e.Minute);
            }
            else
			{
                Debug.LogError("Digital clock missing text mesh component.");
			}
        }
    }
}
