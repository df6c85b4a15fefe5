/*
 * Drives the app's view models on a new app from TestHost.StartApp, with empty storage and default
 * settings. It covers the settings page's commands, the main view model's bookmark toggle, and the
 * page count that brings the rate prompt and the full-screen ad. Dialog answers are set in
 * TestHost fields before the command that asks. Results are read from settings, storage flags,
 * navigation stacks, and TestHost's Sent, Alerts and AdsShown.
 */
using Dictionary.Localization;
using Gardaria.Core;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Pages;
using Gardaria.GarbeVex.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace GarbeVex.Tests
{
    public class ViewModelTests
    {
        /// <summary>
        /// Read anew each time, so it follows the environment StartApp installs for each test.
        /// </summary>
        static ApplicationSettings Settings => Gardaria.Core.Environment.Current.ApplicationSettings;

        [Fact]
        public void SettingsPageRunsItsJobs()
        {
            var app = TestHost.StartApp();
            // The settings page is marked as shown as well, so its own dialogs reach the TestHost
            // handlers.
            var vm = (SettingsPageViewModel)new SettingsPage { IsPlatformEnabled = true }.BindingContext;

            // Turning StayOffline on sets the stored IsCurrentPageChanged flag, and turning it off
            // clears it.
            vm.StayOffline = true;
            Assert.True(Settings.StayOffline);
            Assert.True(Infrastructure.Storage.Get("IsCurrentPageChanged", false));
            vm.StayOffline = false;
            Assert.False(Infrastructure.Storage.Get("IsCurrentPageChanged", true));

            // The slider value is rounded, so 19.6 is stored as 20.
            vm.FontSizeValue = 19.6f;
            Assert.Equal(20, Settings.FontSize);
            Assert.True(Infrastructure.Storage.Get("IsFontChanged", false));

            // The command is unavailable while the bookmark list is empty.
            Assert.False(vm.OpenBookmarksCommand.CanExecute(vm.IsOpenBookmarksAvailable));
            app.Bookmarks.Add(new PageInfo { Word = "udder" });
            Assert.True(vm.OpenBookmarksCommand.CanExecute(vm.IsOpenBookmarksAvailable));
            vm.OpenBookmarksCommand.Execute(null);
            Assert.IsType<BookmarksPage>(app.MainPage.Navigation.NavigationStack.Last());

            // The command is unavailable while the current page is already the homepage. Going
            // home also pops back to a single page and loads the homepage HTML.
            Assert.False(vm.OpenHomepageCommand.CanExecute(null));
            app.MainViewModel.CurrentPage = new PageInfo { Word = "udder" };
            Assert.True(vm.OpenHomepageCommand.CanExecute(null));
            vm.OpenHomepageCommand.Execute(null);
            Assert.True(app.MainViewModel.CurrentPage.IsHomepage());
            Assert.Contains("Veterinary Dictionary", ((HtmlWebViewSource)app.MainViewModel.WebViewSource).Html);
            Assert.Single(app.MainPage.Navigation.NavigationStack);

            app.Recent.Add(new PageInfo { Word = "udder" });
            // The availability is the string "true" or "false", not a bool.
            Assert.Equal("true", vm.IsClearRecentAvailable);
            TestHost.AlertAnswer = true;
            vm.ClearRecentCommand.Execute(null);
            Assert.Equal(AppResources.ClearAllRecentPagesPrompt, TestHost.Alerts.Last());
            Assert.Empty(app.Recent);
            Assert.Equal("false", vm.IsClearRecentAvailable);

            // Unpaid answers every purchase with false, so choosing RemoveAds leaves the flag
            // unset, and choosing restore shows RestoreFailed.
            TestHost.SheetAnswer = AppResources.RemoveAds;
            vm.RemoveAdsCommand.Execute(null);
            Assert.False(Settings.IsRemoveAdsBought);
            TestHost.SheetAnswer = AppResources.RestorePreviousPurchase;
            vm.RemoveAdsCommand.Execute(null);
            Assert.Equal(AppResources.RestoreFailed, TestHost.Alerts.Last());
            Assert.False(Settings.IsRemoveAdsBought);

            // Each of the four commands adds one Sent entry in this order. Rating opens the store
            // with an empty id and marks the app rated.
            vm.ShareAppCommand.Execute(null);
            vm.RateUsCommand.Execute(null);
            vm.ShowRecommendedAppsCommand.Execute(null);
            vm.SendFeedbackCommand.Execute(null);
            Assert.Equal(new[]
            {
                "share: Veterinary Dictionary by Gardaria for Android: store://this-app", "store: ", "recommended apps",
                "mail: support@lexicon-host.example: Veterinary Dictionary  feedback"
            }, TestHost.Sent);
            Assert.Equal(RateStatus.Rated, Settings.RateStatus);
        }

        [Fact]
        public void BookmarkTogglesWithTheCurrentPageAndItsIconFollows()
        {
            var app = TestHost.StartApp();
            var vm = app.MainViewModel;
            var toggle = vm.AddToBookmarksCommand;

            // On the homepage the toggle is disabled and shows the disabled icon.
            vm.CurrentPage = PageInfo.HomePage;
            Assert.False(toggle.CanExecute(null));
            Assert.Equal("bookmarks_disabled.png", vm.BookmarkIcon);

            vm.CurrentPage = new PageInfo { Word = "udder", Title = "Udder" };
            toggle.Execute(null);
            // A list read from its file shows the bookmark was saved when it was toggled.
            var saved = new PageList("bookmarks");
            saved.ReadFromFile();
            Assert.Single(saved);

            // Another word with the entry's title is the same entry; removing asks first.
            vm.CurrentPage = new PageInfo { Word = "udders", Title = "udder" };
            Assert.Equal("bookmarks_gold.png", vm.BookmarkIcon);
            // Declining the prompt keeps the bookmark, and confirming removes it.
            TestHost.AlertAnswer = false;
            toggle.Execute(null);
            Assert.Single(app.Bookmarks);
            TestHost.AlertAnswer = true;
            toggle.Execute(null);
            Assert.Empty(app.Bookmarks);

            // A page whose word was not found is never bookmarked.
            vm.CurrentPage = new PageInfo { Word = "zebu", IsWordNotFound = true };
            toggle.Execute(null);
            Assert.Empty(app.Bookmarks);
            // A special page cannot be bookmarked at all.
            vm.CurrentPage = new PageInfo { Word = "SPECIAL_PAGE", SpecialPageUrl = "http://www.lexicon-host.example/_/pk_ipa.htm" };
            Assert.False(toggle.CanExecute(null));
        }

        [Fact]
        public async Task RatePromptAndFullScreenAdFollowThePageCount()
        {
            var app = TestHost.StartApp();
            var vm = app.MainViewModel;
            var modals = app.MainPage.Navigation.ModalStack;
            // Each OpenPage call counts one page view.
            void View(int times)
            {
                for (var i = 0; i < times; i++)
                    vm.OpenPage();
            }
            vm.CurrentPage = PageInfo.HomePage;

            // The fifth page view brings the rate prompt as the only modal page.
            View(5);
            var prompt = (RatePage)modals.Single();
            prompt.ViewModel.CloseWindowCommand.Execute(null);
            Assert.Equal(RateStatus.Shown, Settings.RateStatus);
            // Popping the prompt completes later, so the test polls for up to 50 × 20 ms = 1
            // second.
            for (var i = 0; i < 50 && modals.Count > 0; i++)
                await Task.Delay(20);
            Assert.Empty(modals);

            // Once the prompt was shown an ad needs three counted pages; the prompt took four pages off the
            // count, so the ad comes at the seventh page, not the sixth. Then none for two hours.
            View(1);
            Assert.Equal(0, TestHost.AdsShown);
            View(1);
            Assert.Equal(1, TestHost.AdsShown);
            // The next prompt comes at the thirtieth page; rating ends the prompts.
            View(22);
            Assert.Empty(modals);
            View(1);
            prompt = Assert.IsType<RatePage>(Assert.Single(modals));
            prompt.ViewModel.RateOpenStoreCommand.Execute(null);
            Assert.Equal(RateStatus.Rated, Settings.RateStatus);
            // A hundred more pages bring no prompt and no second ad.
            View(100);
            Assert.Equal(1, TestHost.AdsShown);
            // The store request arrives later, so the test polls up to one second for it.
            for (var i = 0; i < 50 && TestHost.Sent.Count == 0; i++)
                await Task.Delay(20);
            Assert.Equal(new[] { "store: " }, TestHost.Sent);
        }
    }
}
