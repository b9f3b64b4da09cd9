using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
    ///<summary>Flashes a win line's marker through its Animator.</summary>
    [RequireComponent(typeof(Animator))]
    public class PSFB_AnimatedLineMarker : MonoBehaviour
    {
        [SerializeField] protected Animator _animator;

        protected virtual void Awake()
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
        }

        /// <summary>
        /// Plays the marker animation once, or keeps it looping when loop is true.
        /// </summary>
        public void TriggerAnimation(bool loop)
        {
            _animator.SetBool("Loop", loop);
            _animator.SetTrigger("Animate");
        }
    }
}
