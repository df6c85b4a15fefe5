// Stand-in for Android.OS, Android.Net, Android.Graphics and Android.Media of Mono.Android: build facts, bundles, the process, URIs, connectivity, colours, the media player.
using System;
using System.Net.NetworkInformation;
using Android.Runtime;
using AndroidStandIn;

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        IceCreamSandwich = 14,
        Kitkat = 19,
        Q = 29
    }

    public static partial class Build
    {
        public static string Model => "Android stand-in";

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
        }
    }

    public static partial class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>
        /// Ends the app on the device; the launcher's own process goes on.
        /// </summary>
        public static void KillProcess(int pid) => Device.Stop();
    }
}

namespace Android.Net
{
    public abstract partial class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        private class StringUri : Uri
        {
            private readonly string _value;

            public StringUri(string value)
            {
                _value = value;
            }

            public override string ToString() => _value;
        }
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }

    /// <summary>
    /// The device is connected when this machine has a network interface up.
    /// </summary>
    public partial class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => NetworkInterface.GetIsNetworkAvailable() ? new NetworkInfo() : null;
    }
}

namespace Android.Graphics
{
    public partial struct Color
    {
        public static Color Rgb(int red, int green, int blue) => new Color();
    }

    public partial class Bitmap : Java.Lang.Object
    {
    }
}

namespace Android.Media
{
    public enum AudioUsageKind
    {
        Media = 1
    }

    public enum AudioContentType
    {
        Speech = 1
    }

    public enum MediaError
    {
    }

    public partial class AudioAttributes : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            private readonly AudioAttributes _attributes = new AudioAttributes();

            public Builder SetUsage(AudioUsageKind usage) => this;

            public Builder SetContentType(AudioContentType contentType) => this;

            public AudioAttributes Build() => _attributes;
        }
    }

    /// <summary>
    /// A player with no speaker: it prepares on the main thread and tells the launcher what it plays. Each one holds
    /// one of the device's players until it is released.
    /// </summary>
    public partial class MediaPlayer : Java.Lang.Object
    {
        private IOnPreparedListener _preparedListener;
        private bool _released;

        public MediaPlayer()
        {
            InUse++;
        }

        /// <summary>
        /// The players made and not released.
        /// </summary>
        public static int InUse { get; private set; }

        public string DataSource { get; private set; }

        public void SetAudioAttributes(AudioAttributes attributes)
        {
        }

        public void SetDataSource(string path)
        {
            if (DataSource != null)
                throw new InvalidOperationException("The player already has a data source");
            DataSource = path;
        }

        public void SetOnErrorListener(IOnErrorListener listener)
        {
        }

        public void SetOnPreparedListener(IOnPreparedListener listener) => _preparedListener = listener;

        public void PrepareAsync() => MainThread.Post(() => _preparedListener?.OnPrepared(this));

        public void Start()
        {
            Device.Notices.Add("plays " + DataSource);
        }

        public void Release()
        {
            if (!_released)
                InUse--;
            _released = true;
        }

        public partial interface IOnErrorListener
        {
            bool OnError(MediaPlayer mp, [GeneratedEnum] MediaError what, int extra);
        }

        public partial interface IOnPreparedListener
        {
            void OnPrepared(MediaPlayer mp);
        }
    }
}
