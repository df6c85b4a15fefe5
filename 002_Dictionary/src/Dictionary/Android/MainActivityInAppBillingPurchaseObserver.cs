using Android.OS;
using Android.Util;
using Billing;

namespace Dictionary.Android
{
	/// <summary>
	/// Hears the v2 billing service's answers for MainActivity, on the main thread through its handler.
	/// </summary>
	public class MainActivityInAppBillingPurchaseObserver : PurchaseObserver
	{
		public MainActivityInAppBillingPurchaseObserver(MainActivity activity, Handler handler)
			: base(activity, handler)
		{
		}

		public override void OnBillingSupported(bool supported, string type)
		{
			Log.Info (MainActivity.TAG, "billing supported (" + type + "): " + supported);
		}
	}
}
