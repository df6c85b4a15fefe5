/*
 * Drives the app through Phone the way a user would. It covers the home page, suggestions and
 * recent words on the search page, regular search with close matches and the did-you-mean page,
 * the advanced search modes, find in page, back and home navigation, bookmarks, and the saved font
 * size. The last test checks that a closed app lets its web view and ad banner be collected. Each
 * test creates its own Phone, which empties the data folder unless install is false; disposing it
 * stops the app and fails on any recorded error.
 */
using System.Runtime.CompilerServices;
using Gardaria.GarbeVex;
using Xunit;

namespace GarbeVex.Droid.Tests
{
    /// <summary>
    /// P3's jobs run through MainActivity on the Android stand-in, as a user runs them from the launcher.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void MainActivityStartsOnTheHomePage()
        {
            using var phone = new Phone();
            Assert.Equal("file:///android_asset/", phone.Web.Url);
            Assert.Contains("Veterinary Dictionary", phone.Web.Html);
            Assert.Contains("Version: 1.0 (build 1)", phone.Web.Html);
        }

        [Fact]
        public void SearchPageSuggestsWhileTypingAndListsRecentWords()
        {
            using var phone = new Phone();
            phone.Menu("Search");
            phone.Type("ca");
            // Suggestions list the words that start with the typed prefix, in alphabetical order.
            Assert.Equal(new[] { "calving", "canine", "castration", "cattleman" }, phone.Rows());
            phone.TapRow("canine");
            Assert.EndsWith("word=canine", phone.Web.Url);

            phone.Menu("Search");
            // An empty field shows the recent words instead, and canine is the only word opened so
            // far.
            phone.Type("");
            Assert.Equal(new[] { "canine" }, phone.Rows());
        }

        [Fact]
        public void RegularSearchOpensTheWordItsCloseMatchOrDidYouMean()
        {
            using var phone = new Phone();
            phone.Menu("Search");
            phone.Type("colic");
            phone.Search();
            Assert.EndsWith("word=colic", phone.Web.Url);
            Assert.Contains(App.CurrentApp.Recent, p => p.Word == "colic");

            phone.Menu("Search");
            // "colics" is not a word, so the close match colic opens.
            phone.Type("colics");
            phone.Search();
            Assert.EndsWith("word=colic", phone.Web.Url);

            phone.Menu("Search");
            // No word or close match opens for "tetanos"; the page names the typed text and offers
            // tetanus.
            phone.Type("tetanos");
            phone.Search();
            Assert.Contains("tetanos", phone.Web.Html);
            Assert.Contains("Did you mean", phone.Web.Html);
            Assert.Contains("tetanus", phone.Web.Html);
        }

        [Fact]
        public void AdvancedSearchModesListTheMatchingWords()
        {
            using var phone = new Phone();
            string ListFor(string mode, string text)
            {
                phone.Menu("Search");
                // Opens the menu item whose title starts with the first toolbar item's text on the
                // topmost page. The mode is then picked in the dialog it shows.
                phone.Menu(App.CurrentApp.MainPage.Navigation.NavigationStack.Last().ToolbarItems[0].Text);
                phone.Press(mode);
                phone.Type(text);
                phone.Search();
                // Removes a rate prompt that may have come, so it does not carry into the next
                // round.
                phone.CloseRatePrompt();
                return phone.Web.Html;
            }

            Assert.Contains("calving canine castration cattleman", Normalize(ListFor("Starts with", "ca")));
            // "tetanus" does not end in "itis", so it must be left out.
            var endsWith = ListFor("Ends with", "itis");
            Assert.Contains("mastitis", endsWith);
            Assert.DoesNotContain("tetanus", endsWith);
            Assert.Contains("heartworm", ListFor("Contains", "wor"));
            // "?" stands for one letter and "*" for any run, so "t?ck*" matches both tick and
            // ticks.
            var wildcard = ListFor("Wildcard", "t?ck*");
            Assert.Contains("tick", wildcard);
            Assert.Contains("ticks", wildcard);
        }

        [Fact]
        public void FindInPageRunsThePageSearchAndItsPanel()
        {
            using var phone = new Phone();
            phone.Menu("Search");
            phone.Menu("Regular search");
            phone.Press("Find in page");
            phone.Type("dictionary");
            phone.Search();
            Assert.Contains(phone.Web.Scripts, s => s.Contains("startSearch") && s.Contains("dictionary"));

            var bridge = (Gardaria.GarbeVex.Controls.HybridWebViewRenderer.Xamarin)phone.Web.JavascriptInterfaces["Xamarin"];
            // Reports three matches as the page's script would; the pump lets the main thread
            // handle it before the count is read.
            bridge.FindOnPageResult("3");
            Phone.Pump();
            Assert.Equal(3, App.CurrentApp.MainViewModel.FindOnPageMatchesCount);
            phone.Tap("down.png");
            Assert.Contains(phone.Web.Scripts, s => s.Contains("gotoNext"));
            phone.Tap("up.png");
            Assert.Contains(phone.Web.Scripts, s => s.Contains("gotoPrev"));
            phone.Tap("cancel.png");
            Assert.Contains(phone.Web.Scripts, s => s.Contains("endSearch"));
            // After cancel the typed search text is no longer on screen.
            Assert.DoesNotContain(phone.Texts(), t => t.Contains("dictionary"));
        }

        [Fact]
        public void BackGoesThroughTheHistoryAndHomeOpensTheHomePage()
        {
            using var phone = new Phone();
            foreach (var word in new[] { "colic", "foal" })
            {
                phone.Menu("Search");
                phone.Type(word);
                phone.Search();
            }
            Assert.EndsWith("word=foal", phone.Web.Url);
            phone.Menu("Back");
            Assert.EndsWith("word=colic", phone.Web.Url);
            phone.Menu("Home");
            phone.CloseRatePrompt();
            Assert.Contains("Veterinary Dictionary", phone.Web.Html);
            // The device back key on the home page returns to the last word, like the Back menu
            // item did.
            AndroidStandIn.Device.Back();
            Phone.Pump();
            Assert.EndsWith("word=colic", phone.Web.Url);
        }

        [Fact]
        public void BookmarksAreAddedRemovedOpenedAndCleared()
        {
            using var phone = new Phone();
            foreach (var word in new[] { "colic", "foal" })
            {
                phone.Menu("Search");
                phone.Type(word);
                phone.Search();
                phone.Menu("Add bookmark");
                // The item's title names the gold icon once the shown word is bookmarked.
                Assert.Contains("Add bookmark (bookmarks_gold.png)", phone.MenuTitles());
            }
            // Asking again on a bookmarked word brings a confirmation; Yes removes foal's
            // bookmark, and the next tap adds it back.
            phone.Menu("Add bookmark");
            phone.Press("Yes");
            Assert.Contains("Add bookmark (bookmarks.png)", phone.MenuTitles());
            phone.Menu("Add bookmark");

            phone.Menu("Bookmarks");
            // The newest bookmark comes first, and foal was added back last.
            Assert.Equal(new[] { "foal", "colic" }, phone.Rows());
            phone.TapRow("colic");
            Assert.EndsWith("word=colic", phone.Web.Url);

            phone.Menu("Bookmarks");
            // Taps the clickable view inside foal's row; Yes confirms the removal.
            phone.TapInRow("foal");
            phone.Press("Yes");
            Assert.Equal(new[] { "colic" }, phone.Rows());
            phone.Menu("Remove all");
            phone.Press("Yes");
            Assert.Empty(App.CurrentApp.Bookmarks);
            Assert.Contains("Add bookmark (bookmarks.png)", phone.MenuTitles());
        }

        [Fact]
        public void FontSizeFollowsTheSliderAndIsKeptForTheNextStart()
        {
            using (var phone = new Phone())
            {
                phone.Menu("Font size");
                var slider = (Android.Widget.SeekBar)((Android.App.AlertDialog)phone.Dialog).View.FindViewById(Gardaria.GarbeVex.Droid.Resource.Id.seekBarFontSize);
                slider.Drag(100);
                Phone.Pump();
                Assert.Contains(phone.Web.Scripts, s => s.Contains("changeTextSize(24)"));
                phone.Press("OK");
            }
            // Starting without install keeps the data folder, so the chosen size is restored and
            // sent to the page again.
            using (var phone = new Phone(install: false))
            {
                Assert.Contains(phone.Web.Scripts, s => s.Contains("changeTextSize(24)"));
            }
        }

        [Fact]
        public void ClosedAppLeavesNoWebViewOrBannerBehind()
        {
            // The phone lives and is disposed inside a separate method, marked NoInlining, so no
            // local here keeps the web view or banner reachable. Collecting twice with finalizers
            // run in between also frees objects released by finalizers.
            var (web, banner) = StartAndClose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(web.IsAlive);
            Assert.False(banner.IsAlive);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static (WeakReference Web, WeakReference Banner) StartAndClose()
        {
            using var phone = new Phone();
            // The single AdBannerViewRenderer among the views of the top activity's content.
            var banner = Launcher.Screen.Views(AndroidStandIn.Device.Top.ContentView).OfType<Gardaria.GarbeVex.Droid.Controls.AdBannerViewRenderer>().Single();
            return (new WeakReference(phone.Web), new WeakReference(banner));
        }

        /// <summary>
        /// Tags become spaces and runs of white space collapse to one, so
        /// "&lt;b&gt;calving&lt;/b&gt;\n&lt;b&gt;canine&lt;/b&gt;" becomes " calving canine ".
        /// </summary>
        static string Normalize(string html) => System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(html, "<[^>]+>", " "), "\\s+", " ");
    }
}
