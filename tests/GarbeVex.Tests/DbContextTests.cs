/*
 * Runs DbContext queries over the words that TestHost sets up: did-you-mean by prefix, the search
 * modes, word ids, lookup without diacritics, and link checks. Search keeps only the matched
 * words, in the order the query returned them.
 */
using Gardaria.GarbeVex.AutoBuild;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.DB;
using Xunit;

namespace GarbeVex.Tests
{
    public class DbContextTests
    {
        readonly DbContext _db;

        public DbContextTests()
        {
            TestHost.Start();
            _db = new DbContext();
        }

        async Task<string[]> Search(string word, SearchMode mode) =>
            (await _db.GetWordsAsync(new PageInfo { Word = word, SearchMode = mode })).Select(w => w.Word).ToArray();

        [Fact]
        public async Task DidYouMeanFindsWordsOfThePrefixShortestFirst()
        {
            // mastiff and mastoid have seven letters and mastitis has eight, so the shorter ones
            // come first. "ma_t" finds nothing because "_" is taken as a letter.
            Assert.Equal(new[] { "mastiff", "mastoid", "mastitis" }, (await _db.GetDidYouMeanAsync("mast")).Select(w => w.Word));
            Assert.Empty(await _db.GetDidYouMeanAsync("ma_t"));
        }

        [Fact]
        public async Task WildcardModeWithoutWildcardsMatchesThePrefixAndTheUsersPercentAndUnderscoreAreLetters()
        {
            // Without "?" or "*" the wildcard mode matches the prefix, and the words come back in
            // alphabetical order.
            Assert.Equal(new[] { "mastiff", "mastitis", "mastoid" }, await Search("mast", SearchMode.Wildcard));
            // The user's own % and _ are plain letters.
            Assert.Empty(await Search("c_", SearchMode.StartWith));
            Assert.Empty(await Search("%t", SearchMode.Contain));
        }

        [Fact]
        public async Task WordIndexLooksUpWordsAndIds()
        {
            var id = await _db.GetWordIndexAsync("udder");
            // Ids are 1-based positions in TestHost.Words.
            Assert.Equal(Array.IndexOf(TestHost.Words, "udder") + 1, id);
            Assert.Equal("udder", await _db.GetWordByIndexAsync(id));
            // A word that is not in the list gives -1.
            Assert.Equal(-1, await _db.GetWordIndexAsync("udders"));
            Assert.Equal(new[] { "café" }, (await _db.GetWordsEqualsWithoutDiactriticsAsync("cafe")).Select(w => w.Word));
        }

        [Fact]
        public async Task CheckedLinksCountEachLinkInOrder()
        {
            var links = string.Join("|##|", new[] { "udder", "udders", "cat" }.Select(w => string.Format(AppConfig.PageUrlFormat, w)));
            // The links are joined with "|##|", and the answer is one count per link,
            // comma-separated and in the same order.
            Assert.Equal("1,0,1", await _db.GetCheckedLinksResultAsync(links, CancellationToken.None));
        }
    }
}
