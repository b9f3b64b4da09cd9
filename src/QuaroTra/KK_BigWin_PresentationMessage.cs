/*
 * Animates one line of big-win text. It flies to a target, grows, holds for a second, then drifts
 * further while shrinking, and destroys itself. A null message puts it in currency mode: the text
 * starts at the current bet and counts up to the given amount during both phases. Optional clips
 * play in order: index 0 on entry, 1 and 2 when counting starts, and 3 at the end of the fade.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;
using System;

namespace LordeLix.QuaroTra
{
public class KK_BigWin_PresentationMessage : MonoBehaviour
{
	internal const float	MIN_T						= 0.1F;
	internal const float	MID_T						= 0.5F;
	internal const float	MAX_T						= 0.9F;

	[SerializeField]
	private TextMesh		_text;
	[Range(1, 99)]
	[SerializeField]
	private int				_textGrowth;
	[SerializeField]
	private AudioClip[]		_audio;

	private bool _delayedIntro;
	private bool _currencyIncrease;
	
	// Unity Methods
	void Awake()
	{
		// Turns the 1–99 inspector value into a divisor; for example, 90 becomes 100. Higher
		// settings grow the text faster.
		_textGrowth = (100 - _textGrowth) * 10;
		Clean();
	}

	/// <summary>
	/// Deactivating the parent big-win object therefore destroys every message under it.
	/// </summary>
	void OnDisable()
	{
		Destroy(gameObject);
	}

	// Internal Functions
	internal void PresentMessage(Vector3 targetPosition , float speed = 0 , float delay = 0 , string message = null)
 	{
 		StartCoroutine(TransitionMessage(targetPosition , speed , delay , message));
 	}

	internal void PresentMessage(Vector3 targetPosition , float speed = 0 , float delay = 0 , int currency = 0)
 	{
 		StartCoroutine(TransitionMessage(targetPosition , speed , delay, null , currency));
 	}

	IEnumerator TransitionMessage(Vector3 targetPosition , float duration , float delay , string messageToSet = null, int currency = 0)
	{
		_text.text = (_currencyIncrease = messageToSet == null) ? IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet, false) : messageToSet;

		// Pass 0 enters and grows, then waits one second. Pass 1 moves to 0.9 × x and 0.1 lower,
		// shrinks, and then destroys the object.
		for (int i = 0; i < 2; i++)
		{
			bool fade = i == 1;
			
			if (fade)
			{
				targetPosition = new Vector3(targetPosition.x * MAX_T, targetPosition.y - MIN_T);
			}
			else
			{
				if (delay > 0)
				{
					yield return new WaitForSeconds(delay);
				}
				
				if (_audio != null && _audio.Length > 0 && _audio[0] != null)
				{
					IGB_SoundManager.PlaySFX(_audio[0]);
				}
			}

			// t advances by deltaTime / (duration / 4), so each move takes about a quarter of
			// duration (2 seconds for 8) and snaps to the target once t passes 0.9.
			for (float t = 0; t < 1; t += Time.deltaTime / (duration / 4))
			{
				if (t > MAX_T)
				{
					transform.position = targetPosition;
					break;
				}
	
				transform.position = new Vector3(Mathf.SmoothStep(transform.position.x, targetPosition.x, t),
												Mathf.SmoothStep(transform.position.y, targetPosition.y, t),
												transform.position.z);
	
				// Growth per frame is (1 - t) / (_textGrowth × duration); it is negated while
				// fading, so the text shrinks.
				_text.characterSize += (1 - t) / (_textGrowth * duration * (fade ? -1 : 1));
				yield return null;
			}

			if (fade)
			{
				_text.characterSize = 0;
				_text.text = null;

				if (_audio != null && _audio.Length > 3 && _audio[3] != null)
				{
					IGB_SoundManager.PlaySFX(_audio[3]);
				}
			}

			if (_currencyIncrease)
			{
				yield return null;

				// Requires at least three clips; index 1 plays on entry and index 2 on fade.
				if (_audio != null && _audio.Length > 2 && _audio[1] != null && _audio[2] != null)
				{
					IGB_SoundManager.PlaySFX(_audio[fade ? 2 : 1]);
				}

				int[] raiseValue = { IG_BetManager.CurrentBet, currency };

				for (float t = 0; t < 1; t += Time.deltaTime / (duration / 4))
				{
					if (t > MAX_T)
					{
						_text.text = IG_CreditManager.FormatCurrency(raiseValue[1], false);
						break;
					}

					_text.text = IG_CreditManager.FormatCurrency(Mathf.CeilToInt(Mathf.SmoothStep(raiseValue[0], raiseValue[1], t)), false);
					yield return null;
				}
			}

			if (fade)
			{
				Destroy(gameObject);
			}
			else
			{
				yield return new WaitForSeconds(1);
			}
		}
	}

	void Clean()
	{
		_text.text = null;
		_text.characterSize = 0;
		_currencyIncrease = false;
	}
}}
