using UnityEngine;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

// LORVAREN_MF2_ForceResult - Forces the Gameplay to payout the selected symbol. If only a few symbols match the result then the remains will be filled with other symbols.

namespace LordeLix.ReelMonsters
{
    public class REMO_MF2_ForceResult : IGCommon_2_48.IGB_ForceResults
    {
        public static int forcedResult;

        // Create our list for our force results. NOTE: These are hardcoded as our win system isnt universal so its not worth doing it this way really.
        List<string> symbolList = new List<string>();

        protected override void Awake()
        {
            // Destroy is deferred to the end of the frame, so base.Awake and the setup below still
            // run this frame.
            if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
            }
            base.Awake();

            // Add our values to our list. Please ensure these match the exact naming of the create symbols.
            symbolList.Add("None");
            // List order sets the forced ID: Fries is 0 and G/O is 8.
            symbolList.Add("Fries");
            symbolList.Add("Cookie");
            symbolList.Add("Cake");
            symbolList.Add("Ham");
            symbolList.Add("Burger");
            symbolList.Add("Steak");
            symbolList.Add("Ice Cream");
            symbolList.Add("Chicken");
            symbolList.Add("G/O");
            // Update so they are presented as labels on our game.
            _symbolLabel = symbolList.ToArray();
            UpdateLabel();
            // Starting on "None" at index 0 gives -1.
            forcedResult = _activeIndex - 1;
        }

        // Create a method that detects when we click or rightclick on the asset..
        protected void OnMouseOver()
        {
            if (Input.GetMouseButtonUp(0))
            {
                _activeIndex++;
                // A left click steps forward and wraps from the last label back to "None".
                if (_activeIndex == _symbolLabel.Length) { _activeIndex = 0; }
                UpdateLabel();

                forcedResult = _activeIndex - 1; //We're forcing a symbol ID, We're minusing 1 as the None symbol is first in the label list but is also 0. So this should be a force to all fries, cookie, etc.
            }
            if (Input.GetMouseButtonUp(1))
            {
                _activeIndex--;
                // A right click steps backward and wraps from "None" to the last label.
                if (_activeIndex == -1) { _activeIndex = _symbolLabel.Length - 1; }
                UpdateLabel();

                forcedResult = _activeIndex - 1;
            }
        }

        // Update our label.
        protected virtual void UpdateLabel()
        {
            for (int i = 0; i < _textMesh.Length; i++)
            {
                _textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];
                if (_activeIndex == 0)
                {
                    _textMesh[i].color = Color.black; // We set this so we can visibly see when we're active or not.
                }
                else { _textMesh[i].color = Color.blue; }
            }
        }
    }
}
