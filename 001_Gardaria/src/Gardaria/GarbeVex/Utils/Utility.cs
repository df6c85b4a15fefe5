/*
 * Static helpers shared across the app: persisted counters that drive rate-us reminders, platform
 * services resolved once through Xamarin DependencyService and cached, parsing and encoding of
 * dictionary page URLs, share and feedback text, settings changes that save at once, and
 * JavaScript snippets injected into web views. State lives in private static caches and in
 * Environment.Current.ApplicationSettings. The broken-link scripts work as a pair:
 * GetCheckBrokenLinksJs records matching anchors in window.ContentPage, and GetRemoveBrokenLinksJs
 * later reads that object by index, so it must run afterwards in the same page. Several
 * build-flavor flags return fixed values, which turns off the code that depends on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using Dictionary.Localization;
using Gardaria.Core;
using static Gardaria.Core.Infrastructure;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.AutoBuild;
using Gardaria.GarbeVex.DataModels;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Modes;
using Xamarin.Forms;
using Environment = Gardaria.Core.Environment;

namespace Gardaria.GarbeVex.Utils {

    public static class Utility {
        private static INetworkConnectionChecker _networkChecker;

        private static IPlatformUtils _platformUtils;

        public static ApplicationSettings Settings {
            get {
                return Environment.Current.ApplicationSettings;
            }
        }

        /// <summary>
        /// -1 means not yet loaded; the first get reads "RateRemindCount" from Storage (default 0),
        /// and every set writes through to Storage.
        /// </summary>
        private static int _rateRemindCounter = -1;
        public static int RateRemindCounter {
            get {
                if (_rateRemindCounter == -1) {
                    _rateRemindCounter = Storage.Get("RateRemindCount", 0);
                }
                return _rateRemindCounter;
            }
            set {
                _rateRemindCounter = value;
                Storage.Put("RateRemindCount", _rateRemindCounter);
            }
        }

        /// <summary>
        /// Returns the new persisted page count, e.g. stored 4 becomes 5, or -1 if Storage throws.
        /// </summary>
        public static int IncreasePageViewedCounter() {
            try {
                int viewedCounter = Storage.Get("PagesViewed", 0);
                viewedCounter++;
                Storage.Put("PagesViewed", viewedCounter);
                return viewedCounter;
            }
            catch {
                return -1;
            }
        }

        /// <summary>
        /// Page count for the next rate prompt: counter 0 or 1 gives 30; otherwise 10·3^counter
        /// rounded up, so 2 gives 90, 3 gives 270, 4 gives 810; -2 on exception.
        /// </summary>
        public static int GetNextRateReminder() {
            try {
                if (RateRemindCounter < 2) {
                    return 30;
                }
                return (int)Math.Ceiling(Math.Pow(3, RateRemindCounter) * 10);
            }
            catch {
                return -2;
            }
        }

        /// <summary>
        /// The checker is looked up on the first call only and reused afterwards.
        /// </summary>
        public static bool IsInternetAvailable()
        {
            if (_networkChecker == null) {
                _networkChecker = DependencyService.Get<INetworkConnectionChecker>();
            }
            return _networkChecker.IsNetworkConnected();
        }

        /// <summary>
        /// Resolved lazily the same way; RemoveDiacritics goes through this property.
        /// </summary>
        public static IPlatformUtils PlatformUtils
        {
            get
            {
                if (_platformUtils == null) {
                    _platformUtils = DependencyService.Get<IPlatformUtils>();
                }
                return _platformUtils;
            }
        }

        /// <summary>
        /// Offline use follows the acronyms flag, which is fixed to false here.
        /// </summary>
        public static bool CanUseOffline() {
            return IsAcronyms();
        }

        public static void SetStayOfflineMode(bool stayOffline) {
            Settings.StayOffline = stayOffline;
            Environment.Current.SaveApplicationSettings();
        }

        /// <summary>
        /// Pronunciation-key URLs become a placeholder "SPECIAL_PAGE" page that keeps the URL and
        /// skips the check; other URLs must yield a non-empty decoded word, otherwise null.
        /// </summary>
        public static PageInfo GetPageFromUrl(string url) {
            if (string.IsNullOrEmpty(url)) {
                return null;
            }
            if (IsSpecialPageUrl(url)) {
                return new PageInfo { Word = "SPECIAL_PAGE", SearchMode = SearchMode.Regular, SpecialPageUrl = url, NeedsCheck = false };
            }
            string word = GetWordFromUrl(url);
            if (string.IsNullOrEmpty(word)) {
                return null;
            }
            return new PageInfo { Word = word, SearchMode = SearchMode.Regular, NeedsCheck = true };
        }

        /// <summary>
        /// Trace: "x?h=1&amp;word=big+cat" does not start with BaseUrl, the text after the last
        /// "&amp;word=" is "big+cat", and decoding gives "big cat". BaseUrl links take the last
        /// path segment on iOS and strip the prefix elsewhere.
        /// </summary>
        public static string GetWordFromUrl(string url) {
            if (string.IsNullOrEmpty(url)) {
                return "";
            }
            string encodedWord;
            if (url.StartsWith(Environment.Current.BaseUrl)) {
                if (Device.RuntimePlatform == Device.iOS) {
                    encodedWord = url.Split('/').Last();
                }
                else {
                    encodedWord = url.Replace(Environment.Current.BaseUrl, string.Empty);
                }
            }
            else {
                // If "&word=" is absent, LastIndexOf returns -1, so there is no word.
                int i = url.LastIndexOf("&word=") + "&word=".Length;
                // Example: with no match i = -1 + 6 = 5, which is below 6, so the word is empty.
                encodedWord = i < "&word=".Length ? string.Empty : url.Substring(i, url.Length - i);
            }
            return UrlDecodeWord(encodedWord);
        }

        public static bool IsExternalLink(string url) {
            // A link is external only if it is non-null and is none of the following: an online
            // page, a BaseUrl page or a special page.
            return url != null && !url.StartsWith(AppConfig.PageUrlStart) && !url.StartsWith(Environment.Current.BaseUrl) && !IsSpecialPageUrl(url);
        }

        /// <summary>
        /// A null url throws NullReferenceException here.
        /// </summary>
        public static bool IsOnlineLink(string url) {
            return (url.StartsWith(AppConfig.PageUrlStart));
        }

        public static string GetWordUrl(string word) {
            // The href is PageUrlFormat filled with the URL-encoded word, and the link text is the
            // word as given.
            return string.Format("<li><a href=\"{0}\">{1}</a></li>", string.Format(AppConfig.PageUrlFormat, UrlEncodeWord(word)), word);
        }

        public static string GetWordUrl(GlobalIndex wordItem) {
            return GetWordUrl(wordItem.Word);
        }

        public static string UrlDecode(string url) {
            return WebUtility.UrlDecode(url);
        }

        public static string UrlDecodeWord(string word) {
            return UrlDecode(word);
        }

        /// <summary>
        /// WebUtility.UrlEncode writes spaces as '+' and UrlDecode reads '+' back as a space, so
        /// words round-trip.
        /// </summary>
        public static string UrlEncodeWord(string word) {
            return WebUtility.UrlEncode(word);
        }

        public static string GetPageShareUrl(PageInfo page) {
            return string.Format(AppConfig.ShareUrlPrefix, UrlEncodeWord(page.Word));
        }

        /// <summary>
        /// Produces "headword: shareUrl", with the word URL-encoded into ShareUrlPrefix.
        /// </summary>
        public static string GetPageShareMessage(PageInfo page) {
            string url = GetPageShareUrl(page);
            return page.GetHeadWord() + ": " + url;
        }

        public static string GetTextShareMessage(PageInfo page, string text) {
            return text + ": " + GetPageShareUrl(page);
        }

        public static string GetAppShareMessage()
        {
            // Produces "<full title> for <platform>: <store link>".
            return string.Format("{0} for {1}: {2}", AppConfig.AppTitleFull, GetPlatformName(), GetAppInAppStoreUrl());
        }

        public static string GetAppInAppStoreUrl()
        {
            return DependencyService.Get<IMarketLink>().GetAppInAppStoreLink();
        }

        public static string GetPlatformName() {
            return Device.RuntimePlatform;
        }

        public static string GetFeedbackSubject()
        {
            return string.Format("{0} {1} feedback", AppConfig.AppTitleShort, Environment.Current.AppVersion);
        }

        public static string GetFeedbackMessage()
        {
            // The leading blank lines leave room for the user's text above the version, platform,
            // OS and device line.
            return string.Format("\n\n{0} {1}: {2} {3} / {4}", AppConfig.AppTitleFull, Environment.Current.AppVersion, GetPlatformName(), Environment.Current.OsVersion, Environment.Current.DeviceName);
        }

        public static void ShareApp() {
            string message = GetAppShareMessage();
            Sharer.Share(message, GardariaLocalizer.GetString("ShareApp"));
        }

        /// <summary>
        /// RateStatus is set to Rated and saved right after the store is asked to open.
        /// </summary>
        public static void RateUsNow() {
            Sharer.OpenAppInStore(null);
            Environment.Current.ApplicationSettings.RateStatus = RateStatus.Rated;
            Environment.Current.SaveApplicationSettings();
        }

        public static void OpenRecommendedApps() {
            Sharer.OpenRecommendedAppsInStore();
        }

        public static void SendFeedback() {
            string subject = GetFeedbackSubject();
            string message = GetFeedbackMessage();
            Sharer.SendEmail("support@lexicon-host.example", subject, message, GardariaLocalizer.GetString("SendFeedback"));
        }

        public static void SetFontSize(int fontSize) {
            Settings.FontSize = fontSize;
            Environment.Current.SaveApplicationSettings();
        }

        public static bool IsSuffix(string word, string suffix) {
            // The word must be at least two characters longer than the suffix: ("runs", "s") gives
            // 4 > 2, true; ("is", "s") gives 2 > 2, false.
            return word.EndsWith(suffix) && word.Length > suffix.Length + 1;
        }

        public static string RemoveDiacritics(string text) {
            return PlatformUtils.RemoveDiacritics(text);
        }

        /// <summary>
        /// The resource name is "Dictionary.Assets." plus fileName; a missing resource throws, and
        /// disposing the reader also closes the stream.
        /// </summary>
        public static string GetTextFileResource(string fileName) {
            var assembly = typeof(Utility).GetTypeInfo().Assembly;
            var resourceLocation = "Dictionary" + ".Assets." + fileName;
            var stream = assembly.GetManifestResourceStream(resourceLocation);
            if (stream == null) {
                throw new Exception("Resource " + resourceLocation + " not found [GetTextFileResource].");
            }
            string text = "";
            using (var reader = new System.IO.StreamReader(stream)) {
                text = reader.ReadToEnd();
            }
            return text;
        }

        public static string GetUrlEncodedUserAgent() {
            return WebUtility.UrlEncode(Environment.Current.UserAgent);
        }

        public static string GetRandom() {
            // Returns the first eight hex characters of a new GUID as a short random token.
            return Guid.NewGuid().ToString().Substring(0, 8);
        }

        /// <summary>
        /// Returns def for null, empty, non-numeric or out-of-range input.
        /// </summary>
        public static int StrToIntDef(string s, int def) {
            int result;
            if (Int32.TryParse(s, out result)) {
                return result;
            }
            return def;
        }

        /// <summary>
        /// The setting is saved in both cases, but the ad-state event fires only when a purchase is
        /// recorded.
        /// </summary>
        public static void RemoveAdsPurchased(bool purchased) {
            Settings.IsRemoveAdsBought = purchased;
            Environment.Current.SaveApplicationSettings();
            if (purchased) {
                Core.Infrastructure.OnAdStateUpdated();
            }
        }

        public static bool IsRemoveAdsBought() {
            return Environment.Current.ApplicationSettings.IsRemoveAdsBought;
        }

        public static string GetJsWrap(string js) {
            //wrapping in try catch to skip potential errors in older webviews
            return " (function() { try { " + js + "; } catch(e) {} })(); ";
        }

        /// <summary>
        /// Only Android KitKat or later gets rewritten; each href="..." value is matched lazily and
        /// URL-encoded, e.g. href="a b" becomes href="a+b".
        /// </summary>
        public static string EncodeUrlsForJs(string js) {
            if (Device.RuntimePlatform != Device.Android || !Environment.Current.IsKitKatOrAbove) {
                return js;
            }
            return Regex.Replace(js, "href=\"(.*?)\"", m => "href=\"" + WebUtility.UrlEncode(m.Groups[1].Value) + "\"");
        }

        public static string GetAppVersion() {
            // A code of 0 or less drops the suffix; version v with code 15 gives "Version: v
            // (build 15)".
            string buildSuffix = Environment.Current.AppVersionCode > 0 ? $" (build {Environment.Current.AppVersionCode})" : "";
            return "Version: " + Environment.Current.AppVersion + buildSuffix;
        }

        /// <summary>
        /// Both variants set window.ContentPage on their first run, so later runs stop early; they
        /// group anchors by dictionary-page href and list the distinct hrefs joined by '|##|'. That
        /// order is the index order GetRemoveBrokenLinksJs relies on.
        /// </summary>
        public static string GetCheckBrokenLinksJs() {
            string js;
            if (Device.RuntimePlatform == Device.iOS) {
                // The iOS form is a self-invoking expression whose return value carries the list
                // back to the host.
                js = @" (function() {" +
        		    @"    if (window.ContentPage) return '';" +
                    @"    window.ContentPage = { pageLinks: {}, hrefs: [] };" +
        		    @"    var arr = document.querySelectorAll('a');" +
        		    @"    for (var i = 0; i < arr.length; i++) {" +
        		    @"      var href = arr[i].href;" +
                    @"     if (href && href.indexOf('mdict.aspx?h=1&word=') > 0) {" +
                    @"        var linkArray = window.ContentPage.pageLinks[href] || [];" +
        		    @"        linkArray.push(arr[i]);" +
                    @"        window.ContentPage.pageLinks[href] = linkArray;" +
        		    @"      }" +
        		    @"    }" +
                    @"    var hrefs = window.ContentPage.hrefs = [];" +
                    @"    for (var k in window.ContentPage.pageLinks) hrefs.push(k);" +
                    @"    hrefs = hrefs.filter(function(value, index, self) {" +
        		    @"      return self.indexOf(value) === index;" +
        		    @"    });" +
                    @"    var linksStr = hrefs.join('|##|');" +
        		    @"    return linksStr;" +
        		    @"  })() ";
            }
            else {
                // The Android form uses top-level return statements, so it must run inside a
                // function body such as the one GetJsWrap builds; it pushes the list through
                // Xamarin.checkBrokenLinks, or returns early when the list is empty.
                js = @" if (window.ContentPage) return;" +
                    @"  window.ContentPage = { pageLinks: {}, hrefs: [] };" +
        		    @"  var arr = document.querySelectorAll('a');" +
        		    @"  for (var i = 0; i < arr.length; i++) {" +
        		    @"    var href = arr[i].href;" +
                    @"   if (href && href.indexOf('mdict.aspx?h=1&word=') > 0) {" +
                    @"      var linkArray = window.ContentPage.pageLinks[href] || [];" +
        		    @"      linkArray.push(arr[i]);" +
                    @"      window.ContentPage.pageLinks[href] = linkArray;" +
        		    @"    }" +
        		    @"  }" +
                    @"  var hrefs = window.ContentPage.hrefs = [];" +
                    @"  for (var k in window.ContentPage.pageLinks) hrefs.push(k);" +
                    @"  hrefs = hrefs.filter(function(value, index, self) {" +
        		    @"    return self.indexOf(value) === index;" +
        		    @"  });" +
                    @"  var linksStr = hrefs.join('|##|');" +
        		    @"  if (linksStr == '') return;" +
        		    @"  Xamarin.checkBrokenLinks(linksStr); ";
            }
            return js
        		;
        }

        /// <summary>
        /// linksIndexes is a comma-separated list aligned with window.ContentPage.hrefs; any entry
        /// other than 1 replaces every anchor with that href by its inner HTML, keeping the text
        /// and dropping the link. For example, "1,0,1" unlinks the second href only; the loose !=
        /// lets the string "1" equal the number 1.
        /// </summary>
        public static string GetRemoveBrokenLinksJs(string linksIndexes) {
            return
                @" if (!window.ContentPage || !window.ContentPage.pageLinks) return;" +
                @"  var hrefs = window.ContentPage.hrefs;" +
                @"  var linksIndexes = '" + linksIndexes + "';" +
                @"  var indexesArray = linksIndexes.split(',');" +
                @"  for (var i = 0; i < indexesArray.length; i++) {" +
                @"    if (indexesArray[i] != 1) {" +

                @"      var href = hrefs[i];" +
                @"      var linkNodes = window.ContentPage.pageLinks[href];" +
                @"      for (var j = 0; j < linkNodes.length; j++) {" +
                @"        var linkNode = linkNodes[j];" +
                @"        linkNode.outerHTML = linkNode.innerHTML;" +
                @"      }" +
                @"    }" +
                @"  } ";
        }

        /// <summary>
        /// Full month name, unpadded day, comma and four-digit year; the same format builds date
        /// keys and parses page words.
        /// </summary>
        public const string HolidayCalendarDateFormat = "MMMM d, yyyy";

        private static string _findInPageScript;
        /// <summary>
        /// Loaded once from the embedded search.js; the callback placeholder becomes a returned
        /// count on iOS and a Xamarin.findOnPageResult call on other platforms.
        /// </summary>
        public static string FindInPageScript {
            get {
                if (string.IsNullOrEmpty(_findInPageScript)) {
                    _findInPageScript = GetTextFileResource("search.js");
                    string found = Device.RuntimePlatform == Device.iOS ? " return tfdSearchResultCount; " : " Xamarin.findOnPageResult(tfdSearchResultCount); ";
                    _findInPageScript = _findInPageScript.Replace("%find_in_page_callback%", found);
                }
                return _findInPageScript;
            }
        }

        /// <summary>
        /// Platforms other than Android and iOS throw.
        /// </summary>
        public static string GetOpenSearchCode() {
            if (Device.RuntimePlatform == Device.Android) {
                return " if (Xamarin && typeof Xamarin.openSearch == 'function') Xamarin.openSearch(); ";
            }
            if (Device.RuntimePlatform == Device.iOS) {
                return " location.href = 'dic://action/openSearch'; ";
            }
            throw new NotImplementedException("Need to implement this platform first!");
        }

        public static string GetDateStringKey(DateTime searchDate) {
            return searchDate.ToString(HolidayCalendarDateFormat);
        }

        /// <summary>
        /// Page words are read as calendar dates: "March 5" gets ", &lt;current UTC year&gt;"
        /// appended before parsing, and a word with a comma is parsed as it is. The localizer
        /// culture is used, or the invariant culture when it is null. Null, home, special or empty
        /// pages and unparseable words give DateTime.UtcNow.
        /// </summary>
        public static DateTime GetCurrentPageDate(PageInfo currentPage) {
            if (currentPage == null || currentPage.IsHomepage() || currentPage.IsSpecial || string.IsNullOrEmpty(currentPage.Word)) {
                return DateTime.UtcNow;
            }
            try {
                string word;
                if (currentPage.Word.IndexOf(",", StringComparison.Ordinal) != -1) {
                    word = currentPage.Word;
                }
                else {
                    word = currentPage.Word + ", " + DateTime.UtcNow.Year;
                }
                var culture = GardariaLocalizer.Culture ?? System.Globalization.CultureInfo.InvariantCulture;
                if (DateTime.TryParseExact(word, HolidayCalendarDateFormat, culture, System.Globalization.DateTimeStyles.None, out DateTime result)) {
                    return result;
                }
                return DateTime.UtcNow;
            }
            catch {
                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The flavor flags below are all fixed to false, so the code paths they guard are
        /// inactive.
        /// </summary>
        public static bool IsHolidayCalendar() {
            return false;
        }

        public static bool IsChinese() {
            return false;
        }

        public static bool IsAcronyms() {
            return false;
        }

        public static bool IsRightToLeft() {
            return false;
        }

        /// <summary>
        /// Both RTL helpers return empty strings while IsRightToLeft is false.
        /// </summary>
        public static string GetContentRtl() {
            if (!IsRightToLeft()) {
                return "";
            }
            return " dir=\"rtl\" ";
        }

        public static string GetStylesRtl() {
            if (!IsRightToLeft()) {
                return "";
            }
            return " hr.hmsep{margin:12px 0 16px 0} ";
        }

        /// <summary>
        /// Only pronunciation-key URLs count as special; a null url throws in Contains.
        /// </summary>
        public static bool IsSpecialPageUrl(string url) {
            if (IsPronunciationKeyUrl(url)) {
                return true;
            }
            return false;
        }

        public static bool IsPronunciationKeyUrl(string url) {
            if (url.Contains("www.lexicon-host.example/_/pk_ipa.htm")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A special page counts as opening only when its URL also carries the opening marker
        /// parameter.
        /// </summary>
        public static bool IsOpeningSpecialPage(string url) {
            return IsSpecialPageUrl(url) && url.Contains("GardariaOpeningSpecialPage=1");
        }

        /// <summary>
        /// The CSS is returned only for the acronyms flavor, so this returns "" here.
        /// </summary>
        public static string GetAcronymStyles() {
            if (!IsAcronyms()) {
                return "";
            }
            string css = " select{font-size:1.1rem} ";
            css += @" tbody tr:nth-child(even) {background-color:#E5EDF7} " +
                    @"tr.odd {background-color:#FFF !important;} " +
                    @"tr.even {background-color:#E5EDF7 !important;}  " +
                    @"td,th {border-top:1px solid #bbb;text-align:left;padding-left:3px;padding-right:2px}  " +
                    @"table {border-bottom:1px solid #C5C5C5}  " +
                    @"th {background-color:#CFDFF3;text-align:center}  " +
                    @"span.InactiveLink {background-color:#CFDFF3;border:1px dotted #94A3FF !important;} ";
            return css;
        }

        public static string GetOfflineCopyright() {
            string copyright =
                        "<strong style='margin-top:25px'>Copyright © 2003-%year% <a href='http://www.publisher-site.example'>Gardaria, Inc</a></strong>";
            // Replaces %year% with the current local year.
            return copyright.Replace("%year%", DateTime.Now.Year.ToString());
        }

        public static string GetSearchBarPlaceholder() {
            if (IsAcronyms()) {
                return "Enter acronym...";
            }
            return GardariaLocalizer.GetString("SearchBarPlaceholder");
        }

        public static bool IsWikipedia {
            get {
                return false;
            }
        }

        /// <summary>
        /// UseDatabase is the inverse of IsWikipedia, so it is true while IsWikipedia returns
        /// false.
        /// </summary>
        public static bool UseDatabase {
            get {
                return !IsWikipedia;
            }
        }

        /// <summary>
        /// Throws unless this is the wiki build; callers fill {0} with the query themselves.
        /// </summary>
        public static string GetWebSuggestionsUrlTemplate() {
            if (!IsWikipedia)
            {
                throw new InvalidOperationException("Only for Wiki build");
            }
            return "http://www.lexicon-host.example/_/search/suggest.ashx?query={0}&tabs=16&v=2";
        }

        /// <summary>
        /// async void, so the caller cannot await it or catch its exceptions. Only on Yes is the
        /// Recent list cleared and saved and then the callback run; Application.Current must be the
        /// App type.
        /// </summary>
        public static async void ConfirmAndClearRecent(ContentPage page, Action callback) {
            bool result = await page.DisplayAlert(string.Empty, Dictionary.Localization.AppResources.ClearAllRecentPagesPrompt, Dictionary.Localization.AppResources.Yes, Dictionary.Localization.AppResources.No);
            if (result) {
                var app = (App)Application.Current;
                app.Recent.Clear();
                app.Recent.SaveToFile();
                callback();
            }
        }
    }
}
