using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Parent of the buttons that are for multiplier selecting, should be attached to a Parent containing all of the gable speak mulitplier buttons
	/// </summary>
	public class IGB_GambleSelectMultiplierParent : IGB_GroupButtonParent {
		
		[SerializeField] protected IGB_GambleSelectMultiplierChild[] GambleButtonGroup;
		
		protected override void Start()
		{
			// Make sure the buttons are the right type
			GambleButtonGroup = GetComponentsInChildren<IGB_GambleSelectMultiplierChild>();
			
			if(GambleButtonGroup != null) {
				for(int i = 0; i < GambleButtonGroup.Length; i++) {
					GambleButtonGroup[i]._index = i;
					GambleButtonGroup[i]._gambleButtonParent = this;
					GambleButtonGroup[i]._groupParent = this;
				}
			}
			
			// If they should be on by default, select the first button by default
			if(GambleButtonGroup.Length > 0 && selectFirstByDefault) {
				// Runs after the indexing loop, because ButtonGroupHandler looks buttons up by
				// index.
				ButtonGroupHandler(0);
			}
			
			// Even if there is only 1 option, this gets set for low level access's sake
			if(IG_GambleManager.GambleSettings.Length > 1) {
				for(int i = 0; i < GambleButtonGroup.Length; i++) {
					// Child i gets GambleSettings[i], so there must be at least as many settings
					// as child buttons. With a single setting, the texts keep their inspector
					// values.
					GambleButtonGroup[i].SetButtonMultiplier(IG_GambleManager.GambleSettings[i]);
				}
			}

			IGB_GameStageHandler.ChangeToMainGameComplete                   -= HandleChangeToMainGameComplete;
			IGB_GameStageHandler.ChangeToMainGameComplete                   += HandleChangeToMainGameComplete;
		}

		/// <summary>
		/// Clear Button selection each time we return from free spins.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleChangeToMainGameComplete(object sender, System.EventArgs e)
		{
			// Only a return from stage 1 clears the selection.
			if(IGB_GameStageHandler.PreviousStage == IGB_GameStageHandler.Stage.Gamble) {
				ClearButtonSelection();
			}
		}
		
		/// <summary>
		/// Handles a single button being selected, all others being deselected
		/// </summary>
		/// <param name="id">Identifier.</param>
		public override void ButtonGroupHandler(int id)
		{
			// Clearing comes first, so the highlight below is not undone.
			ClearButtonSelection();
			
			// Put this after ClearButtonSelection because it calls SpriteHighlight (as opposed to altering visibility of individual objects...)
			if(GambleButtonGroup.Length > 0) {
				// id must be a valid index. In an empty group nothing is highlighted.
				GambleButtonGroup[id]._selected = true;
				GambleButtonGroup[id].SpriteChangeHighlight();
			}
		}
		
		/// <summary>
		/// Unhighlight all the buttons
		/// </summary>
		public virtual void ClearButtonSelection()
		{			
			foreach(IGB_GambleSelectMultiplierChild button in GambleButtonGroup)
			{
				button._selected = false;
				button.SpriteChangeActive();
			}
		}

		protected virtual void OnDestroy()
		{
			IGB_GameStageHandler.ChangeToMainGameComplete                   -= HandleChangeToMainGameComplete;	
		}		
	}
}
