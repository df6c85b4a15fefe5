using System;
using static Gardaria.Core.Infrastructure;

namespace Gardaria.Core
{
    /// <summary>
    /// What the running platform tells the app about itself; the platform sets Current at start.
    /// </summary>
    public abstract class Environment
    {
        private ApplicationSettings _applicationSettings;
        private DateTime _lastActivity;

        public static Environment Current { get; set; }

        /// <summary>
        /// Address that local pages are loaded under; links starting with it stay in the app.
        /// </summary>
        public abstract string BaseUrl { get; }

        public string AppName { get; protected set; }
        public string AppVersion { get; protected set; }
        public int AppVersionCode { get; protected set; }
        public string PackageName { get; protected set; }
        public string AppMarketName { get; protected set; }
        public string DeviceAndPlatform { get; protected set; }
        public string DeviceName { get; protected set; }
        public string OsVersion { get; protected set; }
        public bool IsKitKatOrAbove { get; protected set; }
        public string RemoveAdsSku { get; protected set; }
        public int ScreenWidth { get; protected set; }
        public int ScreenHeight { get; protected set; }
        public DateTime FirstStart { get; protected set; }

        protected abstract string GetCurrentLanguage();

        /// <summary>
        /// Appended to the web view's own agent and sent with web requests; it changes when ads are
        /// removed, which is why the web view renews it on Infrastructure.AdStateUpdated.
        /// </summary>
        public string UserAgent =>
            $" {AppName}/{AppVersion} ({DeviceAndPlatform}; {OsVersion}; {DeviceName}; {GetCurrentLanguage()})" +
            (ApplicationSettings.IsRemoveAdsBought ? " NoAds" : "");

        public ApplicationSettings ApplicationSettings
        {
            get
            {
                if (_applicationSettings == null)
                {
                    var defaults = new ApplicationSettings();
                    _applicationSettings = new ApplicationSettings
                    {
                        StayOffline = Storage.Get("Settings.StayOffline", defaults.StayOffline),
                        FontSize = Storage.Get("Settings.FontSize", defaults.FontSize),
                        IsRemoveAdsBought = Storage.Get("Settings.IsRemoveAdsBought", defaults.IsRemoveAdsBought),
                        RateStatus = (RateStatus)Storage.Get("Settings.RateStatus", (int)defaults.RateStatus)
                    };
                }
                return _applicationSettings;
            }
        }

        public void SaveApplicationSettings()
        {
            var settings = ApplicationSettings;
            Storage.Put("Settings.StayOffline", settings.StayOffline);
            Storage.Put("Settings.FontSize", settings.FontSize);
            Storage.Put("Settings.IsRemoveAdsBought", settings.IsRemoveAdsBought);
            Storage.Put("Settings.RateStatus", (int)settings.RateStatus);
        }

        public void SetLastActivity()
        {
            _lastActivity = DateTime.UtcNow;
        }
    }
}
