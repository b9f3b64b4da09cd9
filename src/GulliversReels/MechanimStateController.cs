using UnityEngine;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Drives an Animator through its "iState" integer. The Animator is found on first use, so
    /// subclasses need not call an Awake here.
    /// </summary>
    public class MechanimStateController : MonoBehaviour
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Animator. [Default = this object's Animator]")]
        protected Animator _animator;

        protected int _currentState = CONST.ANIMATOR_STATE_NULL;

        protected void PlayState(int state)
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            _animator.SetInteger(CONST.ANIMATOR_PARAM_STATE_INT, state);
            _currentState = state;
        }
    }
}
