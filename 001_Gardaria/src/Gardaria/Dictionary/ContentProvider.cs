using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Gardaria.Dictionary.AutoBuild;
using Gardaria.Dictionary.Common;
using Gardaria.Dictionary.Core;
using Gardaria.Dictionary.DataModels;
using Gardaria.Dictionary.Localization;
using Gardaria.Dictionary.Utils;
using Xamarin.Forms;

namespace Gardaria.Dictionary {
    /// <summary>
    /// All members are static, so the cached templates below are shared by every caller for the
    /// life of the process.
    /// </summary>
    public static class ContentProvider {

        #region ContentToShow

        /// <summary>
        /// Template caches. Each is built on the first read of its property and reused afterwards,
        /// so only values that do not change per request may be filled in there.
        /// </summary>
        private static string _offlinePage;
        private static string _foundWordsListPage;
        private static string _offlinePageNotFound;
        private static string _offlinePageNoInternet;
        private static string _localHomepage;

        public static string OfflinePage { get {
            if (string.IsNullOrEmpty(_offlinePage)) {
                // The acronyms flag is read only while the cache is empty, so the template picked
                // on first access is the one kept.
                _offlinePage = Utility.GetTextFileResource(Utility.IsAcronyms() ? "OfflinePageAcronyms.html" : "OfflinePage.html");
                _offlinePage = _offlinePage.Replace("%copyright%", Utility.GetOfflineCopyright());
                _offlinePage = ApplyBodyStyles(_offlinePage);
            }
            return _offlinePage;
        } }

        public static string FoundWordsListPage { get {
            // This cache is tested for null instead of empty, so an empty resource is kept rather
            // than re-read on each access.
            if (_foundWordsListPage == null) {
                _foundWordsListPage = Utility.GetTextFileResource("FoundWordsListPage.html");
                _foundWordsListPage = _foundWordsListPage.Replace("%title%", AppResources.Search);
                _foundWordsListPage = _foundWordsListPage.Replace("%copyright%", Utility.GetOfflineCopyright());
                _foundWordsListPage = ApplyBodyStyles(_foundWordsListPage);
            }
            return _foundWordsListPage;
        } }

        public static string OfflinePageNotFound { get {
            if (string.IsNullOrEmpty(_offlinePageNotFound)) {
                _offlinePageNotFound = Utility.GetTextFileResource("OfflinePageNotFound.html");
                _offlinePageNotFound = _offlinePageNotFound.Replace("%copyright%", Utility.GetOfflineCopyright());
                // The not-found line gets the message followed by a line break, while the title
                // gets the bare message.
                _offlinePageNotFound = _offlinePageNotFound.Replace("%word_not_found%", AppResources.WordNotFoundInOfflineDictionary + "<br />");
                _offlinePageNotFound = _offlinePageNotFound.Replace("%title%", AppResources.WordNotFoundInOfflineDictionary);
                _offlinePageNotFound = ApplyBodyStyles(_offlinePageNotFound);
            }
            return _offlinePageNotFound;
        } }

        public static string OfflinePageNoInternet { get {
            if (string.IsNullOrEmpty(_offlinePageNoInternet)) {
                // Uses the same resource as the not-found page but blanks the not-found line and
                // titles the page with the no-internet message.
                _offlinePageNoInternet = Utility.GetTextFileResource("OfflinePageNotFound.html");
                _offlinePageNoInternet = _offlinePageNoInternet.Replace("%copyright%", Utility.GetOfflineCopyright());
                _offlinePageNoInternet = _offlinePageNoInternet.Replace("%word_not_found%", string.Empty);
                _offlinePageNoInternet = _offlinePageNoInternet.Replace("%title%", AppResources.NoInternetAvailable);
                _offlinePageNoInternet = ApplyBodyStyles(_offlinePageNoInternet);
            }
            return _offlinePageNoInternet;
        } }

        public static string ApplyBodyStyles(string html)
        {
            // iOS gets horizontal padding, and every other platform gets a 320px minimum body
            // width.
            return html.Replace("%body-styles%", Device.RuntimePlatform == Device.iOS ? "padding-left:6px;padding-right:5px;" : "min-width:320px;");
        }
        /// <summary>
        /// Action links are built as BaseUrl + prefix + action name, for example ending in
        /// "DictionaryAppAction/SwitchOnline".
        /// </summary>
        public static string ApplicationActionPrefix = "DictionaryAppAction/";
        public static string SwitchOnlineAction = "SwitchOnline";
        public static string TryRestoreConnection = "TryRestoreConnection";
        public static bool IsAction(string url)
        {
            // string.Contains is an ordinal, case-sensitive match, and the prefix may appear
            // anywhere in the URL.
            return url.Contains(ApplicationActionPrefix);
        }

        /// <summary>
        /// Returns action string from request url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetAction(string url)
        {
            // Call this only after IsAction returns true. It returns everything after the first
            // occurrence of the prefix, so ".../DictionaryAppAction/SwitchOnline" gives
            // "SwitchOnline", and any trailing query text is kept.
            return url.Substring(url.IndexOf(ApplicationActionPrefix) + ApplicationActionPrefix.Length);
        }

        /// <summary>
        /// gets content from database and put the result to the Model
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static async Task<ContentInfo> GetOfflineContentAsync(PageInfo page)
        {
            // The result may be null when the word has no stored entry. That case and an entry
            // without HTML both fall through to the not-found page below.
            ContentInfo offlineContent = await App.Database.GetContentByWordAsync(page);
            var content = new ContentInfo {
                Word = page.Word,
                IsOffline = true
            };
            string html;
            // In acronyms mode the HTML is generated from the Acronyms list, so stored HTML is not
            // required there. In the normal mode an entry with empty HTML counts as not found.
            if (offlineContent != null && (Utility.IsAcronyms() || !string.IsNullOrEmpty(offlineContent.Html))) {
                // The headword is what the entry is filed under, and it falls back to the typed
                // word when the database does not supply one.
                string headWord = offlineContent.HeadWord ?? page.Word;
                content.Description = GetOfflineContentDesciption(offlineContent);
                html = Utility.IsAcronyms()? GetAcronymsContentHtml(offlineContent) : offlineContent.Html;
                html = OfflinePage.Replace("%content%", html);
                html = html.Replace("%title%", Utility.IsAcronyms() ? "" : WebUtility.HtmlEncode(headWord));
                // Single quotes are backslash-escaped, so "O'Neil" becomes "O\'Neil". The word is
                // not HTML-encoded here, unlike in the title.
                html = html.Replace("%page_word%", headWord.Replace("'", "\\'"));
                // Content language is always the first configured language.
                html = html.Replace("%content_lang%", AppConfig.AvailableLangs[0]);
                html = html.Replace("%content_rtl%", Utility.GetContentRtl());
                html = html.Replace("%styles_rtl%", Utility.GetStylesRtl());
                html = html.Replace("%styles_acronyms%", Utility.GetAcronymStyles());
                if (!Utility.IsAcronyms()) {
                    string redirectedText = "";
                    // The comparison ignores case and surrounding spaces. For example, typed "Ran"
                    // with headword "run" adds a "redirected from" note, while "Run " with
                    // headword "run" adds none.
                    if (page.Word.ToLower().Trim() != headWord.ToLower().Trim())
                    {
                        redirectedText = $"<div>({string.Format(AppResources.RedirectedFrom, WebUtility.HtmlEncode(page.Word))})</div>";
                    }
                    html = html.Replace("%redirected_text%", redirectedText);
                } else {
                    // In acronyms mode the %redirected_text% placeholder is left as is, and the
                    // acronym list is passed on to the caller.
                    content.Acronyms = offlineContent.Acronyms;
                }
                content.HeadWord = offlineContent.HeadWord;
            } else {
                // On a miss, Description stays unset and HeadWord is the typed word.
                html = GetWordNotFoundInOfflineDictionary(page);
                content.HeadWord = page.Word;
            }
            content.Html = html;
            
            return content;
        }

        /// <summary>
        /// replaces http:// and https:// from href and src attributes with app paths
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private static string ReplaceTranslationsLinks(string html)
        {
            html = html
                .Replace("href=\"javascript:", "hreX=\"javascript:")
                .Replace("href=\"http://", "hreX=\"http://")
                .Replace("href=\"ftp://", "hreX=\"ftp://")
                .Replace("href=http://", "hreX=http://")
                .Replace("href=ftp://", "hreX=ftp://")
                .Replace("href=\"/\"", "hreX=\"/\"")
                .Replace("href=/>", "hreX=/>")
                .Replace("href=/ ", "hreX=/ ")
                .Replace("href=\"/", "hreX=\"tdict.aspx?h=1&word=")
                .Replace("href=\"", "hreX=\"tdict.aspx?h=1&word=")
                .Replace("href='", "hreX='tdict.aspx?h=1&word=")
                .Replace("href=/", "href=tdict.aspx?h=1&word=")
                .Replace("hreX=", "href=")
                .Replace("img.wordsource.example", "img.wordsource.examplX")
                .Replace(".wordsource.example/", ".wordsource.example/_/tdict.aspx?h=1&word=")
                .Replace("img.wordsource.examplX", "img.wordsource.example"); // don't touch img.wordsource.example

            return html;
        }

        /// <summary>
        /// The retry link to switch online is added only when the StayOffline setting is on.
        /// Otherwise %action_to_retry% is emptied.
        /// </summary>
        public static string GetWordNotFoundInOfflineDictionary(PageInfo page)
        {
            var html = OfflinePageNotFound.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            bool stayOffline = Core.Environment.Current.ApplicationSettings.StayOffline;
            var actionToRetry = string.Empty;
            if (stayOffline)
            {
                actionToRetry = string.Format(@"<a href=""{0}"">{1}</a>",
                        Core.Environment.Current.BaseUrl + ApplicationActionPrefix + SwitchOnlineAction,
                        AppResources.SwitchOnlineHtmlCaption);
            }
            html = html.Replace("%action_to_retry%", actionToRetry);
            return html;
        }

        /// <summary>
        /// Unlike the not-found page, this one always carries the switch-online link, captioned
        /// with the no-internet message.
        /// </summary>
        public static string GeNoInternetAvailable(PageInfo page)
        {
            var html = OfflinePageNoInternet.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            var actionToRetry = string.Format(@"<a href=""{0}"">{1}</a>",
                        Core.Environment.Current.BaseUrl + ApplicationActionPrefix + SwitchOnlineAction,
                        AppResources.NoInternetAvailable);

            html = html.Replace("%action_to_retry%", actionToRetry);
            return html;
        }

        /// <summary>
        /// Fills the shared list template with a "word not found" header and any spelling
        /// suggestions. The other-language suggestion slot is always emptied.
        /// </summary>
        public static async Task<string> GetWordNotFound(PageInfo page)
        {
            string html = FoundWordsListPage.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            html = html.Replace("%result_header%", AppResources.WordNotFound);


            string wordList;
            string anotherLangSuggestion;


            HashSet<string> didYouMeanWords = await GetDidYouMeanList(page);
            var sb = new StringBuilder(512);
            foreach (var word in didYouMeanWords)
            {
                // This uses the two-argument GetWordUrl overload, so each suggestion link carries
                // the source language.
                sb.Append(Utility.GetWordUrl(word, page.LangFrom));
            }
            var wordsListContent = sb.ToString();

            
            // An empty suggestion set concatenates to an empty string. In that case both the list
            // and the "did you mean" caption are removed rather than showing an empty list.
            if (!string.IsNullOrWhiteSpace(wordsListContent))
            {
                wordList = "<ul class=\"suggestions\" style=\"min-width:3.3rem\">" + wordsListContent + "</ul>";
                html = html.Replace("%word_list%", wordList);
                html = html.Replace("%did_you_mean%", AppResources.DidYouMean);
            }
            else
            {
                html = html.Replace("%word_list%", "").Replace("%did_you_mean%", "");
            }
            
            anotherLangSuggestion = "";
            html = html.Replace("%another_lang_suggestion%", anotherLangSuggestion);
            return html;
        }

        /// <summary>
        /// Collects dictionary words that are one edit away from the diacritic-free, lower-case
        /// input: each single-letter deletion and each swap of neighbouring letters is looked up,
        /// where -1 means absent. For "hte", the deletions are "te", "he" and "ht", and the swaps
        /// are "the" and "het". An n-letter word costs 2n-1 lookups.
        /// </summary>
        public static async Task<HashSet<string>> GetDidYouMeanList(PageInfo page)
        {
            var word = Utility.RemoveDiacritics(page.Word).ToLower();
            // The set ignores case, so the same candidate found by two routes is stored once.
            var words = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            for (var i = 0; i < word.Length; i++)
            {
                // missing letter
                string testWord = word.Substring(0, i) + word.Substring(i + 1);
                var wordIndex = await App.Database.GetWordIndexAsync(testWord, page.LangFrom, false);
                if (wordIndex != -1)
                {
                    words.Add(testWord);
                }

                // wrong order letter
                if (i >= word.Length -1)
                {
                    // The last letter has no following letter to swap with.
                    continue;
                }
                testWord = word.Substring(0, i) + word[i + 1]+ word[i] + word.Substring(i + 2);
                wordIndex = await App.Database.GetWordIndexAsync(testWord, page.LangFrom, false);
                if (wordIndex != -1)
                {
                    words.Add(testWord);
                }
            }

            //more letters
            if (word.Length > 4 && GardariaLocalizer.GetAppLanguage() != "ar")
            {
                // The prefix sent to the database drops 3 letters from words longer than 6 and 2
                // otherwise. For example, "becaus" (6 letters) sends "beca", and "definately" (10
                // letters) sends "definat". This step is skipped for words of 4 letters or fewer
                // and when the app language is "ar".
                var cutLength = word.Length > 6 ? 3 : 2;
                var items = await App.Database.GetDidYouMeanAsync(word.Substring(0, word.Length - cutLength), page.LangFrom);
                var count = 0;
                foreach (var item in items)
                {
                    // Only items within one letter of the input's length are kept. Because &&
                    // short-circuits, the counter advances only for those items, so at most six of
                    // them are added.
                    if ((Math.Abs(item.Word.Length - word.Length) <= 1) && (count++ < 6))
                        words.Add(item.Word);
                }
            }

            return words;
        }

        /// <summary>
        /// The header format depends on the search mode, with the query inserted in italics at {0}.
        /// Any other mode leaves the format empty, which gives an empty header.
        /// </summary>
        public static string GetSearchResultPage(PageInfo page, List<GlobalIndex> words)
        {
            string html = FoundWordsListPage.Replace("%word%", WebUtility.HtmlEncode(page.Word));
            html = html.Replace("%did_you_mean%", "");
            html = html.Replace("%another_lang_suggestion%", "");

            string resultHeader = "";

            switch (page.SearchMode)
            {
                case SearchMode.StartWith:
                    resultHeader = AppResources.WordsStartingWith;
                    break;
                case SearchMode.EndWith:
                    resultHeader = AppResources.WordsEndingWith;
                    break;
                case SearchMode.Contain:
                    resultHeader = AppResources.WordsContaining;
                    break;
                case SearchMode.Wildcard:
                    resultHeader = AppResources.WildcardSearchResult;
                    break;
            }

            html = html.Replace("%result_header%", string.Format(resultHeader, "<i>" + WebUtility.HtmlEncode(page.Word) + "</i>"));

            var suggestionsSb = new StringBuilder(512);
            foreach (var word in words) {
                // This uses the single-argument GetWordUrl, unlike the suggestion list, which
                // passes the source language.
                suggestionsSb.Append(Utility.GetWordUrl(word));
            }
            var wordList = $@"<ul class=""suggestions"" style=""min-width:3.3rem"">{suggestionsSb}</ul>";


            html = html.Replace("%word_list%", wordList);


            return html;
        }

        public static async Task<string> GetAdvancedSearchResultAsync(PageInfo page)
        {
            var words = await App.Database.GetWordsAsync(page);

            // An empty result falls back to the not-found page, which then offers spelling
            // suggestions.
            if (words.Count == 0)
            {
                return await GetWordNotFound(page);
            }

            return GetSearchResultPage(page, words);
        }
        
        public static async Task<int> GetWordIndexAsync(PageInfo page)
        {
            // Exact lookup of the typed word as given, returning -1 when it is absent.
            return await App.Database.GetWordIndexAsync(page.Word, page.LangFrom, false);
        }

        public static async Task<GlobalIndex> GetSimilarWordIndexAsync(PageInfo page)
        {
            // The typed word is lower-cased, trimmed and stripped of diacritics before lookup.
            // Suffix stripping is tried only when this form is not in the index, and the returned
            // Word is the normalized form, not the typed one.
            var matchingForm = Utility.RemoveDiacritics(page.Word.ToLower().Trim());
            var wordIndex = await App.Database.GetWordIndexAsync(matchingForm, page.LangFrom, false);

            if (wordIndex == -1)
            {
                GlobalIndex morphedWord = await GetMorphIndexAsync(matchingForm, page.LangFrom);
                if (morphedWord != null) return morphedWord;
            }
            if(wordIndex != -1)
            {
                return new GlobalIndex {
                    Id = wordIndex,
                    Word = matchingForm
                };
            }

            return null;
        }

        /// <summary>
        /// Shorthand for cutting letters from the end without appending anything.
        /// </summary>
        private static string GetTestWordForm(string word, int removal)
        {
            return GetTestWordForm(word, removal, string.Empty);
        }

        private static string GetTestWordForm(string word, int removal, string additional)
        {
            // Cuts removal letters from the end and appends additional, so ("ponies", 3, "y")
            // gives "pony". The word must be at least removal letters long.
            return word.Substring(0, word.Length - removal) + additional;
        }

        /// <summary>
        /// Tries English inflection rules in a fixed order and returns the first candidate found in
        /// the index, or null. A rule that matches but finds nothing does not stop the later rules,
        /// so "boxes" fails as "boxe" under "es" and then succeeds as "box".
        /// </summary>
        public static async Task<GlobalIndex> GetMorphIndexAsync(string word, string langFrom)
        {
            string testWord;
            int index;

            // For "ies" and "ier", the ending is replaced by "y", so "tidier" gives "tidy".
            if (Utility.IsSuffix(word, "ies") || Utility.IsSuffix(word, "ier"))
            {
                testWord = GetTestWordForm(word, 3, "y");

                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }
            }

            // For "es", dropping one letter covers "hoses" to "hose", and dropping two covers
            // "boxes" to "box".
            if (Utility.IsSuffix(word, "es"))
            {
                testWord = GetTestWordForm(word, 1);
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }

                testWord = GetTestWordForm(word, 2);
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1)
                {
                    return new GlobalIndex
                    {
                        Id = index,
                        Word = testWord
                    };
                }
            }

            if (Utility.IsSuffix(word, "s"))
            {
                testWord = GetTestWordForm(word, 1);

                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1) {
            return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }
            }

            // For "ing", the "e" form is tried first ("making" gives "make"), then the bare stem
            // ("walking" gives "walk").
            if (Utility.IsSuffix(word, "ing"))
            {
                testWord = GetTestWordForm(word, 3, "e");
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }

                testWord = GetTestWordForm(word, 3);
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1)
                {
                    return new GlobalIndex
                    {
                        Id = index,
                        Word = testWord
                    };
                }
            }

            // The length check keeps very short words such as "red" out of this rule.
            if (Utility.IsSuffix(word, "ed") && word.Length > 3)
            {
                testWord = GetTestWordForm(word, 2, "e");

                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                
                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }
                
                testWord = GetTestWordForm(word, 2);
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);

                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }

                // This handles doubled consonants: in "stopped", the letters at length-4 and
                // length-3 are both 'p', so the rule tries "stop".
                if (word.Length > 5 && word[word.Length - 4] == word[word.Length - 3])
                {
                    testWord = GetTestWordForm(word, 3);
                    index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                    if (index != -1) {
                        return new GlobalIndex {
                            Id = index,
                            Word = testWord
                        };
                    }
                }
            }

            if (Utility.IsSuffix(word, "men"))
            {
                // For "men", the last two letters are replaced by "an", so "firemen" gives
                // "fireman".
                testWord = GetTestWordForm(word, 2, "an");
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }
            }
            // Dropping three letters covers "fastest" to "fast", and dropping two covers "largest"
            // to "large".
            if (Utility.IsSuffix(word, "est") && word.Length > 4)
            {
                testWord = GetTestWordForm(word, 3);
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }

                testWord = GetTestWordForm(word, 2);
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1)
                {
                    return new GlobalIndex
                    {
                        Id = index,
                        Word = testWord
                    };
                }
            }

            if (Utility.IsSuffix(word, "er"))
            {
                // Dropping two letters covers "faster" to "fast", dropping one covers "larger" to
                // "large", and the last try replaces "er" with "e".
                testWord = GetTestWordForm(word, 2);

                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1) {
                    return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }

                testWord = GetTestWordForm(word, 1);
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);

                if (index != -1) {
            return new GlobalIndex {
                        Id = index,
                        Word = testWord
                    };
                }

                testWord = GetTestWordForm(word, 2, "e");
                index = await App.Database.GetWordIndexAsync(testWord, langFrom, false);
                if (index != -1)
                {
                    return new GlobalIndex
                    {
                        Id = index,
                        Word = testWord
                    };
                }
            }
            
            // None of the suffix rules produced a word in the index.
            return null;
        }

        public static async Task<string> GetCheckedLinksResultAsync(string linksString, System.Threading.CancellationToken ct)
        {
            // Passes the token through so the database call can be cancelled.
            return await App.Database.GetCheckedLinksResultAsync(linksString, ct);
        }

        /// <summary>
        /// Picks 20 words at random with replacement, so repeats are possible. Each href is
        /// URL-encoded while the link text is the raw word. It returns null when no word list is
        /// configured.
        /// </summary>
        private static string GetRandomWords() {
            if (AppConfig.RandomWords == null) {
                return null;
            }

            StringBuilder str = new StringBuilder();
            Random r = new Random();
            for (int i = 0; i < 20; i++) {
                var randomWord = AppConfig.RandomWords[r.Next(AppConfig.RandomWords.Length)];
                var encoded = System.Web.HttpUtility.UrlEncode(randomWord);
                str.Append( $"<a href=\"{encoded}\">{randomWord}</a>");
            }
            return str.ToString();
        }

        public static string LocalHomepage {
            get {
                if (string.IsNullOrEmpty(_localHomepage)) {
                    _localHomepage = Utility.GetTextFileResource("LocalHomepage.html");
                    // The replaced text includes its quotes, so the whole quoted token in the
                    // template is swapped for the open-search code.
                    _localHomepage = _localHomepage.Replace("\"openSearchCode\"", Utility.GetOpenSearchCode());
                    _localHomepage = _localHomepage.Replace("%name%", "Idioms and Slang Dictionary");
                    _localHomepage = _localHomepage.Replace("%description%", "Search multiple authoritative sources for more than 66,000 definitions and examples of English idioms, slang terms, verbal phrases, proverbs, clichés, regionalisms, colloquialisms, expressions and sayings.");
                    _localHomepage = _localHomepage.Replace("%typeWordHere%", Utility.GetSearchBarPlaceholder());
                    // The year, version and random words are filled once, when the cache is built,
                    // and stay fixed while the cached page is reused.
                    _localHomepage = _localHomepage.Replace("%year%", DateTime.Now.Year.ToString());
                    _localHomepage = _localHomepage.Replace("%version%", Utility.GetAppVersion());
                    _localHomepage = _localHomepage.Replace("%randomWords%", GetRandomWords());
                    
                }
                return _localHomepage;
            }
        }

        public static string GetOfflineContentDesciption(ContentInfo content)
        {
            // A description is produced only on iOS and only in acronyms mode. Every other case
            // returns an empty string.
            if(Device.RuntimePlatform != Device.iOS) return "";
            string description = "";
            if (Utility.IsAcronyms())
            {
                // One entry gives its bare definition. Several entries give up to five numbered
                // ones, such as "1. Alpha. 2. Beta. ".
                if (content.Acronyms.Count < 2)
                    description = content.Acronyms[0].Word;
                else
                {
                    var count = Math.Min(content.Acronyms.Count, 5);
                    for (var i = 0; i < count; i++)
                        description += ((i + 1) + ". " + content.Acronyms[i].Word) + ". ";
                }
            }
            return description;
        }

        public static string GetAcronymsContentHtml(ContentInfo content) {
            // Builds one table row per acronym entry. The first cell always repeats the looked-up
            // word, and the second holds the entry's definition plus an optional illustration
            // span.
            string table = "<table id='AcrFinder' style='border-spacing:0'><thead><tr><th>Acronym</th><th>Definition</th></tr></thead><tbody>";
            foreach (var item in content.Acronyms)
            {
                string illustrate = !string.IsNullOrEmpty(item.Description) ? string.Format(@"<span class='illustration'>{0}</span>", item.Description) : "";
                // The row's data-cat attribute carries the entry's category.
                table += string.Format("<tr data-cat='{0}'><td class='acr'>{1}</td><td>{2} {3}</td></tr>", item.Category, content.Word, item.Word, illustrate);
            }
            table += "</tbody></table>";

            // The table is wrapped in a section marked data-src='acr'.
            return string.Format("<section data-src='acr'>{0}</section>", table);
        }
        #endregion
    }
}
