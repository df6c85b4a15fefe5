/*
 * Connects the Android platform to the shared code, meant to be called once at start-up. It sets
 * Environment.Current, fills the Infrastructure service slots with Android implementations, and
 * registers Android classes with Xamarin.Forms DependencyService so shared code can resolve them
 * by interface.
 */
using Android.App;
using Android.Content;
using Gardaria.Core;
using Gardaria.Core.Purchases;
using Gardaria.GarbeVex.DB;
using Gardaria.GarbeVex.Droid.Ads;
using Gardaria.GarbeVex.Droid.Platform;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Modes;
using Gardaria.GarbeVex.Utils;
using Xamarin.Forms;
using Environment = Gardaria.Core.Environment;

namespace Gardaria.GarbeVex.CommonShared.Android
{
    /// <summary>
    /// Joins the shared code to Android: the environment, the Infrastructure services and the
    /// platform implementations that the shared code takes from DependencyService.
    /// </summary>
    public static class Initializer
    {
        public static void AndroidInitialization(Activity activity, Context context)
        {
            Environment.Current = new GardariaAndroidEnvironment(context);

            // SimpleStorageHelper keeps its preferences in a static field that only
            // SimpleStorageHelper.SetContext sets, and this method does not call it, so SetContext
            // must run before Get or Put is used.
            Infrastructure.Storage.Backend = new SimpleStorageHelper();
            Infrastructure.Sharer = new AndroidSharer(context);
            Infrastructure.Purchasing = new AndroidInAppPurchases();
            // The ad manager, sound manager and notifier are given the activity, while the sharer
            // and the environment get the plain context.
            Infrastructure.AdManager = new AndroidAdManager(activity);
            Infrastructure.SoundManager = new AndroidSoundManager(activity);

            // Register only maps each interface to a type, and DependencyService creates the
            // instance when the type is first asked for.
            DependencyService.Register<ISqLite, SQLite_Android>();
            DependencyService.Register<INetworkConnectionChecker, NetworkConnectionChecker_Android>();
            DependencyService.Register<IPlatformUtils, PlatformUtils_Android>();
            DependencyService.Register<IMarketLink, MarketLink_Android>();
            DependencyService.Register<IDatePickerWindow, DatePickerWindow_Android>();
            DependencyService.Register<IFontChangeWindow, FontChangeWindow_Android>();
            DependencyService.Register<ILocalize, Localize_Android>();
            // This registers an existing object, so every request gets this one notifier tied to
            // the given activity.
            DependencyService.RegisterSingleton<IBaseNotifier>(new AndroidNotifier(activity));
        }
    }
}
