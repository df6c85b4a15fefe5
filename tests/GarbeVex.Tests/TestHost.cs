// The platform a test runs the shared library on: Xamarin.Forms platform services, the storage backend, the
// environment, the Android head's diacritics removal and an index database made in a temporary folder; for the app's
// view models also the network, the store link, a sharer, a billing that answers unpaid, an ad manager and the answers
// to dialogs.
using System.Reflection;
using Gardaria.Core;
using Gardaria.GarbeVex.DB;
using Gardaria.GarbeVex.Utils;
using SQLite;
using Xamarin.Forms;
using Gardaria.Core.Purchases;
using Gardaria.GarbeVex;
using Gardaria.GarbeVex.Modes;
using Gardaria.GarbeVex.Droid.Platform;
using Xamarin.Forms.Internals;

// The app, its storage and settings are one per process, so the tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GarbeVex.Tests
{
    /// <summary>
    /// Every member is static and shared by all test classes. Start sets up the process-wide parts
    /// once, and StartApp resets the per-app parts for each test.
    /// </summary>
    static class TestHost
    {
        /// <summary>
        /// Serves both as the lock for Start and as the subscriber object for the two
        /// MessagingCenter subscriptions.
        /// </summary>
        static readonly object Gate = new object();
        /// <summary>
        /// Set only after all setup finishes inside the lock. A throw part way leaves it false, so
        /// the next Start runs every step again.
        /// </summary>
        static bool _started;

        /// <summary>
        /// Set once per process; TempDb opens this file on every connection.
        /// </summary>
        public static string DbPath { get; private set; }

        /// <summary>
        /// Index words of the test database; all share the one Word row that none of these tests reads.
        /// </summary>
        public static readonly string[] Words = { "act", "cat", "café", "mastitis", "mastiff", "mastoid", "udder", "horse", "puppy", "box", "graze", "lick",
            "clip", "cattleman", "large" };

        /// <summary>
        /// What the app handed to the sharer, store and mail, in order.
        /// </summary>
        public static readonly List<string> Sent = new List<string>();
        /// <summary>
        /// The message of each alert in the order shown; StartApp clears it.
        /// </summary>
        public static readonly List<string> Alerts = new List<string>();
        /// <summary>
        /// The answer every alert returns. A test sets it before the command that asks.
        /// </summary>
        public static bool AlertAnswer;
        /// <summary>
        /// The button text every action sheet returns, chosen the same way.
        /// </summary>
        public static string SheetAnswer;
        /// <summary>
        /// Counts calls to the fake ad manager's ShowFullScreenAd; StartApp sets it back to zero.
        /// </summary>
        public static int AdsShown;

        public static void Start()
        {
            lock (Gate)
            {
                // Any later call returns at once, so the database and registrations are made once
                // per process.
                if (_started)
                    return;
                Device.PlatformServices = new Services();
                Infrastructure.Storage.Backend = new MemoryStorage();
                Gardaria.Core.Environment.Current = new TestEnvironment();
                // The Android head's real utilities are registered, so the app's diacritics
                // removal matches the index built below.
                DependencyService.Register<IPlatformUtils, PlatformUtils_Android>();
                DependencyService.Register<ISqLite, TempDb>();
                DependencyService.Register<ISystemResourcesProvider, Resources>();
                DependencyService.Register<INetworkConnectionChecker, Network>();
                DependencyService.Register<IMarketLink, Market>();
                Infrastructure.Sharer = new Sharer();
                Infrastructure.Purchasing = new Unpaid();
                Infrastructure.AdManager = new Ads();
                // The alert is answered within the same call, so a command that awaits a dialog
                // has finished by the time Execute returns to the test.
                MessagingCenter.Subscribe<Page, AlertArguments>(Gate, Page.AlertSignalName, (page, alert) =>
                {
                    Alerts.Add(alert.Message);
                    alert.SetResult(AlertAnswer);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Gate, Page.ActionSheetSignalName, (page, sheet) => sheet.SetResult(SheetAnswer));

                // A new folder for each process keeps runs apart. The "N" format gives 32 hex
                // digits with no dashes.
                DbPath = Path.Combine(Path.GetTempPath(), "garbevex-tests-" + Guid.NewGuid().ToString("N"), "Dict.db3");
                Directory.CreateDirectory(Path.GetDirectoryName(DbPath));
                using (var db = new SQLiteConnection(DbPath))
                {
                    // Word is the key and Id the row number. WordA holds the diacritics-free form,
                    // and every row is a head word with zero in Tabs.
                    db.Execute("CREATE TABLE GlobalIndex (Word TEXT PRIMARY KEY, Id INTEGER, WordA TEXT, IsHeadWord INTEGER, Tabs INTEGER)");
                    db.Execute("CREATE TABLE Word (Txt TEXT)");
                    // WordA comes from the same RemoveDiacritics call the app uses, so "café" is
                    // indexed under its stripped form too.
                    for (int i = 0; i < Words.Length; i++)
                        db.Execute("INSERT INTO GlobalIndex VALUES (?, ?, ?, 1, 0)", Words[i], i + 1, new PlatformUtils_Android().RemoveDiacritics(Words[i]));
                }
                _started = true;
            }
        }

        /// <summary>
        /// A new app on a new device: empty storage, default settings, nothing sent yet.
        /// </summary>
        public static App StartApp()
        {
            // Start comes first so the shared host exists. A new backend and environment then drop
            // any settings and lists an earlier test left behind.
            Start();
            Infrastructure.Storage.Backend = new MemoryStorage();
            Gardaria.Core.Environment.Current = new TestEnvironment();
            Sent.Clear();
            Alerts.Clear();
            AdsShown = 0;
            // Outside the test's context: the app's five-second wait before asking the store is not the test's.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            var app = new App();
            // The test's context is put back right after the constructor, so only the App
            // constructor runs without it.
            SynchronizationContext.SetSynchronizationContext(context);
            // Shown on the screen: a page's dialogs reach the platform only then.
            app.MainContentPage.IsPlatformEnabled = true;
            return app;
        }

        class Resources : ISystemResourcesProvider
        {
            /// <summary>
            /// An empty dictionary lets system resources resolve with no device present.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Network : INetworkConnectionChecker
        {
            /// <summary>
            /// Always reports a connection.
            /// </summary>
            public bool IsNetworkConnected() => true;
        }

        class Market : IMarketLink
        {
            /// <summary>
            /// A fixed link, which the shared text in the settings test contains.
            /// </summary>
            public string GetAppInAppStoreLink() => "store://this-app";
        }

        class Sharer : ISharer
        {
            /// <summary>
            /// Each record starts with its kind, so one list keeps all four channels in order. Only
            /// the address and subject of a mail are kept.
            /// </summary>
            public void Share(string text, string title) => Sent.Add("share: " + text);
            public void OpenAppInStore(string appId) => Sent.Add("store: " + appId);
            public void OpenRecommendedAppsInStore() => Sent.Add("recommended apps");
            public void SendEmail(string to, string subject, string message, string title) => Sent.Add("mail: " + to + ": " + subject);
        }

        class Unpaid : IInAppPurchases
        {
            /// <summary>
            /// Buy and restore complete at once with false, and the list of purchases is empty. As
            /// a result, "remove ads" is never bought and restore ends in failure.
            /// </summary>
            public void BuyProduct(string sku, Action<bool> onComplete, Action<string> onError = null) => onComplete(false);
            public void GetPurchasedProducts(Action<IList<string>> onComplete, Action<string> onError = null) => onComplete(new List<string>());
            public void RestoreProduct(string sku, Action<bool> onComplete, Action<string> onError = null) => onComplete(false);
            public void Connect() { }
            public void Disconnect() { }
        }

        class Ads : AdManager
        {
            public override void RequestFullScreenAd() { }

            public override bool ShowFullScreenAd()
            {
                // Every request is counted and reported as shown.
                AdsShown++;
                return true;
            }
        }

        class TempDb : ISqLite
        {
            /// <summary>
            /// Each call opens a new read-only connection to the temporary index.
            /// </summary>
            public SQLiteConnection GetConnection() => new SQLiteConnection(DbPath, SQLiteOpenFlags.ReadOnly);
        }

        class MemoryStorage : IStorageBackend
        {
            readonly Dictionary<string, string> _values = new Dictionary<string, string>();
            /// <summary>
            /// An unknown key gives null. The lock guards the dictionary if it is called from more
            /// than one thread.
            /// </summary>
            public string Get(string key) { lock (_values) return _values.TryGetValue(key, out var v) ? v : null; }
            public void Put(string key, string value) { lock (_values) _values[key] = value; }
        }

        class TestEnvironment : Gardaria.Core.Environment
        {
            /// <summary>
            /// LookupTests builds its page and action addresses from this base.
            /// </summary>
            public override string BaseUrl => "file:///android_asset/";
            /// <summary>
            /// Fixes the language to English.
            /// </summary>
            protected override string GetCurrentLanguage() => "en";
        }

        class Services : IPlatformServices
        {
            /// <summary>
            /// Together with BeginInvokeOnMainThread running the action at once, main-thread work
            /// happens in the test's own call.
            /// </summary>
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => action();
            /// <summary>
            /// Services these tests do not use throw NotSupportedException when called.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            /// <summary>
            /// string.GetHashCode is randomized per process on .NET Core, so these hashes differ
            /// between runs; GetMD5Hash returns the same value and computes no MD5.
            /// </summary>
            public string GetHash(string input) => input.GetHashCode().ToString();
            public string GetMD5Hash(string input) => GetHash(input);
            /// <summary>
            /// Every named size maps to 14.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }
    }
}
