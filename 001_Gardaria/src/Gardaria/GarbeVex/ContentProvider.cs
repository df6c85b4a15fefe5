/*
 * Builds the HTML pages and word lists shown in the dictionary view: offline entries, not-found
 * and no-internet pages, search results, spelling suggestions, a local homepage and suggestions
 * fetched over HTTP. Each page starts from a text resource with %name% placeholders that are
 * filled by chained string Replace calls. The static page properties build and cache a template
 * once, and the per-request methods copy that cached text and fill in word-specific placeholders,
 * so the cache itself keeps the request placeholders. Word lookups go through App.Database, where
 * an index of -1 means not found. Special links carry ApplicationActionPrefix, which IsAction and
 * GetAction detect and strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Gardaria.GarbeVex.AutoBuild;
using Gardaria.GarbeVex.Utils;
using Gardaria.GarbeVex.DataModels;
using Gardaria.GarbeVex.Common;
using ModernHttpClient;
using Gardaria.GarbeVex.Localization;
using AppResources = Dictionary.Localization.AppResources;
using Environment = Gardaria.Core.Environment;

namespace Gardaria.GarbeVex
{
    public static class ContentProvider
    {
        /// <summary>
        /// Application action prefix to handle custom actions in word cascade(e.g. pressing buttons on pages and so on)
        /// </summary>
        public static string ApplicationActionPrefix = "DictionaryAppAction/";

        /// <summary>
        /// Action name appended after ApplicationActionPrefix in the links built by the not-found
        /// and no-internet pages.
        /// </summary>
        public static string SwitchOnlineAction = "SwitchOnline";

        public static string TryRestoreConnection = "TryRestoreConnection";

        /// <summary>
        /// Backing fields for the lazily built templates below; each is filled on the first get and
        /// reused after that.
        /// </summary>
        private static string _offlinePage;
        private static string _foundWordsListPage;
        private static string _offlinePageNotFound;
        private static string _offlinePageNoInternet;
        private static string _localHomepage;

        public static string OfflinePage
        {
            get
            {
                // The cache test is IsNullOrEmpty, so a template that comes back empty is loaded
                // again on every access.
                if (string.IsNullOrEmpty(_offlinePage))
                {
                    // Acronym builds use their own template; the choice is fixed at first access
                    // and then kept in the cache.
                    _offlinePage = Utility.GetTextFileResource(Utility.IsAcronyms() ? "OfflinePageAcronyms.html" : "OfflinePage.html");
                    _offlinePage = _offlinePage.Replace("%copyright%", Utility.GetOfflineCopyright());
                    // Placeholders such as %content%, %title% and %page_word% are left in the
                    // cached text for GetOfflineContentAsync to fill per request.
                    _offlinePage = ApplyStylesForiOS(_offlinePage);
                }

                return _offlinePage;
            }
        }

        public static string FoundWordsListPage
        {
            get
            {
                if (string.IsNullOrEmpty(_foundWordsListPage))
                {
                    // Shared by the not-found page with suggestions and the search results page;
                    // %word%, %result_header%, %word_list% and %did_you_mean% stay open for those
                    // callers.
                    _foundWordsListPage = Utility.GetTextFileResource("FoundWordsListPage.html");
                    _foundWordsListPage = _foundWordsListPage.Replace("%title%", AppResources.Search);
                    _foundWordsListPage = _foundWordsListPage.Replace("%copyright%", Utility.GetOfflineCopyright());
                    _foundWordsListPage = ApplyStylesForiOS(_foundWordsListPage);
                }

                return _foundWordsListPage;
            }
        }

        public static string OfflinePageNotFound
        {
            get
            {
                if (string.IsNullOrEmpty(_offlinePageNotFound))
                {
                    // Fills the message in two places: the body line gets a trailing break, and
                    // the page title gets the plain text.
                    _offlinePageNotFound = Utility.GetTextFileResource("OfflinePageNotFound.html");
                    _offlinePageNotFound = _offlinePageNotFound.Replace("%copyright%", Utility.GetOfflineCopyright());
                    _offlinePageNotFound = _offlinePageNotFound.Replace("%word_not_found%", AppResources.WordNotFoundInOfflineDictionary + "<br />");
                    _offlinePageNotFound = _offlinePageNotFound.Replace("%title%", AppResources.WordNotFoundInOfflineDictionary);

                    _offlinePageNotFound = ApplyStylesForiOS(_offlinePageNotFound);
                }
                return _offlinePageNotFound;
            }
        }

        public static string OfflinePageNoInternet
        {
            get
            {
                if (string.IsNullOrEmpty(_offlinePageNoInternet))
                {
                    // Reuses the not-found template, but clears the not-found line and puts the
                    // no-internet message into the title.
                    _offlinePageNoInternet = Utility.GetTextFileResource("OfflinePageNotFound.html");
                    _offlinePageNoInternet = _offlinePageNoInternet.Replace("%copyright%", Utility.GetOfflineCopyright());
                    _offlinePageNoInternet = _offlinePageNoInternet.Replace("%word_not_found%", string.Empty);
                    _offlinePageNoInternet = _offlinePageNoInternet.Replace("%title%", AppResources.NoInternetAvailable);

                    _offlinePageNoInternet = ApplyStylesForiOS(_offlinePageNoInternet);
                }
                return _offlinePageNoInternet;
            }
        }

        /// <summary>
        /// Runs on every platform despite the name: the extra margin rule is always added, and only
        /// the body rule depends on the platform. iOS gets side padding, and the others get a 320px
        /// minimum width.
        /// </summary>
        public static string ApplyStylesForiOS(string html)
        {
            html = html.Replace("%additional_styles%", "#MainTxt {margin-top:20px}");

            var bodyWidth = Device.RuntimePlatform == Device.iOS ? "padding-left:6px;padding-right:5px;" : "min-width:320px;";
            return html.Replace("%body-styles%", bodyWidth);
        }

        /// <summary>
        /// Matches the prefix anywhere in the URL, so any base URL in front of it is accepted.
        /// </summary>
        public static bool IsAction(string url)
        {
            return url.Contains(ApplicationActionPrefix);
        }

        /// <summary>
        /// Get action from url without any base url or other prefixes
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetAction(string url)
        {
            // Takes everything after the first occurrence of the prefix, e.g.
            // "base/DictionaryAppAction/SwitchOnline" gives "SwitchOnline". Callers are expected
            // to have checked IsAction first.
            return url.Substring(url.IndexOf(ApplicationActionPrefix) + ApplicationActionPrefix.Length);
        }

        /// <summary>
        /// Searches in database exact word for content provider request
        /// </summary>
        /// <param name="page">Information about requested word</param>
        /// <returns></returns>
        public static async Task<ContentInfo> GetOfflineContentAsync(PageInfo page)
        {
            ContentInfo offlineContent = await App.Database.GetContentByWordAsync(page);
            ContentInfo outContent = new ContentInfo() { Word = page.Word, IsOffline = true };
            string html;

            // An entry counts as found when the database returned one and, outside acronym mode,
            // it has non-empty HTML; acronym entries are rendered from their Acronyms list, so
            // empty Html is accepted there.
            if (offlineContent != null && (Utility.IsAcronyms() || !string.IsNullOrEmpty(offlineContent.Html)))
            {
                // Falls back to the requested word when the entry has no headword, so the title
                // and redirect check always have a value.
                var headword = offlineContent.HeadWord ?? page.Word;

                outContent.Description = GetOfflineContentDesciption(offlineContent);

                html = Utility.IsAcronyms() ? GetAcronymsContentHtml(offlineContent) : offlineContent.Html;

                // The entry HTML is inserted first, so each later Replace also acts on matching
                // placeholder text inside the entry itself.
                html = OfflinePage.Replace("%content%", html);
                //set empty title on Acronyms pages (TITLE is hidden)
                html = html.Replace("%title%", Utility.IsAcronyms() ? "" : WebUtility.HtmlEncode(headword)); //for browser title
                // Escapes each single quote with a backslash, e.g. rock'n'roll becomes
                // rock\'n\'roll.
                html = html.Replace("%page_word%", headword.Replace("'", "\\'"));
                html = html.Replace("%content_lang%", AppConfig.AvailableLangs[0]);
                html = html.Replace("%content_rtl%", Utility.GetContentRtl());
                html = html.Replace("%styles_rtl%", Utility.GetStylesRtl());
                html = html.Replace("%styles_acronyms%", Utility.GetAcronymStyles());
                if (!Utility.IsAcronyms())
                {
                    var redirectedHtml = "";
                    // Shows the "redirected from" line only when the request and the headword
                    // differ after trimming and lowercasing, e.g. "Running" looked up as headword
                    // "run"; "Run " against "run" shows nothing.
                    if (page.Word.ToLower().Trim() != headword.ToLower().Trim())
                    {
                        redirectedHtml = $"<div>({string.Format(AppResources.RedirectedFrom, WebUtility.HtmlEncode(page.Word))})</div>";
                    }
                    html = html.Replace("%redirected_text%", redirectedHtml);
                }
                else
                {
                    outContent.Acronyms = offlineContent.Acronyms;
                }
                // Stays null when the entry had no headword, unlike the local headword used for
                // the page text.
                outContent.HeadWord = offlineContent.HeadWord;
            }
            else
            {
                // A missing entry and an entry with empty HTML both end here, and the requested
                // word becomes the headword.
                html = GetWordNotFoundInOfflineDictionary(page);
                outContent.HeadWord = page.Word;
            }

            outContent.Html = html;
            return outContent;
        }

        public static string GetWordNotFoundInOfflineDictionary(PageInfo page)
        {
            var html = OfflinePageNotFound.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            // The switch-online link is offered only when the user chose to stay offline;
            // otherwise the retry placeholder is cleared.
            var stayOffline = Environment.Current.ApplicationSettings.StayOffline;

            var action = string.Empty;
            if (stayOffline)
            {
                action = $"<a href=\"{Environment.Current.BaseUrl + ApplicationActionPrefix + SwitchOnlineAction}\">{AppResources.SwitchOnlineHtmlCaption}</a>";
            }
            return html.Replace("%action_to_retry%", action);
        }

        public static string GeNoInternetAvailable(PageInfo page)
        {
            var html = OfflinePageNoInternet.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            // Unlike the offline not-found page, this retry link is always present and uses the
            // no-internet message as its caption.
            var action = $"<a href=\"{Environment.Current.BaseUrl + ApplicationActionPrefix + SwitchOnlineAction}\">{AppResources.NoInternetAvailable}</a>";

            return html.Replace("%action_to_retry%", action);
        }

        public static async Task<string> GetWordNotFound(PageInfo page)
        {
            var html = FoundWordsListPage.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            html = html.Replace("%result_header%", AppResources.WordNotFound);

            // Suggestions are built from the unencoded request word; only the echoed word in the
            // page is HTML-encoded.
            var didYouMeanList = await GetDidYouMeanList(page);

            var suggestionsStringBuilder = new StringBuilder(512);
            foreach (var s in didYouMeanList)
            {
                suggestionsStringBuilder.Append(Utility.GetWordUrl(s));
            }

            var suggestionsList = suggestionsStringBuilder.ToString();

            // With no suggestions, both the list and the "did you mean" heading are removed, so no
            // empty heading is shown.
            if (!string.IsNullOrWhiteSpace(suggestionsList))
            {
                var suggestionsRawLinks = $"<ul class=\"suggestions\" style=\"min-width:3.3rem\">{suggestionsList}</ul>";
                html = html.Replace("%word_list%", suggestionsRawLinks);
                html = html.Replace("%did_you_mean%", AppResources.DidYouMean);
            }
            else
            {
                html = html.Replace("%word_list%", "").Replace("%did_you_mean%", "");
            }

            return html;
        }

        /// <summary>
        /// Gathers candidates from three sources into one set that ignores case and drops
        /// duplicates: stored words equal to the request once diacritics are removed, dictionary
        /// hits within one deletion or one adjacent swap, and prefix matches of similar length.
        /// </summary>
        public static async Task<HashSet<string>> GetDidYouMeanList(PageInfo page)
        {
            // All edit-based candidates come from this lowercase, diacritic-free form, so hits
            // from the loop are added in that form rather than as stored.
            var lowercaseWord = Utility.RemoveDiacritics(page.Word).ToLower();
            var resultSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            var completeMatchesTask = App.Database.GetWordsEqualsWithoutDiactriticsAsync(lowercaseWord);
            foreach (var word in await completeMatchesTask)
            {
                resultSet.Add(word.Word);
            }

            // For "wrod", deletions try "rod", "wod", "wrd", "wro" and swaps try "rwod", "word",
            // "wrdo". An empty word skips the loop.
            for (int i = 0; i < lowercaseWord.Length; i++)
            {
                var testWord = lowercaseWord.Substring(0, i) + lowercaseWord.Substring(i + 1);
                if (await App.Database.GetWordIndexAsync(testWord, false) != -1)
                {
                    resultSet.Add(testWord);
                }

                // The last position has no right-hand neighbour, so no swap is tried there.
                if (i < lowercaseWord.Length - 1)
                {
                    testWord = lowercaseWord.Substring(0, i) + lowercaseWord[i + 1] + lowercaseWord[i] + lowercaseWord.Substring(i + 2);
                    if (await App.Database.GetWordIndexAsync(testWord, false) != -1)
                    {
                        resultSet.Add(testWord);
                    }
                }
            }

            // Prefix matching runs only for words longer than four letters and not when the app
            // language is Arabic.
            if (lowercaseWord.Length > 4 && GardariaLocalizer.GetAppLanguage() != "ar")
            {
                // Words over six letters lose three final letters and shorter ones lose two, e.g.
                // "housse" (6) is looked up by the prefix "hous".
                int suffixLength = (lowercaseWord.Length > 6) ? 3 : 2;
                var wordsBase = await App.Database.GetDidYouMeanAsync(lowercaseWord.Substring(0, lowercaseWord.Length - suffixLength));
                var matchesCount = 0;
                foreach (var word in wordsBase) //match length and matched part
                {
                    // Keeps only candidates whose length differs by at most one from the request.
                    if (Math.Abs(word.Word.Length - lowercaseWord.Length) <= 1)
                    {
                        // The counter advances for every candidate of fitting length, so at most
                        // six are added, and a candidate already in the set still uses up one of
                        // the six.
                        if (matchesCount++ < 6)
                        {
                            resultSet.Add(word.Word);
                        }
                    }
                }
            }

            return resultSet;
        }

        public static string GetSearchResultPage(PageInfo page, List<GlobalIndex> words)
        {
            var html = FoundWordsListPage.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            html = html.Replace("%did_you_mean%", "");

            string resultPageCaption = "";
            // A search mode not listed here leaves the caption empty, so the header becomes empty
            // after formatting.
            switch (page.SearchMode)
            {
                case SearchMode.StartWith:
                    resultPageCaption = AppResources.WordsStartingWith;
                    break;
                case SearchMode.EndWith:
                    resultPageCaption = AppResources.WordsEndingWith;
                    break;
                case SearchMode.Contain:
                    resultPageCaption = AppResources.WordsContaining;
                    break;
                case SearchMode.Wildcard:
                    resultPageCaption = AppResources.WildcardSearchResult;
                    break;
            }
            // Each caption is a format string whose {0} receives the italicised, HTML-encoded
            // search term.
            html = html.Replace("%result_header%", string.Format(resultPageCaption, "<i>" + WebUtility.HtmlEncode(page.Word) + "</i>"));

            var searchResultStringBuilder = new StringBuilder(512);
            foreach (var word in words)
            {
                searchResultStringBuilder.Append(Utility.GetWordUrl(word));
            }

            // The list wrapper is written even when words is empty; GetAdvancedSearchResultAsync
            // sends empty results to the not-found page before this is reached.
            var theLinks = $"<ul class=\"suggestions\" style=\"min-width:3.3rem\">{searchResultStringBuilder}</ul>";
            html = html.Replace("%word_list%", theLinks);

            return html;
        }

        public static async Task<string> GetAdvancedSearchResultAsync(PageInfo page)
        {
            var words = await App.Database.GetWordsAsync(page);
            if (words.Count == 0)
            {
                return await GetWordNotFound(page);
            }
            return GetSearchResultPage(page, words);
        }

        public static async Task<int> GetWordIndexAsync(PageInfo page)
        {
            return await App.Database.GetWordIndexAsync(page.Word, false);
        }

        /// <summary>
        /// Normalises the request by lowercasing, trimming and removing diacritics, tries an exact
        /// lookup, and then falls back to suffix stripping. It returns null when neither finds
        /// anything.
        /// </summary>
        public static async Task<GlobalIndex> GetSimilarWordIndexAsync(PageInfo page)
        {
            var matchingForm = Utility.RemoveDiacritics(page.Word.ToLower().Trim());
            int index = await App.Database.GetWordIndexAsync(matchingForm, false);
            if (index != -1)
            {
                return new GlobalIndex { Id = index, Word = matchingForm };
            }

            return await GetMorphIndexAsync(matchingForm);
        }

        private static string GetTestWordForm(string word, int removal)
        {
            return GetTestWordForm(word, removal, string.Empty);
        }

        /// <summary>
        /// Drops `removal` characters from the end and appends `additional`, e.g. ("studies", 3,
        /// "y") gives "study".
        /// </summary>
        private static string GetTestWordForm(string word, int removal, string additional)
        {
            return word.Substring(0, word.Length - removal) + additional;
        }

        /// <summary>
        /// Tries English inflection rules in a fixed order and returns the first form the database
        /// knows, with the form that matched. A word ending in "es" also reaches the "s" rule, and
        /// "ier" words also reach the "er" rule, if earlier tries fail. It returns null when no
        /// rule yields a known word.
        /// </summary>
        public static async Task<GlobalIndex> GetMorphIndexAsync(string word)
        {
            string testWord;
            int index;
            // "happier" and "studies" both become "happy"/"study" by swapping the three-letter
            // ending for "y".
            if (Utility.IsSuffix(word, "ies") || Utility.IsSuffix(word, "ier"))
            {
                testWord = GetTestWordForm(word, 3, "y");
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }
            }

            // "boxes" first tries "boxe" and then "box".
            if (Utility.IsSuffix(word, "es"))
            {
                testWord = GetTestWordForm(word, 1);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }

                testWord = GetTestWordForm(word, 2);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }
            }

            if (Utility.IsSuffix(word, "s"))
            {
                testWord = GetTestWordForm(word, 1);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }
            }

            // "making" tries "make" before "mak".
            if (Utility.IsSuffix(word, "ing"))
            {
                testWord = GetTestWordForm(word, 3, "e");
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }

                testWord = GetTestWordForm(word, 3);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }
            }

            // The length guard leaves at least two characters after cutting "ed". For "stopped",
            // "stoppe" and "stopp" are tried first, then the doubled "p" lets "stop" be tried.
            if (Utility.IsSuffix(word, "ed") && word.Length > 3)
            {
                testWord = GetTestWordForm(word, 2, "e");
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }

                testWord = GetTestWordForm(word, 2);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }

                // Compares the two letters just before "ed"; when they are equal, one of them is
                // dropped along with the ending.
                if (word.Length > 5 && word[word.Length - 4] == word[word.Length - 3])
                {
                    testWord = GetTestWordForm(word, 3);
                    index = await App.Database.GetWordIndexAsync(testWord, false);
                    if (index != -1)
                    {
                        return new GlobalIndex { Id = index, Word = testWord };
                    }
                }
            }

            if (Utility.IsSuffix(word, "men"))
            {
                // "firemen" becomes "fireman" by replacing the final "en" with "an".
                testWord = GetTestWordForm(word, 2, "an");
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }
            }

            // "largest" tries "larg" and then "large"; the length guard keeps at least two
            // letters.
            if (Utility.IsSuffix(word, "est") && word.Length > 4)
            {
                testWord = GetTestWordForm(word, 3);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }

                testWord = GetTestWordForm(word, 2);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }
            }

            // "taller" gives "tall" by removing two letters, "later" gives "late" by removing one,
            // and the last try swaps the ending for "e".
            if (Utility.IsSuffix(word, "er"))
            {
                testWord = GetTestWordForm(word, 2);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }

                testWord = GetTestWordForm(word, 1);
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }

                testWord = GetTestWordForm(word, 2, "e");
                index = await App.Database.GetWordIndexAsync(testWord, false);
                if (index != -1)
                {
                    return new GlobalIndex { Id = index, Word = testWord };
                }
            }

            return null;
        }

        public static async Task<string> GetWordByIndexAsync(int index)
        {
            return await App.Database.GetWordByIndexAsync(index);
        }

        public static async Task<string> GetCheckedLinksResultAsync(string linksString, CancellationToken ct)
        {
            return await App.Database.GetCheckedLinksResultAsync(linksString, ct);
        }

        private static string GetRandomWords()
        {
            // Returns null when no word list is configured; String.Replace treats a null
            // replacement as removal, so the homepage placeholder then disappears.
            if (AppConfig.RandomWords == null)
            {
                return null;
            }
            var builder = new StringBuilder();
            Random random = new Random();

            // Picks 20 words with replacement, so the same word can appear more than once; the
            // link target is URL-encoded and the visible text is the raw word.
            for (int i = 0; i < 20; i++)
            {
                string word = AppConfig.RandomWords[random.Next(AppConfig.RandomWords.Length)];
                string url = System.Web.HttpUtility.UrlEncode(word);
                builder.Append("<a href=\"" + url + "\">" + word + "</a>");
            }

            return builder.ToString();
        }

        public static string LocalHomepage
        {
            get
            {
                if (string.IsNullOrEmpty(_localHomepage))
                {
                    _localHomepage = Utility.GetTextFileResource("LocalHomepage.html");
                    // Replaces the quoted token including its quotes, so the inserted code takes
                    // the place of a string literal in the template.
                    _localHomepage = _localHomepage.Replace("\"openSearchCode\"", Utility.GetOpenSearchCode());
                    _localHomepage = _localHomepage.Replace("%name%", AppConfig.AppTitleShort);
                    _localHomepage = _localHomepage.Replace("%description%", AppConfig.AppDescription);
                    _localHomepage = _localHomepage.Replace("%typeWordHere%", Utility.GetSearchBarPlaceholder());
                    // The year and the random words are fixed when the page is first built and
                    // stay the same for as long as the cache holds it.
                    _localHomepage = _localHomepage.Replace("%year%", DateTime.Now.Year.ToString());
                    _localHomepage = _localHomepage.Replace("%version%", Utility.GetAppVersion());
                    _localHomepage = _localHomepage.Replace("%randomWords%", GetRandomWords());
                }

                return _localHomepage;
            }
        }

        public static string GetOfflineContentDesciption(ContentInfo content)
        {
            // Descriptions are produced only on iOS and only in acronym mode; every other case
            // returns an empty string.
            if (Device.RuntimePlatform != Device.iOS)
            {
                return "";
            }
            var acroInfo = "";
            if (Utility.IsAcronyms())
            {

                // A single acronym is described by its word alone; longer lists are numbered, e.g.
                // "1. A. 2. B. ", and stop after five.
                if (content.Acronyms.Count < 2)
                {
                    acroInfo = content.Acronyms[0].Word;
                }
                else
                {
                    var i = 0;
                    foreach (var acro in content.Acronyms)
                    {
                        acroInfo = acroInfo + (++i) + ". " + acro.Word + ". ";

                        if (i == 5) // take in account only 5 first acronyms
                        {
                            break;
                        }
                    }

                }
            }


            return acroInfo;
        }

        public static string GetAcronymsContentHtml(ContentInfo content)
        {
            var html = $"<table id='AcrFinder' style='border-spacing:0'><thead><tr><th>Acronym</th><th>Definition</th></tr></thead><tbody>";

            foreach (var a in content.Acronyms)
            {
                var descriptor = !string.IsNullOrEmpty(a.Description) ? $"<span class='illustration'>{a.Description}</span>" : "";
                // Each row repeats the looked-up word in the acronym column, puts the expansion
                // beside it, and tags the row with its category.
                html += $"<tr data-cat='{a.Category}'><td class='acr'>{content.Word}</td><td>{a.Word} {descriptor}</td></tr>";
            }
            html += "</tbody></table>";

            return $"<section data-src='acr'>{html}</section>";
        }

        public static async Task<List<GlobalIndex>> GetWebSuggestionsAsync(string search, CancellationToken ct)
        {
            // The suggestion URL comes from a format template whose {0} receives the URL-encoded
            // search text.
            var searchUrl = string.Format(Utility.GetWebSuggestionsUrlTemplate(), WebUtility.UrlEncode(search));
            try
            {
                using (HttpClient httpClient = new HttpClient(new NativeMessageHandler()))
                {
                    // The default user agent is cleared and the app's agent string is sent under a
                    // custom header instead; a five-second timeout bounds the request.
                    httpClient.DefaultRequestHeaders.UserAgent.Clear();
                    httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Gardaria-UA", Environment.Current.UserAgent);
                    httpClient.Timeout = TimeSpan.FromSeconds(5);

                    //cancel request if not needed
                    if (ct.IsCancellationRequested)
                    {
                        return null;
                    }

                    // Cancellation is checked before the request, after the response and after
                    // reading the body, so a stale search returns null without parsing. A timeout
                    // or cancellation during the call throws, is logged below, and also gives
                    // null.
                    using (var response = await httpClient.GetAsync(searchUrl, ct))
                    {
                        // An error status is caught below, giving null like a failed request.
                        response.EnsureSuccessStatusCode();

                        //same before setting and creating data object
                        if (ct.IsCancellationRequested)
                        {
                            return null;
                        }

                        byte[] bytes = await response.Content.ReadAsByteArrayAsync();

                        //same before parsing response
                        if (ct.IsCancellationRequested)
                        {
                            // No need to process response anymore if it is canceled
                            return null;
                        }

                        // The body is decoded as UTF-8 whatever charset the server declares.
                        return ParseSuggestionsList(Encoding.UTF8.GetString(bytes, 0, bytes.Length));
                    }
                }
            }
            catch (Exception ex)
            {
                SimpleLog.Error(ex, "Error getting suggestions");
            }
            return null;
        }

        /// <summary>
        /// Parse newline and tabs separated list expecting at least 1 element that means term
        /// </summary>
        /// <returns></returns>
        private static List<GlobalIndex> ParseSuggestionsList(string rawSuggestions)
        {
            if (string.IsNullOrWhiteSpace(rawSuggestions))
            {
                return null;
            }
            // Only CRLF separates entries. Each line is split on tabs and only the first field is
            // kept, with Id fixed at 0, so "cat\t12\r\ncar\t5" gives "cat" and "car".
            var suggestions = rawSuggestions.Split(new String[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (suggestions.Length < 1)
            {
                return null;
            }

            var result = new List<GlobalIndex>();
            foreach (var suggestion in suggestions)
            {
                var dataParts = suggestion.Split('\t');
                result.Add(new GlobalIndex { Id = 0, Word = dataParts[0] });
            }

            return result;
        }
    }
}
