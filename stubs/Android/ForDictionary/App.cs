// Stand-in for the members of Android.App, Android.Content, Android.OS, Android.Database, Android.Speech.Tts and
// Java (Mono.Android) that the native dictionary app calls beside the shared stand-in: window features, services,
// the backup manager, handlers, cursors, text to speech (it says on the device what it would speak), the
// framework's resource ids, colours and drawables of the app's resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace AndroidStandIn
{
    public static partial class Device
    {
        /// <summary>
        /// The services running for the app: started once, then each start is another command.
        /// </summary>
        public static readonly List<Android.App.Service> Services = new List<Android.App.Service>();

        public static void StartService(Intent intent)
        {
            Services.RemoveAll(s => s.Application != Application);
            var service = Services.FirstOrDefault(s => s.GetType() == intent.ComponentType);
            if (service == null)
            {
                service = (Android.App.Service)Activator.CreateInstance(intent.ComponentType);
                service.Application = Application;
                Services.Add(service);
                service.OnCreate();
            }
            service.OnStartCommand(intent, Android.App.StartCommandFlags.None, Services.Count);
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
        }

        public string[] Categories { get; set; }
    }

    public enum StartCommandResult
    {
        Sticky = 1
    }

    [Flags]
    public enum StartCommandFlags
    {
        None = 0
    }

    public partial class Activity
    {
        public ScreenOrientation RequestedOrientation { get; set; }
        public IWindowManager WindowManager { get; } = new DefaultWindowManager();

        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void StartManagingCursor(ICursor c)
        {
        }

        public ISharedPreferences GetPreferences(FileCreationMode mode) => GetSharedPreferences(GetType().Name, mode);

        private class DefaultWindowManager : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }

    /// <summary>
    /// A service of the app: the device creates it on its first start and hands it each start command.
    /// </summary>
    public abstract partial class Service : Context
    {
        internal Application Application { get; set; }

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);
    }

    public partial class AlertDialog
    {
        public partial class Builder
        {
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) =>
                AddButton(textId == Android.Resource.String.Ok ? "OK" : _dialog.Context.Resources.GetString(textId), (int)DialogButtonType.Neutral, handler);
        }
    }
}

namespace Android.App.Backup
{
    /// <summary>
    /// No backup service on the stand-in: the app's data stays on the device.
    /// </summary>
    public partial class BackupManager : Java.Lang.Object
    {
        public BackupManager(Context context)
        {
        }
    }
}

namespace Android.Content
{
    public partial class Context
    {
        public void StartService(Intent service) => Device.StartService(service);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        User = 2
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        public string GetText(int id) => GetString(id);

        /// <summary>
        /// Colours are not shown on the stand-in's screen: a colour of the app's resources holds no value.
        /// </summary>
        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color();

        /// <summary>
        /// Drawables are images, which the stand-in's screen does not show.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable();
    }
}

namespace Android.OS
{
    public partial interface IBinder
    {
    }

    /// <summary>
    /// Posts work to the main thread's queue.
    /// </summary>
    public partial class Handler : Java.Lang.Object
    {
        public bool Post(Action action)
        {
            MainThread.Post(action);
            return true;
        }
    }
}

namespace Android.Database
{
    public partial interface ICursor
    {
        bool Requery();
        int GetColumnIndexOrThrow(string columnName);
        bool MoveToNext();
        string GetString(int columnIndex);
        void Close();
    }

    /// <summary>
    /// A cursor over rows kept in memory.
    /// </summary>
    public partial class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] _columns;
        private readonly List<object[]> _rows = new List<object[]>();
        private int _position = -1;

        public MatrixCursor(string[] columnNames)
        {
            _columns = columnNames;
        }

        public void AddRow(object[] columnValues) => _rows.Add(columnValues);

        public bool Requery()
        {
            _position = -1;
            return true;
        }

        public int GetColumnIndexOrThrow(string columnName)
        {
            var index = Array.IndexOf(_columns, columnName);
            return index >= 0 ? index : throw new ArgumentException("column '" + columnName + "' does not exist");
        }

        public bool MoveToNext() => ++_position < _rows.Count;

        public string GetString(int columnIndex) => _rows[_position][columnIndex]?.ToString();

        public void Close()
        {
        }
    }
}

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Success = 0,
        Error = -1
    }

    public enum LanguageAvailableResult
    {
        Available = 0,
        NotSupported = -2
    }

    public enum QueueMode
    {
        Flush = 0
    }

    /// <summary>
    /// A speech engine with no speaker: it is ready on the main thread's next turn, knows the languages this machine
    /// has a culture for, and tells the device what it speaks.
    /// </summary>
    public partial class TextToSpeech : Java.Lang.Object
    {
        private Java.Util.Locale _language = Java.Util.Locale.Default;
        private bool _shutdown;

        public TextToSpeech(Context context, IOnInitListener listener)
        {
            MainThread.Post(() => listener.OnInit(OperationResult.Success));
        }

        public LanguageAvailableResult IsLanguageAvailable(Java.Util.Locale loc)
        {
            try
            {
                return CultureInfo.GetCultureInfo(loc.Language, true).TwoLetterISOLanguageName == loc.Language ? LanguageAvailableResult.Available : LanguageAvailableResult.NotSupported;
            }
            catch (CultureNotFoundException)
            {
                return LanguageAvailableResult.NotSupported;
            }
        }

        public LanguageAvailableResult SetLanguage(Java.Util.Locale loc)
        {
            var result = IsLanguageAvailable(loc);
            if (result == LanguageAvailableResult.Available)
                _language = loc;
            return result;
        }

        public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
        {
            if (_shutdown)
                return OperationResult.Error;
            Device.Notices.Add("speaks (" + _language.Language + "): " + text);
            return OperationResult.Success;
        }

        public void Shutdown() => _shutdown = true;

        public partial interface IOnInitListener
        {
            void OnInit(OperationResult status);
        }
    }
}

namespace Android.Preferences
{
    // Only the namespace is imported by the app; this type keeps it present.
    public static partial class PreferenceManager
    {
    }
}

namespace Android.Runtime
{
    public static partial class ResourceIdManager
    {
        /// <summary>
        /// The app's Resource ids are final on the stand-in: nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    /// <summary>
    /// The framework's own resource ids (android.R) that the app passes on.
    /// </summary>
    public partial class Resource
    {
        public partial class Attribute
        {
            public const int ProgressBarStyleInverse = 16843399;
        }

        public partial class Color
        {
            public const int Transparent = 17170445;
        }

        public partial class String
        {
            public const int Ok = 17039370;
        }

        public partial class Style
        {
            public const int TextAppearanceMedium = 16973892;
        }
    }
}

namespace Java.Lang
{
    public partial class Object
    {
        private object _boxed;

        public static implicit operator Object(int value) => new Object { _boxed = value };

        public static explicit operator int(Object value) => (int)value._boxed;
    }
}

namespace Java.Util
{
    public partial class Locale
    {
        public string Language => _name.Split('_')[0];

        public static Locale ForLanguageTag(string languageTag) => new Locale(languageTag.Replace('-', '_'));
    }
}
