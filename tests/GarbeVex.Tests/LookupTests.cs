/*
 * Checks two lookups against the index that TestHost builds. The first is similar-word search,
 * which turns an inflected English form into the base word held in the index. The second sorts
 * addresses into dictionary pages, special pages, app actions and outside links, and turns them
 * back into pages.
 */
using Gardaria.GarbeVex;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Utils;
using Xunit;

namespace GarbeVex.Tests
{
    public class LookupTests
    {
        /// <summary>
        /// Runs before every test; Start builds the shared host only on its first call in the
        /// process.
        /// </summary>
        public LookupTests() => TestHost.Start();

        [Fact]
        public async Task SimilarWordTakesTheFirstSuffixRuleWhoseFormIsIndexed()
        {
            // Keeps only the matched word, so a search that finds nothing gives null.
            async Task<string> Similar(string word) => (await ContentProvider.GetSimilarWordIndexAsync(new PageInfo { Word = word }))?.Word;

            // The leading space and the capital letter do not stop the match. The Id is the word's
            // position in TestHost.Words plus one, because Start inserts row i with Id i + 1;
            // "udder" sits at index 6, so its Id is 7.
            var udder = await ContentProvider.GetSimilarWordIndexAsync(new PageInfo { Word = " Udders" });
            Assert.Equal(("udder", Array.IndexOf(TestHost.Words, "udder") + 1), (udder.Word, udder.Id));
            Assert.Equal("cat", await Similar("CAT"));
            Assert.Equal("puppy", await Similar("puppies"));
            Assert.Equal("horse", await Similar("horses"));
            Assert.Equal("box", await Similar("boxes"));
            Assert.Equal("act", await Similar("acts"));
            // "graz" is not in the index but "graze" is, so "grazing" ends on the form with an e
            // put back, while "licking" ends on "lick".
            Assert.Equal("graze", await Similar("grazing"));
            Assert.Equal("lick", await Similar("licking"));
            Assert.Equal("graze", await Similar("grazed"));
            Assert.Equal("lick", await Similar("licked"));
            Assert.Equal("clip", await Similar("clipped"));
            Assert.Equal("cattleman", await Similar("cattlemen"));
            Assert.Equal("large", await Similar("largest"));
            Assert.Equal("large", await Similar("larger"));
            // No form of "zebras" is in the test index, so the search returns null rather than a
            // near word.
            Assert.Null(await Similar("zebras"));
        }

        [Fact]
        public void PageAddressesAppActionsAndOutsideLinksAreToldApart()
        {
            var baseUrl = Gardaria.Core.Environment.Current.BaseUrl;
            // The umlaut and the space test that encoding survives the trip from page to address
            // and back.
            var page = new PageInfo { Word = "Müllerian duct" };

            var url = page.GetUrl();
            Assert.True(Utility.IsOnlineLink(url));
            Assert.False(Utility.IsExternalLink(url));
            // The parsed page equals the original and also comes back marked NeedsCheck.
            var read = Utility.GetPageFromUrl(url);
            Assert.Equal(page, read);
            Assert.True(read.NeedsCheck);
            // The share address encodes ü as the UTF-8 bytes %C3%BC and the space as '+'.
            Assert.Equal("http://medical-dictionary.reference-site.example/M%C3%BCllerian+duct", Utility.GetPageShareUrl(page));

            Assert.Equal("horse shoe", Utility.GetPageFromUrl(baseUrl + "horse%20shoe").Word);
            // The base address carries no word, so no page is read from it.
            Assert.Null(Utility.GetPageFromUrl(baseUrl));

            // This address is not external, and reading it gives a page that holds the address as
            // SpecialPageUrl.
            var special = "http://www.lexicon-host.example/_/pk_ipa.htm";
            Assert.False(Utility.IsExternalLink(special));
            Assert.Equal(special, Utility.GetPageFromUrl(special).SpecialPageUrl);

            Assert.True(Utility.IsExternalLink("http://www.publisher-site.example/"));
            Assert.False(Utility.IsOnlineLink("http://www.publisher-site.example/"));

            // An action address is the base plus ApplicationActionPrefix plus the action name;
            // GetAction gives back just that name, and an ordinary page address is not an action.
            var action = baseUrl + ContentProvider.ApplicationActionPrefix + ContentProvider.SwitchOnlineAction;
            Assert.False(Utility.IsExternalLink(action));
            Assert.True(ContentProvider.IsAction(action));
            Assert.Equal(ContentProvider.SwitchOnlineAction, ContentProvider.GetAction(action));
            Assert.False(ContentProvider.IsAction(url));
        }
    }
}
