/*
 * Serializable pair of an audio clip and a start delay in seconds, set in the Inspector and read
 * by the animation audio helper.
 */
using System;
using UnityEngine;

namespace LordeLix.RenreMex
{
	[Serializable]
	public class CAAH_AudioData
	{
		[SerializeField]
		private AudioClip _audioFile;
		public AudioClip audioFile { get { return _audioFile; } set { _audioFile = value; } }
		[SerializeField]
		private float _delayTime;
		public float delayTime { get { return _delayTime; } set { _delayTime = value; } }
	}

}
