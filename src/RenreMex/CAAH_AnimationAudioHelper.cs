/*
 * Plays a configured sound effect when the GameObject is enabled and can switch the object off
 * again once the sound has finished. Awake can deactivate the object at once, or set a flag so
 * that the first OnEnable stays silent. OnEnable asks the sound manager to play the clip and keeps
 * the returned AudioSource. OnDisable and OnDestroy use that stored source to disable it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;


namespace LordeLix.RenreMex
{
	public class CAAH_AnimationAudioHelper : MonoBehaviour
	{

		[SerializeField] protected CAAH_AudioData _audioData;

		[Header("Sound Options")]
		[SerializeField] protected bool _disableOnSoundFinished;
		[SerializeField] protected bool _disableSoundOnDisable = true;
		[SerializeField] protected bool _disableSoundOnAwake;
		[SerializeField] protected bool _dontPlaySoundOnAwake;

		protected AudioSource _audioSource;
		private bool _firstTimeDisable = false;


		protected virtual void Awake()
		{
			if (_disableSoundOnAwake)
				this.gameObject.SetActive(false);

			if (_dontPlaySoundOnAwake)
				_firstTimeDisable = true;
		}
		protected virtual void OnDisable()
		{
			if (_audioSource && _disableSoundOnDisable)
				_audioSource.enabled = false;
		}
		protected virtual void OnDestroy()
		{
			if (_audioSource)
				_audioSource.enabled = false;
		}
		protected virtual void OnEnable()
		{
			// The flag is consumed on the first OnEnable after Awake, so only that one enable is
			// silent and every later enable plays the sound.
			if (_firstTimeDisable)
			{
				_firstTimeDisable = false;
				return;
			}
			_audioSource = IGB_SoundManager.PlaySFX(_audioData.audioFile, _audioData.delayTime);
			if (_disableOnSoundFinished)
				IG_MainGame.RemoteStartCoroutine(WaitBeforeDeactiving());
		}
		private IEnumerator WaitBeforeDeactiving()
		{
			// Waits for the start delay plus the clip length, for example 0.5 s delay and a 2 s
			// clip give 2.5 s before the object is switched off.
			yield return new WaitForSeconds(_audioData.delayTime + _audioSource.clip.length);
			this.gameObject.SetActive(false);
		}
	}

}
