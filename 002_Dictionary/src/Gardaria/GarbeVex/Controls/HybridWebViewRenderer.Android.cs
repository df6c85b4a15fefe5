using Gardaria.GarbeVex.Controls;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(HybridWebViewRenderer))]

namespace Gardaria.GarbeVex.Controls
{
    public partial class HybridWebViewRenderer
    {
        /// <summary>
        /// Undoes Bind for the element this renderer no longer shows, so its requests stop reaching this web view.
        /// </summary>
        private void Unbind(HybridWebView oldElement)
        {
            if (oldElement == null)
                return;
            oldElement.JavaScriptLoadRequested = null;
            oldElement.LoadFromContentRequested = null;
            oldElement.LoadContentRequested = null;
            oldElement.GetHtmlContentRequested = null;
            oldElement.Navigating -= OnNavigating;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Unbind(Element);
                HandleCleanup();
            }
            base.Dispose(disposing);
        }
    }
}
