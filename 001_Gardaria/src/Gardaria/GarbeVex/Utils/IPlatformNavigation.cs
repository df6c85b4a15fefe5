/*
 * Wraps a ContentPage in a platform Page, with an optional title and an option to hide the
 * toolbar.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Utils
{
    public interface IPlatformNavigation
    {
        Page NewPage(ContentPage contentPage, string title = null, bool hideToolbar = false);
    }
}
