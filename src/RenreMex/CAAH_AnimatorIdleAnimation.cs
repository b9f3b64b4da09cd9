/*
 * Plays an idle animation by firing "StartAnimation" and "StopAnimation" triggers on the first
 * Animator found on self or its children. Initialize caches the Animator on self itself, while the
 * start and end methods look one up again on every call.
 */
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_AnimatorIdleAnimation : CAAH_IIdleAnimationable
    {
        Animator _animator;

        public void Initialize(Transform self)
        {
            _animator = self.GetComponent<Animator>();
        }

        public void StartAnimation(Transform self)
        {
            self.GetComponentInChildren<Animator>().SetTrigger("StartAnimation");
        }

        public void EndAnimation(Transform self)
        {
            self.GetComponentInChildren<Animator>().SetTrigger("StopAnimation");
        }
    }
}
