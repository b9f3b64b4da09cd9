/*
 * A test-only button that lets a tester choose a forced dice result for the server simulator. It
 * destroys itself unless both demo mode and testing mode are on. Init builds the labels "None",
 * then "1" up to diceSides, and pushes the first choice. Left and right clicks over the button
 * cycle the choice forward and back with wraparound, and every label update also sends the index
 * to AddForce, with 0 meaning no forced result.
 */
using System.Collections.Generic;
using UnityEngine;

using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_BaseLapperForceButton : IGB_Button
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        protected TextMesh[] _textMesh;

        protected PSFB_BaseLapperServerSimulator _serverSim;
        protected string[] _symbolLabel;
        protected int _activeIndex;

        protected override void Awake()
        {
            // The button survives only when both flags are on; if either one is off, it is
            // removed.
            if (!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
            }
            else
            {
                base.Awake();
                // The button stays inactive until Init supplies the simulator and labels.
                DeactivateButton();
            }
        }

        internal virtual void Init(PSFB_BaseLapperServerSimulator serverSim, byte diceSides)
        {
            _serverSim = serverSim;

            List<string> dice = new List<string>();

            dice.Add("None");

            // With diceSides 6 the labels are None and 1 to 6, seven entries, so each index equals
            // the face it forces.
            for (int i = 1; i <= diceSides; i++)
            {
                dice.Add(i.ToString());
            }

            _symbolLabel = dice.ToArray();

            UpdateLabel();

            ActivateButton();
        }

        protected void OnMouseOver()
        {
            if (Input.GetMouseButtonUp(0))
            {
                _activeIndex++;
                // Wraps forward: with 7 labels, index 6 becomes 7 and then 0.
                if (_activeIndex == _symbolLabel.Length)
                {
                    _activeIndex = 0;
                }
                UpdateLabel();
            }

            if (Input.GetMouseButtonUp(1))
            {
                _activeIndex--;
                if (_activeIndex == -1)
                {
                    _activeIndex = _symbolLabel.Length - 1;
                }
                UpdateLabel();
            }
        }

        protected virtual void UpdateLabel()
        {
            // The current choice is pushed on every label change, including the initial one from
            // Init, and is cast to byte.
            _serverSim.AddForce((byte)_activeIndex);
            for (int i = 0; i < _textMesh.Length; i++)
            {
                _textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];
                // Black marks the "None" choice and blue marks a forced value.
                switch (_activeIndex)
                {
                    case 0:
                        _textMesh[i].color = Color.black;
                        break;

                    default:
                        _textMesh[i].color = Color.blue;
                        break;
                }

                //Extra button instance used to block clicks on win.
                if (i == 2)
                {
                    // The third text mesh is always drawn as faint translucent black, whatever the
                    // choice.
                    _textMesh[i].color = new Color(0.0f, 0.0f, 0.0f, 0.2f);
                }
            }
        }
    }
}
