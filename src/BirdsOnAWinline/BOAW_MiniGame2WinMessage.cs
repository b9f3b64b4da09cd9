/*
 * Shows the end-of-lap amount through one static instance set in Awake, which also hides the
 * message, so Awake must run before ShowWinAmount. ShowWinAmount fills in the amount, shows it and
 * starts WaitAndHide through IG_MainGame; after _showTime seconds the message hides and OnFinished
 * is raised.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// End-of-lap win message: shows the amount won for _showTime seconds, hides it, then raises
    /// OnFinished.
    /// </summary>
    public class BOAW_MiniGame2WinMessage : MonoBehaviour
    {
        public delegate void Finished();
        public static event Finished OnFinished;

        private static BOAW_MiniGame2WinMessage _instance = null;

        [SerializeField] private GameObject _message = null;
        [SerializeField] private TextMesh _amountText = null;
        [SerializeField] private float _showTime = 3f;

        private void Awake()
        {
            _instance = this;
            _message.SetActive(false);
        }

        public static void ShowWinAmount(int amount)
        {
            _instance._amountText.text = IG_CreditManager.FormatCurrency(amount, false);
            _instance._message.SetActive(true);
            IG_MainGame.RemoteStartCoroutine(_instance.WaitAndHide());
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(_showTime);

            _message.SetActive(false);

            // Raising is skipped when nothing has subscribed.
            if (OnFinished != null)
            {
                OnFinished();
            }
        }
    }
}
