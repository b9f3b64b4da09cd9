/*
 * Serializable settings for an animation: its name, an optional sound, the sound's delay and a
 * move flag that defaults to true.
 */
using UnityEngine;

namespace LordeLix.LumberjackPots
{  
    [System.Serializable]
    public class AnimInfo
    {
        [SerializeField]
        public string _animaName = string.Empty;

        [SerializeField]
        public AudioClip _animSound;

        [SerializeField]
        public float _soundDelay;

        [SerializeField]
        public bool _moveCharacter = true;
    }
}
