/*
 * Keeps the attached TextMesh in step with IG_BetManager's bet changes, subscribing in Awake and
 * unsubscribing in OnDestroy so a destroyed label stops receiving the static event.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// TextMesh showing the bet of one line.
	/// </summary>
	public class IGB_CurrentBetLabel : MonoBehaviour
	{
		protected TextMesh CurrentBetValueTextMesh;

		protected virtual void Awake()
		{
			CurrentBetValueTextMesh = GetComponent<TextMesh>();

			// Removing before adding leaves at most one subscription of this handler.
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;
		}

		protected virtual void OnDestroy()
		{
			IG_BetManager.BetUpdated -= HandleBetUpdated;
		}

		protected virtual void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			// The bet is shown exactly as the event carries it; no formatting happens here.
			CurrentBetValueTextMesh.text = evt.currentBet;
		}
	}
}
