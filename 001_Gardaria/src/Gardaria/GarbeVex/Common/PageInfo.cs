using System;
using System.Globalization;
using System.Linq;
using Gardaria.GarbeVex.AutoBuild;
using Gardaria.GarbeVex.Utils;

namespace Gardaria.GarbeVex.Common
{
    /// <summary>
    /// A page the app shows: a word looked up in a search mode, a special page by its URL, or the
    /// home page. Two pages are equal when word (ignoring case and surrounding spaces), search mode
    /// and special page URL match.
    /// </summary>
    public class PageInfo
    {
        const string HomePageWord = "%HOMEPAGE%";

        public string Word { get; set; }
        public SearchMode SearchMode { get; set; }
        public bool NeedsCheck { get; set; }
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string SpecialPageUrl { get; set; }
        public bool IsWordNotFound { get; set; }

        public bool IsSpecial => !string.IsNullOrEmpty(SpecialPageUrl);

        public static PageInfo HomePage => new PageInfo { Word = HomePageWord, SearchMode = SearchMode.Regular };

        public bool IsHomepage()
        {
            return Word == HomePageWord;
        }

        public bool IsBookmarkable()
        {
            return !IsHomepage() && !IsSpecial && !IsWordNotFound;
        }

        /// <summary>
        /// The entry's title when the page has one, else the word looked up.
        /// </summary>
        public string GetHeadWord()
        {
            return string.IsNullOrWhiteSpace(Title) ? Word : Title.Trim();
        }

        public string GetUrl()
        {
            return IsSpecial ? SpecialPageUrl : string.Format(AppConfig.PageUrlFormat, Utility.UrlEncodeWord(Word));
        }

        /// <summary>
        /// One line of escaped fields joined by ';', so it never holds the "|||" that PageList
        /// joins pages with.
        /// </summary>
        public string ToSettingString()
        {
            return string.Join(";", new[]
            {
                Word, ((int)SearchMode).ToString(CultureInfo.InvariantCulture), NeedsCheck.ToString(),
                Id.ToString(CultureInfo.InvariantCulture), Date.ToBinary().ToString(CultureInfo.InvariantCulture),
                Title, Description, SpecialPageUrl, IsWordNotFound.ToString()
            }.Select(f => Uri.EscapeDataString(f ?? "")));
        }

        public static PageInfo FromSettingsString(string settingString)
        {
            var f = settingString.Split(';').Select(Uri.UnescapeDataString).ToArray();
            return new PageInfo
            {
                Word = f[0],
                SearchMode = (SearchMode)int.Parse(f[1], CultureInfo.InvariantCulture),
                NeedsCheck = bool.Parse(f[2]),
                Id = int.Parse(f[3], CultureInfo.InvariantCulture),
                Date = DateTime.FromBinary(long.Parse(f[4], CultureInfo.InvariantCulture)),
                Title = NullIfEmpty(f[5]),
                Description = NullIfEmpty(f[6]),
                SpecialPageUrl = NullIfEmpty(f[7]),
                IsWordNotFound = bool.Parse(f[8])
            };
        }

        static string NullIfEmpty(string s) => s.Length == 0 ? null : s;

        static string Key(string word) => word?.Trim().ToLowerInvariant();

        public override bool Equals(object obj)
        {
            return obj is PageInfo other && Key(Word) == Key(other.Word) && SearchMode == other.SearchMode
                && (SpecialPageUrl ?? "") == (other.SpecialPageUrl ?? "");
        }

        public override int GetHashCode()
        {
            return (Key(Word) ?? "").GetHashCode() ^ SearchMode.GetHashCode();
        }
    }
}
