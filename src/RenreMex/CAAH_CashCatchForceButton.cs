/*
 * Demo and testing button that cycles a None, Win or Lose choice and pushes it into
 * CAAH_CashCatch.instance's force flags. A left click steps forward and a right click steps back.
 * Every assigned text mesh shows "Force" plus the label.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using System.Collections.Generic;

namespace LordeLix.RenreMex
{
	//Used for cashcatch forcing wins/losses
	public class CAAH_CashCatchForceButton : IGB_Button 
	{
		/// <summary>
		/// These codes equal the label positions in _symbolLabel, so _activeIndex is both the label
		/// index and the result code; it starts at 0, which is None.
		/// </summary>
		const int NONE_RESULT = 0;
		const int WIN_RESULT = 1;
		const int LOSE_RESULT = 2;

		const string NONE_STRING_RESULT = "None";
		const string WIN_STRING_RESULT = "Win";
		const string LOSE_STRING_RESULT = "Lose";

		[SerializeField]
		protected TextMesh[] _textMesh;
			
		protected string[] _symbolLabel;
		protected int _activeIndex;
		
		protected override void Awake()
		{
			// Destroy is deferred by Unity, so base.Awake and the label setup below still run on
			// this frame.
			if(!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
			{
				GameObject.Destroy(gameObject);	
			}
			
			base.Awake();

			_symbolLabel = new List<string>(){NONE_STRING_RESULT, WIN_STRING_RESULT, LOSE_STRING_RESULT}.ToArray();
			
			UpdateLabel();
		}

		protected	void OnMouseOver()
		{
			if (Input.GetMouseButtonUp(0)) //if mouse button up
			{
				_activeIndex++;
				
				// Example: a left click on Lose moves 2 to 3, which equals the label count, so it
				// wraps to 0 and clears any forced result.
				if(_activeIndex == _symbolLabel.Length)
				{
					_activeIndex = 0;
				}

				UpdateLabel();

				if(_activeIndex == NONE_RESULT)
				{
					CAAH_CashCatch.instance.ClearForceResult();
				}

				if(_activeIndex == WIN_RESULT)
				{
					// Both flags are written, so a win and a loss are never forced together.
					CAAH_CashCatch.instance.forceWin = true;
					CAAH_CashCatch.instance.forceLoss = false;
				}

				if(_activeIndex == LOSE_RESULT)
				{
					CAAH_CashCatch.instance.forceLoss = true;
					CAAH_CashCatch.instance.forceWin = false;
				}
			}
			
			if (Input.GetMouseButtonUp(1)) //if mouse button up
			{
				_activeIndex--;
				
				// Example: a right click on None moves 0 to -1, which wraps to 2, Lose.
				if(_activeIndex == -1)
				{
					_activeIndex = _symbolLabel.Length - 1;
				}

				UpdateLabel();

				if(_activeIndex == NONE_RESULT)
				{
					CAAH_CashCatch.instance.ClearForceResult();
				}
				
				if(_activeIndex == WIN_RESULT)
				{
					CAAH_CashCatch.instance.forceWin = true;
					CAAH_CashCatch.instance.forceLoss = false;
				}
				
				if(_activeIndex == LOSE_RESULT)
				{
					CAAH_CashCatch.instance.forceLoss = true;
					CAAH_CashCatch.instance.forceWin = false;
				}
			}
		}

		protected	virtual void UpdateLabel()
		{
			for(int i = 0; i < _textMesh.Length; i++)
			{
				_textMesh[i].text = "Force\n" + _symbolLabel[_activeIndex];
			}
		}
	}
}
