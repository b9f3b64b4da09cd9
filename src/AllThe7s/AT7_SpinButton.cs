/*
 * Spin button that mirrors its active sprite in the Animator bool Spin. On release it cuts any
 * playing symbol clips and runs the base spin handling. It then plays the stop-autospin clip in
 * autoplay, or otherwise a random spin clip.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_SpinButton : IGB_SpinButtonSprites
    {
        #region Constants
        public const string ANIMATION_INT_STATE = "State";

        public const string ANIMATION_BOOL_STATE = "Spin";

        public const float START_AUTO_DELAY = 0.5f;

        #endregion

        #region Inspector Variables
        [SerializeField]
        protected Animator _animator;

        [SerializeField]
        protected AudioClip[] _spinSounds;

        [SerializeField]
        protected AudioClip _stopAutoSpinSound;

        [SerializeField]
        protected AudioClip[] _symbolAudio;


        #endregion

        protected AudioSource _releaseSFX;

        public override void SpriteChangeActive()
        {
            base.SpriteChangeActive();

            if (_animator != null)
            {
                // Spin is set true only when the button activates in the main game or free spins.
                // Deactivation always clears it.
                if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME || IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
                {
                    _animator.SetBool(ANIMATION_BOOL_STATE, true);
                }
            }
        }

        public override void SpriteChangeInactive()
        {
            base.SpriteChangeInactive();

            if (_animator != null)
            {
                _animator.SetBool(ANIMATION_BOOL_STATE, false);
            }
        }

        /// <summary>
        /// Disables the button for START_AUTO_DELAY seconds (0.5), then enables it again.
        /// </summary>
        private IEnumerator WaitBeforeActivateStartAuto()
        {
            DeactivateButton();

            yield return new WaitForSeconds(START_AUTO_DELAY);

            ActivateButton();
        }

        protected override void MouseReleased()
        {
            // Symbol clips are stopped before base.MouseReleased, and the state is read after it.
            // The clip choice therefore depends on the state that base handling leaves.
            KillSymbolAudio();
            base.MouseReleased();
            if (IG_MainGame.GetCurrentState() == GameState.AUTOPLAY)
            {
                _releaseSFX = IGB_SoundManager.PlaySFX(_stopAutoSpinSound);
            }
            else
            {
                // Random.Range with int bounds excludes the upper bound, so the index runs from 0
                // to Length-1. An empty array makes index 0 out of range.
                _releaseSFX = IGB_SoundManager.PlaySFX(_spinSounds[UnityEngine.Random.Range(0, _spinSounds.Length)]);
            }
        }

        /// <summary>
        /// Public wrapper that exposes the protected CheckActive.
        /// </summary>
        public void ChecksActive()
        {
            CheckActive();
        }

        private void KillSymbolAudio()
        {

            for (int i = 0; i < _symbolAudio.Length; i++)
            {
                if (IGB_SoundManager.IsSFXPlaying(_symbolAudio[i]))
                {
                    IGB_SoundManager.KillSounds(_symbolAudio[i]);
                }
            }
        }
    }
}
