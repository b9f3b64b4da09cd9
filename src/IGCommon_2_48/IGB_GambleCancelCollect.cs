namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// A follow on from IGB_WinCollect for gambles. Handles the IGB_Button to cancel collecting your gamble win.
	/// </summary>
	public class IGB_GambleCancelCollect : IGB_Button {
		
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			// Only closes the confirmation. The win is not collected.
			IGB_Gamble.CloseCollectConfirmation();
		}
	}
}
