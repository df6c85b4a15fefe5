/*
 * Xamarin.Forms renderer that puts a smart-size banner ad in an AdBannerView, or hides the view
 * once Utility.IsRemoveAdsBought reports the purchase. On first attach it makes that choice and
 * subscribes to Core.Infrastructure.AdStateUpdated, making the choice again on each change;
 * Dispose removes the handler. The _isAdVisible flag makes ShowAd and HideAd return early when
 * repeated, so repeated events neither stack new ad views nor remove views twice.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Gardaria.Core;
using Gardaria.GarbeVex.Controls;
using Gardaria.GarbeVex.Droid.Controls;
using Gardaria.GarbeVex.Utils;
using Java.Interop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AdBannerView), typeof(AdBannerViewRenderer))]

namespace Gardaria.GarbeVex.Droid.Controls
{
    public class AdBannerViewRenderer : ViewRenderer
    {
        public AdBannerViewRenderer(Context context) : base(context)
        {
        }

        private AdView _adView;
        private bool _isAdVisible = false;
        /// <summary>
        /// Kept so that Dispose can unsubscribe the exact lambda added in OnElementChanged, since
        /// an anonymous handler could not be removed otherwise.
        /// </summary>
        private EventHandler _adStateUpdated;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            // Only the first attach subscribes and makes the initial choice; a later element swap
            // leaves the existing subscription in place.
            if (e.OldElement == null)
            {
                Core.Infrastructure.AdStateUpdated += _adStateUpdated = (sender, args) =>
                {
                    // The handler moves to the main thread before touching views, and skips the
                    // update if Element is gone by then.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Element != null)
                        {
                            if (!Utility.IsRemoveAdsBought())
                                ShowAd();
                            else
                                HideAd();
                        }
                    });
                };

                if (!Utility.IsRemoveAdsBought())
                    ShowAd();
                else
                    HideAd();
            }
        }

        private void HideAd ()
        {
            Element.IsVisible = false;

            if (!_isAdVisible)
            {
                return;
            }
            Element.IsVisible = false;

            RemoveAllViews();
            _isAdVisible = false;
        }

        void ShowAd ()
        {
            if (_isAdVisible)
            {
                return;
            }

            _adView = new AdView(Context)
            {
                AdSize = AdSize.SmartBanner
            };

            _adView.AdUnitId = AutoBuild.AndroidAppConfig.AndroidBottomAdUnitId;

            var adRequestBuilder = new AdRequest.Builder();
            // The minimum height comes from the smart banner size before loading, so the view
            // reserves its space before an ad arrives.
            int heightPixels = _adView.AdSize.GetHeightInPixels(Context);
            _adView.SetMinimumHeight(heightPixels);
            _adView.LoadAd(adRequestBuilder.Build());

            SetNativeControl(_adView);

            Element.IsVisible = true;
            _isAdVisible = true;
        }

        private void OnAdStateUpdated(object sender, EventArgs args)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Element != null)
                {
                    if (!Utility.IsRemoveAdsBought())
                        ShowAd();
                    else
                        HideAd();
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Core.Infrastructure.AdStateUpdated -= _adStateUpdated;
            base.Dispose(disposing);
        }
    }
}
