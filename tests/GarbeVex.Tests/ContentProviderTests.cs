using Gardaria.GarbeVex;
using Gardaria.GarbeVex.AutoBuild;
using Gardaria.GarbeVex.Common;
using Xunit;

namespace GarbeVex.Tests
{
    public class ContentProviderTests
    {
        public ContentProviderTests() => TestHost.Start();

        static string Link(string word) => $"<a href=\"{string.Format(AppConfig.PageUrlFormat, word)}\">{word}</a>";

        static void AssertFilled(string html) => Assert.DoesNotMatch("%[a-z_-]+%", html);

        [Fact]
        public void NotFoundPageNamesTheWord()
        {
            var html = ContentProvider.GetWordNotFoundInOfflineDictionary(new PageInfo { Word = "zebu<" });

            Assert.Contains("zebu&lt;", html);
            Assert.Contains("The word was not found in the offline dictionary.", html);
            Assert.DoesNotContain(ContentProvider.SwitchOnlineAction, html);
            AssertFilled(html);
        }

        [Fact]
        public async Task DidYouMeanPageListsCloseWordsFromTheIndex()
        {
            var html = await ContentProvider.GetWordNotFound(new PageInfo { Word = "mastitus" });
            Assert.Contains("Did you mean:", html);
            Assert.Contains(Link("mastitis"), html);
            AssertFilled(html);

            Assert.Contains(Link("udder"), await ContentProvider.GetWordNotFound(new PageInfo { Word = "udedr" }));

            html = await ContentProvider.GetWordNotFound(new PageInfo { Word = "zzz" });
            Assert.DoesNotContain("Did you mean", html);
            Assert.DoesNotContain("<li>", html);
            AssertFilled(html);
        }

        [Fact]
        public async Task AdvancedSearchListsFoundWordsOrFallsBackToNotFound()
        {
            var html = await ContentProvider.GetAdvancedSearchResultAsync(new PageInfo { Word = "c?t", SearchMode = SearchMode.Wildcard });
            Assert.Contains("<i>c?t</i>", html);
            Assert.Contains(Link("cat") + "</li><li>" + Link("cut"), html);
            AssertFilled(html);

            Assert.Contains("Words ending with <i>horse</i>", await ContentProvider.GetAdvancedSearchResultAsync(new PageInfo { Word = "horse", SearchMode = SearchMode.EndWith }));

            html = await ContentProvider.GetAdvancedSearchResultAsync(new PageInfo { Word = "qq", SearchMode = SearchMode.StartWith });
            Assert.Contains("Word not found", html);
        }
    }
}
