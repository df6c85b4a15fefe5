/*
 * Android renderer that hosts a native WebView for the cross-platform HybridWebView element and
 * connects page script with C#. OnElementChanged creates and configures the view once, registers
 * the two JavaScript interfaces and subscribes to app lifecycle and ad events. Bind then loads the
 * element's Uri or source and hands the element delegates for injecting script, loading content
 * and reading back HTML. Page script reaches C# in two ways: by calling exported methods on
 * window.Xamarin, or by navigating to special "local" URLs that CheckRequest matches against the
 * Action and Func patterns. The nested Client turns WebView callbacks into element events, and the
 * text selection menu runs script that returns the selection through the bridge.
 */
#region

using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net.Http;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Gardaria.Core;
using Gardaria.GarbeVex;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Droid;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Utils;
using Java.Interop;
using Java.Lang;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using WebView = Android.Webkit.WebView;
using Double = System.Double;
using EventArgs = System.EventArgs;
using Exception = System.Exception;
using Math = System.Math;
using Uri = System.Uri;
using Environment = Gardaria.Core.Environment;
using WebHybrid = Gardaria.GarbeVex.Controls.HybridWebViewRenderer;

#endregion

namespace Gardaria.GarbeVex.Controls
{
    public partial class HybridWebViewRenderer : ViewRenderer<HybridWebView, HybridWebViewRenderer.NativeWebView>, ActionMode.ICallback
    {
        private string _initialUA;
        private const string ActionFormat = @"^(file|http|https)://(local|LOCAL)/Action(=|%3D)(?<Action>[\w]+)/";
        private const string FuncFormat = @"^(file|http|https)://(local|LOCAL)/Func(=|%3D)(?<CallbackIdx>[\d]+)(&|%26)(?<FuncName>[\w]+)/";
        private static readonly Regex ActionExpression = new Regex(ActionFormat);
        private static readonly Regex FuncExpression = new Regex(FuncFormat);
        /// <summary>
        /// Pending callback from GetHtmlContentRequested, held until the page answers through
        /// Xamarin.getHtml; a second request made before the answer replaces the first.
        /// </summary>
        private Action<string> _getHtmlTextCallback;
        /// <summary>
        /// These are kept so HandleCleanup can unsubscribe the exact delegate instances that were
        /// added.
        /// </summary>
        private EventHandler _appStarted, _appStopped, _adStateUpdated;

        public HybridWebViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Each menu item runs page script that reads the current selection (empty if reading
        /// throws) and passes it to the matching exported method of the Xamarin interface; true
        /// marks the click as handled.
        /// </summary>
        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            if (Control == null)
                return false;
            switch (item.ItemId)
            {
                case Resource.Id.menu_copy:
                    Control.LoadUrl(
                        "javascript:{" +
                        "   var selection = '';" +
                        "   try {" +
                        "     selection = window.getSelection().toString();" +
                        "   } catch(e) {}" +
                        "   Xamarin.copyText(selection); " +
                        "} ");
                    return true;
                case Resource.Id.menu_share:
                    Control.LoadUrl(
                        "javascript:{" +
                        "   var selection = '';" +
                        "   try {" +
                        "     selection = window.getSelection().toString();" +
                        "   } catch(e) {}" +
                        "   Xamarin.shareText(selection); " +
                        "} ");
                    return true;
                case Resource.Id.menu_search:
                    Control.LoadUrl(
                        "javascript:{" +
                        "   var selection = '';" +
                        "   try {" +
                        "     selection = window.getSelection().toString();" +
                        "   } catch(e) {}" +
                        "   Xamarin.searchText(selection); " +
                        "} ");
                    return true;
                case Resource.Id.menu_find_on_page:
                    Control.LoadUrl(
                        "javascript:{" +
                        "   var selection = '';" +
                        "   try {" +
                        "     selection = window.getSelection().toString();" +
                        "   } catch(e) {}" +
                        "   Xamarin.findOnPage(selection); " +
                        "} ");
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Without a current main activity it returns false, which stops the action mode from
        /// starting.
        /// </summary>
        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            if (MainActivity.Current == null)
                return false;
            MainActivity.Current.MenuInflater.Inflate(Resource.Menu.selection_actions, menu);
            // The find-on-page item's title from the menu resource is replaced by a localized
            // string.
            menu.FindItem(Resource.Id.menu_find_on_page).SetTitle(GardariaLocalizer.GetString("SearchModeInPage"));
            return true;
        }

        /// <summary>
        /// Drops the selection state and focus when the menu closes, so the page does not stay in
        /// selection mode.
        /// </summary>
        public void OnDestroyActionMode(ActionMode mode)
        {
            if (Control != null)
            {
                Control.Selected = false;
                Control.ClearFocus();
            }
        }

        /// <summary>
        /// False tells Android the menu was not changed.
        /// </summary>
        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            return false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);
            // The native view is created only on the first element; later element changes reuse it
            // and only rebind.
            if (Control == null)
            {
                var webView = new NativeWebView(this);
                webView.Focusable = true;
                
				webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DatabaseEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.Settings.DefaultTextEncodingName = "utf-8";
                webView.Settings.AllowContentAccess = true;
                webView.Settings.LoadsImagesAutomatically = true;
                webView.Settings.AllowFileAccess = true;
                // These file access settings let pages loaded from file URLs, like the asset base
                // URL, load other local files, and with universal access reach other origins too.
                webView.Settings.AllowFileAccessFromFileURLs = true;
                webView.Settings.AllowUniversalAccessFromFileURLs = true;
                webView.Settings.BuiltInZoomControls = true;
                webView.Settings.DisplayZoomControls = false;
                // Caching is off here, and Client also clears the cache after every finished page.
                webView.Settings.SetAppCacheEnabled(false);
                webView.Settings.CacheMode = CacheModes.NoCache;

                webView.SetWebViewClient(new Client(this));
                webView.SetWebChromeClient(new ChromeClient());
                // The registered names are the global objects page script uses: window.Xamarin and
                // window.tfd.
                webView.AddJavascriptInterface(new Xamarin(this), "Xamarin");
                webView.AddJavascriptInterface(new Tfd(this), "tfd");

                // On app resume it restarts timers and the view; any exception is swallowed so a
                // torn-down view cannot break the event.
                Infrastructure.AppStarted += _appStarted = delegate
                                             {
                                                 try
                                                 {
                                                     webView.ResumeTimers();
                                                     webView.OnResume();
                                                 }
                                                 catch { }
                                             };

                // PauseTimers pauses JavaScript timers for all WebViews in the process, not only
                // this one.
                Infrastructure.AppStopped += _appStopped = delegate
                                             {
                                                 webView.OnPause();
                                                 webView.PauseTimers();
                                             };

                // An ad state change can change the environment's user agent suffix; the update
                // runs on the main thread and writes only when the string actually differs.
                Infrastructure.AdStateUpdated += _adStateUpdated = delegate
                {
                    Device.BeginInvokeOnMainThread(() => 
                    { 
                        if (webView.Settings.UserAgentString != _initialUA + Environment.Current.UserAgent)
                        {
                            webView.Settings.UserAgentString = _initialUA + Environment.Current.UserAgent;
                        }
                    });
                };
                
                // The WebView's default agent is captured once, so the suffix is always appended
                // to the original string and never to an already suffixed one.
                if (string.IsNullOrWhiteSpace(_initialUA))
                {
                    _initialUA = webView.Settings.UserAgentString;
                }
                webView.Settings.UserAgentString = _initialUA + Environment.Current.UserAgent;
                // NativeWebView hands this renderer to its parent as the action mode callback, so
                // text selection shows the app's own menu.
                webView.ActionModeCallback = this;
                SetNativeControl(webView);
            }
            // Rebinding happens on every element change, including the first one.
            Unbind(e.OldElement);
            Bind();
        }

        /// <summary>
        /// A zero desired size leaves the view's size entirely to the Forms layout.
        /// </summary>
        public override SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            return new SizeRequest(global::Xamarin.Forms.Size.Zero);
        }

        /// <summary>
        /// Each navigation discards earlier page script, so the Native helper is injected again
        /// after every finished load.
        /// </summary>
        private void OnPageFinished(PageLoadInfo e)
        {
            InjectNativeFunctionScript();

            if (Element != null)
                Element.OnLoadFinished(this, new EventArgs<PageLoadInfo>(e));
        }

        private void OnPageStarted(PageLoadInfo e)
        {
            if (Element != null)
                Element.OnLoadStarted(this, new EventArgs<PageLoadInfo>(e));
        }

        private void OnReceivedError(PageLoadInfo e)
        {
            if (Element != null)
                Element.OnLoadError(this, new EventArgs<PageLoadInfo>(e));
        }

        /// <summary>
        /// Native(action, data) turns object data into JSON and passes other values unchanged to
        /// Xamarin.call, which reaches TryInvoke; Native('open', {id:1}) invokes action "open" with
        /// '{"id":1}'.
        /// </summary>
        private void InjectNativeFunctionScript()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("function Native(action, data){ ");
            sb.Append("Xamarin.call(action,  (typeof data == \"object\") ? JSON.stringify(data) : data);");
            sb.Append("}");

            Inject(sb.ToString());
        }

        /// <summary>
        /// The element's Uri takes precedence over Source; the delegates wired here let shared code
        /// ask the renderer to inject script, load content or fetch HTML.
        /// </summary>
        private void Bind()
        {
            if (Element != null)
            {
                if (Element.Uri != null)
                {
                    Load(Element.Uri);
                }
                else
                {
                    LoadSource();
                }
                Element.JavaScriptLoadRequested = OnInjectRequest;
                Element.LoadFromContentRequested = LoadFromContent;
                Element.LoadContentRequested = LoadContent;
                Element.GetHtmlContentRequested = GetHtmlContentRequested;
                Element.Navigating += OnNavigating;
            }
        }
        
        /// <summary>
        /// Only Uri changes are handled here; other properties are left to the base renderer.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // A page address set after Bind (a new UrlWebViewSource, or LoadFromContent) loads too.
            if (e.PropertyName == HybridWebView.UriProperty.PropertyName)
                Load(Element.Uri);
        }

        /// <summary>
        /// HTML source wins over URL source; any other WebViewSource type loads nothing.
        /// </summary>
        private void LoadSource()
        {
            var htmlSource = Element.Source as HtmlWebViewSource;
            if (htmlSource != null)
            {
                LoadFromString(htmlSource.Html);
            }
            else
            {
                var uriSource = Element.Source as UrlWebViewSource;
                if (uriSource != null)
                {
                    Load(new Uri(uriSource.Url));
                }
            }
        }

        private void OnInjectRequest(object sender, string script)
        {
            Inject(script);
        }

        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {           
        }

        /// <summary>
        /// The result arrives later, not as a return value: the script sends the first html
        /// element's innerHTML (empty on failure) to Xamarin.getHtml, which calls and clears the
        /// stored callback.
        /// </summary>
        private void GetHtmlContentRequested(object sender, Action<string> callback)
        {
            if (Control == null)
                return;

            _getHtmlTextCallback = callback;
            Control.LoadUrl(
                "javascript:{" +
                "   var htmlText = ''; var rootNode = null;" + 
                "   try {" +
                "     var root = document.getElementsByTagName('html');" +
                "     if (root) rootNode = root[0];" +
                "     if (rootNode) htmlText = rootNode.innerHTML;" +
                "   } catch(e) {}" +
                "   Xamarin.getHtml(htmlText);" +
                "} ");
        }
        
        private void Inject(string script)
        {
            if (Control == null)
                return;
            // A javascript: URL runs the script in the current page without navigating away.
            Control.LoadUrl("javascript: " + script);
        }

        private void Load(Uri uri)
        {
            if (Control == null)
                return;
            if (uri != null)
                Control.LoadUrl(uri.AbsoluteUri);
        }

        private void LoadFromContent(object sender, string contentFullName)
        {
            Element.Uri = new Uri(Environment.Current.BaseUrl + contentFullName);
        }

        /// <summary>
        /// The string argument is handed to the WebView as the page's HTML data, with the base URL
        /// used for relative links.
        /// </summary>
        private void LoadContent(object sender, string contentFullName)
        {
            if (Control == null)
                return;
            Control.LoadDataWithBaseURL(Environment.Current.BaseUrl, contentFullName, "text/html", "UTF-8", null);
        }

        private void LoadFromString(string html)
        {
            if (Control == null)
                return;
            Control.LoadDataWithBaseURL(Environment.Current.BaseUrl, html, "text/html", "UTF-8", null);
        }

        /// <summary>
        /// Detaches the clients, both script interfaces and the three static event subscriptions,
        /// so their callbacks stop reaching this renderer.
        /// </summary>
        private void HandleCleanup()
        {
            if (Control == null)
                return;

            Control.SetWebViewClient(null);
            Control.SetWebChromeClient(null);
            Control.RemoveJavascriptInterface("Xamarin");
            Control.RemoveJavascriptInterface("tfd");
            Infrastructure.AppStarted -= _appStarted;
            Infrastructure.AppStopped -= _appStopped;
            Infrastructure.AdStateUpdated -= _adStateUpdated;
        }

        private bool CheckRequest(string request)
        {
            Match match = ActionExpression.Match(request);
            if (match.Success)
            {
                Action<string> action;
                string actionName = match.Groups["Action"].Value;
                if (Element.TryGetAction(actionName, out action))
                {
                    string data = Uri.UnescapeDataString(request.Remove(match.Index, match.Length));
                    action(data);
                }
            }

            Match funcMatch = FuncExpression.Match(request);
            if (funcMatch.Success)
            {
                Func<string, object[]> func;
                var funcName = funcMatch.Groups["FuncName"].Value;
                var callbackIdx = funcMatch.Groups["CallbackIdx"].Value;
                if (Element.TryGetFunc(funcName, out func))
                {
                    string data = Uri.UnescapeDataString(request.Remove(funcMatch.Index, funcMatch.Length));
                    // The function runs on a thread-pool thread, not the UI thread.
                    ThreadPool.QueueUserWorkItem((o) =>
                    {
                        func(data);
                    });
                }
            }
            return match.Success || funcMatch.Success;
        }

        private void TryInvoke(string function, string data)
        {
            Action<string> action;
            // Unknown names, or an element that is not attached, are ignored silently.
            if (Element != null && Element.TryGetAction(function, out action)) action(data);
        }
        
        /// <summary>
        /// Translates WebView navigation callbacks into renderer events and sends bridge URLs to
        /// CheckRequest.
        /// </summary>
        private class Client : WebViewClient
        {
            private readonly WebHybrid webHybrid;
            /// <summary>
            /// Set after a main-frame error has replaced the page with about:blank, so the page
            /// check below is skipped; it is reset when the next load starts.
            /// </summary>
            private bool _isInternalError;

            public Client(WebHybrid webHybrid)
            {
                this.webHybrid = webHybrid;
                _isInternalError = false;
            }

            public Client(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                // For online links, the injected script reports through Xamarin.checkPage whether
                // the success marker element exists, together with the text of the first h1.
                if (Utility.IsOnlineLink(url) && !_isInternalError)
                {
                    view.LoadUrl(
                            "javascript:{" + 
                            "   var isCorrect = 'false';" + 
                            "   var pageTitle = '';" + 
                            "  var el = document.getElementById('IndicatorOfSuccessDictionaryPageLoading');" + 
                            "   if (el) {" + 
                            "     isCorrect = 'true';" + 
                            "     var header = document.querySelector('h1');" + 
                            "     if (header) pageTitle = header.innerText;" + 
                            "   }" + 
                            "   Xamarin.checkPage(isCorrect, pageTitle); " + 
                            "} ");
                }
                // Clears the cache, disk files included, after every finished page.
                view.ClearCache(true);
                if (webHybrid != null)
                    webHybrid.OnPageFinished(new PageLoadInfo { Url = url, IsError = false });
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                _isInternalError = false;
                if (webHybrid != null)
                    webHybrid.OnPageStarted(new PageLoadInfo { Url = url, IsError = false });
            }


            public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
            {
                base.OnReceivedError(view, request, error);
                // Only main-frame failures are reported; failing images or scripts are not.
                if (request.IsForMainFrame)
                    FireOnReceiveError(view, new PageLoadInfo {Url = request.Url.ToString(), IsError = true});
            }

            /// <summary>
            /// Stops the failing load and replaces it with a blank page before notifying the
            /// renderer.
            /// </summary>
            private void FireOnReceiveError(WebView view, PageLoadInfo pageLoadInfo)
            {
                view.StopLoading();
                view.LoadUrl("about:blank");
                _isInternalError = true;
                if (webHybrid != null)
                    webHybrid.OnReceivedError(pageLoadInfo);
            }

            /// <summary>
            /// Older string-based overload; both overloads consume bridge URLs, let the element's
            /// Navigating handlers cancel other URLs, and otherwise fall back to default handling.
            /// </summary>
            [Obsolete]
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                if (webHybrid == null)
                    return base.ShouldOverrideUrlLoading(view, url);
                if (!webHybrid.CheckRequest(url))
                {
                    WebNavigatingEventArgs e = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webHybrid.Element.Source, url);
                    webHybrid.Element.OnNavigating(e);
                    if (e.Cancel) return true;
                    return base.ShouldOverrideUrlLoading(view, url);
                }
                return true;
            }

            /// <summary>
            /// Request-based overload used on newer Android versions, with the same logic as the
            /// string overload.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                string url = request.Url.ToString();
                if (webHybrid == null)
                    return base.ShouldOverrideUrlLoading(view, request);
                if (!webHybrid.CheckRequest(url))
                {
                    WebNavigatingEventArgs e = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webHybrid.Element.Source, url);
                    webHybrid.Element.OnNavigating(e);
                    if (e.Cancel) return true;
                    return base.ShouldOverrideUrlLoading(view, request);
                }
                return true;
            }

            /// <summary>
            /// Any TLS certificate error cancels the request, so such pages do not load.
            /// </summary>
            public override void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error) => handler.Cancel();
        }

        /// <summary>
        /// Methods marked JavascriptInterface are callable from page script as window.Xamarin.name
        /// and run on the WebView's bridge thread, not the UI thread, which is why OpenSearch posts
        /// to the main thread.
        /// </summary>
        public class Xamarin : Java.Lang.Object
        {
            private readonly WebHybrid webHybrid;

            public Xamarin(WebHybrid webHybrid)
            {
                this.webHybrid = webHybrid;
            }

            public Xamarin(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            [JavascriptInterface]
            [Export("call")]
            public void Call(string function, string data)
            {
                webHybrid.TryInvoke(function, data);
            }

            /// <summary>
            /// Both overloads are exported as checkPage; this one ignores its third argument and
            /// forwards.
            /// </summary>
            [JavascriptInterface]
            [Export("checkPage")]
            public void CheckPage(string checkResult, string pageTitle, string x)
            {
                CheckPage(checkResult, pageTitle);
            }

            [JavascriptInterface]
            [Export("checkPage")]
            public void CheckPage(string checkResult, string pageTitle)
            {
                if (webHybrid.Element == null)
                    return;
                // Any value other than the exact string "true" marks the page as failed; the URL
                // is left empty.
                var data = new PageLoadInfo { Url = "", IsError = checkResult != "true", Title = pageTitle };
                webHybrid.Element.OnPageChecked(webHybrid, new EventArgs<PageLoadInfo>(data));
            }

            [JavascriptInterface]
            [Export("searchText")]
            public void SearchText(string selection)
            {
                // Empty or whitespace selections and a detached element are ignored, here and in
                // the copy and share handlers.
                if (!string.IsNullOrWhiteSpace(selection) && webHybrid.Element != null)
                    App.SearchText(selection, false);
            }

            [JavascriptInterface]
            [Export("findOnPage")]
            public void FindOnPage(string selection)
            {
                if (!string.IsNullOrWhiteSpace(selection) && webHybrid.Element != null)
                    App.FindInPage(selection);
            }

            [JavascriptInterface]
            [Export("copyText")]
            public void CopyText(string selection)
            {
                if (!string.IsNullOrWhiteSpace(selection) && webHybrid.Element != null)
                {
                    // The clipboard is reached through the application context, and the selection
                    // is stored as plain text with the label "text".
                    var clipboardManager = (ClipboardManager)global::Android.App.Application.Context.GetSystemService(Context.ClipboardService);
                    var clipData = ClipData.NewPlainText("text", selection);
                    clipboardManager.PrimaryClip = clipData;
                }
            }

            [JavascriptInterface]
            [Export("shareText")]
            public void ShareText(string selection)
            {
                if (!string.IsNullOrWhiteSpace(selection) && webHybrid.Element != null)
                    App.ShareText(selection);
            }

            [JavascriptInterface]
            [Export("getHtml")]
            public void GetHtml(string html)
            {
                if (webHybrid.Element == null) return;
                // The callback is used once and then cleared, so an unrequested getHtml call does
                // nothing.
                if (webHybrid._getHtmlTextCallback != null)
                {
                    webHybrid._getHtmlTextCallback(html);
                    webHybrid._getHtmlTextCallback = null;
                }
            }

            [JavascriptInterface]
            [Export("openSearch")]
            public void OpenSearch()
            {
                Device.BeginInvokeOnMainThread(() => App.OpenSearch());
            }

            [JavascriptInterface]
            [Export("checkBrokenLinks")]
            public void CheckBrokenLinks(string links)
            {
                if (webHybrid.Element == null) return;
                webHybrid.Element.OnGetLinksForCheck(webHybrid, links);
            }

            [JavascriptInterface]
            [Export("findOnPageResult")]
            public void FindOnPageResult(string matchesCount)
            {
                if (webHybrid.Element == null) return;
                webHybrid.Element.OnFindOnPageResult(webHybrid, matchesCount);
            }
        }

        /// <summary>
        /// Exposed to page script as window.tfd; playSound hands the URL to the sound manager on
        /// the main thread.
        /// </summary>
        public class Tfd : Java.Lang.Object
        {
            private readonly WebHybrid webHybrid;

            public Tfd(WebHybrid webHybrid)
            {
                this.webHybrid = webHybrid;
            }

            public Tfd(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            [JavascriptInterface]
            [Export("playSound")]
            public void PlaySound(string url)
            {
                if (webHybrid.Element == null) 
                    return;
                Device.BeginInvokeOnMainThread(() => Infrastructure.SoundManager.Play(url));
            }

        }

        /// <summary>
        /// JavaScript alerts keep the default behavior, and every geolocation request is denied
        /// without remembering the choice.
        /// </summary>
        private class ChromeClient : WebChromeClient
        {
            internal ChromeClient()
            {
            }

            public ChromeClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override bool OnJsAlert(WebView view, string url, string message, JsResult result)
            {
                return base.OnJsAlert(view, url, message, result);
            }

            public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
            {
                callback.Invoke(origin, false, false);
            }
        }

        /// <summary>
        /// WebView subclass that feeds touches to a fling detector and replaces the text selection
        /// callback.
        /// </summary>
        public class NativeWebView : WebView
        {
            private readonly MyGestureListener _listener;
            private readonly GestureDetector _detector;
            /// <summary>
            /// Public field that the renderer sets in OnElementChanged.
            /// </summary>
            public ActionMode.ICallback ActionModeCallback;

            public NativeWebView(WebHybrid renderer) : base(renderer.Context)
            {
                _listener = new MyGestureListener(renderer);
                _detector = new GestureDetector(Context, _listener);
            }

            public NativeWebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override ActionMode StartActionMode(ActionMode.ICallback callback)
            {
                // Before KitKat the system callback is used; from KitKat on, the parent is asked
                // to start the mode with the renderer's callback, and the result is null when
                // there is no parent.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Kitkat)
                {
                    return base.StartActionMode(callback);
                }
                return Parent?.StartActionModeForChild(this, ActionModeCallback);
            }

            /// <summary>
            /// The typed overload goes through the same path, so the requested mode type is
            /// ignored.
            /// </summary>
            public override ActionMode StartActionMode(ActionMode.ICallback callback, ActionModeType type)
            {
                return StartActionMode(callback);
            }

            public override bool OnTouchEvent(MotionEvent e)
            {
                _detector.OnTouchEvent(e);
                // The detector only observes; base handling still runs, so scrolling and selection
                // keep working.
                return base.OnTouchEvent(e);
            }

            private class MyGestureListener : GestureDetector.SimpleOnGestureListener
            {
                private const int SWIPE_MIN_DISTANCE = 120;
                private const int SWIPE_THRESHOLD_VELOCITY = 200;
                /// <summary>
                /// A weak reference, so the listener does not keep the renderer reachable.
                /// </summary>
                private readonly WeakReference<WebHybrid> _webHybrid;

                public MyGestureListener(WebHybrid renderer)
                {
                    _webHybrid = new WeakReference<WebHybrid>(renderer);
                }

                /// <summary>
                /// A fling counts as a swipe only above 200 px/s horizontal speed and 120 px
                /// horizontal travel; starting at x=400 and ending at x=250 with velocityX=-900
                /// gives 150 &gt; 120, a left swipe.
                /// </summary>
                public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
                {
                    WebHybrid hybrid;
                    if (_webHybrid.TryGetTarget(out hybrid) && Math.Abs(velocityX) > SWIPE_THRESHOLD_VELOCITY)
                    {
                        if (e1.GetX() - e2.GetX() > SWIPE_MIN_DISTANCE)
                        {
                            //Left swipe
                            hybrid.Element.OnLeftSwipe(this, EventArgs.Empty);
                        }
                        else if (e2.GetX() - e1.GetX() > SWIPE_MIN_DISTANCE)
                        {
                            //Right swipe
                            hybrid.Element.OnRightSwipe(this, EventArgs.Empty);
                        }
                    }
                    // The base result is returned in every case, so the fling is not consumed
                    // here.
                    return base.OnFling(e1, e2, velocityX, velocityY);
                }
            }
        }
    }
}
