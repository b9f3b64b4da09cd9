using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// On-screen message box for IG_MessageBoxManager's messages. A touch on its collider closes the
	/// message shown, and the next waiting message, if any, takes its place.
	/// </summary>
	public class IGB_MessageBox : MonoBehaviour
	{
		[SerializeField]
		protected GameObject _messageBox;
		[SerializeField]
		protected TextMesh _titleText;
		[SerializeField]
		protected TextMesh _messageText;
		[SerializeField]
		protected TextMesh _instructionText;

		protected Queue<IG_Event_DisplayMessageBoxEventArgs> _waitingMessages = new Queue<IG_Event_DisplayMessageBoxEventArgs>();
		protected IG_Event_DisplayMessageBoxEventArgs _currentMessage;

		protected virtual void Awake()
		{
			IG_MessageBoxManager.DisplayMessageBox -= HandleDisplayMessageBox;
			IG_MessageBoxManager.DisplayMessageBox += HandleDisplayMessageBox;

			if (_messageBox != null)
			{
				_messageBox.SetActive(false);
			}
		}

		protected virtual void OnDestroy()
		{
			IG_MessageBoxManager.DisplayMessageBox -= HandleDisplayMessageBox;
		}

		protected virtual void HandleDisplayMessageBox(object sender, IG_Event_DisplayMessageBoxEventArgs e)
		{
			if (_currentMessage == null)
			{
				_currentMessage = e;
				ActivateMessageBox();
			}
			else
			{
				_waitingMessages.Enqueue(e);
			}
		}

		void OnMouseUpAsButton()
		{
			if (_currentMessage != null)
			{
				TouchMessageBox();
			}
		}

		/// <summary>
		/// Shows the current message.
		/// </summary>
		protected virtual void ActivateMessageBox()
		{
			if (_titleText != null)
			{
				_titleText.text = _currentMessage.Title ?? string.Empty;
			}
			if (_messageText != null)
			{
				_messageText.text = _currentMessage.Message ?? string.Empty;
			}
			if (_instructionText != null)
			{
				_instructionText.text = _currentMessage.Instruction ?? string.Empty;
			}
			if (_messageBox != null)
			{
				_messageBox.SetActive(true);
			}
		}

		protected virtual void DeactivateMessageBox()
		{
			_currentMessage = null;
			if (_messageBox != null)
			{
				_messageBox.SetActive(false);
			}
		}

		/// <summary>
		/// The player touched the box: it closes, and the next waiting message is shown.
		/// </summary>
		protected virtual void TouchMessageBox()
		{
			DeactivateMessageBox();

			if (_waitingMessages.Count > 0)
			{
				_currentMessage = _waitingMessages.Dequeue();
				ActivateMessageBox();
			}
		}

		/// <summary>
		/// Closes every message box and drops the waiting messages.
		/// </summary>
		public static void ClearMessageBoxes()
		{
			foreach (IGB_MessageBox messageBox in FindObjectsOfType<IGB_MessageBox>())
			{
				messageBox._waitingMessages.Clear();
				if (messageBox._currentMessage != null)
				{
					messageBox.DeactivateMessageBox();
				}
			}
		}

		public static bool IsMessageBoxActive()
		{
			foreach (IGB_MessageBox messageBox in FindObjectsOfType<IGB_MessageBox>())
			{
				if (messageBox._currentMessage != null)
				{
					return true;
				}
			}
			return false;
		}
	}
}
