/*
 * Wraps the app's root NavigationPage to push and pop pages, animating modal transitions only on
 * iOS.
 */
using System.Threading.Tasks;
using Gardaria.Dictionary.Pages;
using Xamarin.Forms;

namespace Gardaria.Dictionary.Utils
{
	public class Navigation
	{
		/// <summary>
		/// This is null when the root page is not a NavigationPage, and then every call below
		/// throws.
		/// </summary>
		public NavigationPage MainPage => Application.Current.MainPage as NavigationPage;

	    public async Task PushAsync(ContentPage page)
		{
			await MainPage.PushAsync(page);
		}

		/// <summary>
		/// This returns to the root page rather than removing only the top page.
		/// </summary>
		public async Task PopAsync()
		{
			await MainPage.Navigation.PopToRootAsync();
		}

        public async Task PushModalAsync(Page page)
        {
            await MainPage.Navigation.PushModalAsync(page, Device.RuntimePlatform == Device.iOS);
        }

        public async Task<Page> PopModalAsync()
        {
            return await MainPage.Navigation.PopModalAsync(Device.RuntimePlatform == Device.iOS);
        }

		public void OpenBookmarks()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				await PushAsync(new BookmarksPage());
			});
		}
	}
}
