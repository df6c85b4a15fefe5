/*
 * Returns the given content page unchanged and ignores the title and toolbar options.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Utils
{
    class PlatformNavigation : IPlatformNavigation
    {
        public Page NewPage(ContentPage contentPage, string title = null, bool hideToolbar = false)
        {
            return contentPage;
        }
    }
}
