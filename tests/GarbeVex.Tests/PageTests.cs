/*
 * Saves a named PageList to its file, reads it into a second list and compares the two. It then
 * checks word and page lookups and removal on the list that was read back.
 */
using Gardaria.GarbeVex.Common;
using Xunit;

namespace GarbeVex.Tests
{
    public class PageTests
    {
        public PageTests() => TestHost.Start();

        [Fact]
        public void PageListSavesReadsFindsAndRemoves()
        {
            var list = new PageList("test-bookmarks");
            list.Add(new PageInfo { Word = "udder", Title = "Udder" });
            list.Add(new PageInfo { Word = "cat", SearchMode = SearchMode.StartWith });
            // The "|||" inside a word checks that saving and reading keep the word unchanged.
            list.Add(new PageInfo { Word = "horse|||shoe" });
            list.SaveToFile();

            var read = new PageList("test-bookmarks");
            read.ReadFromFile();

            Assert.Equal(list.ToList(), read.ToList());
            // The word match ignores case and surrounding spaces.
            Assert.True(read.Contains(" UDDER "));
            Assert.False(read.Contains("mastitis"));
            Assert.True(read.ContainsPage(new PageInfo { Word = "cat", SearchMode = SearchMode.StartWith }));
            // ContainsPage compares SearchMode as well, so a plain "cat" page is not the stored
            // StartWith entry.
            Assert.False(read.ContainsPage(new PageInfo { Word = "cat" }));
            // With checkTitle, a different word counts as the same entry when the titles match
            // without regard to case.
            Assert.True(read.ContainsPage(new PageInfo { Word = "udders", Title = "udder" }, checkTitle: true));

            // Removal matches the stored "udder" by title, even with a leading space and a
            // different word.
            read.RemoveItemByPageInfo(new PageInfo { Word = "udders", Title = " udder" });
            read.RemoveItemByWord("horse|||shoe");
            Assert.Equal(new[] { "cat" }, read.Select(p => p.Word));
        }
    }
}
