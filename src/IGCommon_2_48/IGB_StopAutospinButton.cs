/*
 * Ends autospin outright when pressed.
 */
namespace LordeLix.IGCommon_2_48
{
	public class IGB_StopAutospinButton : IGB_Button 
	{
		protected override void MouseReleased()
		{
			base.MouseReleased ();
			
			IG_AutospinManager.EndAutospin();
		}
	}
}
