using System;
using Gardaria.GarbeVex.Common;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    /// <summary>
    /// Script to run in the page and the callback that takes its result.
    /// </summary>
    public class JsExecuteArgs
    {
        public string Js { get; set; }
        public Action<string> Callback { get; set; }
    }

    /// <summary>
    /// The app's web view. The platform renderer loads Uri (or else Source) when it binds and assigns
    /// the requests below; each later Source reaches it too: page HTML through LoadContentRequested,
    /// an address as a new Uri, which the renderer loads when Uri changes. Page events come back
    /// through the On* raisers.
    /// </summary>
    public class HybridWebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            nameof(Source), typeof(WebViewSource), typeof(HybridWebView), null, propertyChanged: OnSourceChanged);

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            nameof(Uri), typeof(Uri), typeof(HybridWebView), null);

        public WebViewSource Source
        {
            get { return (WebViewSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Uri Uri
        {
            get { return (Uri)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public EventHandler<string> JavaScriptLoadRequested;
        public EventHandler<string> LoadFromContentRequested;
        public EventHandler<string> LoadContentRequested;
        public EventHandler<Action<string>> GetHtmlContentRequested;

        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<EventArgs<PageLoadInfo>> LoadStarted;
        public event EventHandler<EventArgs<PageLoadInfo>> LoadFinished;
        public event EventHandler<EventArgs<PageLoadInfo>> LoadError;
        public event EventHandler<EventArgs<PageLoadInfo>> PageChecked;
        public event EventHandler<string> GetLinksForCheck;
        public event EventHandler<string> FindOnPageResult;
        public event EventHandler LeftSwipe;
        public event EventHandler RightSwipe;

        static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (HybridWebView)bindable;
            if (newValue is UrlWebViewSource url)
            {
                // Cleared first, so the same address given again still reaches the renderer.
                view.Uri = null;
                view.Uri = new Uri(url.Url);
            }
            else if (newValue is HtmlWebViewSource html)
            {
                view.Uri = null;
                view.LoadContentRequested?.Invoke(view, html.Html);
            }
        }

        public void InjectJavaScript(string script)
        {
            JavaScriptLoadRequested?.Invoke(this, script);
        }

        /// <summary>
        /// Runs the script; a platform without a result channel (Android answers through the
        /// page's Xamarin bridge instead) leaves the callback uncalled.
        /// </summary>
        public void InjectJavaScriptWithResult(JsExecuteArgs args)
        {
            InjectJavaScript(args.Js);
        }

        public void GetHtmlContent(Action<string> callback)
        {
            GetHtmlContentRequested?.Invoke(this, callback);
        }

        /// <summary>
        /// The app registers no script callbacks or native functions, so none is found.
        /// </summary>
        public bool TryGetAction(string name, out Action<string> action)
        {
            action = null;
            return false;
        }

        public bool TryGetFunc(string name, out Func<string, object[]> func)
        {
            func = null;
            return false;
        }

        public void OnNavigating(WebNavigatingEventArgs e) => Navigating?.Invoke(this, e);
        public void OnLoadStarted(object sender, EventArgs<PageLoadInfo> e) => LoadStarted?.Invoke(sender, e);
        public void OnLoadFinished(object sender, EventArgs<PageLoadInfo> e) => LoadFinished?.Invoke(sender, e);
        public void OnLoadError(object sender, EventArgs<PageLoadInfo> e) => LoadError?.Invoke(sender, e);
        public void OnPageChecked(object sender, EventArgs<PageLoadInfo> e) => PageChecked?.Invoke(sender, e);
        public void OnGetLinksForCheck(object sender, string links) => GetLinksForCheck?.Invoke(sender, links);
        public void OnFindOnPageResult(object sender, string matchesCount) => FindOnPageResult?.Invoke(sender, matchesCount);
        public void OnLeftSwipe(object sender, EventArgs e) => LeftSwipe?.Invoke(sender, e);
        public void OnRightSwipe(object sender, EventArgs e) => RightSwipe?.Invoke(sender, e);
    }
}
