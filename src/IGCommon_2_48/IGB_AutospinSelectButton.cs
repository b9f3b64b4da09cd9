namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Chooses this button's fixed spin count on the shared autospin panel.
	/// </summary>
	public class IGB_AutospinSelectButton : IGB_GroupButtonChild 
	{
		public int spinsNumber;

		// This function is called only when
		// ButtonPress function fires
		protected override void MouseReleased()
		{
			base.MouseReleased ();
			IGB_AutospinPanel.instance.ChooseSpinCount(spinsNumber);
		}
	}
}
