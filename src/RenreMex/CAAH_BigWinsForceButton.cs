using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex 
{
	/// <summary>
	/// This is the forcing button for TESTING ONLY when testing big win graphics
	/// </summary>
	public class CAAH_BigWinsForceButton : IGB_Button {
		
		[SerializeField]
		private GameObject _winsDropDown;
		
		#region MonoBehaviour Callbacks
		
		protected override void Awake()
		{
			// Destroy takes effect at the end of the frame, so base.Awake still runs once.
			if(!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
			{
				GameObject.Destroy(gameObject);
			}
			
			base.Awake(); 
		}
		
		protected override void MouseReleased()
		{
			base.MouseReleased();
			
			// activeInHierarchy is false while any parent is inactive, and in that case the toggle
			// always turns the dropdown on.
			_winsDropDown.SetActive(!_winsDropDown.activeInHierarchy);
		}
		
		#endregion
	}
	
}
