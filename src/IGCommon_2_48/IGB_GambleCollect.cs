using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// A follow on from IGB_WinCollect for gambles. Handles the IGB_Button to collect your gamble win!
	/// </summary>
	public class IGB_GambleCollect : IGB_Button {
		
		[SerializeField] protected bool _displayConfirmation = false;
		
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			// With _displayConfirmation off, which is the default, the collect is requested at
			// once without a prompt.
			if(_displayConfirmation)
			{
				IGB_Gamble.OpenCollectConfirmation();
			}
			else
			{
				IGB_Gamble.ConfirmCollectRequest();
			}
		}
	}

}
