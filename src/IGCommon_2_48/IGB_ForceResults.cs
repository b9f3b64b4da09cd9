using UnityEngine;
using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_ForceResults.cs
	/// Forces results for Testing.
	/// </summary>
	public class IGB_ForceResults : IGB_Button
	{
		#region Members

		[SerializeField] protected TextMesh[] _textMesh;									///< this is the label that will show which loss we're forcing
		protected string[] _symbolLabel;													///< These are the labels that we're going to force
		[SerializeField] protected int _howManyMinigames = 1;								///< How many minigames we're going to insert
		[SerializeField] protected int _forceAmount = 5;									///< How many times we're gonna force a sequential results (10, 10, 10 etc.)
		protected int _activeIndex;															///< Which label we're currently forcing
		#endregion

		#region Unity Methods

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake ()
		{
			if (!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode)
			{
				Destroy(gameObject);
				return;
			}
			base.Awake ();

			// Order matters. Index 0 "None" maps to ForceValue -1, index 1 "Loss" to -2, and from
			// index 2 on to index minus 2. For example, "9" is 0 and "JP" is 10.
			List<string> symbolLabel = new List<string>{"None", "Loss", "9", "10", "J", "Q", "K", "A", "Free", "Wild", "S 1", "S 2", "JP"};
			int i;
			// Minigame labels follow "JP", so "M 1" maps to ForceValue 11.
			if (_howManyMinigames > 0)
			{
  				for (i = 1; i <= _howManyMinigames; i++)
				{
					symbolLabel.Add("M "+i);
				}
			}
			_symbolLabel = symbolLabel.ToArray();
			UpdateLabel();
		}

		/// <summary>
		/// Polled every frame while the cursor is over the collider. A left release steps forward
		/// and a right release steps back, and both wrap around.
		/// </summary>
		protected virtual void OnMouseOver ()
		{
			if (Input.GetMouseButtonUp(0))
			{
				_activeIndex++;
				if (_activeIndex == _symbolLabel.Length)
				{
					_activeIndex = 0;
				}
				UpdateLabel();
				if (_activeIndex >= 2)
				{
					IG_ReelManager.ForceValue = (_activeIndex - 2);					
				}
				else if (_activeIndex == 1)
				{
					IG_ReelManager.ForceValue = -2;
				}
				else
				{
					IG_ReelManager.ForceValue = -1;
				}
			}
			if (Input.GetMouseButtonUp(1))
			{
				_activeIndex--;
				if (_activeIndex == -1)
				{
					_activeIndex = _symbolLabel.Length - 1;
				}
				UpdateLabel();
				if (_activeIndex >= 2)
				{
					IG_ReelManager.ForceValue = (_activeIndex - 2);
				}
				else if (_activeIndex == 1)
				{
					IG_ReelManager.ForceValue = -2;
				}
				else
				{
					IG_ReelManager.ForceValue = -1;
				}
			}
		}
		#endregion

		#region Protected Method

		/// <summary>
		/// Updates the label.
		/// </summary>
		protected virtual void UpdateLabel()
		{
			// ForceAmount is reapplied on every label change, including the first one in Awake.
			IG_ReelManager.ForceAmount = _forceAmount;
			for (int i = 0; i < _textMesh.Length; i++)
			{
				_textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];
				switch (_activeIndex)
				{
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
				// The third label is always drawn in 20% alpha black, whatever the index.
				if (i == 2)
				{
					_textMesh[i].color = new Color(0, 0, 0, 0.2f);
				}
			}
		}
		#endregion
	}
}
