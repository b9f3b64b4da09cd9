/*
 * Plays a tap animation and a randomly picked sound when the object is clicked, but only in an
 * allowed game state and only when no earlier tap animation is still running. A coroutine started
 * through the main game clears the busy flag once the current animation clip's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{

    public class LUPO_BeaverTap : MonoBehaviour
    {
        private string _tapAnim = "Tap";

        [SerializeField]
        private Animator _spinAnimator;
        [SerializeField]
        protected AudioClip[] _pressedSound;
        private AudioClip _currentSound;

        /// <summary>
        /// Set on a successful click and cleared by WaitForAnimToStop, so clicks during the
        /// animation are ignored.
        /// </summary>
        private bool _animPlaying;

        /// <summary>
        /// An empty list lets every state through (see CheckStates).
        /// </summary>
        [SerializeField]
        protected List<GameState> _validStates = new List<GameState>();

        private void OnMouseDown()
        {
            if (CheckStates(IG_MainGame.GetCurrentState()) && !_animPlaying)
            {
                _animPlaying = true;

                _spinAnimator.SetTrigger(_tapAnim);

                if (_pressedSound != null)
                {
                    // One clip is picked at random, and a null entry in the array plays nothing.
                    int Index = IG_Random.RandomInt(_pressedSound.Length);
                    _currentSound = _pressedSound[Index];
                    if (_currentSound != null)
                    {
                        IGB_SoundManager.PlaySFX(_currentSound);
                    }
                }

                IG_MainGame.RemoteStartCoroutine(WaitForAnimToStop());
            }
        }

        private IEnumerator WaitForAnimToStop()
        {
            // Waits one frame so the Animator has entered the triggered state before its clip
            // length is read.
            yield return null;
            float animLength = _spinAnimator.GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(animLength);
            _animPlaying = false;
        }

        private bool CheckStates(GameState CurrentState)
        {
            if (_validStates.Count == 0)
            {
                return true;
            }

            foreach (GameState State in _validStates)
            {
                if (State == CurrentState)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
