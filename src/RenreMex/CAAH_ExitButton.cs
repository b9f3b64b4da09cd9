/*
 * Exit button that plays a sound on release. When the exit goes ahead it hides the listed reel
 * symbols, shrinks the free-spin ghost to zero if free spins remain, and fires the transition
 * animator's StartEnterAnimation trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_ExitButton : IGB_ExitButton
	{
		[SerializeField]
		private Animator _transtionAnimator;
		[SerializeField]
		[Tooltip ("List of reel symbols to hide when the exit panel animaton begins")]
		private List<GameObject> _reelSymbols;
		[SerializeField]
		private AudioClip _ghostArgh;
		[SerializeField]
		private float _timeToScaleFreeSpinGhost = 1f;

		protected override void MouseReleased ()
		{
			base .MouseReleased ();
			IGB_SoundManager.PlaySFX (_ghostArgh);
		}
		
		protected override void ExitButtonPressed ()
        {
			base .ExitButtonPressed ();
			ChangeRenderer (false);
            ScaleGhost (Vector3.zero);
            TriggerAnimation ();
        }

		private void TriggerAnimation ()
		{
			_transtionAnimator.SetTrigger ("StartEnterAnimation");
		}
		
		private void ChangeRenderer (bool state)
		{
			foreach (GameObject i in _reelSymbols) {
				i.SetActive(state);
			}
		}
        
        // Exit effect. Ghost should attack.
        private void ScaleGhost (Vector3 targetVector) {
            // The ghost comes from the global scene references, and it is scaled only while free
            // spins remain.
            GameObject ghost = CAAH_GlobalReferences.instance.sceneReferences.freeSpinGhost;
            if (IG_FreeSpinManager.FreeSpins > 0)
                StartCoroutine( Scale (_timeToScaleFreeSpinGhost, ghost, targetVector) );
        }

        // 1 sec attack animation for the ghost
        System.Collections.IEnumerator Scale (float time, GameObject ghost, Vector3 targetScale) {
            // Interpolates from the target back toward the original by time / originalTime. With 1
            // s, after 0.25 s the ratio is 0.75, so the scale is 75% of the way to the original.
            // Lerp clamps the ratio, so the last frame lands exactly on the target.
            Vector3 originalScale = ghost.transform.localScale;
            float originalTime = time;
            while(time > 0.0f) {
                time -= Time.deltaTime;
                ghost.transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
                yield return null;
            }
        }
	}
}
