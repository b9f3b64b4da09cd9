using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
	/// <summary>
	/// PSFB flash deposit button.
	/// </summary>
	public class PSFB_FlashDepositButton : IGB_FlashDepositButton
	{
		protected bool _isForcingDuplicate;
		#region METHODS

		/// <summary>
		/// Toggles the forced duplicate state and passes it to the idle CRM manager.
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();

			// Starts false, so the first release sends true; each later release flips it.
			_isForcingDuplicate = !_isForcingDuplicate;
			PSFB_IdleCRMManager.ChangeCRMState(_isForcingDuplicate);
		}

		#endregion
	}
}
