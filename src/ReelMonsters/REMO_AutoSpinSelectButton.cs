/*
 * Adds a looping sound to an autospin select button. StartSFX runs a coroutine that plays the
 * autospin clip every two seconds, and StopSFX ends it.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using System.Collections;

namespace LordeLix.ReelMonsters
{
	public class REMO_AutoSpinSelectButton : IGB_AutospinSelectButton
	{
		private Coroutine _routine;

		protected override void Start ()
		{
			base.Start ();
		}

		private IEnumerator PlayButtonLoopingSFX()
		{
			while (true)
			{
				yield return new WaitForSeconds (2f);
					IGB_SoundManager.PlaySFX ("RM_Main_Autospin_Animation");
				}
		}

		public void StartSFX()
		{
		if (gameObject.activeInHierarchy)
			{
				// Coroutines only run on active objects, so an inactive button starts no loop.
				_routine = StartCoroutine (PlayButtonLoopingSFX ());
			}
		}

		public void StopSFX()
		{
			if (_routine != null)
			{
				StopCoroutine (_routine);
				_routine = null;
			}
		}
	}
}
