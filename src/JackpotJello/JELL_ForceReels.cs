/*
 * Recolours the labels of the inherited force-result button. Each TextMesh shows "Force" over the
 * active label, in black for index 0, red for 1 and blue otherwise. The third TextMesh is always
 * translucent black.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello
{
    public class JELL_ForceReels : IGB_ForceResults{
        protected override void UpdateLabel() {

            for (int i = 0; i < _textMesh.Length; i++) {
                _textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];
                switch (_activeIndex) {//makes each changed a different color
                    case 0:
                        _textMesh[i].color = Color.black;
                        break;
                    case 1:
                        _textMesh[i].color = Color.red;
                        break;
                    default:
                        _textMesh[i].color = Color.blue;
                        break;
                }

                // Overrides the switch colour for that one TextMesh whatever the active index is.
                if (i == 2) {
                    _textMesh[i].color = new Color(0.0f, 0.0f, 0.0f, 0.2f);
                }
            }
        }
    }
}
