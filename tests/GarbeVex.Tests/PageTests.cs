using Gardaria.GarbeVex.Common;
using Xunit;

namespace GarbeVex.Tests
{
    public class PageTests
    {
        public PageTests() => TestHost.Start();

        [Fact]
        public void SettingStringRoundTripKeepsEveryField()
        {
            var page = new PageInfo
            {
                Word = "horse|shoe 50%", SearchMode = SearchMode.Wildcard, NeedsCheck = true, Id = 7,
                Date = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc), Title = "Horse, shoe|||", IsWordNotFound = true
            };

            var read = PageInfo.FromSettingsString(page.ToSettingString());

            Assert.Equal(page.Word, read.Word);
            Assert.Equal(SearchMode.Wildcard, read.SearchMode);
            Assert.True(read.NeedsCheck && read.IsWordNotFound);
            Assert.Equal(7, read.Id);
            Assert.Equal(page.Date, read.Date);
            Assert.Equal(page.Title, read.Title);
            Assert.Null(read.Description);
            Assert.False(read.IsSpecial);
            Assert.True(PageInfo.FromSettingsString(PageInfo.HomePage.ToSettingString()).IsHomepage());
        }

        [Fact]
        public void PagesAreEqualByWordIgnoringCaseAndSpacesModeAndSpecialUrl()
        {
            var page = new PageInfo { Word = "Horse", SearchMode = SearchMode.Regular };

            Assert.Equal(page, new PageInfo { Word = " horse ", SearchMode = SearchMode.Regular, Title = "other" });
            Assert.Equal(page.GetHashCode(), new PageInfo { Word = "HORSE" }.GetHashCode());
            Assert.NotEqual(page, new PageInfo { Word = "horse", SearchMode = SearchMode.StartWith });
            Assert.NotEqual(page, new PageInfo { Word = "horse", SpecialPageUrl = "http://www.lexicon-host.example/_/pk_ipa.htm" });
            Assert.NotEqual(page, new PageInfo { Word = "horses" });
        }

        [Fact]
        public void PageListSavesReadsFindsAndRemoves()
        {
            var list = new PageList("test-bookmarks");
            list.Add(new PageInfo { Word = "udder", Title = "Udder" });
            list.Add(new PageInfo { Word = "cat", SearchMode = SearchMode.StartWith });
            list.Add(new PageInfo { Word = "horse" });
            list.SaveToFile();

            var read = new PageList("test-bookmarks");
            read.ReadFromFile();

            Assert.Equal(list.ToList(), read.ToList());
            Assert.True(read.Contains(" UDDER "));
            Assert.False(read.Contains("mastitis"));
            Assert.True(read.ContainsPage(new PageInfo { Word = "cat", SearchMode = SearchMode.StartWith }));
            Assert.False(read.ContainsPage(new PageInfo { Word = "cat" }));
            Assert.True(read.ContainsPage(new PageInfo { Word = "udders", Title = "udder" }, checkTitle: true));

            read.RemoveItemByPageInfo(new PageInfo { Word = "udders", Title = " udder" });
            read.RemoveItemByWord("horse");
            Assert.Equal(new[] { "cat" }, read.Select(p => p.Word));
        }
    }
}
