/*
 * Implements IInAppPurchases on top of the cross-platform InAppBilling plugin for one-time in-app
 * products. Every operation first awaits ConnectAsync, which connects only while _isConnected is
 * false and remembers the outcome. Results come back through callbacks instead of return values,
 * and onError gets a message when billing cannot connect or a call throws. The public methods are
 * async void, so they return to the caller at once and the callbacks run later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Gardaria.Core.Purchases;
using Gardaria.GarbeVex.Common;
using Plugin.InAppBilling;

namespace Gardaria.GarbeVex.CommonShared.Android
{
    /// <summary>
    /// In-app purchases through the Play store's billing (Plugin.InAppBilling). Each call connects
    /// first; the results come back through the callbacks on the caller's thread context.
    /// </summary>
    public class AndroidInAppPurchases : IInAppPurchases
    {
        private bool _isConnected;

        /// <summary>
        /// Read again on each use from the plugin's current instance.
        /// </summary>
        private IInAppBilling Billing => CrossInAppBilling.Current;

        public void Connect()
        {
            // Starts connecting without waiting; the outcome shows up only through _isConnected.
            ConnectAsync();
        }

        public async void Disconnect()
        {
            if (!_isConnected)
                return;
            // The flag is cleared before awaiting, so the next call reconnects even if
            // DisconnectAsync throws.
            _isConnected = false;
            try
            {
                await Billing.DisconnectAsync();
            }
            catch (Exception e)
            {
                SimpleLog.Error(e, "AndroidInAppPurchases.Disconnect");
            }
        }

        private async Task<bool> ConnectAsync()
        {
            // A failed connect leaves the flag false, so the next operation tries again.
            if (!_isConnected)
                _isConnected = await Billing.ConnectAsync(ItemType.InAppPurchase);
            return _isConnected;
        }

        public async void BuyProduct(string sku, Action<bool> onComplete, Action<string> onError = null)
        {
            try
            {
                if (!await ConnectAsync())
                {
                    onError?.Invoke("Billing is not available");
                    return;
                }
                // Sends a fixed developer payload with every purchase.
                var purchase = await Billing.PurchaseAsync(sku, ItemType.InAppPurchase, "payload");
                // Reports true only for a Purchased state of the same sku; a null result, another
                // product or any other state reports false.
                onComplete(purchase != null && purchase.ProductId == sku && purchase.State == PurchaseState.Purchased);
            }
            catch (Exception e)
            {
                onError?.Invoke(e.Message);
            }
        }

        public void RestoreProduct(string sku, Action<bool> onComplete, Action<string> onError = null)
        {
            // Restoring is a lookup in the purchased list, so onError and the connection rules are
            // the same as in GetPurchasedProducts.
            GetPurchasedProducts(skuList => onComplete(skuList.Contains(sku)), onError);
        }

        public async void GetPurchasedProducts(Action<IList<string>> onComplete, Action<string> onError = null)
        {
            try
            {
                if (!await ConnectAsync())
                {
                    onError?.Invoke("Billing is not available");
                    return;
                }
                var purchases = await Billing.GetPurchasesAsync(ItemType.InAppPurchase);
                // Only purchases in the Purchased state are listed, each by its product id.
                onComplete(purchases.Where(p => p.State == PurchaseState.Purchased).Select(p => p.ProductId).ToList());
            }
            catch (Exception e)
            {
                onError?.Invoke(e.Message);
            }
        }

        /// <summary>
        /// The store's purchase screen reports back to the activity; the billing library takes it from there.
        /// </summary>
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
        }
    }
}
