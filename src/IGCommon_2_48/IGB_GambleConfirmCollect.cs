/*
 * Button whose release runs the shared button behaviour, then requests collecting the gamble win.
 */
namespace LordeLix.IGCommon_2_48
{
	public class IGB_GambleConfirmCollect : IGB_Button {
		
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			IG_GambleManager.RequestGambleCollect();
		}
	}
}
