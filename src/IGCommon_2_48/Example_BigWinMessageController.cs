using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// One big-win banner: shows the win text, and a tap dismisses it unless it is a jackpot.
    /// </summary>
    public class Example_BigWinMessageController : MonoBehaviour
    {
        [Tooltip("Info text.")]
        [Header(" -- References -- ")]
        [SerializeField]
        protected TextMesh _textMesh;

        protected bool _isJackpot;

        public virtual void ActivateWinAnimation(string totalWinText, bool isJackpot = false)
        {
            _isJackpot = isJackpot;
            gameObject.SetActive(true);
            _textMesh.text = totalWinText;
        }

        public void DeactivateWinAnimation()
        {
            gameObject.SetActive(false);
        }

        protected virtual void OnMouseDown()
        {
            if (_isJackpot == false)
            {
                Example_BigWinMessages.DismissCurrentWinAnimation();
            }
        }
    }
}
