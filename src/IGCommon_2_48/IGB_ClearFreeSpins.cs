using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_ClearFreeSpins.cs
	/// Clears free Spins when we're in demo mode.
	/// </summary>
	public class IGB_ClearFreeSpins : IGB_Button
	{
		#region Members

		/// <summary>
		/// Testing-only button that stays hidden unless free spins remain.
		/// </summary>
		[SerializeField] protected TextMesh[] _textMesh;
		#endregion

		#region Unity Methods

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake ()
		{
			// Outside demo testing mode the object is destroyed before base.Awake, so nothing is
			// subscribed.
			if (!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode)
			{
				Destroy(this.gameObject);
			}
			else
			{
				base.Awake ();
				IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
				IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;
				// Hidden at start; HandleFreeSpinsChanged shows it only while free spins are above
				// zero.
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Handles the free spins changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleFreeSpinsChanged (object sender, IG_Event_FreeSpinChangedArgs e)
		{
			if (e.FreeSpins > 0)
			{
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// On mouse released
		/// </summary>
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			IG_FreeSpinManager.ClearDemoFreeSpins();
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Pairs with the subscription made in Awake.
			IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
		}

		#endregion
	}
}
