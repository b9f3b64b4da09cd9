/*
 * Idle animation responder that hands start and end to a strategy chosen in Awake from the
 * Inspector enum: a particle implementation or an animator implementation of
 * CAAH_IIdleAnimationable. The chosen strategy is initialized once with this transform.
 * IdleAnimationBegin and IdleAnimationEnd then forward that same transform to it.
 */
using System.Linq;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
    /// <summary>
    /// CAAH_IdleAnimationResponder. Override of IGB_IdleAnimationResponder. Override this for any scripts that
    /// require specific code.
    /// </summary>
    public class CAAH_IdleAnimationResponder : IGB_IdleAnimationResponder
    {
        // Custom vars
        [Tooltip("The idle animation object with the bubbles from a particle system")]
        private GameObject _idleAnimationObject;
        [SerializeField] private AnimationType _idleAnimationType;
        protected CAAH_IIdleAnimationable _animation;
        protected override void Awake()
        {
            base.Awake();
            // Each enum value maps to one implementation, and Initialize is called on whichever
            // was created.
            if (_idleAnimationType == AnimationType.ParticleAnimation)
                _animation = new CAAH_ParticleIdleAnimation();
            if (_idleAnimationType == AnimationType.AnimatorAnimation)
                _animation = new CAAH_AnimatorIdleAnimation();
            _animation.Initialize(transform);
        }
        protected override void IdleAnimationBegin()
        {
            _animation.StartAnimation(transform);
        }
        protected override void IdleAnimationEnd()
        {
            _animation.EndAnimation(transform);
        }

        // -- Custom Enums --
        private enum AnimationType
        {
            ParticleAnimation,
            AnimatorAnimation
        }
    }
}
