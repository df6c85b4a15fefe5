/*
 * Builds the Play Store page address for this app from its package name.
 */
using Gardaria.Core;
using Gardaria.GarbeVex.Utils;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class MarketLink_Android : IMarketLink {
        public string GetAppInAppStoreLink() {
            return $"https://play.google.com/store/apps/details?id={Environment.Current.PackageName}";
        }
    }
}
