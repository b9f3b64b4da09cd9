/*
 * After the base group handling, stops the looping sound on the group's autospin select buttons
 * and starts it on the button at the given id.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_GroupButtonParent : IGB_GroupButtonParent
	{
		[SerializeField]
		private REMO_AutoSpinSelectButton[] _buttons;

		public override void ButtonGroupHandler (int id)
		{
			base.ButtonGroupHandler (id);
			// The array is rebuilt on each call, replacing any Inspector entries, and filled from
			// buttonGroup through GetComponent.
			_buttons = new REMO_AutoSpinSelectButton[buttonGroup.Length];
			for (int i = 0; i < _buttons.Length; i++)
			{
				if (_buttons [i] == null && i != _buttons.Length - 1)
				{
					_buttons [i] = buttonGroup [i].GetComponent<REMO_AutoSpinSelectButton> ();
				}

				if (_buttons [i] != null)
				{
					_buttons [i].StopSFX ();
				}
			}
		
			if (buttonGroup.Length > 0 && _buttons [id] != null)
			{
				_buttons [id].StartSFX ();
			}
		}

	}
}
