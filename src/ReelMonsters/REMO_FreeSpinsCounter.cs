/*
 * Shows the free-spin count in a text mesh. The count is set on enable and then updated from the
 * change event, for positive counts only.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_FreeSpinsCounter : MonoBehaviour
	{
		[SerializeField]
		private TextMesh _freeSpinsText;

		void OnEnable ()
		{
			// Removing the handler first stops repeated enables from adding it twice.
			IG_FreeSpinManager.FreeSpinsChanged -= IG_FreeSpinManager_FreeSpinsChanged;
			IG_FreeSpinManager.FreeSpinsChanged += IG_FreeSpinManager_FreeSpinsChanged;
			_freeSpinsText.text = IG_FreeSpinManager.FreeSpins.ToString ();
		}

		void IG_FreeSpinManager_FreeSpinsChanged (object sender, IG_Event_FreeSpinChangedArgs e)
		{
			if (e.FreeSpins > 0 && _freeSpinsText != null)
			{
				_freeSpinsText.text = e.FreeSpins.ToString ();
			}
			
		}
		
	}
}
