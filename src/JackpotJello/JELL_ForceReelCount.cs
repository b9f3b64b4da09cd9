/*
 * Test button that cycles through forced reel counts and writes the choice to
 * IG_ReelManager.ForceAmount. Releasing the left mouse button steps forward and releasing the
 * right steps back through five labels, wrapping at both ends. Each step refreshes the label text
 * and colour on every assigned TextMesh. The button destroys itself unless both demo mode and
 * testing mode are on.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;
using System.Collections.Generic;


namespace LordeLix.JackpotJello {

    public class JELL_ForceReelCount : IGB_Button {

        //==============================================================   TUNING VARIABLES ==============================================

        [SerializeField, Tooltip("The value to display on the button")]
        protected TextMesh[] _textMesh;

        //==============================================================   DECLARED VARIABLES ==============================================

        protected string[] _symbolLabel;
        protected int _activeIndex;

        protected override void Awake() {
            // Destroy is deferred to the end of the frame, so the rest of Awake still runs.
            if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode) {
                Destroy(gameObject);
            }
            base.Awake();

            List<string> labels = new List<string> {
                "5 Reels",
                "4 Reels",
                "3 Reels",
                "2 Reels",
                "1 Reel",
            };

            // The order matters: label index i stands for 5 - i reels.
            _symbolLabel = labels.ToArray();

            UpdateLabel();
        }

        protected void OnMouseOver() {
            // OnMouseOver runs each frame the pointer is over the collider, so a release counts
            // only if it happens while hovering.
            if (Input.GetMouseButtonUp(0)) {
                _activeIndex++;
                if (_activeIndex == _symbolLabel.Length) {
                    _activeIndex = 0;
                }
                UpdateLabel();

                // Example: index 0 forces 5 reels and index 4 forces 1.
                IG_ReelManager.ForceAmount = 5 - _activeIndex;
            }

            if (Input.GetMouseButtonUp(1)) {
                _activeIndex--;
                if (_activeIndex == -1) {
                    _activeIndex = _symbolLabel.Length - 1;
                }
                UpdateLabel();

                IG_ReelManager.ForceAmount = 5 - _activeIndex;
            }
        }

        #region Updating
        protected virtual void UpdateLabel() {
            for (int i = 0; i < _textMesh.Length; i++) {
                _textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];
                // Index 0 is black, 1 is red and any other index is blue.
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

                // The third TextMesh is always set to black at 20% opacity, replacing the colour
                // set above.
                if (i == 2) {
                    _textMesh[i].color = new Color(0.0f, 0.0f, 0.0f, 0.2f);
                }
            }
        }
        #endregion

    }
}
