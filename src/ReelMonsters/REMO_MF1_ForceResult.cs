/*
 * Test control for demo mode that cycles a label through "None" and 1 to 6 on mouse clicks. It
 * publishes the choice as the static forcedResult: -1 for None, otherwise 0 to 5. The object
 * destroys itself unless both demo mode and testing mode are on.
 */
using UnityEngine;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_MF1_ForceResult : IGB_ForceResults
	{
		public static int forcedResult;

		protected override void Awake()
		{
			// Unity defers Destroy to the end of the frame, so the rest of Awake still runs and
			// forcedResult is still set.
			if (!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode)
			{
				Destroy(gameObject);
			}

			base.Awake();

			List<string> symbolLabel = new List<string>
			{
			    "None",
                "1",
                "2",
                "3",
                "4",
                "5",
                "6"
			};

			_symbolLabel = symbolLabel.ToArray();

			UpdateLabel ();

			// Index 0 ("None") maps to -1, and index 4 ("4") maps to 3.
			forcedResult = _activeIndex - 1;
		}

		protected void OnMouseOver()
		{
			if(Input.GetMouseButtonUp (0))
			{
				// A left click moves forward and wraps from the last label back to "None".
				_activeIndex++;

				if(_activeIndex == _symbolLabel.Length)
				{
					_activeIndex = 0;
				}
				UpdateLabel ();
				forcedResult = _activeIndex - 1;
			}

			if(Input.GetMouseButtonUp (1))
			{
				// A right click moves back and wraps from "None" to the last label.
				_activeIndex--;

				if(_activeIndex == -1)
				{
					_activeIndex = _symbolLabel.Length - 1;
				}
				UpdateLabel ();
				forcedResult = _activeIndex - 1;
			}
		}

		protected override void UpdateLabel()
		{
			for (int i = 0; i < _textMesh.Length; i++)
			{
				_textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];

				switch (_activeIndex)
				{
				case 0:
				    _textMesh[i].color = Color.black;
                    break;
				default:
				    _textMesh[i].color = Color.blue;
                    break;
				}
			}
		}
	}
}
