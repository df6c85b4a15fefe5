/*
 * Reports whether Android has an active network that is currently connected.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Gardaria.GarbeVex.Modes;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class NetworkConnectionChecker_Android : INetworkConnectionChecker {
        public bool IsNetworkConnected() {
            var connectivityManager = (ConnectivityManager)Application.Context.ApplicationContext.GetSystemService(Context.ConnectivityService);
            var activeConnection = connectivityManager.ActiveNetworkInfo;
            // ActiveNetworkInfo is null when there is no default network, which counts as
            // disconnected.
            return (activeConnection != null) && activeConnection.IsConnected;
        }
    }
}
