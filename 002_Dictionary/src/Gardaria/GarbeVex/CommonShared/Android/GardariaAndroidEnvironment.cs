/*
 * Builds the Android environment description once, from the application context passed to the
 * constructor. It fills in package identity, installed version name and code, device model, OS
 * release, screen size and first install time. The base URL points at the APK asset folder, so
 * relative content names resolve to bundled files. The current language comes from the localizer.
 */
#region

using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Gardaria.Commons.Utilities;
using Gardaria.Core;
using Gardaria.GarbeVex.Localization;
using Java.Lang;
using Double = System.Double;
using Environment = Gardaria.Core.Environment;
using Exception = System.Exception;

#endregion

namespace Gardaria.GarbeVex.CommonShared.Android
{
    /// <summary>
    /// The debugger shows a random hex tag plus the context, so separate instances can be told
    /// apart while debugging.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("AndroidGameCore = {_debugInfo}")]
    public class GardariaAndroidEnvironment : Environment
    {
        private string _debugInfo;

        public Context ApplicationContext { get; set; }

        public override string BaseUrl
        {
            get { return "file:///android_asset/"; }
        }	

        public GardariaAndroidEnvironment(Context applicationContext)
        {
            ApplicationContext = applicationContext;
            Random rand = new Random();
            // The random tag only distinguishes instances in the debugger view above and is not
            // used anywhere else.
            _debugInfo = rand.Next().ToString("X") + " ac=" + (ApplicationContext != null ? ApplicationContext.ToString() : "null");
            DeviceAndPlatform = "GooglePlay Android";
            AppMarketName = "Google Play";
            PackageName = applicationContext.PackageName;
            AppName = "MedDict";
            var packageInfo = applicationContext.PackageManager.GetPackageInfo(applicationContext.PackageName, 0);
            
            RemoveAdsSku = "remove_ads";

            IsKitKatOrAbove = Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat;
            DeviceName = Build.Model;
            OsVersion = Build.VERSION.Release;
            AppVersion = packageInfo.VersionName;
            AppVersionCode = packageInfo.VersionCode;
            // The size comes from Resources.System, the system-wide display metrics, in pixels,
            // rather than from an activity's window.
            ScreenWidth = Resources.System.DisplayMetrics.WidthPixels;
            ScreenHeight = Resources.System.DisplayMetrics.HeightPixels;
            FirstStart = GetFirstAppStart(applicationContext);
        }
        
        protected override string GetCurrentLanguage()
        {
            return GardariaLocalizer.GetAppLanguage();
        }

        private DateTime GetFirstAppStart(Context context)
        {
            // Queries the package manager again for the install timestamp instead of reusing the
            // constructor's packageInfo, then converts it with FromUnixTime.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).FirstInstallTime.FromUnixTime();
        }
        
        /// <summary>
        /// True on API level 14 and above, checked on every read.
        /// </summary>
        public static bool IsIceCreamSandwich
        {
            get { return Build.VERSION.SdkInt >= BuildVersionCodes.IceCreamSandwich; }
        }
    }
}
