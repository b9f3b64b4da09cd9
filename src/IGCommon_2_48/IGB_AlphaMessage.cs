/*
 * Listens to IG_AlphaManager for new and dismissed messages, and to IG_MainGame for the end of
 * initialization. ShowMessage keeps a timed message up until _endTime. When it ends, it frees the
 * bar and asks IG_AlphaManager for a random next message. Text goes to whichever of TextMesh and
 * TextMeshPro is present, but colour goes only to the TextMesh.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// The message bar: shows IG_AlphaManager's messages on a TextMesh or a TextMeshPro. A message
	/// stays for its display time (0 = until replaced) unless one of at least its priority comes;
	/// then IG_AlphaManager picks the next one. Flashing messages blink, scrolling ones are left
	/// aligned.
	/// </summary>
	public class IGB_AlphaMessage : MonoBehaviour
	{
		/// <summary>
		/// Seconds between the visible and hidden phases of a flashing message.
		/// </summary>
		protected const float FLASH_INTERVAL = 0.5f;

		[SerializeField]
		protected TextMesh _textMesh;
		[SerializeField]
		protected TextMeshPro _textMeshPro;

		/// <summary>
		/// Priority and end time of the shown message; together they decide whether a new message
		/// may replace it.
		/// </summary>
		protected AlphaPriority _currentPriority = AlphaPriority.PRIORITY_NONE;
		protected float _endTime;
		protected Coroutine _messageRoutine;

		protected virtual void Awake()
		{
			if (_textMesh == null)
			{
				_textMesh = GetComponent<TextMesh>();
			}
			if (_textMeshPro == null)
			{
				_textMeshPro = GetComponent<TextMeshPro>();
			}

			// Unsubscribing before subscribing attaches each handler to these static events only
			// once.
			IG_AlphaManager.AlphaUpdated -= HandleAlphaUpdated;
			IG_AlphaManager.AlphaUpdated += HandleAlphaUpdated;
			IG_AlphaManager.AlphaMessageDismissed -= HandleAlphaMessageDismissed;
			IG_AlphaManager.AlphaMessageDismissed += HandleAlphaMessageDismissed;
			IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
			IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;
		}

		protected virtual void OnDestroy()
		{
			IG_AlphaManager.AlphaUpdated -= HandleAlphaUpdated;
			IG_AlphaManager.AlphaMessageDismissed -= HandleAlphaMessageDismissed;
			IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
		}

		/// <summary>
		/// The game's welcome message opens the bar when the alpha manager's values ask for it.
		/// </summary>
		protected virtual void HandleInitializationHasFinished(object sender, EventArgs e)
		{
			if (IG_AlphaManager.DisplayWelcomeMessage && !string.IsNullOrEmpty(IG_AlphaManager.WelcomeMessage))
			{
				IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.WELCOME, IG_AlphaManager.WelcomeMessage, AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, IG_AlphaManager.WIN_MESSAGE_DISPLAY_TIME);
			}
		}

		protected virtual void HandleAlphaUpdated(object sender, IG_Event_AlphaMessageEventArgs e)
		{
			// A lower-priority message is dropped only while the current one's time is still
			// running. A message with display time 0 sets _endTime to the moment it arrived, so it
			// never blocks another message.
			if (e.AlphaPriority < _currentPriority && Time.time < _endTime)
			{
				return;
			}

			// Stopping the old routine keeps it from ending the new message or requesting another
			// one.
			if (_messageRoutine != null)
			{
				StopCoroutine(_messageRoutine);
			}
			_currentPriority = e.AlphaPriority;
			_endTime = Time.time + e.AlphaDisplayTime;

			if (e.AlphaAnimationId == AlphaAnimationType.ALPHA_SCROLL)
			{
				SetTextAlignment(TextAnchor.MiddleLeft, TextAlignmentOptions.Left);
			}
			else
			{
				SetTextAlignment();
			}
			SetTextContent(e.AlphaMessage);
			SetTextColour(Color.white);

			_messageRoutine = StartCoroutine(ShowMessage(e.AlphaAnimationId, e.AlphaDisplayTime));
		}

		protected virtual void HandleAlphaMessageDismissed(object sender, IG_Event_DismissAlphaMessageEventArgs e)
		{
			if (_messageRoutine != null)
			{
				StopCoroutine(_messageRoutine);
				_messageRoutine = null;
			}
			// Clearing the priority lets the next message of any priority replace the empty bar.
			_currentPriority = AlphaPriority.PRIORITY_NONE;
			SetTextContent(string.Empty);
		}

		protected virtual IEnumerator ShowMessage(AlphaAnimationType animation, float displayTime)
		{
			// An untimed message stays until it is replaced or dismissed, and no random message
			// follows it.
			if (displayTime <= 0)
			{
				yield break;
			}

			bool shown = true;
			while (Time.time < _endTime)
			{
				if (animation == AlphaAnimationType.ALPHA_FLASH)
				{
					yield return new WaitForSeconds(FLASH_INTERVAL);
					shown = !shown;
					SetTextColour(shown ? Color.white : Color.clear);
				}
				else
				{
					// A message that does not flash waits out the rest of its time in one step.
					yield return new WaitForSeconds(_endTime - Time.time);
				}
			}

			// Restores full alpha in case a flash ended on the hidden phase, then frees the bar
			// for any priority.
			SetTextColour(Color.white);
			_currentPriority = AlphaPriority.PRIORITY_NONE;
			_messageRoutine = null;
			IG_AlphaManager.SetNewRandomAlphaMessage();
		}

		protected virtual void SetTextContent(string Text)
		{
			if (_textMesh != null)
			{
				_textMesh.text = Text;
			}
			if (_textMeshPro != null)
			{
				_textMeshPro.text = Text;
			}
		}

		/// <summary>
		/// The text keeps its own colour; only the alpha is taken.
		/// </summary>
		protected virtual void SetTextColour(Color Colour)
		{
			if (_textMesh != null)
			{
				// The TextMeshPro colour is never changed, so flashing shows only on the TextMesh.
				_textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, Colour.a);
			}
		}

		protected virtual void SetTextAlignment(TextAnchor TextMeshAnchor = TextAnchor.MiddleCenter, TextAlignmentOptions TextMeshProAlignment = TextAlignmentOptions.Center)
		{
			if (_textMesh != null)
			{
				_textMesh.anchor = TextMeshAnchor;
			}
			if (_textMeshPro != null)
			{
				_textMeshPro.alignment = TextMeshProAlignment;
			}
		}
	}
}
