/*
 * Application root that builds the navigation object, history, bookmark and recent lists at
 * startup, records the home page as the current page in storage, and shows the main page inside a
 * NavigationPage. Static entry points (search, find in page, homepage, share, open search) forward
 * to the main page's view model. Searches are ignored until IsDbInitialized is set. The
 * DbInitialized and PageChanged events are raised through OnDbInitialized and OnPageChanged.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Gardaria.Dictionary.DB;
using Gardaria.Dictionary.Utils;
using Gardaria.Dictionary.Common;
using Gardaria.Dictionary.Pages;
using Gardaria.Dictionary.ViewModels;
using Environment = Gardaria.Dictionary.Core.Environment;
using Language = Gardaria.Dictionary.Common.Language;
using Gardaria.Dictionary.Core.Infrastructure;

namespace Gardaria.Dictionary
{
    public class App : Application
    {
        private static DbContext _database;
        public MainPage MainContentPage { get; private set; }
        public IPlatformNavigation PlatformNavigation = new PlatformNavigation();
        /// <summary>
        /// Reads through MainContentPage, so it works only after the constructor has assigned that
        /// page.
        /// </summary>
        public MainPageViewModel MainViewModel => MainContentPage.ViewModel;

        public EventHandler DbInitialized;
        public EventHandler<PageInfo> PageChanged;
        public static App CurrentApp => Current as App;
        public List<PageInfo> History { get; protected set; }
        public PageList Recent { get; protected set; }
        public PageList Bookmarks { get; protected set; }
        /// <summary>
        /// Created on the first read of Database and reused after that.
        /// </summary>
        public static DbContext Database => _database ?? (_database = new DbContext());
        public bool IsDbInitialized { get; set; }
        public Navigation Navigation { get; private set; }

        public App()
        {
            Navigation = new Navigation();

            History = new List<PageInfo>();

            Bookmarks = new PageList("bookmarks");
            Bookmarks.ReadFromFile();

            Recent = new PageList("recent");
            Recent.ReadFromFile();

            // Written before MainPage is built, so the new page starts from the home page.
            Storage.Put("IsCurrentPageChanged", true);
            Storage.Put("CurrentPage", PageInfo.HomePage.ToSettingString());

            MainContentPage = new MainPage();
            var navigationPage = new NavigationPage(MainContentPage);
            // Wrapping in a NavigationPage gives the main page a navigation stack to push onto.
            MainPage = navigationPage;
        }

        public static void SearchText(string text, bool isDeepLink = false)
        {
            var isDbInitialized = false;

            var app = App.Current as App;
            // The flag is read under a lock on the app. When it is false, the search is dropped,
            // not queued.
            lock (app)
            {
                isDbInitialized = app.IsDbInitialized;
            }

            if (isDbInitialized)
            {
                InternalSearchText(text, isDeepLink);
            }
        }

        private static void InternalSearchText(string text, bool isDeepLink = false)
        {
            // The page change is posted to the main thread, so SearchText can be called from any
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                CurrentApp.MainViewModel.CurrentPage = new PageInfo()
                {
                    Word = text,
                    SearchMode = SearchMode.Regular,
                    LangFrom = Environment.Current.ApplicationSettings.LangFrom,
                    NeedsCheck = true
                };
                CurrentApp.MainViewModel.OpenPage(isDeepLink);
            });
        }

        public static void FindInPage(string text)
        {
            CurrentApp.MainViewModel.FindInPage(text);
        }

        public static void OpenHomepage(bool isDeepLink = false)
        {
            // This runs on the caller's thread and does not check IsDbInitialized, unlike
            // SearchText.
            CurrentApp.MainViewModel.CurrentPage = PageInfo.HomePage;
            CurrentApp.MainViewModel.OpenPage(isDeepLink);
        }

        public static void ShareText(string text)
        {
            CurrentApp.MainViewModel.ShareText(text);
        }

        public static void OpenSearch()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                CurrentApp.MainViewModel.OpenSearchPage();
            });
        }

        public void OnDbInitialized()
        {
            // The sender is Current, not this instance.
            DbInitialized?.Invoke(Current, EventArgs.Empty);
        }

        public void OnPageChanged(PageInfo pageInfo)
        {
            PageChanged?.Invoke(Current, pageInfo);
        }

        protected override void OnStart ()
		{
		}

		protected override void OnSleep ()
		{
		}

		protected override void OnResume ()
		{
		}
	}
}
