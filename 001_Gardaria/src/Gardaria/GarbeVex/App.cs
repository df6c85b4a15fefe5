/*
 * The application root: the constructor creates navigation, loads the bookmark and recent page
 * lists from their files, records the home page as the current page in storage, and wraps the main
 * page in a navigation page. Static helpers pass search, find, share and home requests to the main
 * page's view model. A database context is created on demand only when the utility flag allows it,
 * and two events announce database initialization and page changes.
 */
using static Gardaria.Core.Infrastructure;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Pages;
using Gardaria.GarbeVex.ViewModels;
using System;
using System.Collections.Generic;
using Gardaria.GarbeVex.DB;
using Gardaria.GarbeVex.Utils;
using Xamarin.Forms;

namespace Gardaria.GarbeVex
{
    public class App : Application
    {
        public MainPage MainContentPage { get; private set; }

        public MainPageViewModel MainViewModel => MainContentPage.ViewModel;

        public static App CurrentApp => Current as App;

        public List<PageInfo> History { get; protected set; }
        public PageList Recent { get; protected set; }
        public PageList Bookmarks { get; protected set; }

        static DbContext _database;

        public static DbContext Database
        {
            get
            {
                // When the database is switched off, callers get null and must check for it.
                if (!Utility.UseDatabase)
                    return null;

                // Built on first access, then the same instance is returned on every later call.
                return _database ?? (_database = new DbContext());
            }
        }

        public bool IsDbInitialized { get; set; }

        public Navigation Navigation { get; private set; }
        public IPlatformNavigation PlatformNavigation = new PlatformNavigation();

        public EventHandler DbInitialized;
        public EventHandler<PageInfo> PageChanged;

        public App()
        {
            Navigation = new Navigation();

            History = new List<PageInfo>();
            Bookmarks = new PageList("bookmarks");
            // Both lists load their saved contents before the main page exists.
            Bookmarks.ReadFromFile();

            Recent = new PageList("recent");
            Recent.ReadFromFile();

            // Marks the page as changed and stores the home page in its setting-string form, so
            // the first page is the home page.
            Storage.Put("IsCurrentPageChanged", true);
            Storage.Put("CurrentPage", PageInfo.HomePage.ToSettingString());

            // MainViewModel reads this property, so it cannot be used until this line has run.
            MainContentPage = new MainPage();
            var navigationPage = new NavigationPage(MainContentPage);

            MainPage = navigationPage;
        }

        public static void SearchText(string text, bool isDeepLink = false)
        {
            var isInitialized = false;

            var app = (App)Current;

            // Searches that arrive before the database is initialized are dropped, not queued.
            lock (app)
            {
                isInitialized = app.IsDbInitialized;
            }

            if (isInitialized)
            {
                InternalSearchText(text, isDeepLink);
            }
        }

        static void InternalSearchText(string text, bool isDeepLink = false)
        {
            // The view-model update runs later on the main thread, not on the caller's thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                CurrentApp.MainViewModel.CurrentPage = new PageInfo
                {
                    Word = text,
                    SearchMode = SearchMode.Regular,
                    NeedsCheck = true
                };
                CurrentApp.MainViewModel.OpenPage(isDeepLink);
            });
        }

        public static void FindInPage(string text)
        {
            // Unlike the search helpers, this call and the next two run on the caller's thread.
            CurrentApp.MainViewModel.FindInPage(text);
        }

        public static void OpenHomepage(bool isDeepLink = false)
        {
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
            // The sender is Application.Current, not necessarily this instance.
            DbInitialized?.Invoke(Current, EventArgs.Empty);
        }

        public void OnPageChanged(PageInfo pageInfo)
        {
            PageChanged?.Invoke(Current, pageInfo);
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
