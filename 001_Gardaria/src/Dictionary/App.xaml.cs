/*
 * Declares the Xamarin.Forms application class, whose constructor runs no setup.
 */
using Xamarin.Forms;

namespace Dictionary
{
    public partial class App : Application
    {
        public App()
        {
        }
    }
}
