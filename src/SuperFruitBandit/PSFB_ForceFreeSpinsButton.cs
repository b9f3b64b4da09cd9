using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
	/// <summary>
	/// Demo-only button that raises the free-spins-received event. It hides while free spins
	/// remain.
	/// </summary>
	public class PSFB_ForceFreespinsButton : IGB_Button
	{
		#region METHODS

		#region INIT

		/// <summary>
		/// Init
		/// </summary>
		protected override void Awake()
		{
			// Deletes self if not in testing mode, and filters out register listener if the button is active
			if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
			{
				Destroy(gameObject);
			}
			else
			{
				base.Awake();

				// Subscribing event FreeSpinsChanged
				IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
				IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;
				gameObject.SetActive(true);
			}
		}

		#endregion

		#region EVENT HANDLING

		/// <summary>
		/// Handles the free spins changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event e.</param>
		protected virtual void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
		{
			// The button is visible only when the free spin count is zero, so it cannot be pressed
			// during free spins.
			if (e.FreeSpins > 0)
			{ // If current Freespins were changed to more than zero, hide the button
				gameObject.SetActive(false);
			}
			else
			{ // If current Freespins became zero (end of free spins), show the button
				gameObject.SetActive(true);
			}
		}
		#endregion

		#region LOGIC

		/// <summary>
		/// Forces FreeSpinsReceived event to raise.
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();

			// Raises the event with one free spin on each release.
			IG_SlotNetworker.ZZ_RaiseFreeSpinsReceivedEvent(1);
		}

		/// <summary>
		/// Fired before the object is destroyed.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Unsubscribes event FreeSpinsChanged
			IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
		}
		#endregion

		#endregion
	}
}
