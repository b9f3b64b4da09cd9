/*
 * Plays the fly clip when enabled and, when disabled, stops it with a 0.2-second fade-out.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.QuaroTra
{
    public class KAKA_PaytableFlySound : MonoBehaviour
    {
        [SerializeField]
        protected AudioClip _flySFX;

        protected void OnEnable()
        {
            IGB_SoundManager.PlaySFX(_flySFX);
        }

        protected void OnDisable()
        {
            // The fade time is set on the mixed clip before StopSFX so that the stop uses it.
            MixedAudioClip mixedClip = IGB_SoundManager.GetMixedAudioClip(_flySFX);
            mixedClip.fadeOutTime = 0.2f;
            IGB_SoundManager.StopSFX(mixedClip);
        }
    }

}
