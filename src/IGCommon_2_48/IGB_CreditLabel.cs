using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// TextMesh showing the player's credit. When a paid spin starts it shows the credit less the
	/// total bet, until the server's next credit arrives.
	/// </summary>
	public class IGB_CreditLabel : MonoBehaviour
	{
		protected TextMesh CreditLabelTextMesh;

		protected virtual void Awake()
		{
			CreditLabelTextMesh = GetComponent<TextMesh>();

			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
			IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;
			IG_ReelManager.RequestStartSpin -= HandleRequestStartSpin;
			IG_ReelManager.RequestStartSpin += HandleRequestStartSpin;
			IG_QuickDeposit.CreditUpdated -= HandleQDCreditUpdated;
			IG_QuickDeposit.CreditUpdated += HandleQDCreditUpdated;
		}

		protected virtual void OnDestroy()
		{
			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
			IG_ReelManager.RequestStartSpin -= HandleRequestStartSpin;
			IG_QuickDeposit.CreditUpdated -= HandleQDCreditUpdated;
		}

		protected virtual void HandleCreditUpdated(object sender, IG_Event_CreditUpdated evt)
		{
			CreditLabelTextMesh.text = IG_CreditManager.FormatCurrency(evt.cashCredit + evt.bonusCredit, false);
		}

		protected virtual void HandleQDCreditUpdated(object sender, IG_QD.Event_CreditUpdated evt)
		{
			CreditLabelTextMesh.text = IG_CreditManager.FormatCurrency(evt.cashCredit + evt.bonusCredit, false);
		}

		/// <summary>
		/// A free spin costs nothing, so the credit shown stays.
		/// </summary>
		protected virtual void HandleRequestStartSpin(object sender, IG_Event_ReelStartSpinArgs evt)
		{
			if (IG_FreeSpinManager.FreeSpins == 0)
			{
				CreditLabelTextMesh.text = IG_CreditManager.FormatCurrency(IG_CreditManager.Credit - IG_BetManager.TotalBet, false);
			}
		}
	}
}
