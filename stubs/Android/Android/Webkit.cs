// Stand-in for Android.Webkit and Android.Net.Http of Mono.Android: a web view that keeps what it was told to load and the scripts it was asked to run, and reports page loads and failed loads to its client.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Net.Http;
using Android.Runtime;
using Android.Views;
using AndroidStandIn;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed partial class JavascriptInterfaceAttribute : Attribute
    {
    }

    public enum CacheModes
    {
        NoCache = 2
    }

    public partial class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public string DefaultTextEncodingName { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool LoadsImagesAutomatically { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public CacheModes CacheMode { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 10; Android stand-in) AppleWebKit/537.36 (KHTML, like Gecko) Mobile Safari/537.36";

        public void SetAppCacheEnabled(bool flag)
        {
        }
    }

    public partial interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
    }

    internal class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url, bool isForMainFrame)
        {
            Url = Android.Net.Uri.Parse(url);
            IsForMainFrame = isForMainFrame;
        }

        public Android.Net.Uri Url { get; }
        public bool IsForMainFrame { get; }
    }

    public partial class WebResourceError : Java.Lang.Object
    {
    }

    public partial class SslErrorHandler : Java.Lang.Object
    {
        public void Cancel()
        {
        }
    }

    public partial class JsResult : Java.Lang.Object
    {
    }

    public static partial class GeolocationPermissions
    {
        public partial interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public partial class WebViewClient : Java.Lang.Object
    {
        public WebViewClient()
        {
        }

        public WebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        [Obsolete]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
#pragma warning disable 612
            return ShouldOverrideUrlLoading(view, request.Url.ToString());
#pragma warning restore 612
        }

        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error) => handler.Cancel();
    }

    public partial class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient()
        {
        }

        public WebChromeClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;

        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
        }
    }

    /// <summary>
    /// Keeps the URL or HTML it was told to load and the scripts it was asked to run (it runs none), and
    /// tells its client, on the main thread, that the page started and finished.
    /// </summary>
    public partial class WebView : View
    {
        private WebViewClient _client;
        private WebChromeClient _chromeClient;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string Html { get; private set; }
        public readonly List<string> Scripts = new List<string>();
        public readonly Dictionary<string, Java.Lang.Object> JavascriptInterfaces = new Dictionary<string, Java.Lang.Object>();

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;

        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => JavascriptInterfaces[name] = obj;

        public void RemoveJavascriptInterface(string name) => JavascriptInterfaces.Remove(name);

        public void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                // A javascript: URL is only kept in Scripts and never run, and the page, Url and
                // Html stay as they were; Android runs the script in the current page.
                Scripts.Add(url.Substring("javascript:".Length));
                return;
            }
            Html = null;
            Navigate(url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Html = data;
            Navigate(baseUrl ?? "about:blank");
        }

        private void Navigate(string url)
        {
            Url = url;
            // Nothing is fetched: both page events come together on a later main-thread turn, and
            // a newer Navigate before then silences this one because Url no longer matches;
            // Android loads the page between the two events.
            MainThread.Post(() =>
            {
                if (Url != url)
                    return;
                _client?.OnPageStarted(this, url, null);
                _client?.OnPageFinished(this, url);
            });
        }

        /// <summary>
        /// The user follows a link on the page: the client may take it over, else the web view loads it.
        /// </summary>
        public void FollowLink(string url)
        {
            if (_client == null || !_client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url, true)))
                LoadUrl(url);
        }

        /// <summary>
        /// The page itself (mainFrame) or one of its images or scripts fails to load: the client hears of it.
        /// </summary>
        public void FailToLoad(string url, bool mainFrame) => _client?.OnReceivedError(this, new WebResourceRequest(url, mainFrame), new WebResourceError());

        /// <summary>
        /// The page asks for the device's location: the chrome client answers for the page's origin (no client, no
        /// answer). Answers whether the location was given.
        /// </summary>
        public bool AskForLocation(string origin)
        {
            var answer = new GeolocationAnswer();
            _chromeClient?.OnGeolocationPermissionsShowPrompt(origin, answer);
            return answer.Allowed;
        }

        private class GeolocationAnswer : Java.Lang.Object, GeolocationPermissions.ICallback
        {
            public bool Allowed;

            public void Invoke(string origin, bool allow, bool retain) => Allowed = allow;
        }

        /// <summary>
        /// Stops nothing here: page events already posted by Navigate still reach the client,
        /// whereas Android stops the current load.
        /// </summary>
        public void StopLoading()
        {
        }

        public void ClearCache(bool includeDiskFiles)
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void PauseTimers()
        {
        }

        public void ResumeTimers()
        {
        }
    }
}

namespace Android.Net.Http
{
    public partial class SslError : Java.Lang.Object
    {
    }
}
