/*
 * A pressed-effect sprite that becomes fully opaque whenever it is enabled or restarted, holds for
 * four seconds, then fades and deactivates its own GameObject. Its wait and fade coroutines are
 * started and stopped through IG_MainGame. A restart stops both before starting again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_LineButtonPressedEffect : MonoBehaviour
	{
		Action _waitCallback;

		Coroutine _effectWaitCoroutine;
		Coroutine _effectFadeCoroutine;

		float _timeForEffectToLast = 4f;

		SpriteRenderer _effectSprite;

		readonly float _fullAlphaAmount = 1f;

		void Awake ()
		{
			_waitCallback = FadeOutEffect;
			// Only the first SpriteRenderer found in the children is faded.
			_effectSprite = GetComponentInChildren<SpriteRenderer> ();
		}

		void OnEnable ()
		{
			StartPressedAnimation ();
		}

		/// <summary>
		/// Calls the animations to start again
		/// </summary>
		public void StartPressedAnimation ()
		{
			ResetFadeOut (_effectSprite);

			StartEffect ();
		}

		/// <summary>
		/// Sets the sprite to full alpha and starts waiting before the fade out.
		/// </summary>
		void StartEffect ()
		{
			// Only alpha changes; the sprite's colour channels are kept.
			_effectSprite.color = new Color (_effectSprite.color.r, _effectSprite.color.g, _effectSprite.color.b, _fullAlphaAmount);
			
			_effectWaitCoroutine = IG_MainGame.RemoteStartCoroutine (WaitTillEndingEffect (_waitCallback));
		}

		/// <summary>
		/// Cancels all coroutines and resets back the default alpha.
		///</summary>
		/// <param name="sr">Sr.</param>
		void ResetFadeOut (SpriteRenderer sr)
		{
			// Stopping both handles means a press during the wait or mid-fade restarts the full
			// four-second hold.
			if (_effectWaitCoroutine != null) {
				IG_MainGame.RemoteStopCoroutine (_effectWaitCoroutine);
			}
			if (_effectFadeCoroutine != null) {
				IG_MainGame.RemoteStopCoroutine (_effectFadeCoroutine);
			}

			sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, _fullAlphaAmount);
		}

		IEnumerator WaitTillEndingEffect (Action callback)
		{
			yield return new WaitForSeconds (_timeForEffectToLast);

			if (_waitCallback != null) {
				_waitCallback ();
			}
		}

		protected void FadeOutEffect ()
		{
			_effectFadeCoroutine = IG_MainGame.RemoteStartCoroutine (FadeOut (_effectSprite));
		}

		IEnumerator FadeOut (SpriteRenderer sr)
		{
			// Alpha drops by the frame time, so alpha 1 reaches 0 in about one second; the last
			// step may go below zero, which ends the loop.
			while (sr.color.a > 0) {
				var currentAlpha = sr.color.a;
				var newAlpha = currentAlpha -= Time.deltaTime;

				sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, newAlpha);
				yield return new WaitForEndOfFrame ();
			}

			// Deactivating the object means the next SpriteChangePressed call enables it again,
			// which reruns OnEnable and the effect.
			gameObject.SetActive (false);
		}
	}
}
