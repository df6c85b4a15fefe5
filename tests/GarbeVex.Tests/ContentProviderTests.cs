/*
 * Checks the HTML that ContentProvider builds for words it cannot show: the offline not-found
 * page, the did-you-mean page and the fallback for an advanced search with no matches. Each test
 * starts TestHost first.
 */
using Gardaria.GarbeVex;
using Gardaria.GarbeVex.Common;
using Xunit;

namespace GarbeVex.Tests
{
    public class ContentProviderTests
    {
        public ContentProviderTests() => TestHost.Start();

        /// <summary>
        /// Fails if any placeholder remains in the page, that is, lower-case letters, underscores
        /// or hyphens between two percent signs.
        /// </summary>
        static void AssertFilled(string html) => Assert.DoesNotMatch("%[a-z_-]+%", html);

        [Fact]
        public void NotFoundPageNamesTheWord()
        {
            var html = ContentProvider.GetWordNotFoundInOfflineDictionary(new PageInfo { Word = "zebu<" });

            // The word is HTML-escaped, so "<" appears as "&lt;".
            Assert.Contains("zebu&lt;", html);
            Assert.Contains("The word was not found in the offline dictionary.", html);
            Assert.DoesNotContain(ContentProvider.SwitchOnlineAction, html);
            AssertFilled(html);
        }

        [Fact]
        public async Task DidYouMeanPageTriesSwappedLettersAndWithoutCloseWordsListsNone()
        {
            // "udedr" with its last two letters swapped back gives udder, which is offered as a
            // link.
            Assert.Contains(">udder</a>", await ContentProvider.GetWordNotFound(new PageInfo { Word = "udedr" }));

            var html = await ContentProvider.GetWordNotFound(new PageInfo { Word = "zzz" });
            Assert.DoesNotContain("Did you mean", html);
            Assert.DoesNotContain("<li>", html);
            AssertFilled(html);
        }

        [Fact]
        public async Task AdvancedSearchWithoutMatchesFallsBackToNotFound()
        {
            var html = await ContentProvider.GetAdvancedSearchResultAsync(new PageInfo { Word = "qq", SearchMode = SearchMode.StartWith });
            Assert.Contains("Word not found", html);
        }
    }
}
