/*
 * Raises the static DepositCRMChanged event with true when this component is enabled and false
 * when it is disabled, so listeners follow its state; the sender is null.
 */
using System;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
	public class PSFB_DepositCRMManager : MonoBehaviour
	{
		#region EVENTS

		public static event EventHandler<PSFB_Event_DepositCRM> DepositCRMChanged;

		#endregion

		#region METHODS

		void OnEnable()
		{
			// Skipped when nobody has subscribed, since invoking a null delegate would throw.
			if (DepositCRMChanged != null)
			{
				DepositCRMChanged(null, new PSFB_Event_DepositCRM(true)); // Turn Deposit Notification Pop-Up On			
			}
		}

		void OnDisable()
		{
			if (DepositCRMChanged != null)
			{
				DepositCRMChanged(null, new PSFB_Event_DepositCRM(false)); // Turn Deposit Notification Pop-Up Off
			}
		}

		#endregion
	}
}
