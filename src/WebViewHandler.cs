using UnityEngine;

namespace IG_LobbyWeb
{
    /// <summary>
    /// Base of the lobby web pages: owns the UniWebView on this object and loads, shows and hides
    /// it and runs script in the page. Subclasses set the url and hook the view's events.
    /// </summary>
    public abstract class WebViewHandler : MonoBehaviour
    {
        protected UniWebView webView;

        /// <summary>
        /// Takes the UniWebView on this object, adding one when there is none.
        /// </summary>
        protected void Setup()
        {
            webView = GetComponent<UniWebView>();
            if (webView == null)
            {
                webView = gameObject.AddComponent<UniWebView>();
            }
        }

        public virtual void Load()
        {
            webView.Load();
        }

        protected void Show(bool fade)
        {
            webView.Show(fade);
        }

        public void Hide()
        {
            webView.Hide();
        }

        public void RunJS(string js)
        {
            webView.EvaluatingJavaScript(js);
        }

        /// <summary>
        /// The back key does not close the view; pages close through their own messages.
        /// </summary>
        protected virtual bool OnWebViewShouldClose(UniWebView webView)
        {
            return false;
        }

        protected virtual void OnKeyReceived(UniWebView webView, int keyCode)
        {
        }
    }
}
