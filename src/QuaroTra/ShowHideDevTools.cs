using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {
	/// <summary>
	/// The button is destroyed in Awake unless demo mode and testing mode are both on. Destroy
	/// takes effect at the end of the frame, so base.Awake still runs.
	/// </summary>
	public class ShowHideDevTools : IGB_Button {
		[SerializeField]
		protected GameObject _devTools;		// Things that are only activated by hidden switches and functions.
		
		/// <summary>
		/// Because this starts true, the first release hides the tools, whatever their state in the
		/// scene.
		/// </summary>
		protected bool showTools = true;	// Start true and activate / deactivate.
		
		// Used for initialization.
		protected override void Awake() {
		
			// If we're not in demo and testing mode, destroy this button.
			if(!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode) Destroy(gameObject);
			
			// Inherited initialization.
			base.Awake();

		}
		
		// Like button press except when the button gets released.
		protected override void MouseReleased() {
			
			// Inherited behavior.
			base.MouseReleased();
			
			// Toggle the state of the tools.
			if (showTools) showTools = false; else showTools = true;
			
			// Display the tools.
			_devTools.SetActive(showTools);
			
		}
		
	}
	
}
