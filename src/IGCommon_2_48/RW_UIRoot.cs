using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// IGB implementation of RW_UIRoot to handle showing the Reverse Withdrawal Panel.
    /// </summary>
    public class RW_UIRoot : MonoBehaviour
    {
        /// <summary>
        /// Web view reverse withdrawal handler.
        /// </summary>
        [SerializeField]
        private IGB_ReverseWithdrawalWebViewHandler webViewHandler = null;

        #region Protected Variables
        protected float _lastAnimSpeed = 0;
        #endregion

        internal void Hide()
        {
            // Hiding covers both the web view and this root object.
            _lastAnimSpeed = Time.timeScale;

            webViewHandler.Hide();
            gameObject.SetActive(false);
        }

        internal void Show(bool reverseAutomatic, string reverseMessage, int reverseAmount)
        {
            // The root is activated before the load starts, but the web view itself appears only
            // after the page loads successfully.
            gameObject.SetActive(true);
            webViewHandler.Load(reverseAutomatic, reverseMessage, reverseAmount);
        }
    }
}
