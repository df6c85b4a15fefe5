/*
 * Build constants for the Android app: the package name used in page URIs, ad unit ids, the
 * purchase SKU and deep-link parts.
 */
namespace Gardaria.GarbeVex.Droid.AutoBuild
{
    public static class AndroidAppConfig
    {
        public const string AndroidPackageName = "com.gardaria.dictionary.medical";
        public const string AndroidBottomAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
        public const string AndroidFullScreenAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        public const string RemoveAdsSku = "remove_ads";

        public const string DeepLinkAppScheme = "";
        public const string DeepLinkWebScheme = "";
        public const string DeepLinkWebHost = "";
    }
}
