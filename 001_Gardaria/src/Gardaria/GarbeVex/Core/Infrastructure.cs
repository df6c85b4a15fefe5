using System;
using System.Globalization;
using Gardaria.Core.Purchases;

namespace Gardaria.Core
{
    /// <summary>
    /// The platform services the shared code reaches; the platform sets them at start.
    /// </summary>
    public static partial class Infrastructure
    {
        public static ISharer Sharer { get; set; }
        public static IInAppPurchases Purchasing { get; set; }
        public static AdManager AdManager { get; set; }
        public static SoundManager SoundManager { get; set; }

        /// <summary>
        /// True while the app shows offline content (no connection or stay offline chosen).
        /// </summary>
        public static bool IsWorkingOffline { get; set; }

        public static event EventHandler AdStateUpdated;
        public static event EventHandler AppStarted;
        public static event EventHandler AppStopped;

        public static void OnAdStateUpdated()
        {
            AdStateUpdated?.Invoke(null, EventArgs.Empty);
        }

        public static void OnAppStarted()
        {
            AppStarted?.Invoke(null, EventArgs.Empty);
        }

        public static void OnAppStopped()
        {
            AppStopped?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Told of each page the app opens; nothing here needs it yet.
        /// </summary>
        public static void OnPageOpened()
        {
        }

        /// <summary>
        /// Key-value settings that last between starts, kept by the backend the platform sets.
        /// Values are stored as invariant text; a value that does not read back as T gives the
        /// default.
        /// </summary>
        public static class Storage
        {
            public static IStorageBackend Backend { get; set; }

            static IStorageBackend Store => Backend ?? throw new InvalidOperationException("Storage has no backend; the platform sets Infrastructure.Storage.Backend at start.");

            public static T Get<T>(string key, T defaultValue)
            {
                var text = Store.Get(key);
                if (text == null)
                    return defaultValue;
                try
                {
                    return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
            }

            public static void Put<T>(string key, T value)
            {
                Store.Put(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            }

            public static DateTime GetDateTime(string key, DateTime defaultValue)
            {
                return long.TryParse(Store.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var binary)
                    ? DateTime.FromBinary(binary) : defaultValue;
            }

            public static void PutDateTime(string key, DateTime value)
            {
                Put(key, value.ToBinary());
            }
        }
    }

    /// <summary>
    /// Where Storage keeps its values (SharedPreferences on Android); Get gives null for a key
    /// never put.
    /// </summary>
    public interface IStorageBackend
    {
        string Get(string key);
        void Put(string key, string value);
    }

    /// <summary>
    /// Hands text, the store page and mail to the platform's own apps.
    /// </summary>
    public interface ISharer
    {
        void Share(string text, string title);
        /// <summary>
        /// Opens the store page of the app with the given id; null means this app.
        /// </summary>
        void OpenAppInStore(string appId);
        void OpenRecommendedAppsInStore();
        void SendEmail(string to, string subject, string message, string title);
    }

    public abstract class AdManager
    {
        public abstract void RequestFullScreenAd();

        /// <summary>
        /// True only when an ad was really shown.
        /// </summary>
        public abstract bool ShowFullScreenAd();
    }

    public abstract class SoundManager
    {
        public abstract void Play(string url);
    }
}
