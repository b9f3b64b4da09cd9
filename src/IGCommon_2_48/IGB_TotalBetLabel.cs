using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// TextMesh showing the total bet: the line bet times the active lines.
	/// </summary>
	public class IGB_TotalBetLabel : MonoBehaviour
	{
		protected TextMesh TotalBetValueTextMesh;

		protected virtual void Awake()
		{
			TotalBetValueTextMesh = GetComponent<TextMesh>();

			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;
		}

		protected virtual void OnDestroy()
		{
			IG_BetManager.BetUpdated -= HandleBetUpdated;
		}

		protected virtual void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			TotalBetValueTextMesh.text = evt.totalBet;
		}
	}
}
