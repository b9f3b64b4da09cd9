// Stands in for the in-app web view plug-in. There is no browser: Load fetches the page over plain
// HTTP from this machine only (127.0.0.1 or localhost; any other address fails the load), and every
// "uniwebview://path?k=v" link written in the page is delivered as a message, the way the page's
// script would send it. Show, Hide and script calls are only logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

    private static readonly Regex MESSAGE_LINK = new Regex("uniwebview://[^\\s\"'<>]+");

    public string url;
    public bool immersiveMode;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

    /// <summary>
    /// Loads url over the next frames; the result comes through OnLoadComplete, then the page's
    /// messages through OnReceivedMessage.
    /// </summary>
    public void Load()
    {
        StartCoroutine(LoadPage(url));
    }

    public void Show(bool fade = false)
    {
        Debug.Log("UniWebView: show " + url);
    }

    public void Hide(bool fade = false)
    {
        Debug.Log("UniWebView: hide " + url);
    }

    public void EvaluatingJavaScript(string javaScript)
    {
        Debug.Log("UniWebView: run " + javaScript);
    }

    private IEnumerator LoadPage(string pageUrl)
    {
        Uri uri;
        if (!Uri.TryCreate(pageUrl, UriKind.Absolute, out uri) || uri.Scheme != "http"
            || (uri.Host != "127.0.0.1" && uri.Host != "localhost"))
        {
            yield return null;
            if (OnLoadComplete != null)
            {
                OnLoadComplete(this, false, "Only http pages on 127.0.0.1 or localhost load here: " + pageUrl);
            }
            yield break;
        }

        WWW page = new WWW(pageUrl);
        yield return page;

        if (!string.IsNullOrEmpty(page.error))
        {
            if (OnLoadComplete != null)
            {
                OnLoadComplete(this, false, page.error);
            }
            yield break;
        }

        if (OnLoadComplete != null)
        {
            OnLoadComplete(this, true, null);
        }
        foreach (Match link in MESSAGE_LINK.Matches(page.text))
        {
            if (OnReceivedMessage != null)
            {
                OnReceivedMessage(this, new UniWebViewMessage(link.Value));
            }
        }
    }
}

/// <summary>
/// Margins of the web view inside the screen, in pixels.
/// </summary>
public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

/// <summary>
/// A message the page sends by opening "scheme://path?key=value&amp;key2=value2". The path loses any
/// trailing '/', and keys and values are URL-unescaped ('+' is kept).
/// </summary>
public struct UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }

    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        path = string.Empty;
        args = new Dictionary<string, string>();

        int schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
        if (schemeEnd < 0)
        {
            Debug.LogError("UniWebViewMessage: no scheme in " + rawMessage);
            return;
        }

        string rest = rawMessage.Substring(schemeEnd + 3);
        int queryStart = rest.IndexOf('?');
        path = Uri.UnescapeDataString((queryStart < 0 ? rest : rest.Substring(0, queryStart)).TrimEnd('/'));
        if (queryStart < 0)
        {
            return;
        }

        foreach (string pair in rest.Substring(queryStart + 1).Split('&'))
        {
            // Only the first '=' splits, so Base64 padding stays in the value.
            int equals = pair.IndexOf('=');
            if (equals > 0)
            {
                args[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
            }
        }
    }
}
