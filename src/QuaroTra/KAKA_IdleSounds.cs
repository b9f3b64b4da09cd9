/*
 * Plays idle intro and loop sounds when the base idle animation begins outside free spins. When it
 * ends, it stops them, plays the outro if idle sound was started, and repeats the stop a frame
 * later.
 */
namespace LordeLix.QuaroTra {
    using LordeLix.IGCommon_2_48;
    using System.Collections;
    using UnityEngine;

    public class KAKA_IdleSounds : IGB_IdleAnimationResponder {

        [SerializeField] protected AudioClip _idleIntro;
        [SerializeField] protected AudioClip _idleLoop;
        [SerializeField] protected AudioClip _idleOutro;

        private bool _idlePlaying;

        protected override void IdleAnimationBegin() {
            if (IG_FreeSpinManager.FreeSpins <= 0) {
                _idlePlaying = true;
                IGB_SoundManager.PlaySFX(_idleIntro, 0, -1);
                IGB_SoundManager.PlaySFX(_idleLoop, 0, -1);
            }
        }

        protected override void IdleAnimationEnd() {
            IGB_SoundManager.KillSounds(_idleIntro);
            IGB_SoundManager.KillSounds(_idleLoop);

            // _idlePlaying is set only in IdleAnimationBegin, so the outro plays on any end
            // outside free spins once idle sound has started at least once.
            if (IG_FreeSpinManager.FreeSpins <= 0 && _idlePlaying) {
                IGB_SoundManager.PlaySFX(_idleOutro, 0, -1);
            }
            StartCoroutine(IdleEnd());
        }

        public void StopIdleNoOutro() {
            IGB_SoundManager.KillSounds(_idleIntro);
            IGB_SoundManager.KillSounds(_idleLoop);
        }

        private IEnumerator IdleEnd() {
            yield return null;
            IGB_SoundManager.KillSounds(_idleIntro);
            IGB_SoundManager.KillSounds(_idleLoop);
        }
    }
}
