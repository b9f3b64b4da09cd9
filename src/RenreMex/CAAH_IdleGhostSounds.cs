/*
 * Plays the next clip from a list, in order, each time the object is enabled while the ghost is
 * enabled, or whenever NextIdleGhostSound is called.
 */
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_IdleGhostSounds : MonoBehaviour
	{
		[SerializeField] private List<AudioClip> _audioClips;
		[SerializeField] private CAAH_GhostExit _ghostExit;
		private int _currentSound = - 1;
		
		private void OnEnable ()
		{
			if (_ghostExit.ghostEnabled) {
				NextIdleGhostSound ();
			}
		}
		
		public void NextIdleGhostSound ()
		{
			// With three clips the index runs -1→0, then 1, 2, and 3 wraps to 0 because 3 % 3 ==
			// 0, so the clips cycle in order.
			_currentSound++;
			if (_currentSound % _audioClips.Count == 0)
				_currentSound = 0;
			IGB_SoundManager.PlaySFX (_audioClips[_currentSound]);
		}
	}

}
