using UnityEngine;
using System.Linq;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// This handles all the logic controls when designing the cashout using auto gamble thresholds..
	/// </summary>
	public class IGB_GambleThresholdParent : IGB_GroupButtonParent
	{
		[SerializeField] protected bool _autoAddButtonsToGamble;
		
		protected override void Start ()
		{
			base.Start();
			// Runs before AutoConfigureButtons, so that method receives the sorted array.
			OrderedArray();
			// Dynamically add each button to itself, saves an event in the inspector
			if(_autoAddButtonsToGamble) {
				// The cast succeeds because OrderedArray stored an IGB_SelectGambleThreshold[]. An
				// array of the base type would give null.
				IGB_Gamble.AutoConfigureButtons(buttonGroup as IGB_SelectGambleThreshold[]);
			}
		}

		/// <summary>
		/// Create ordered array of gamble buttons and update the visual for the current selection
		/// </summary>
		protected virtual void OrderedArray()
		{
			
			var _orderedArray = GetComponentsInChildren<IGB_SelectGambleThreshold>();
			// Sorting by _gambleThresholdIndex makes array position match ThresholdIndex, whatever
			// the order in the hierarchy.
			var _listedArray =  _orderedArray.OrderBy(go=>go._gambleThresholdIndex).ToList();
			buttonGroup = _listedArray.ToArray();

            // An index past the end selects the last button. For example, ThresholdIndex 5 with 4
            // buttons selects index 3.
            if(IG_GambleManager.ThresholdIndex >= buttonGroup.Length)
            {
                ButtonGroupHandler(buttonGroup.Length - 1); //Just in case we configure the settings 
            }				//incorrectly/testing max credit on a machine that has no 500 for example)
			else
            {				
				ButtonGroupHandler(IG_GambleManager.ThresholdIndex);
			}
		}
		
		//Keep the current selection every time this object is activated..
		protected override void OnEnable()
		{
			// Same rule as OrderedArray: an index past the end selects the last button.
			ButtonGroupHandler(Mathf.Min(IG_GambleManager.ThresholdIndex, buttonGroup.Length - 1));
		}




	}
}
