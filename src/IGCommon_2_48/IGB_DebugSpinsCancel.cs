/*
 * Resets all debug autospin options when pressed.
 */
namespace LordeLix.IGCommon_2_48
{
	public class IGB_DebugSpinsCancel : IGB_Button
	{
		protected override void MouseReleased()
		{
			base.MouseReleased();
			IGB_DebugAutospinSelectButton.Clear();		
		}
	}
}
