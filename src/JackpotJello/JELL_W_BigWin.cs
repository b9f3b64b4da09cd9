/*
 * Plays the big-win sequence. The stop event fills in the win text and shows the animator object.
 * When a segment animation ends, a timed coroutine turns on the win camera, plays the clip and
 * sound, hands control back to the manager and the music manager along the way, and then hides
 * everything again.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
	[RequireComponent(typeof(Camera))]

	public class JELL_W_BigWin : MonoBehaviour {

		[SerializeField] protected Camera _bigWinCam;
		[SerializeField] protected	Animator _anim;
        [SerializeField] protected GameObject _animatorObject;
		[Tooltip("The animation for the win message")]
		[SerializeField] protected AnimationClip _bigWinAnim;
        [SerializeField] protected TextMesh _winText;
		[SerializeField] protected AudioClip _winSound;

		/// <summary>
		/// Subscribed in Awake and removed only in OnDestroy, so the handlers still run while the
		/// component is disabled.
		/// </summary>
		protected void Awake()
		{
			JELL_W_Segment.AnimEneded -= HandleSegmentEnd;
			JELL_W_Segment.AnimEneded += HandleSegmentEnd;

            JELL_W_Manager.StopSpin -= HandleStopSpin;
			JELL_W_Manager.StopSpin += HandleStopSpin;
		}

		protected void OnEnable()
		{
			_bigWinCam.enabled = false;
			_anim.SetInteger("State",0);
            _animatorObject.SetActive(false);
		}

		protected void HandleSegmentEnd(object sender, JELL_W_Event_SegmentAnimEnd evt)
		{
			IG_MainGame.RemoteStartCoroutine(HoldForStop());
		}

        protected virtual void HandleStopSpin(object sender, JELL_W_Event_StopSpin e)
        {
            _winText.text = IG_CreditManager.FormatCurrency(e.win, false);
            _bigWinCam.enabled = false;
            _animatorObject.SetActive(true);
        }

		protected IEnumerator HoldForStop()
		{
			_anim.SetInteger("State", (int)AnimState.OFF);
			JELL_MusicManager.HasBigWin();

			yield return new WaitForSeconds(0.35f);

			_anim.SetInteger("State", (int)AnimState.ON);
			_bigWinCam.enabled = true;
			IGB_SoundManager.PlaySFX(_winSound);

			// The three waits split the clip length 50/40/10. With a 2-second clip, BigWinEnd runs
			// 1.35 s after the coroutine starts, and everything hides at 2.35 s.
			yield return new WaitForSeconds(_bigWinAnim.length * 0.5f);
			JELL_W_Manager.BigWinEnd();

			yield return new WaitForSeconds(_bigWinAnim.length * 0.4f);
			JELL_MusicManager.BigWinEnd();

			yield return new WaitForSeconds(_bigWinAnim.length * 0.1f);

			_bigWinCam.enabled = false;
			_anim.SetInteger("State", (int)AnimState.OFF);
            _animatorObject.SetActive(false);
		}

		protected void OnDestroy()
		{
			JELL_W_Segment.AnimEneded -= HandleSegmentEnd;
            JELL_W_Manager.StopSpin -= HandleStopSpin;
		}
	}
}
