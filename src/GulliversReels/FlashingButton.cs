using UnityEngine;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// While enabled, shows and hides the flash state every _flashPeriod seconds.
    /// </summary>
    public class FlashingButton : MonoBehaviour
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Flash state. [REQUIRED]")]
        protected GameObject _flashState;

        [SerializeField]
        [Tooltip("Flash period. [Default = 0.3f]")]
        protected float _flashPeriod = 0.3f;

        protected float _elapsedTime;

        protected virtual void Update()
        {
            _elapsedTime += Time.deltaTime;

            if (_elapsedTime >= _flashPeriod)
            {
                _flashState.SetActive(!_flashState.activeSelf);
                _elapsedTime = 0f;
            }
        }

        /// <summary>
        /// Hides the flash state and restarts the period.
        /// </summary>
        public void Reset()
        {
            _flashState.SetActive(false);
            _elapsedTime = 0f;
        }
    }
}
