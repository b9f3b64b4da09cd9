/*
 * A test-only button that cycles through nine labels, "None" and 1 to 8, and on each click tells
 * MFFakeServer to force the matching index as the next spin result. Left click steps forward,
 * right click steps back, both wrap round, and each change refreshes the text meshes through
 * UpdateLabel before the index is sent.
 */
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels.DevTools
{
    public class ForceMFResult : IGB_Button
    {
        [SerializeField] protected TextMesh[] _textMesh;

        protected string[] _symbolLabel;

        [SerializeField]
        protected int _howManyMinigames = 1;

        [SerializeField]
        protected int _forceAmount = 5;

        protected int _activeIndex;

        protected override void Awake()
        {
            // Unless demo mode and testing mode are both on, the button removes itself; the return
            // skips base.Awake and the label setup.
            if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
                return;
            }

            base.Awake();

            _symbolLabel = new List<string>() { "None", "1", "2", "3", "4", "5", "6", "7", "8" }.ToArray();

            UpdateLabel();
        }

        protected void OnMouseOver()
        {
            if (Input.GetMouseButtonUp(0))
            {
                // The index runs 0 to 8 and stepping past 8 wraps to 0; the byte sent to the
                // server is that index, so 0 sends the "None" entry.
                _activeIndex++;
                if (_activeIndex == _symbolLabel.Length)
                {
                    _activeIndex = 0;
                }

                UpdateLabel();

                MonoSingleton<MFFakeServer>.instance.DEBUG_ForceSpinResult((byte)_activeIndex);
            }
            if (Input.GetMouseButtonUp(1))
            {
                _activeIndex--;
                // Stepping back from 0 wraps to the last index, 8.
                if (_activeIndex == -1)
                {
                    _activeIndex = (_symbolLabel.Length - 1);
                }

                UpdateLabel();

                MonoSingleton<MFFakeServer>.instance.DEBUG_ForceSpinResult((byte)_activeIndex);
            }
        }

        protected virtual void UpdateLabel()
        {
            for (var i = 0; i < _textMesh.Length; i++)
            {
                _textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];

                // Index 0 ("None") shows black text and any forced value shows blue.
                switch (_activeIndex)
                {
                    case 0:
                        _textMesh[i].color = Color.black;
                        break;
                    default:
                        _textMesh[i].color = Color.blue;
                        break;
                }

                // The third text mesh, when there are at least three, ends up fully transparent
                // whatever the index.
                if (i == 2)
                {
                    _textMesh[i].color = new Color(0f, 0f, 0f, 0f);
                }
            }
        }
    }
}
