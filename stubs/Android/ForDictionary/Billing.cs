// Stand-in for Xamarin.InAppBilling (Google Play in-app billing v3) and the in-app billing v2 sample classes (namespace
// Billing): the store knows the products asked for, nothing is owned, and every purchase is refused as unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using AndroidStandIn;

namespace Xamarin.InAppBilling
{
    public partial class Resource
    {
        public partial class String
        {
            public static int library_name;
        }
    }

    public static partial class ItemType
    {
        public const string Product = "inapp";
    }

    public partial class Product
    {
        public string ProductId { get; set; }
    }

    public partial class Purchase
    {
        public string OrderId { get; set; }
        public string ProductId { get; set; }
        public long PurchaseTime { get; set; }
        public string DeveloperPayload { get; set; }
    }

    /// <summary>
    /// The connection to the store's billing service; it is connected on the main thread's next turn.
    /// </summary>
    public partial class InAppBillingServiceConnection : Java.Lang.Object
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey)
        {
        }

        public BillingHandler BillingHandler { get; private set; }

        public event Action OnConnected;

        public void Connect()
        {
            MainThread.Post(() =>
            {
                BillingHandler = new BillingHandler();
                OnConnected?.Invoke();
            });
        }

        public void Disconnect() => BillingHandler = null;
    }

    public partial class BillingHandler : Java.Lang.Object
    {
        // Google Play billing response code BILLING_RESPONSE_RESULT_ERROR.
        private const int ResultError = 6;

        public event Action<int, Purchase, string, string> OnProductPurchased;
        public event Action<int, string> OnProductPurchasedError;
        public event Action<int, string> BuyProductError;

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType) =>
            Task.FromResult<IList<Product>>(skuList.Where(sku => sku != null).Select(sku => new Product { ProductId = sku }).ToList());

        /// <summary>
        /// Nothing is owned.
        /// </summary>
        public IList<Purchase> GetPurchases(string itemType) => new List<Purchase>();

        /// <summary>
        /// The store refuses the purchase: it is not paid.
        /// </summary>
        public void BuyProduct(Product product)
        {
            Device.Notices.Add("billing: the purchase of " + product.ProductId + " is refused (not paid)");
            MainThread.Post(() => OnProductPurchasedError?.Invoke(ResultError, product.ProductId));
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}

namespace Billing
{
    public static partial class Consts
    {
        public enum PurchaseState
        {
            PURCHASED = 0
        }
    }

    /// <summary>
    /// Hears the billing service's answers on the main thread, through its handler.
    /// </summary>
    public abstract partial class PurchaseObserver
    {
        protected PurchaseObserver(Activity activity, Handler handler)
        {
            Handler = handler;
        }

        internal Handler Handler { get; }

        public abstract void OnBillingSupported(bool supported, string type);
    }

    public static partial class ResponseHandler
    {
        private static readonly List<PurchaseObserver> Observers = new List<PurchaseObserver>();

        public static void Register(PurchaseObserver observer)
        {
            lock (Observers)
            {
                if (!Observers.Contains(observer))
                    Observers.Add(observer);
            }
        }

        public static void Unregister(PurchaseObserver observer)
        {
            lock (Observers)
                Observers.Remove(observer);
        }

        internal static void CheckBillingSupportedResponse(bool supported, string type)
        {
            lock (Observers)
            {
                foreach (var observer in Observers)
                    observer.Handler.Post(() => observer.OnBillingSupported(supported, type));
            }
        }
    }

    /// <summary>
    /// The v2 billing service: billing is supported, and there are no transactions to restore.
    /// </summary>
    public partial class BillingService : Java.Lang.Object
    {
        public Context Context { get; set; }

        public bool CheckBillingSupportedMethod(string itemType)
        {
            ResponseHandler.CheckBillingSupportedResponse(true, itemType);
            return true;
        }

        public bool RestoreTransactionsMethod() => true;

        public void Unbind()
        {
        }
    }

    /// <summary>
    /// The purchases the app has recorded, kept in memory (one row per product, column _id).
    /// </summary>
    public partial class PurchaseDatabase : Java.Lang.Object
    {
        private readonly Dictionary<string, int> _purchased = new Dictionary<string, int>();

        public PurchaseDatabase(Context context)
        {
        }

        public int UpdatePurchase(string orderId, string productId, Consts.PurchaseState purchaseState, long purchaseTime, string developerPayload)
        {
            _purchased.TryGetValue(productId, out var quantity);
            quantity += purchaseState == Consts.PurchaseState.PURCHASED ? 1 : -1;
            if (quantity > 0)
                _purchased[productId] = quantity;
            else
                _purchased.Remove(productId);
            return quantity;
        }

        public ICursor QueryAllPurchasedItems()
        {
            var cursor = new MatrixCursor(new[] { "_id", "quantity" });
            foreach (var item in _purchased)
                cursor.AddRow(new object[] { item.Key, item.Value });
            return cursor;
        }

        public void Close()
        {
        }
    }
}
