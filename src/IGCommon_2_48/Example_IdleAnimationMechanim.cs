using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Example idle responder: sets a bool parameter on its Animator while the idle animation runs.
    /// </summary>
    public class Example_IdleAnimationMechanim : IGB_IdleAnimationResponder
    {
        [SerializeField]
        protected Animator _animator;
        [SerializeField]
        protected string _idleParameter = "Idle";

        protected override void Awake()
        {
            base.Awake();
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
        }

        protected override void IdleAnimationBegin()
        {
            _animator.SetBool(_idleParameter, true);
        }

        protected override void IdleAnimationEnd()
        {
            _animator.SetBool(_idleParameter, false);
        }
    }
}
