/*
 * Compile-time constants shared across the dictionary app: page-view thresholds, an hour interval,
 * URL fragments, a payload string and font-size bounds, plus the SearchMode enumeration of search
 * kinds.
 */
using System.Collections.Generic;

namespace Gardaria.Dictionary.Common
{
    public static class Consts
    {
        public const int RateUsFirstAppearAfterPagesViewed = 4;
        public const int RateUsRemindAfterPagesViewed = 30;
        public const int FullScreenAdAfterPagesViewed = 3;
        public const int FullScreenAdHoursInterval = 2;
        public const string PronunciationKeyUrl = "www.dictionary-site.example/_/pk_ipa.htm";
        public const string ViewerUrlPart = "/_/viewer-app.aspx";
        public const string SpecialOpeningPagePayload = "GardariaOpeningSpecialPage=1";
        /// <summary>
        /// FontSizeDefault of 16 lies inside the 12 to 24 range set by FontSizeMin and FontSizeMax.
        /// </summary>
        public const int FontSizeMin = 12;
        public const int FontSizeMax = 24;
        public const int FontSizeDefault = 16;
        public const string AppsFromGardariaIOSLink = "itms-apps://itunes.apple.com/developer/idYOUR_DEVELOPER_ID";
        public const string AndroidDeepLinkHost = "go";
        public const string TfdSiteUrl = "http://www.dictionary-site.example";
    }

    /// <summary>
    /// Byte-backed, so the values run from 0 for Regular through 5 for InPage in declaration order.
    /// </summary>
    public enum SearchMode : byte
    {
        Regular,
        StartWith,
        EndWith,
        Contain,
        Wildcard,
        InPage,
    }
}
