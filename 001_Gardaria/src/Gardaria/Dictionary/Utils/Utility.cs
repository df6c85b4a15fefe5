/*
 * Static helpers for a Xamarin.Forms dictionary app. They persist user choices into the shared
 * application settings and save after each change, count page views and rate reminders in storage,
 * and turn between word-page URLs and words. They also build share, feedback and store texts and
 * produce JavaScript snippets that the web view runs, branching on the running platform. Several
 * members cache lazily in static fields on first access: the rate counter, the platform service,
 * the URL prefixes and the two script resources. Later calls reuse those cached values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Gardaria.Dictionary.AutoBuild;
using Gardaria.Dictionary.Common;
using Gardaria.Dictionary.Core;
using Gardaria.Dictionary.DataModels;
using Gardaria.Dictionary.Localization;
using Xamarin.Forms;
using static Gardaria.Dictionary.Core.Infrastructure;
using Environment = Gardaria.Dictionary.Core.Environment;

namespace Gardaria.Dictionary.Utils
{
    public static class Utility
    {
        /// <summary>
        /// Every settings change below writes through this object and then calls
        /// SaveApplicationSettings, so the change survives a restart.
        /// </summary>
        public static ApplicationSettings Settings { get { return Environment.Current.ApplicationSettings; } }

        /// <summary>
        /// -1 marks "not yet loaded from storage", so the first read of RateRemindCounter fetches
        /// the stored value (default 0) and later reads use the cached field.
        /// </summary>
        private static int _rateRemindCounter = -1;
        public static int RateRemindCounter
        {
            get
            {
                if (_rateRemindCounter == -1)
                {
                    _rateRemindCounter = Storage.Get<int>("RateRemindCount", 0);
                }
                return _rateRemindCounter;
            }
            // Write-through: the cache and the stored "RateRemindCount" are updated together, so
            // they never disagree after a set.
            set
            {
                _rateRemindCounter = value;
                Storage.Put("RateRemindCount", _rateRemindCounter);
            }
        }

        /// <summary>
        /// Reads, increments and stores "PagesViewed", returning the new total (a first call on
        /// empty storage returns 1). Any storage failure yields -1 instead of throwing.
        /// </summary>
        public static int IncreasePageViewedCounter()
        {
            try
            {
                var currentCounter = Storage.Get<int>("PagesViewed", 0);
                currentCounter++;
                Storage.Put("PagesViewed", currentCounter);
                return currentCounter;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Reminder threshold grows with the number of reminders already shown. Counters 0 and 1
        /// give 30. Above that it is ceil(3^n * 10), so 2 gives 90 and 3 gives 270. Failure returns
        /// -2, distinct from the page counter's -1.
        /// </summary>
        public static int GetNextRateReminder()
        {
            try
            {
                if (RateRemindCounter < 2)
                {
                    return 30;
                }
                return (int)Math.Ceiling(Math.Pow(3, RateRemindCounter)*10);
            }
            catch
            {
                return -2;
            }
        }

        /// <summary>
        /// Picks the other of the first two available languages. With languages [a, b], LangFrom a
        /// gives b, and any other LangFrom gives a. With fewer than two languages it returns null.
        /// </summary>
        public static string LangTo
        {
            get
            {
                if (AppConfig.AvailableLangs.Length < 2)
                {
                    return null;
                }
                return AppConfig.AvailableLangs[0] == Settings.LangFrom ? AppConfig.AvailableLangs[1] : AppConfig.AvailableLangs[0];
            }
        }

        public static void SetLangFromAndSaveSettings(string langFrom)
        {
            // Empty, unknown or unchanged values are ignored, so no settings save happens when
            // nothing would change.
            if (string.IsNullOrEmpty(langFrom) || !AppConfig.AvailableLangs.Contains(langFrom) || langFrom == Settings.LangFrom)
            {
                return;
            }
            Settings.LangFrom = langFrom;
            Environment.Current.SaveApplicationSettings();
        }

        private static IPlatformUtils _platformUtils;
        /// <summary>
        /// Resolved through DependencyService on first use. If that lookup yields null, the field
        /// stays null and the lookup is tried again on the next access.
        /// </summary>
        public static IPlatformUtils PlatformUtils { get { return _platformUtils ?? (_platformUtils = DependencyService.Get<IPlatformUtils>()); } }

        /// <summary>
        /// True if offline mode is accessible
        /// </summary>
        public static bool CanUseOffline()
        {
            // Always true, so offline mode is never blocked here.
            return true;
        }

        /// <summary>
        /// turn on/off offline mode when online data is available
        /// </summary>
        public static void SetStayOfflineMode(bool stayOffline)
        {
            Settings.StayOffline = stayOffline;
            Environment.Current.SaveApplicationSettings();
        }

        private static string[] _pageUrlStartArray;
        /// <summary>
        /// Special pages get a fixed placeholder word, keep their URL, and are marked as needing no
        /// check. Ordinary pages carry the decoded word and its language and are marked for
        /// checking. A URL with no word gives null.
        /// </summary>
        public static PageInfo GetPageFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (IsSpecialPageUrl(url))
            {
                return new PageInfo
                {
                    Word = "SPECIAL_PAGE",
                    SearchMode = SearchMode.Regular,
                    SpecialPageUrl = url,
                    NeedsCheck = false
                };
            }
            string lang;
            var word = GetWordFromUrl(url, out lang);
            if (string.IsNullOrEmpty(word))
            {
                return null;
            }
            return new PageInfo
            {
                Word = word,
                LangFrom = lang,
                SearchMode = SearchMode.Regular,
                NeedsCheck = true,
            };
        }

        public static string GetWordFromUrl(string url)
        {
            string lang;
            return GetWordFromUrl(url, out lang);
        }

        public static string GetWordFromUrl(string url, out string lang)
        {
            lang = null;
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }
            string word;
            if (url.StartsWith(Environment.Current.BaseUrl))
            {
                // On iOS only the last path segment is taken. Elsewhere every occurrence of the
                // base URL is removed and the rest is the word.
                word = Device.RuntimePlatform == Device.iOS ? url.Split('/').Last() : url.Replace(Environment.Current.BaseUrl, string.Empty);
                // Only base-URL pages get a language, the current target language. Query-style
                // URLs leave lang null.
                lang = LangTo;
            }
            else
            {
                // If "&word=" is missing, LastIndexOf gives -1, so there is no word.
                var lastPos = url.LastIndexOf("&word=") + 6;
                // Everything after the last "&word=" is the word. For "x?h=1&word=run%20up" the
                // marker is at 5, so lastPos is 11, the substring is "run%20up", and the return
                // value is "run up".
                word = lastPos < 6 ? string.Empty : url.Substring(lastPos, url.Length - lastPos);
            }
            return UrlDecodeWord(word);
        }

        private static string[] PageUrlStartArray {
            get
            {
                // Filled once and cached. IsExternalLink and IsOnlineLink treat any URL starting
                // with one of these entries as an online dictionary page.
                return _pageUrlStartArray ?? (_pageUrlStartArray = new[]
                {
                    "http://phrases.lexicon.example/_/mdict.aspx",
                });
            }
        }
        internal static string GetPageUrlStart(int langIndex) { string lang = AppConfig.AvailableLangs[langIndex]; return "http://phrases.lexicon.example/_/mdict.aspx".Replace("{lng}", lang == "en" ? "www" : lang); }

        /// <summary>
        /// Checks whether the URL leads outside the dictionary pages.
        /// </summary>
        /// <returns><c>true</c>, if external link was ised, <c>false</c> otherwise.</returns>
        /// <param name="url">URL.</param>
        public static bool IsExternalLink(string url)
        {
            // A null URL counts as internal. Otherwise a link is external only when it matches no
            // online page prefix, is not under the base URL and is not a special page.
            return url != null &&
                   !PageUrlStartArray.Any(x => url.StartsWith(x)) &&
                   !url.StartsWith(Environment.Current.BaseUrl) &&
                   !IsSpecialPageUrl(url);
        }

        public static bool IsOnlineLink(string url)
        {
            return PageUrlStartArray.Any(x => url.StartsWith(x));
        }

        public static string GetWordUrl(string word, string lang)
        {
            // The word is URL-encoded for the href but written raw as the anchor text of the
            // returned list item.
            var url = "http://phrases.lexicon.example/_/mdict.aspx?h=1&word={w}"
                .Replace("{w}", UrlEncodeWord(word))
                .Replace("{lng}", lang == "en" ? "www" : lang);

            // Any "{" left after substitution means an unreplaced placeholder in the format. A "{"
            // inside the word cannot trigger this, because encoding turns it into %7B.
            if (url.Contains("{"))
            {
                throw new Exception("Incorrect configuration (AppConfig.PageUrlFormat).");
            }

            return "<li><a href=\"" + url + "\">" + word + "</a></li>";
        }

        public static string GetWordUrl(GlobalIndex wordItem)
        {
            return GetWordUrl(wordItem.Word, wordItem.Lang);
        }

        /// <summary>
        /// WebUtility decoding turns "+" into a space as well as %xx escapes, matching how
        /// UrlEncodeWord encodes spaces as "+".
        /// </summary>
        public static string UrlDecode(string url)
        {
            return WebUtility.UrlDecode(url);
        }

        public static string UrlDecodeWord(string word)
        {
            var wordDecoded = UrlDecode(word);
            return wordDecoded;
        }

        public static string UrlEncodeWord(string word)
        {
            var wordEncoded = word;
            return WebUtility.UrlEncode(wordEncoded);
        }

        public static string GetPageShareUrl(PageInfo page)
        {
            var url = "http://phrases.lexicon.example/{w}";
            // The encoded word becomes the URL path, so a word "kick off" yields a path ending in
            // "kick+off".
            return url.Replace("{w}", UrlEncodeWord(page.Word)).Replace("{lng}", page.LangFrom);
        }

        public static string GetPageShareMessage(PageInfo page)
        {
            // Uses the page's head word as the label, while the URL is built from Word.
            return page.HeadWord + ": " + GetPageShareUrl(page);
        }

        public static string GetTextShareMessage(PageInfo page, string text)
        {
            return text + ": " + GetPageShareUrl(page);
        }

        public static string GetAppShareMessage()
        {
            return string.Format("{0} for {1}: {2}", "Idioms and Slang Dictionary by Gardaria", GetPlatformName(), GetAppInAppStoreUrl());
        }

        /// <summary>
        ///  i.e. https://market.android.com/details?id=com.yourapp.android
        /// </summary>
        /// <returns></returns>
        public static string GetAppInAppStoreUrl()
        {
            // Asks the platform implementation of IMarketLink for the store link. No fallback
            // exists if none is registered.
            return DependencyService.Get<IMarketLink>().GetAppInAppStoreLink();
        }

        public static string GetPlatformName()
        {
            return Device.RuntimePlatform;
        }

        public static string GetFeedbackSubject()
        {
            return string.Format("{0} {1} feedback", "Idioms and Slang Dictionary", Environment.Current.AppVersion);
        }

        public static string GetFeedbackMessage()
        {
            // The two leading newlines leave empty lines before the version, platform, OS version
            // and device name line in the email body.
            return "\n\n" + string.Format("{0} {1}: {2} {3} / {4}", "Idioms and Slang Dictionary by Gardaria", Environment.Current.AppVersion, GetPlatformName(), Environment.Current.OsVersion, Environment.Current.DeviceName);
        }

        public static void ShareApp()
        {
            var appShareMessage = GetAppShareMessage();
            Sharer.Share(appShareMessage, GardariaLocalizer.GetString("ShareApp"));
        }

        public static void RateUsNow()
        {
            // The status is set to Rated and saved as soon as the store is opened, whether or not
            // a rating is actually left.
            Sharer.OpenAppInStore(null);
            Environment.Current.ApplicationSettings.RateStatus = RateStatus.Rated;
            Environment.Current.SaveApplicationSettings();
        }

        public static void OpenRecommendedApps()
        {
            Sharer.OpenRecommendedAppsInStore();
        }

        public static void SendFeedback()
        {
            var subject = GetFeedbackSubject();
            var message = GetFeedbackMessage();
            Sharer.SendEmail("support@lexicon.example", subject, message, GardariaLocalizer.GetString("SendFeedback"));
        }

        public static void SetFontSize(int fontSize)
        {
            Settings.FontSize = fontSize;
            Environment.Current.SaveApplicationSettings();
        }

        public static bool IsSuffix(string word, string suffix)
        {
            // Requires the word to be at least two characters longer than the suffix. "runs" with
            // "s" is true (4 > 2), but "as" with "s" is false (2 > 2 fails).
            return word.EndsWith(suffix) && word.Length > suffix.Length + 1;
        }
        public static string RemoveDiacritics(string text)
        {
            return PlatformUtils.RemoveDiacritics(text);
        }

        /// <summary>
        /// The name is resolved under "Gardaria.Dictionary.Assets." in this assembly. A missing
        /// resource throws instead of returning empty.
        /// </summary>
        public static string GetTextFileResource(string fileName)
        {
            var assembly = typeof(Utility).GetTypeInfo().Assembly;
            var resourcePath = "Gardaria.Dictionary.Assets." + fileName;
            // GetManifestResourceStream returns null for an unknown name, which is turned into the
            // exception below.
            var stream = assembly.GetManifestResourceStream(resourcePath);
            if (stream == null)
            {
                throw new Exception("Resource " + resourcePath + " not found [GetTextFileResource].");
            }
            var result = "";
            // Disposing the reader also closes the resource stream.
            using (var reader = new System.IO.StreamReader(stream))
            {
                result = reader.ReadToEnd();
            }
            return result;
        }

        public static string GetUrlEncodedUserAgent()
        {
            return WebUtility.UrlEncode(Environment.Current.UserAgent);
        }

        public static string GetRandom()
        {
            // The first 8 characters of a GUID's default string form are hex digits, giving a
            // short random token.
            return Guid.NewGuid().ToString().Substring(0, 8);
        }

        public static int StrToIntDef(string s, int def)
        {
            int result;
            // Null, non-numeric and out-of-range text all fall back to def. "12" gives 12 and
            // "abc" gives def.
            return int.TryParse(s, out result) ? result : def;
        }

        public static void RemoveAdsPurchased(bool purchased)
        {
            // The flag is saved in both directions, but the ad-state notification fires only when
            // a purchase is recorded.
            Settings.IsRemoveAdsBought = purchased;
            Environment.Current.SaveApplicationSettings();
            if (purchased)
            {
                Infrastructure.OnAdStateUpdated();
            }
        }

        public static bool IsRemoveAdsBought()
        {
            return Environment.Current.ApplicationSettings.IsRemoveAdsBought;
        }

        public static string GetJsWrap(string js)
        {
            // The script runs inside an immediately invoked function with any thrown error
            // swallowed, so a failing snippet does not abort the page's other scripts.
            return " (function() { try { " + js + "; } catch(e) {} })(); ";
        }

        public static string EncodeUrlsForJs(string js)
        {
            // Only Android on KitKat or later has href values rewritten. Other platforms get the
            // script unchanged.
            if (Device.RuntimePlatform != Device.Android ||
                !Environment.Current.IsKitKatOrAbove)
            {
                return js;
            }
            // Each href value is matched non-greedily and URL-encoded, so href="a b" becomes
            // href="a+b".
            return Regex.Replace(js, "href=\"(.*?)\"", m => "href=\"" + WebUtility.UrlEncode(m.Groups[1].Value) + "\"");
        }

        public static string GetAppVersion()
        {
            var appVersion = "Version: " + Environment.Current.AppVersion;
            // The build part is added only when a build version exists, as in "Version: X (build
            // Y)".
            var buildVersion = Environment.Current.BuildVersion == null ? "" : " (build " + Environment.Current.BuildVersion + ")";
            return appVersion + buildVersion;
        }

        public static string GetCheckBrokenLinksJs()
        {
            // iOS gets a self-invoking function whose value is the links string, so the script
            // result carries the links back. It returns '' on repeat runs because
            // window.ContentPage already exists.
            if (Device.RuntimePlatform == Device.iOS)
            {
                return
                    " (function() {" +
                    "    if (window.ContentPage) return '';" +
                    "    window.ContentPage = { pageLinks: {}, hrefs: [] };" +
                    "    var arr = document.querySelectorAll('a');" +
                    "    for (var i = 0; i < arr.length; i++) {" +
                    "      var href = arr[i].href;" +
                    "     if (href && href.indexOf('mdict.aspx?h=1&word=') > 0) {" +
                    "        var linkArray = window.ContentPage.pageLinks[href] || [];" +
                    "        linkArray.push(arr[i]);" +
                    "        window.ContentPage.pageLinks[href] = linkArray;" +
                    "      }" +
                    "    }" +
                    "    var hrefs = window.ContentPage.hrefs = [];" +
                    "    for (var k in window.ContentPage.pageLinks) hrefs.push(k);" +
                    "    hrefs = hrefs.filter(function(value, index, self) {" +
                    "      return self.indexOf(value) === index;" +
                    "    });" +
                    "    var linksStr = hrefs.join('|##|');" +
                    "    return linksStr;" +
                    "  })() ";
            }
            // Here the body uses top-level return statements, so the caller must run it inside a
            // function. It reports the links through the Xamarin.checkBrokenLinks bridge and skips
            // the call when there are none. Both variants collect anchors whose href contains the
            // word-link marker, grouped by href, and join the distinct hrefs with '|##|'.
            return
                " if (window.ContentPage) return;" +
                "  window.ContentPage = { pageLinks: {}, hrefs: [] };" +
                "  var arr = document.querySelectorAll('a');" +
                "  for (var i = 0; i < arr.length; i++) {" +
                "    var href = arr[i].href;" +
                "   if (href && href.indexOf('mdict.aspx?h=1&word=') > 0) {" +
                "      var linkArray = window.ContentPage.pageLinks[href] || [];" +
                "      linkArray.push(arr[i]);" +
                "      window.ContentPage.pageLinks[href] = linkArray;" +
                "    }" +
                "  }" +
                "  var hrefs = window.ContentPage.hrefs = [];" +
                "  for (var k in window.ContentPage.pageLinks) hrefs.push(k);" +
                "  hrefs = hrefs.filter(function(value, index, self) {" +
                "    return self.indexOf(value) === index;" +
                "  });" +
                "  var linksStr = hrefs.join('|##|');" +
                "  if (linksStr == '') return;" +
                "  Xamarin.checkBrokenLinks(linksStr); ";
        }

        public static string GetRemoveBrokenLinksJs(string linksIndexes)
        {
            // linksIndexes is a comma-separated list aligned with the stored hrefs order. Any
            // entry other than 1 unwraps every anchor for that href, keeping its inner text.
            // "1,0,1" removes the second href's links. It exits quietly if the collecting script
            // has not run on this page.
            return
                " if (!window.ContentPage || !window.ContentPage.pageLinks) return;" +
                "  var hrefs = window.ContentPage.hrefs;" +
                "  var linksIndexes = '" + linksIndexes + "';" +
                "  var indexesArray = linksIndexes.split(',');" +
                "  for (var i = 0; i < indexesArray.length; i++) {" +
                "    if (indexesArray[i] != 1) {" +
                "      var href = hrefs[i];" +
                "      var linkNodes = window.ContentPage.pageLinks[href];" +
                "      for (var j = 0; j < linkNodes.length; j++) {" +
                "        var linkNode = linkNodes[j];" +
                "        linkNode.outerHTML = linkNode.innerHTML;" +
                "      }" +
                "    }" +
                "  } ";
        }

        public static string GetTranslationWordJsWithCallbackAction(PageInfo currentPage, string action)
        {
            // Single quotes in the word are escaped so it can sit inside a quoted JavaScript
            // string. The other placeholders are substituted as given.
            return TranslationWordJs.Replace("%lang_to%", currentPage.LangTo)
                .Replace("%lang_from%", currentPage.LangFrom)
                .Replace("%word%", currentPage.Word.Replace("'", "\\'"))
                .Replace("%action%", action);
        }

        private static string _translationWordJs;
        public static string TranslationWordJs
        {
            get
            {
                // Loaded from the embedded resource on first use. The IS_IOS token becomes a
                // JavaScript boolean literal for the running platform, and the result is cached.
                if (string.IsNullOrEmpty(_translationWordJs))
                {
                    _translationWordJs = GetTextFileResource("translationWord.js");
                    _translationWordJs = _translationWordJs.Replace("IS_IOS", Device.RuntimePlatform == Device.iOS ? "true" : "false");
                }
                return _translationWordJs;
            }
        }

        private static string _findInPageScript;
        public static string FindInPageScript
        {
            get
            {
                if (string.IsNullOrEmpty(_findInPageScript))
                {
                    _findInPageScript = GetTextFileResource("search.js");
                    // On iOS the match count is returned as the script result. Elsewhere it is
                    // pushed through the Xamarin.findOnPageResult bridge.
                    var findInPageCallback = Device.RuntimePlatform == Device.iOS ? " return tfdSearchResultCount; " : " Xamarin.findOnPageResult(tfdSearchResultCount); ";
                    _findInPageScript = _findInPageScript.Replace("%find_in_page_callback%", findInPageCallback);
                }
                return _findInPageScript;
            }
        }

        public static string GetOpenSearchCode()
        {
            // Android calls the bridge only when it exists as a function. iOS signals by
            // navigating to a custom-scheme URL. Any other platform throws.
            if (Device.RuntimePlatform == Device.Android)
            {
                return " if (Xamarin && typeof Xamarin.openSearch == 'function') Xamarin.openSearch(); ";
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                return " location.href = 'dic://action/openSearch'; ";
            }
            throw new NotImplementedException("Need to implement this platform first!");
        }

        public static string GetDateStringKey(DateTime searchDate)
        {
            // ToString with a format uses the current culture for the month name.
            return searchDate.ToString(HolidayCalendarDateFormat);
        }

        public const string HolidayCalendarDateFormat = "MMMM d, yyyy";

        public static DateTime GetCurrentPageDate(PageInfo currentPage)
        {
            // Missing, homepage, special or wordless pages fall back to the current UTC time.
            if (currentPage == null || currentPage.IsHomepage() || currentPage.IsSpecial || string.IsNullOrEmpty(currentPage.Word))
            {
                return DateTime.UtcNow;
            }
            try
            {
                // A word without a comma gets ", " and the current UTC year appended, so a
                // month-and-day word parses against "MMMM d, yyyy". Words that still do not parse
                // fall back to now.
                var dateString = currentPage.Word.IndexOf(",") == -1 ? currentPage.Word + ", " + DateTime.UtcNow.Year : currentPage.Word;
                var provider = GardariaLocalizer.Culture ?? CultureInfo.InvariantCulture;
                var dateResult = DateTime.TryParseExact(dateString, HolidayCalendarDateFormat, provider, DateTimeStyles.None, out var result) ? result : DateTime.UtcNow;
                return dateResult;
            }
            catch
            {
                return DateTime.UtcNow;
            }
        }

        public static bool IsHolidayCalendar()
        {
            // This and the three flags below are fixed false. As a result the RTL and acronym
            // helpers return empty strings, and the search placeholder comes from the localizer.
            return false;
        }

        public static bool IsChinese()
        {
            return false;
        }

        public static bool IsAcronyms()
        {
            return false;
        }

        public static bool IsRightToLeft()
        {
            return false;
        }

        public static string GetContentRtl()
        {
            return IsRightToLeft() ? " dir=\"rtl\" " : "";
        }

        public static string GetStylesRtl()
        {
            return IsRightToLeft() ? " hr.hmsep{margin:12px 0 16px 0} " : "";
        }

        public static bool IsSpecialPageUrl(string url)
        {
            // Expects a non-null URL, since both checks call Contains on it.
            return IsPronunciationKeyUrl(url) || IsViewerUrl(url);
        }

        private static bool IsPronunciationKeyUrl(string url)
        {
            return url.Contains("www.lexicon.example/_/pk_ipa.htm");
        }

        private static bool IsViewerUrl(string url)
        {
            return url.Contains("/_/viewer-app.aspx");
        }

        public static bool IsOpeningSpecialPage(string url)
        {
            // A special page counts as opening only when its URL also carries the opening marker
            // query parameter.
            return IsSpecialPageUrl(url) && url.Contains("GardariaOpeningSpecialPage=1");
        }

        public static string GetAcronymStyles()
        {
            if (!IsAcronyms())
            {
                return "";
            }
            var css = "";
            css += " tbody tr:nth-child(even) {background-color:#E5EDF7} tr.odd {background-color:#FFF !important;} " +
                   "tr.even {background-color:#E5EDF7 !important;}  " +
                   "td,th {border-top:1px solid #bbb;text-align:left;padding-left:3px;padding-right:2px}  " +
                   "table {border-bottom:1px solid #C5C5C5}  " +
                   "th {background-color:#CFDFF3;text-align:center}  " +
                   "span.InactiveLink {background-color:#CFDFF3;border:1px dotted #94A3FF !important;} ";
            return css;
        }

        public static string GetOfflineCopyright()
        {
            var copyright = "<strong style='margin-top:25px'>Copyright © 2003-%year% <a href='http://www.publisher.example'>Gardaria, Inc</a></strong>";
            // The upper year is filled from the device's local clock at call time.
            return copyright.Replace("%year%", DateTime.Now.Year.ToString());
        }

        public static string GetSearchBarPlaceholder()
        {
            return IsAcronyms() ? "Enter acronym..." : GardariaLocalizer.GetString("SearchBarPlaceholder");
        }

        /// <summary>
        /// An async void method cannot be awaited, so the caller regains control before the user
        /// answers. The callback runs only after a "yes" and after the recent list has been cleared
        /// and saved to file.
        /// </summary>
        public static async void ConfirmAndClearRecent(ContentPage page, Action callback)
        {
            if (await page.DisplayAlert(string.Empty, AppResources.ClearAllRecentPagesPrompt, AppResources.Yes, AppResources.No))
            {
                var app = (App)Application.Current;
                app.Recent.Clear();
                app.Recent.SaveToFile();
                callback();
            }
        }
    }
}
