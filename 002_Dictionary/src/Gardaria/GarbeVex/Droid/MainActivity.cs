/*
 * Launcher activity that starts Xamarin.Forms and the shared App, logging the elapsed time after
 * each stage, and then makes sure the local database is ready. OnCreate runs in a fixed order:
 * storage and the current-activity plugin get their context before Forms.Init, platform setup runs
 * before the App is built, and Current is set before the App is created and loaded. When the
 * bundled database needs updating, the copy runs on a background task, and the App is told when it
 * finishes. The other lifecycle methods pass start, stop, purchase results and teardown on to
 * Core.Infrastructure and the purchasing service.
 */
using System;
using Android;
using Android.App;
using Plugin.InAppBilling;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using ModernHttpClient;
using Org.Apache.Http.Client;
using Xamarin.Forms;
using Gardaria.GarbeVex.Droid.Platform;
using Xamarin.Forms.Platform.Android;
using Environment = System.Environment;
using System.Threading.Tasks;
using Android.Gms.Ads;
using Gardaria.Core;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.CommonShared;
using Gardaria.GarbeVex.CommonShared.Android;
using Gardaria.GarbeVex.Utils;

namespace Gardaria.GarbeVex.Droid
{
    [Activity (Label = "Medical", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, MainLauncher = true, LaunchMode = LaunchMode.SingleTask)]
	public class MainActivity : FormsAppCompatActivity
	{
        #region props and vars

        /// <summary>
        /// Static handle to the running activity; OnCreate sets it and OnDestroy clears it.
        /// </summary>
        public static MainActivity Current;

		private readonly DateTime _startTime = DateTime.Now;
		private App _applicationInstance;
		private SQLite_Android _provider;

        /// <summary>
        /// Null when the purchasing service is not the Android implementation, which is why the
        /// callers below use ?.
        /// </summary>
        public AndroidInAppPurchases AndroidInAppPurchases => Core.Infrastructure.Purchasing as AndroidInAppPurchases;

	    protected SQLite_Android Provider
	    {
	        get
	        {
                if (_provider == null)
                {
                    _provider = new SQLite_Android();
                }

	            return _provider;
	        }
	    }

        #endregion


	    private void LogTime(string stage)
		{
			SimpleLog.Message("TFD-time: " + stage + "  " + (DateTime.Now - _startTime));
		}

	    protected override void OnCreate(Android.OS.Bundle bundle)
		{
			LogTime("Start main");

		    base.OnCreate(bundle);
            LogTime("On Create completed");

	        SimpleStorageHelper.SetContext(ApplicationContext);
            LogTime("SimpleStorageHelper completed");

			Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);

			Forms.Init(this, bundle);
            LogTime("Forms.Init done");

		    LogTime("Material design initialized");

		    Initializer.AndroidInitialization(this, ApplicationContext);
			LogTime("Android init done");

			Current = this;

		    _applicationInstance = new App();
			LogTime("App created");

			LoadApplication(_applicationInstance);
		    LogTime("App loaded");

            if (Utility.UseDatabase)
            {
                var needUpdateDb = Provider.IsNeedUpdateDb();
                // The flag is set before any copy starts, so the App sees false until the
                // background copy completes.
                _applicationInstance.IsDbInitialized = !needUpdateDb;

                if (needUpdateDb)
                {
                    var app = _applicationInstance;
                    Task.Run(() =>
                    {
                        Provider.CopyDbFile();
                        // Locking on the App instance makes setting the flag and raising
                        // OnDbInitialized a single step for any other code that locks the same
                        // object.
                        lock(app)
                        {
                            app.IsDbInitialized = true;
                            app.OnDbInitialized();
                        }
                    });
                }
            }
            else
            {
                _applicationInstance.IsDbInitialized = true;
            }

            LogTime("OnCreate done");
		}

        protected override void OnStart()
        {
            base.OnStart();
            Core.Infrastructure.OnAppStarted();
        }

        protected override void OnStop()
        {
            base.OnStop();
            Core.Infrastructure.OnAppStopped();
        }

        /// <summary>
        /// Results of activities started for purchases arrive here and are handed to the purchasing
        /// service.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            AndroidInAppPurchases?.OnActivityResult(requestCode, resultCode, data);
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            SimpleLog.Error(e.Exception, "GLOBAL EXCEPTION");
        }

        protected override void OnDestroy()
        {
            AndroidInAppPurchases?.Disconnect();

			if (_applicationInstance != null)
            {
                _applicationInstance = null;
            }

            Current = null;
			base.OnDestroy();
		}
	}
}
