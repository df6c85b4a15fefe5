/*
 * Empty View subclass that adds no members, so it behaves as View.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    public class AdBannerView : View
    {
    }
}
