/*
 * Contract for in-app purchases: buying, listing and restoring products by SKU, with results and
 * errors delivered through callbacks, plus Connect and Disconnect calls.
 */
using System;
using System.Collections.Generic;

namespace Gardaria.Core.Purchases
{
    public interface IInAppPurchases
    {
        /// <summary>
        /// onError is optional and defaults to null.
        /// </summary>
        void BuyProduct(string sku, Action<bool> onComplete, Action<string> onError = null);
        void GetPurchasedProducts(Action<IList<string>> onComplete, Action<string> onError = null);
        void RestoreProduct(string sku, Action<bool> onComplete, Action<string> onError = null);

        void Connect();
        void Disconnect();
    }
}
