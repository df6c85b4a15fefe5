/*
 * Checks what the app does with links, calls through the script bridge, menu items that hand work
 * to other apps, prompts, offline state and the text-selection menu, each on a freshly started
 * Phone. Word builds a page URL from AppConfig.PageUrlFormat. Sent joins Device.Notices so that
 * intents can be searched as text. Follow loads a link and pumps the main thread, so the app has
 * reacted before the asserts run. Bridge returns the object the web view registered as "Xamarin",
 * and its methods are called directly in place of the page's script.
 */
using AndroidStandIn;
using Gardaria.Core;
using Gardaria.GarbeVex;
using Gardaria.GarbeVex.AutoBuild;
using Gardaria.GarbeVex.Controls;
using Gardaria.GarbeVex.Pages;
using Xunit;

namespace GarbeVex.Droid.Tests
{
    /// <summary>
    /// The page's links and script calls, the menu items that leave the app, and the prompts, through MainActivity
    /// on the Android stand-in. A page's script is not run here: the test checks that it reached the web view and
    /// makes the call the script would make.
    /// </summary>
    public class PageJobTests
    {
        static HybridWebViewRenderer.Xamarin Bridge(Phone phone) => (HybridWebViewRenderer.Xamarin)phone.Web.JavascriptInterfaces["Xamarin"];

        static string Word(string word) => string.Format(AppConfig.PageUrlFormat, word);

        /// <summary>
        /// Joined with newlines, so Contains finds a text inside any one notice.
        /// </summary>
        static string Sent => string.Join("\n", Device.Notices);

        /// <summary>
        /// Read through Environment.Current on each use, so it reflects the app that is running
        /// now.
        /// </summary>
        static ApplicationSettings Settings => Gardaria.Core.Environment.Current.ApplicationSettings;

        static void Follow(Phone phone, string url)
        {
            phone.Web.FollowLink(url);
            Phone.Pump();
        }

        [Fact]
        public void LinksOpenWordsTheBrowserAndTheAppActions()
        {
            using var phone = new Phone();
            Follow(phone, Word("udder"));
            Assert.Equal(Word("udder"), phone.Web.Url);
            Assert.False(phone.Web.AskForLocation("http://medical-dictionary.reference-site.example"));
            // An outside address goes to the system as a VIEW intent; following BaseUrl itself
            // leaves the word page open.
            Follow(phone, "http://www.publisher-site.example/");
            Assert.Contains("leaves the app: android.intent.action.VIEW http://www.publisher-site.example/", Device.Notices);
            Follow(phone, Gardaria.Core.Environment.Current.BaseUrl);
            Assert.Equal(Word("udder"), phone.Web.Url);

            // A page check that reports false with no title makes the page show the switch-online
            // action link. Following that link leaves the web view on the same word.
            Bridge(phone).CheckPage("false", "");
            Phone.Pump();
            var switchOnline = Gardaria.Core.Environment.Current.BaseUrl + ContentProvider.ApplicationActionPrefix + ContentProvider.SwitchOnlineAction;
            Assert.Contains(switchOnline, phone.Web.Html);
            Follow(phone, switchOnline);
            Assert.Equal(Word("udder"), phone.Web.Url);
        }

        [Fact]
        public void ShareRateRecommendedAppsAndFeedbackLeaveTheAppWithTheirIntents()
        {
            using var phone = new Phone();
            phone.Menu("Share app");
            phone.Menu("Rate us");
            phone.Menu("Recommended apps");
            phone.Menu("Send feedback");
            Follow(phone, Word("udder"));
            // The title reported here, "Udder", appears in the text that the share item sends.
            Bridge(phone).CheckPage("true", "Udder");
            // The parenthesis tells this item apart from "Share app", because Menu matches titles
            // by prefix.
            phone.Menu("Share (");

            Assert.Contains("TEXT=\"Veterinary Dictionary by Gardaria for Android: https://play.google.com/store/apps/details?id=com.gardaria.dictionary.medical\"", Sent);
            Assert.Contains("VIEW market://details?id=com.gardaria.dictionary.medical", Sent);
            Assert.Contains("VIEW market://search?q=pub:Gardaria", Sent);
            Assert.Contains("SENDTO mailto:support@lexicon-host.example SUBJECT=\"Veterinary Dictionary 1.0 feedback\"", Sent);
            Assert.Contains("TEXT=\"Udder: http://medical-dictionary.reference-site.example/udder\"", Sent);
            Assert.Equal(RateStatus.Rated, Settings.RateStatus);
        }

        [Fact]
        public void ClearRecentAsksFirst()
        {
            using var phone = new Phone();
            Follow(phone, Word("udder"));
            phone.Menu("Clear recent");
            // No keeps the recent list, which holds only udder.
            phone.Press("No");
            Assert.Single(App.CurrentApp.Recent);
            phone.Menu("Clear recent");
            phone.Press("Yes");
            Assert.Empty(App.CurrentApp.Recent);
        }

        [Fact]
        public void RemoveAdsIsRefusedUnpaidAndTheAdsStay()
        {
            using var phone = new Phone();
            phone.Menu("Remove ads");
            // The purchase is refused, so the bought flag stays false, ads stay visible and the
            // menu still offers removal.
            Assert.Contains("billing: the purchase of remove_ads is refused (not paid)", Device.Notices);
            Assert.False(Settings.IsRemoveAdsBought);
            Assert.True(App.CurrentApp.MainViewModel.IsAdsVisible);
            Assert.Contains("Remove ads", phone.MenuTitles());
        }

        [Fact]
        public void RatePromptComesAtTheFifthPageAndFeedbackAnswersIt()
        {
            using var phone = new Phone();
            var modals = Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack;
            foreach (var word in new[] { "udder", "horse", "colic" })
                Follow(phone, Word(word));
            // Three words plus the home page make four pages, and none of them has shown the rate
            // prompt yet.
            Assert.Empty(modals);
            // no interstitial ad comes (the stand-in's never fill), so the home page and each word ask again
            Assert.Equal(4, Device.Notices.Count(n => n == "requests an interstitial ad"));
            Follow(phone, Word("tick"));
            // The fifth page, tick, brings RatePage as the only modal page.
            Assert.IsType<RatePage>(Assert.Single(modals));

            phone.Tap("Send feedback");
            Assert.Contains("SENDTO mailto:support@lexicon-host.example", Sent);
            Assert.Equal(RateStatus.Rated, Settings.RateStatus);
            // Sending feedback marks the app as rated and closes the prompt, so the next page does
            // not ask again.
            Assert.Empty(modals);
            Follow(phone, Word("foal"));
            Assert.Empty(modals);
        }

        [Fact]
        public void NoInternetAndStayOfflineShowTheOfflinePageUntilBackOnline()
        {
            using (var phone = new Phone())
            {
                Follow(phone, Word("udder"));
                // an image of the page fails to load: the page stays
                phone.Web.FailToLoad("http://img.reference-site.example/udder.jpg", false);
                Phone.Pump();
                Assert.Equal(Word("udder"), phone.Web.Url);
                Assert.DoesNotContain(phone.Texts(), t => t.StartsWith("No Internet"));
                Bridge(phone).CheckPage("false", "");
                Phone.Pump();
                // Only the page check that reports false brings the banner; the failed image load
                // alone did not.
                Assert.Contains("No Internet connection. Tap to try again.", phone.Texts());
                Assert.Contains("udder", phone.Web.Html);

                // Tapping shows that a retry is under way while the page is kept. A page check
                // that reports true then removes the banner.
                phone.Tap("tap:");
                Assert.Contains("No Internet connection. Retrying...", phone.Texts());
                Assert.Equal(Word("udder"), phone.Web.Url);
                Bridge(phone).CheckPage("true", "Udder");
                Phone.Pump();
                Assert.DoesNotContain(phone.Texts(), t => t.StartsWith("No Internet"));

                // Stay offline is kept in the settings (its switch is on the iOS settings page).
                Settings.StayOffline = true;
                Gardaria.Core.Environment.Current.SaveApplicationSettings();
            }
            // Restarting without install keeps the saved StayOffline, so the app starts in offline
            // mode.
            using (var phone = new Phone(install: false))
            {
                Assert.Contains("Offline mode", phone.Texts());
                Follow(phone, Word("horse"));
                phone.CloseRatePrompt();
                // In offline mode a word link loads the local asset page, which names the word.
                // Tapping turns StayOffline off and opens the word online.
                Assert.Equal("file:///android_asset/", phone.Web.Url);
                Assert.Contains("horse", phone.Web.Html);
                phone.Tap("tap:");
                Assert.False(Settings.StayOffline);
                Assert.DoesNotContain("Offline mode", phone.Texts());
                Assert.Equal(Word("horse"), phone.Web.Url);
            }
        }

        [Fact]
        public void SelectionMenuHandsTheSelectionToTheAppAndSoundLinksPlay()
        {
            using var phone = new Phone();
            Follow(phone, Word("udder"));
            var bridge = Bridge(phone);
            string Select(string title)
            {
                // Opens a selection action mode on the web view, clicks the item with the given
                // title and finishes the mode. It returns the last script sent, which carries the
                // call the page would make with the selection.
                var mode = phone.Web.StartActionMode(null);
                mode.Click(Enumerable.Range(0, mode.Menu.Size()).Select(mode.Menu.GetItem).First(i => i.Title == title));
                mode.Finish();
                Phone.Pump();
                return phone.Web.Scripts.Last();
            }

            Assert.Contains("Xamarin.copyText(selection)", Select("Copy"));
            bridge.CopyText("mammary gland");
            Assert.Contains("copied to the clipboard: mammary gland", Device.Notices);
            Assert.Contains("Xamarin.shareText(selection)", Select("Share"));
            bridge.ShareText("mammary gland");
            Assert.Contains("TEXT=\"mammary gland: http://medical-dictionary.reference-site.example/udder\"", Sent);
            Assert.Contains("Xamarin.findOnPage(selection)", Select("Find in page"));
            bridge.FindOnPage("gland");
            Phone.Pump();
            Assert.Contains("mkSearchEngine.startSearch('gland')", phone.Web.Scripts.Last());
            Assert.Contains("gland", phone.Texts());

            // InUse counts players not yet released, so playing two sounds leaves only one more
            // than before.
            var players = Android.Media.MediaPlayer.InUse;
            foreach (var sound in new[] { "udder", "horse" })
            {
                ((HybridWebViewRenderer.Tfd)phone.Web.JavascriptInterfaces["tfd"]).PlaySound("http://img.reference-site.example/" + sound + ".mp3");
                Phone.Pump();
                Assert.Contains("plays http://img.reference-site.example/" + sound + ".mp3", Device.Notices);
            }
            // the first sound's player was released for the second
            Assert.Equal(players + 1, Android.Media.MediaPlayer.InUse);

            Assert.Contains("Xamarin.searchText(selection)", Select("Search"));
            // Searching for a selected word opens that word's page.
            bridge.SearchText("horse");
            Phone.Pump();
            Assert.Equal(Word("horse"), phone.Web.Url);
        }

        [Fact]
        public void HomePageSearchBoxOpensTheSearchPage()
        {
            using var phone = new Phone();
            // The home page's search box calls openSearch, and the bridge call puts SearchPage on
            // top of the navigation stack.
            Assert.Contains("Xamarin.openSearch()", phone.Web.Html);
            Bridge(phone).OpenSearch();
            Phone.Pump();
            Assert.IsType<SearchPage>(Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last());
        }
    }
}
