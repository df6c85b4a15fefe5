/*
 * Wraps navigation on the application's main page, which it expects to be a NavigationPage:
 * pushing pages, returning to the root, and pushing and popping modal pages.
 */
using System.Threading.Tasks;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Pages;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Utils
{
    public class Navigation
    {
        public NavigationPage MainPage => Application.Current.MainPage as NavigationPage;

        public async Task PushAsync(ContentPage page)
        {
            await MainPage.PushAsync(page);
        }
        
        public async Task PopAsync()
        {
            // Pops the whole stack down to the root page, not just the top page.
            await MainPage.Navigation.PopToRootAsync();
        }
        
        public async Task PushModalAsync(Page page)
        {
            // Modal transitions are animated only on iOS.
            await MainPage.Navigation.PushModalAsync(page, Device.RuntimePlatform == Device.iOS);
        }
        
        public async Task<Page> PopModalAsync()
        {
            return await MainPage.Navigation.PopModalAsync(Device.RuntimePlatform == Device.iOS);
        }

        public void OpenBookmarks()
        {
            Device.BeginInvokeOnMainThread(async () => { await PushAsync(new BookmarksPage()); });
        }
    }
}
