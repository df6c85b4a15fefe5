/*
 * Passes the given content page through unchanged as the page to navigate to.
 */
using Xamarin.Forms;

namespace Gardaria.Dictionary.Utils
{
    class PlatformNavigation : IPlatformNavigation
    {
        public Page NewPage(ContentPage contentPage, string title = null, bool hideToolbar = false)
        {
            return contentPage;
        }
    }
}
