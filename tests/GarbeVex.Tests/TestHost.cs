// The platform a test runs the shared library on: Xamarin.Forms platform services, the storage backend, the
// environment, diacritics removal and an index database made in a temporary folder.
using System.Globalization;
using System.Reflection;
using System.Text;
using Gardaria.Core;
using Gardaria.GarbeVex.DB;
using Gardaria.GarbeVex.Utils;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarbeVex.Tests
{
    static class TestHost
    {
        static readonly object Gate = new object();
        static bool _started;

        public static string DbPath { get; private set; }

        /// <summary>
        /// Index words of the test database; all share the one Word row that none of these tests reads.
        /// </summary>
        public static readonly string[] Words = { "act", "cast", "cat", "coat", "cut", "café", "mastitis", "mastiff", "mastoid", "udder", "horse", "seahorse", "horseshoe" };

        public static void Start()
        {
            lock (Gate)
            {
                if (_started)
                    return;
                Device.PlatformServices = new Services();
                Infrastructure.Storage.Backend = new MemoryStorage();
                Gardaria.Core.Environment.Current = new TestEnvironment();
                DependencyService.Register<IPlatformUtils, Diacritics>();
                DependencyService.Register<ISqLite, TempDb>();

                DbPath = Path.Combine(Path.GetTempPath(), "garbevex-tests-" + Guid.NewGuid().ToString("N"), "Dict.db3");
                Directory.CreateDirectory(Path.GetDirectoryName(DbPath));
                using (var db = new SQLiteConnection(DbPath))
                {
                    db.Execute("CREATE TABLE GlobalIndex (Word TEXT PRIMARY KEY, Id INTEGER, WordA TEXT, IsHeadWord INTEGER, Tabs INTEGER)");
                    db.Execute("CREATE TABLE Word (Txt TEXT)");
                    for (int i = 0; i < Words.Length; i++)
                        db.Execute("INSERT INTO GlobalIndex VALUES (?, ?, ?, 1, 0)", Words[i], i + 1, new Diacritics().RemoveDiacritics(Words[i]));
                }
                _started = true;
            }
        }

        class TempDb : ISqLite
        {
            public SQLiteConnection GetConnection() => new SQLiteConnection(DbPath, SQLiteOpenFlags.ReadOnly);
        }

        class Diacritics : IPlatformUtils
        {
            public string RemoveDiacritics(string text) =>
                new string(text.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        }

        class MemoryStorage : IStorageBackend
        {
            readonly Dictionary<string, string> _values = new Dictionary<string, string>();
            public string Get(string key) { lock (_values) return _values.TryGetValue(key, out var v) ? v : null; }
            public void Put(string key, string value) { lock (_values) _values[key] = value; }
        }

        class TestEnvironment : Gardaria.Core.Environment
        {
            public override string BaseUrl => "file:///android_asset/";
            protected override string GetCurrentLanguage() => "en";
        }

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input.GetHashCode().ToString();
            public string GetMD5Hash(string input) => GetHash(input);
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
