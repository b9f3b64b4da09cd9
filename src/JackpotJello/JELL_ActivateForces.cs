/*
 * Shows a button that toggles a group of objects on and off, and removes itself unless both demo
 * mode and testing mode are on.
 */
using UnityEngine;


using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
	public class JELL_ActivateForces : IGB_Button
	{
		[SerializeField]
		protected GameObject _buttonGroup;
		
		protected override void Awake ()
		{
			base.Awake ();
			// The group starts hidden, and each release flips it.
			_buttonGroup.SetActive(false);
			
		}
		protected void Start()
		{
			// The button is destroyed if either flag is false.
			if(!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
			{
				Destroy(gameObject);
			}
		}
		 protected override void MouseReleased ()
		{
	
			base.MouseReleased();
			_buttonGroup.SetActive(!_buttonGroup.activeSelf);
			
		}
		
	}
}
