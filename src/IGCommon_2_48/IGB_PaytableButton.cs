using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Paytable navigation button: goes to its page, or with _moveArrow steps to the next or
	/// previous page. Usable only while the paytable is open.
	/// </summary>
	public class IGB_PaytableButton : IGB_Button
	{
		[SerializeField]
		protected int _pageNumber;
		[SerializeField]
		protected bool _moveArrow;
		[SerializeField]
		protected bool _moveArrowNext;

		protected override void Awake()
		{
			base.Awake();
			_validStates = new List<GameState> { GameState.PAYTABLE };
		}

		protected override void MouseReleased()
		{
			base.MouseReleased();

			if (!_moveArrow)
			{
				IGB_Paytable.GoToPage(_pageNumber);
			}
			else if (_moveArrowNext)
			{
				IGB_Paytable.NextPage();
			}
			else
			{
				IGB_Paytable.LastPage();
			}
		}
	}
}
