/*
 * Shows a big-win message with the amount formatted as currency, then closes it either when the
 * player clicks it or after _animLength seconds, calling the stored callback once it is hidden.
 * The collider is enabled only while the message is up, so OnMouseDown reacts only then.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    public class MFBigWin : MonoBehaviour
    {
        [Header(" -- CONFIG -- ")]

        [Tooltip("Win text. [NOT REQUIRED]")]
        [SerializeField] protected TextMesh _winText;

        [Tooltip("Container. [REQUIRED]")]
        [SerializeField] protected GameObject _container;

        [Tooltip("Collider. [REQUIRED]")]
        [SerializeField] protected Collider2D _collider;

        [Tooltip("Animation length. [GET THIS FROM THE ANIMATOR IN THE CONTAINER]")]
        [SerializeField] protected float _animLength;

        protected AppCommon.Function _callback;

        [SerializeField]	protected AudioClip _messageSound;

        public virtual void Display(int amountWon, AppCommon.Function callback)
        {
            IGB_SoundManager.StopTheme();
            
            _callback = callback;

            if (_winText != null)
            {
                _winText.text = IG_CreditManager.FormatCurrency(amountWon, false);
            }

            _collider.enabled = true;
            _container.SetActive(true);

            if(_messageSound != null)
                IGB_SoundManager.PlaySFX(_messageSound);
            
            // The automatic close is timed by _animLength alone, not by the animator itself.
            this.DelayedCallback(_animLength, OnAnimationFinished);
        }

        protected virtual void OnMouseDown()
        {
            // Stops coroutines on this component so that, if the delayed close runs as one,
            // OnAnimationFinished does not hide the message and call the callback a second time.
            StopAllCoroutines();

            _collider.enabled = false;

            if(_messageSound != null)
                IGB_SoundManager.StopSFX(_messageSound);
            _container.SetActive(false);
            _callback();
        }

        protected virtual void OnAnimationFinished()
        {
            _collider.enabled = false;

            _container.SetActive(false);

            _callback();
        }
    }
}
