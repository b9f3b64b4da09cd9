/*
 * Shows a win-amount popup for a fixed time, then raises OnWinAnimationOver with whether the game
 * ends, and hides itself again. Its coroutines run through IG_MainGame.RemoteStartCoroutine, and
 * the text is filled at the end of the frame after activation.
 */
using System;
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class WinMessageEvent : EventArgs
    {
        /// <summary>
        /// Passed through unchanged from DisplayAnimation, so listeners can tell a final win
        /// message from an intermediate one.
        /// </summary>
        public bool endOfGame;

        public WinMessageEvent(bool end)
        {
            endOfGame = end;
        }
    }

    [RequireComponent(typeof(Animator))]
    public class PSFB_BaseLapperWinMessage : MonoBehaviour
    {
        [SerializeField] [Header(" -- CONFIG -- ")]
        [Tooltip("Animator")] 
        protected Animator _animationController;
        [SerializeField] [Tooltip("Win text.")]
        protected TextMesh _winAmountText;
        [SerializeField] [Tooltip("Animation length. [default = 3f]")]
        protected float _animationLength = 3f;

        public event EventHandler<WinMessageEvent> OnWinAnimationOver;


        protected virtual void Awake()
        {
            if (_animationController == null)
            {
                _animationController = GetComponent<Animator>();
            }
            // Starts hidden; DisplayAnimation shows it again.
            gameObject.SetActive(false);
        }


        public virtual void DisplayAnimation(int amountWon, bool endOfGame = true)
        {
            gameObject.SetActive(true);
            IG_MainGame.RemoteStartCoroutine(DisplayAnimationDelay(amountWon, endOfGame));
        }

        IEnumerator DisplayAnimationDelay(int amountWon, bool endOfGame)
        {
            yield return new WaitForEndOfFrame();
            gameObject.SetActive(true);

            _winAmountText.text = IG_CreditManager.FormatCurrency(amountWon, false);

            IG_MainGame.RemoteStartCoroutine(WaitAndEndAnim(endOfGame));
        }

        protected virtual IEnumerator WaitAndEndAnim(bool endOfGame)
        {
            yield return new WaitForSeconds(_animationLength);
            OnAnimationComplete(endOfGame);
        }

        protected virtual void OnAnimationComplete(bool endOfGame)
        {
            // Listeners are notified before the object is hidden.
            if (OnWinAnimationOver != null)
            {
                OnWinAnimationOver(this, new WinMessageEvent(endOfGame));
            }
            gameObject.SetActive(false);
        }
    }
}
