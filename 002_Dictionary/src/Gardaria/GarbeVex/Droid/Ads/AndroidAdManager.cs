/*
 * Wraps one interstitial ad for the shared AdManager. RequestFullScreenAd starts a load.
 * ShowFullScreenAd displays the ad only once it has loaded and returns false otherwise. A nested
 * listener allows loading again after a failed load. One flag, shared by all three paths, keeps at
 * most one load pending.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Gardaria.Core;

namespace Gardaria.GarbeVex.Droid.Ads
{
    public class AndroidAdManager : AdManager
    {
        private readonly Activity _activity;
        private readonly InterstitialAd _interstitialAd;
        /// <summary>
        /// True before the first load, after a failed load and after each show; RequestFullScreenAd
        /// starts a load only then, so repeated calls don't restart a pending one.
        /// </summary>
        private bool _needRequestNewAd;

        public AndroidAdManager (Activity activity)
        {
            _activity = activity;
            _needRequestNewAd = true;
            // The ad unit and failure listener are set once here, and every later load reuses this
            // same interstitial object.
            _interstitialAd = new InterstitialAd(_activity)
            {
                AdUnitId = AutoBuild.AndroidAppConfig.AndroidFullScreenAdUnitId,
                AdListener = new LoadFailedListener(this)
            };
        }

        public override void RequestFullScreenAd()
        {
            if (_needRequestNewAd)
            {
                var adRequestBuilder = new AdRequest.Builder();

                _interstitialAd.LoadAd(adRequestBuilder.Build());
                _needRequestNewAd = false;
            }
        }

        public override bool ShowFullScreenAd()
        {
            if (_interstitialAd.IsLoaded)
            {
                _interstitialAd.Show();
                // Showing uses up the loaded ad, so the next request must load a new one.
                _needRequestNewAd = true;
                return true;
            }
            
            return false;
        }

        private class LoadFailedListener : AdListener
        {
            private readonly AndroidAdManager _manager;

            public LoadFailedListener(AndroidAdManager manager)
            {
                _manager = manager;
            }

            public override void OnAdFailedToLoad(int errorCode)
            {
                _manager._needRequestNewAd = true;
            }
        }
    }
}
