// Stand-in for Google Mobile Ads (Android.Gms.Ads), Plugin.CurrentActivity and Plugin.InAppBilling: ads load and show nothing, billing answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.Gms.Ads
{
    public partial class AdRequest : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public partial class AdSize : Java.Lang.Object
    {
        private readonly int _heightDp;

        private AdSize(int heightDp)
        {
            _heightDp = heightDp;
        }

        /// <summary>
        /// The smart banner is fixed at 50 dp here, whereas in Google Mobile Ads its height follows
        /// the screen's height (32, 50 or 90 dp).
        /// </summary>
        public static AdSize SmartBanner { get; } = new AdSize(50);

        public int GetHeightInPixels(Context context) => (int)(_heightDp * context.Resources.DisplayMetrics.Density);
    }

    /// <summary>
    /// A banner that never fills.
    /// </summary>
    public partial class AdView : ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }

        /// <summary>
        /// Nothing is requested and no listener is called, unlike the SDK, which fills the banner
        /// or reports a failure.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }
    }

    public partial class AdListener : Java.Lang.Object
    {
        public virtual void OnAdFailedToLoad(int errorCode)
        {
        }
    }

    /// <summary>
    /// An interstitial that never fills: each request is sent out and fails, on the main thread, for lack of an ad (error 3, no fill).
    /// </summary>
    public partial class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context)
        {
        }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        /// <summary>
        /// Always false here, whereas the SDK turns it true once an ad has loaded.
        /// </summary>
        public bool IsLoaded => false;

        public void LoadAd(AdRequest request)
        {
            Device.Notices.Add("requests an interstitial ad");
            MainThread.Post(() => AdListener?.OnAdFailedToLoad(3));
        }

        public void Show()
        {
        }
    }
}

namespace Plugin.CurrentActivity
{
    public partial interface ICurrentActivity
    {
        void Init(Activity activity, Bundle bundle);
    }

    public static partial class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        private class CurrentActivityImplementation : ICurrentActivity
        {
            public void Init(Activity activity, Bundle bundle)
            {
            }
        }
    }
}

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased
    }

    public enum PurchaseError
    {
        BillingUnavailable
    }

    public partial class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
    }

    public partial class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base("Purchase failed: " + error)
        {
        }
    }

    public partial interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
    }

    /// <summary>
    /// The store of this device: nothing is owned and every purchase is refused.
    /// </summary>
    public partial class InAppBillingImplementation : IInAppBilling
    {
        public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) => Task.FromResult(Enumerable.Empty<InAppBillingPurchase>());

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            Device.Notices.Add("billing: the purchase of " + productId + " is refused (not paid)");
            return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.BillingUnavailable));
        }

        /// <summary>
        /// A purchase flow's result coming back to the activity; this store starts none.
        /// </summary>
        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }

    public static partial class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new InAppBillingImplementation();
    }
}
