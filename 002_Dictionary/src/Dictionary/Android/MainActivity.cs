/*
 * Runs the dictionary app's main screen. OnCreate builds the fly-out menu, the content container
 * and the menu controller, starts two billing paths, and installs Android versions of the core
 * speech, analytics and license singletons. Purchases are kept in OwnedItems, a set shared by the
 * purchase callbacks, the purchase database and IsPurchased. OnStart refills that set from the
 * database and, when nothing is shown yet, chooses which dictionary to present. OnStop saves the
 * last used dictionary ID so the next OnStart can restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.App.Backup;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Preferences;
using Android.Speech.Tts;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;

using Newtonsoft.Json;

using Dictionary.Core;

using Xamarin.InAppBilling;

using Billing;

namespace Dictionary.Android
{
	[Activity(Label = "Slovník", Theme="@style/Theme.Splash", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	[IntentFilter(new[] { "cz.cydalin.dictionary.search" }, Categories=new[]{"android.intent.action.VIEW"})]
	public class MainActivity : Activity
	{
		public const string TAG = "MainActivity";
		private MainContainer mainContainer;
		private MenuController menuController;

		private BackupManager bm;
		public static string DB_INITIALIZED = "db_initialized";


		#region IAB
		BillingService _billingService;
		PurchaseDatabase _purchaseDatabase;
		MainActivityInAppBillingPurchaseObserver _inAppBillingDemoObserver;
		Handler _handler;

		public HashSet<string> OwnedItems = new HashSet<string>();
		public ICursor OwnedItemsCursor = null;

		// Billing
		InAppBillingServiceConnection _serviceConnection;
		#endregion
		public MainActivity()
		{
		}
		
		protected override void OnCreate(Bundle bundle)
		{
			// The manager is replaced first because the content shown in OnStart and the inventory
			// query in PurchaseItem both read its Dictionaries list.
			DictionaryManager.Instance = new DictionaryManager();

			// Window features must be requested before content is set, so this comes before
			// SetContentView.
			RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.Main);
			DisplayMetrics metrics = new DisplayMetrics ();
			this.WindowManager.DefaultDisplay.GetMetrics (metrics);

			// Width in dp is pixels divided by density. For example, 1200 px at density 2.0 gives
			// 600 dp, which lets the user rotate, while 1080 px at 3.0 gives 360 dp, which locks
			// portrait.
			float widthDp =(metrics.WidthPixels / metrics.Density);
			if (widthDp >= 600){
				RequestedOrientation = ScreenOrientation.User;
			} else {
				RequestedOrientation = ScreenOrientation.Portrait;
			}
			FlyOutMenu.FlyOutContainer flyoutContainer = FindViewById<FlyOutMenu.FlyOutContainer> (Resource.Id.FlyOutMenu);

			View button = FindViewById(Resource.Id.MenuBtn);
			button.Click += delegate {
				// Toggle the menu
				flyoutContainer.AnimatedOpened = !flyoutContainer.AnimatedOpened;
			};

			// The menu view and the three frame layouts are all looked up inside the fly-out
			// container, not the activity root.
			mainContainer = new MainContainer (this, (LinearLayout)flyoutContainer.MenuView, 
					(FrameLayout)flyoutContainer.FindViewById (Resource.Id.startLayout),
					(FrameLayout)flyoutContainer.FindViewById (Resource.Id.hiddenFrameLayout),
					(FrameLayout)flyoutContainer.FindViewById (Resource.Id.mainFrameLayout));
			menuController = new MenuController (this, flyoutContainer, mainContainer);

			// This runs before anything in OnStart uses _purchaseDatabase, OwnedItemsCursor or the
			// observer, because it is the code that creates them.
			StartBillingStuff();
			#region IAB
			_serviceConnection = new InAppBillingServiceConnection (this, "YOUR_GOOGLE_PLAY_LICENSE_KEY");
			_serviceConnection.Connect ();

			// The purchase handlers are subscribed inside OnConnected, so they are attached only
			// once the connection reports that it is up.
			_serviceConnection.OnConnected += () => {
				_serviceConnection.BillingHandler.OnProductPurchased += _serviceConnection_BillingHandler_OnProductPurchased;
				_serviceConnection.BillingHandler.OnProductPurchasedError += _serviceConnection_BillingHandler_OnProductPurchasedError;
				_serviceConnection.BillingHandler.BuyProductError += _serviceConnection_BillingHandler_BuyProductError;
			};
			#endregion
			Dictionary.Core.TextToSpeech.Instance = new AndroidTextToSpeech(this);
			Analytics.Instance = new AndroidAnalytics (this);
			// The same BackupManager instance is given to the license persistor.
			bm = new BackupManager (this);
			LicensePersistor.Instance = new AndroidLicensePersistor (this, bm);


			AppRater.AppLaunched (this);

			var wakeService = new Intent(this, typeof(DictionaryWatchService));
			StartService(wakeService);

		}

		// This handles a buy that fails because the item is already owned but is missing from
		// OwnedItems. The SKU is looked up in the store's purchase list and, if found, is recorded
		// locally exactly as a successful purchase would be.
		void _serviceConnection_BillingHandler_BuyProductError (int responseCode, string sku)
		{
			if (responseCode == 7 && !OwnedItems.Contains(sku))	// 7 = BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED
			{
				var items = _serviceConnection.BillingHandler.GetPurchases("inapp");
				if (items != null)
				{
					var item = items.ToList().Find(i => i.ProductId == sku);
					if (item != null)
					{
						OwnedItems.Add(sku);
						OwnedItemsCursor.Requery();

						// store purchase, that we know it
						_purchaseDatabase.UpdatePurchase(item.OrderId, item.ProductId, 
													Consts.PurchaseState.PURCHASED,
													item.PurchaseTime, item.DeveloperPayload);
					}
				}
			}
		}

		// Only the in-memory set is checked. That set is filled by OnStart and by the purchase
		// callbacks.
		public bool IsPurchased(string item)
		{
			return OwnedItems.Contains(item);
		}

		void _serviceConnection_BillingHandler_OnProductPurchasedError (int responseCode, string sku)
		{
			global::Android.Util.Log.Info(TAG, "_serviceConnection_BillingHandler_OnProductPurchasedError - code: " + responseCode + ", sku: " + sku);
		}

		// The item is added to the set, and the cursor is requeried so views bound to it refresh.
		// The purchase is also stored so that DoInitializeOwnedItems restores it on the next
		// start.
		void _serviceConnection_BillingHandler_OnProductPurchased (int response, Purchase purchase, string purchaseData, string purchaseSignature)
		{
			OwnedItems.Add(purchase.ProductId);
			OwnedItemsCursor.Requery();

			// store purchase, that we know it
			_purchaseDatabase.UpdatePurchase(purchase.OrderId, purchase.ProductId, 
											Consts.PurchaseState.PURCHASED,
											purchase.PurchaseTime, purchase.DeveloperPayload);
		}

		// Inventory is queried for every dictionary's PurchaseItemId, and only the product whose
		// ProductId equals item is bought. If the query returns null or the item is not among the
		// products, nothing happens.
		public async void PurchaseItem(string item)
		{
			var products = await _serviceConnection.BillingHandler.QueryInventoryAsync(new List<string> (DictionaryManager.Instance.Dictionaries.ConvertAll(d => d.PurchaseItemId)) , ItemType.Product);
			if (products != null)
			{
				var product = products.ToList().Find(p => p.ProductId == item);
				if (product != null)
				{
					_serviceConnection.BillingHandler.BuyProduct(product);
				}
			}
		}

		// The result is forwarded so the purchase flow started by BuyProduct can complete.
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			_serviceConnection.BillingHandler.HandleActivityResult (requestCode, resultCode, data);
		}

		// Back first closes an open menu, then steps back inside the current content. It falls
		// through to the default behaviour only when neither applies.
		public override void OnBackPressed ()
		{
			if (menuController.IsOpened) {
				menuController.ToggleMenu (false);
			} else {
				if (mainContainer.CurrentContent.CanGoBack) {
					mainContainer.CurrentContent.GoBack ();
				} else {
					base.OnBackPressed ();
				}
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			mainContainer.Resume ();
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			mainContainer.Pause ();
		}

		// Creates the handler and the observer registered with ResponseHandler, then opens the
		// purchase database and its cursor of purchased items. StartManagingCursor ties that
		// cursor to the activity lifecycle.
		private void StartBillingStuff()
		{
			_handler = new Handler();
			_inAppBillingDemoObserver = new MainActivityInAppBillingPurchaseObserver(this, _handler);
			_billingService = new BillingService();
			_billingService.Context = this;

			ResponseHandler.Register(_inAppBillingDemoObserver);

			bool isSupported = _billingService.CheckBillingSupportedMethod("inapp");

			_purchaseDatabase = new PurchaseDatabase (this);
			OwnedItemsCursor = _purchaseDatabase.QueryAllPurchasedItems();

			StartManagingCursor(OwnedItemsCursor);
		}

		public void RestoreDatabase ()
		{
			ISharedPreferences prefs = GetPreferences(FileCreationMode.Private);

			_billingService.RestoreTransactionsMethod();
		}
		

		private void InitializeOwnedItems()
		{
			DoInitializeOwnedItems();
		}

		// IDs from the "_id" column are gathered into a temporary set. The cursor is closed in
		// finally, even when GetColumnIndexOrThrow throws, and the IDs are then merged. Existing
		// entries stay, duplicates are ignored and nothing is ever removed.
		private void DoInitializeOwnedItems()
		{
			ICursor cursor = _purchaseDatabase.QueryAllPurchasedItems();
			if (cursor == null)
			{
				return;
			}

			HashSet<string> ownedItems = new HashSet<string>();
			try
			{
				int productIdCol = cursor.GetColumnIndexOrThrow("_id");
				while (cursor.MoveToNext())
				{
					string productId = cursor.GetString(productIdCol);
					ownedItems.Add(productId);
				}
			}
			finally
			{
				cursor.Close();
			}

			foreach (var item in ownedItems)
			{
				OwnedItems.Add(item);
			}
		}

		protected override void OnStart()
		{
			base.OnStart();
			Dictionary.Core.Analytics.Instance.StartAnalytics();
			// Registration here is paired with the Unregister call in OnStop.
			ResponseHandler.Register(_inAppBillingDemoObserver);
			InitializeOwnedItems();
			// Back from another app, the page the user left is still shown.
			if (mainContainer.CurrentContent != null)
				return;

			// The dictionary is chosen in this order: the search intent's language extra, then the
			// saved last used ID, then the first dictionary. An ID that matches no dictionary
			// falls back to Dictionaries[0] through ??.
			ISharedPreferences prefs = global::Android.App.Application.Context.GetSharedPreferences ("cz.cydalin.slovnik", FileCreationMode.Private);
			var lastUsedDictID = prefs.GetString("LastUsedDictionary", null);
			if ("cz.cydalin.dictionary.search".Equals(Intent.Action)) {
				new DictionaryContent (mainContainer, DictionaryManager.Instance.Dictionaries.Find (i => i.Id == Intent.GetStringExtra ("cz.cydalin.dictionary.extra_language")) ?? DictionaryManager.Instance.Dictionaries[0]).Present ();
			} else if (lastUsedDictID != null) {
				new DictionaryContent (mainContainer, DictionaryManager.Instance.Dictionaries.Find (i => i.Id == lastUsedDictID) ?? DictionaryManager.Instance.Dictionaries[0]).Present ();
			} else {
				new DictionaryContent (mainContainer, DictionaryManager.Instance.Dictionaries[0]).Present ();
			}
		}

		protected override void OnStop()
		{
			base.OnStop();
			Dictionary.Core.Analytics.Instance.StopAnalytics();
			ResponseHandler.Unregister(_inAppBillingDemoObserver);
			// The ID is written to the same preferences file and key that OnStart reads. Commit
			// writes it synchronously.
			ISharedPreferences prefs = global::Android.App.Application.Context.GetSharedPreferences ("cz.cydalin.slovnik", FileCreationMode.Private);
			ISharedPreferencesEditor edit = prefs.Edit ();
			edit.PutString ("LastUsedDictionary", DictionaryManager.Instance.LastUsedDictionaryID);
			edit.Commit ();

		}

		// The billing connection, purchase database and billing service opened during OnCreate are
		// released here.
		protected override void OnDestroy()
		{
			if (_serviceConnection != null)
				this._serviceConnection.Disconnect();

			base.OnDestroy();
			_purchaseDatabase.Close();
			_billingService.Unbind();
		}
	}
}
