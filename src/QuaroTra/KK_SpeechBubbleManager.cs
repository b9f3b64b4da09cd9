/*
 * Static access point to one speech bubble. SpeakUp only sets the allowed flag and
 * TriggerSpeechBubble applies it; ZipIt clears the flag and hides the bubble at once.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
	public class KK_SpeechBubbleManager : MonoBehaviour
	{
		private static KK_SpeechBubbleManager _instance;

		[SerializeField]
		protected GameObject _speechBubble;

		private bool _canSpeak;

		private void Awake()
		{
			// Static calls use whichever instance woke last.
			_instance = this;
		}

		public static void SpeakUp()
		{
			_instance._canSpeak = true;
		}

		public static void ZipIt()
		{
			_instance._canSpeak = false;
			_instance.HandleSpeechBubble();
		}

		public static void TriggerSpeechBubble()
		{
			_instance.HandleSpeechBubble();
		}

		private void HandleSpeechBubble()
		{
			_speechBubble.SetActive(_canSpeak);
		}
	}
} // namespace LordeLix.QuaroTra
