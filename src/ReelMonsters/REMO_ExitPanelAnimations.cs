/*
 * Plays a clip whose key is the enum member's own name, so RM_Main_Menu_Left plays the clip with
 * exactly that name.
 */
using UnityEngine; 
using LordeLix.IGCommon_2_48; 

namespace LordeLix.ReelMonsters
{
	public class REMO_ExitPanelAnimations : MonoBehaviour 
	{
		 [SerializeField] 
		 private AudioClipName clipName;

		private enum AudioClipName
		{
			RM_Main_Menu_SnoreIn,
			RM_Main_Menu_SnoreOut,
			RM_Main_Menu_Left,
			RM_Main_Menu_Right
		}

		private void PlayAudio(AudioClipName name)
		{
			IGB_SoundManager.PlaySFX(name.ToString()); 
		}
	}
}
