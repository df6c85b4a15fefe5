// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res of Mono.Android: contexts, intents, preferences kept in a file, the clipboard, packages and assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.Views.InputMethods;
using AndroidStandIn;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";

        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();
        private static readonly Dictionary<string, SharedPreferences> Preferences = new Dictionary<string, SharedPreferences>();

        public Context ApplicationContext => Device.Application;
        public string PackageName => PackageManager.Manifest.PackageName;
        public PackageManager PackageManager => new PackageManager();
        public AssetManager Assets => new AssetManager();
        public Resources Resources => Resources.System;

        public Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        ConnectivityService => new ConnectivityManager(),
                        ClipboardService => new ClipboardManager(),
                        InputMethodService => new InputMethodManager(),
                        _ => null
                    };
                    Services[name] = service;
                }
                return service;
            }
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            var file = Path.Combine(Device.DataDir, "shared_prefs", name + ".xml");
            lock (Preferences)
            {
                if (!Preferences.TryGetValue(file, out var preferences))
                    Preferences[file] = preferences = new SharedPreferences(file);
                return preferences;
            }
        }

        /// <summary>
        /// A new start of the app reads its preferences from its files again.
        /// </summary>
        internal static void ForgetPreferences()
        {
            lock (Preferences)
                Preferences.Clear();
        }

        public virtual void StartActivity(Intent intent) => Device.StartActivity(intent);
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// This stub ignores the context, and Action stays null. Only the type is kept, standing
        /// for the component that Android's Intent would set from the context's package and the
        /// class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public Type ComponentType { get; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        /// <summary>
        /// This stub drops the flags and returns the intent unchanged, unlike Android, which adds
        /// them to the intent's flags.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, Intent value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public override string ToString()
        {
            var parts = new List<string> { Action ?? ComponentType?.FullName };
            if (Data != null)
                parts.Add(Data.ToString());
            if (Type != null)
                parts.Add(Type);
            foreach (var extra in Extras)
            {
                var value = extra.Value?.ToString();
                parts.Add(extra.Key.Replace("android.intent.extra.", "") + "=" + (extra.Value is Intent ? "[" + value + "]" : "\"" + value + "\""));
            }
            return string.Join(" ", parts);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public partial interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public partial interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public partial interface IDialogInterfaceOnShowListener
    {
        void OnShow(IDialogInterface dialog);
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public partial interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        long GetLong(string key, long defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public partial interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
        void Apply();
    }

    /// <summary>
    /// Values kept in an XML file in the app's shared_prefs folder, as Android keeps them.
    /// </summary>
    public partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string _file;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public SharedPreferences(string file)
        {
            _file = file;
            if (!File.Exists(file))
                return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                var name = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                _values[name] = e.Name.LocalName switch
                {
                    "long" => long.Parse(value, CultureInfo.InvariantCulture),
                    "boolean" => bool.Parse(value),
                    _ => e.Value
                };
            }
        }

        public bool Contains(string key)
        {
            lock (_values)
                return _values.ContainsKey(key);
        }

        private T Get<T>(string key, T defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var v) ? (T)v : defValue;
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Write()
        {
            var root = new XElement("map");
            foreach (var pair in _values)
            {
                switch (pair.Value)
                {
                    case string s:
                        root.Add(new XElement("string", new XAttribute("name", pair.Key), s));
                        break;
                    case bool b:
                        root.Add(new XElement("boolean", new XAttribute("name", pair.Key), new XAttribute("value", b ? "true" : "false")));
                        break;
                    default:
                        root.Add(new XElement("long", new XAttribute("name", pair.Key), new XAttribute("value", Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
                        break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XDocument(root).Save(_file);
        }

        private class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _owner;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

            public Editor(SharedPreferences owner)
            {
                _owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public bool Commit()
            {
                lock (_owner._values)
                {
                    foreach (var change in _changes)
                    {
                        if (change.Value == null)
                            _owner._values.Remove(change.Key);
                        else
                            _owner._values[change.Key] = change.Value;
                    }
                    _owner.Write();
                }
                // This stub always reports true, unlike Android, which returns false when the
                // write fails; here a failed write throws out of Commit instead.
                return true;
            }

            /// <summary>
            /// This stub writes the file at once on the calling thread, unlike Android, which
            /// updates memory at once and writes the file in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }

    public partial class ClipData : Java.Lang.Object
    {
        private ClipData(string text)
        {
            Text = text;
        }

        public string Text { get; }

        /// <summary>
        /// This stub drops the label, unlike Android, which keeps it in the clip's description.
        /// </summary>
        public static ClipData NewPlainText(string label, string text) => new ClipData(text);
    }

    public partial class ClipboardManager : Java.Lang.Object
    {
        private ClipData _clip;

        public ClipData PrimaryClip
        {
            get => _clip;
            set
            {
                _clip = value;
                Device.Notices.Add("copied to the clipboard: " + value?.Text);
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        SingleTask = 2
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long FirstInstallTime { get; set; }
    }

    /// <summary>
    /// Answers from the app's AndroidManifest.xml, embedded in the app assembly; the install time is when the
    /// app's data folder was made.
    /// </summary>
    public partial class PackageManager : Java.Lang.Object
    {
        private static PackageInfo _manifest;
        private static Assembly _manifestOf;

        internal static PackageInfo Manifest
        {
            get
            {
                if (_manifestOf != Device.AppAssembly)
                {
                    var assembly = Device.AppAssembly;
                    var name = assembly.GetManifestResourceNames().First(n => n.EndsWith("AndroidManifest.xml", StringComparison.Ordinal));
                    XNamespace android = "http://schemas.android.com/apk/res/android";
                    using (var stream = assembly.GetManifestResourceStream(name))
                    {
                        var root = XDocument.Load(stream).Root;
                        _manifest = new PackageInfo
                        {
                            PackageName = (string)root.Attribute("package"),
                            VersionName = (string)root.Attribute(android + "versionName"),
                            VersionCode = (int?)root.Attribute(android + "versionCode") ?? 0
                        };
                    }
                    _manifestOf = assembly;
                }
                return _manifest;
            }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Only the app's own package is known here, and the flags are ignored. Any other name
            // throws, where Android would also answer for other installed packages.
            if (packageName != Manifest.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                PackageName = Manifest.PackageName,
                VersionName = Manifest.VersionName,
                VersionCode = Manifest.VersionCode,
                FirstInstallTime = new DateTimeOffset(Directory.GetCreationTimeUtc(Device.DataDir)).ToUnixTimeMilliseconds()
            };
        }

        public partial class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's Assets folder, copied beside the app as Assets/&lt;app assembly name&gt;/.
    /// </summary>
    public partial class AssetManager : Java.Lang.Object
    {
        internal static string Root => Path.Combine(Path.GetDirectoryName(Device.AppAssembly.Location), "Assets", Device.AppAssembly.GetName().Name);

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Root, fileName));
    }

    public partial class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        /// <summary>
        /// "package:type/name" or name with type and package; the platform's ids come from the stand-in, the app's
        /// from its Resource class.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var package = defPackage;
            var colon = name.IndexOf(':');
            if (colon >= 0)
            {
                package = name.Substring(0, colon);
                name = name.Substring(colon + 1);
            }
            var slash = name.IndexOf('/');
            if (slash >= 0)
            {
                defType = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            if (package == "android")
                return ResourceTable.PlatformIds.TryGetValue(defType + "/" + name, out var id) ? id : 0;
            return ResourceTable.IdOf(defType, name);
        }

        public string GetString(int id) => ResourceTable.GetString(id);
    }
}

namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These sizes are fixed in this stub, unlike Android, which reports the device's actual
        /// display.
        /// </summary>
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3f;
    }
}
