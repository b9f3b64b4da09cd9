using System;

namespace LordeLix.SuperFruitBandit
{
	/// <summary>
	/// Carries one flag, fixed at construction, saying whether the deposit pop-up should be on.
	/// </summary>
	public class PSFB_Event_DepositCRM : EventArgs
	{
		public readonly bool isActive;

		/// <summary>
		/// Initializes a new instance of the <see cref="PSFB_Event_DepositCRM"/> class.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is the deposit CRM active.</param>
		public PSFB_Event_DepositCRM(bool isActive)
		{
			this.isActive = isActive;
		}
	}
}
