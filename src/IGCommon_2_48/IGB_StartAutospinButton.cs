/*
 * Starts autospin when pressed; ButtonActive shows Start on enable and a two-line Limits Required
 * on disable.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public class IGB_StartAutospinButton : IGB_Button 
	{
		[SerializeField]
		protected TextMesh[] _startText;

		protected override void MouseReleased()
		{
			base.MouseReleased ();

			IGB_AutospinPanel.instance.StartAutoSpin();
		}

		public virtual void ButtonActive(bool active)
		{
			if(active) {
				ActivateButton();
				
				if(_startText.Length > 0) {
					foreach(TextMesh startText in _startText) {
						startText.text = "Start";
					}
				}
			} else {
				if(_startText.Length > 0) {
					foreach(TextMesh startText in _startText) {
						startText.text = "Limits\nRequired";
					}
				}
				DeactivateButton();
			}
		}
	}
}
