using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// For each multiplier that is shown as an option, this should be on that button
	/// </summary>
	public class IGB_GambleSelectMultiplierChild : IGB_GroupButtonChild {
		
		[SerializeField] protected TextMesh[] ButtonText;
		[SerializeField] protected float ButtonMultiplier;
		/// <summary>
		/// Assigned by the parent's Start; it is null until then.
		/// </summary>
		internal IGB_GambleSelectMultiplierParent _gambleButtonParent;
		
		protected override void MouseReleased ()
		{
			// Highlight the button and deactivate all the others
			base.MouseReleased ();
			// The parent clears every selection and then highlights this index, so only one
			// multiplier is shown as selected.
			_gambleButtonParent.ButtonGroupHandler(_index);

			IG_GambleManager.PickGambleMultiplier(ButtonMultiplier);
			IGB_Gamble.GambleSettingChanged();

		}
		
		/// <summary>
		/// Sets the button multiplier, and changes the text on all the selected text.
		/// </summary>
		public virtual void SetButtonMultiplier(float multiplier)
		{
			ButtonMultiplier = multiplier;
			if(ButtonText.Length > 0) {
				for(int i = 0; i < ButtonText.Length; i++) {
					if(ButtonText[i] != null) {
						// For example, a multiplier of 2 shows as "x2".
						ButtonText[i].text = "x" + multiplier.ToString();
					}
				}
			}
		}
	}
}
