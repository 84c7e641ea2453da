// Test hook of the billing stand-in (Unity IAP has no such class). For tests only: it acts
// on the controller and listener of the last UnityPurchasing.Initialize, and nothing in the
// app, the player or a setting calls it.
using System;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        internal static StoreController controller;

        // Gives the product a receipt, as the store does for a paid product.
        public static void GrantReceipt(string id)
        {
            Find(id).hasReceipt = true;
        }

        // Completes a purchase of the product: it gets a receipt and the listener's
        // ProcessPurchase is called; its answer is returned.
        public static PurchaseProcessingResult CompletePurchase(string id)
        {
            Product product = Find(id);
            product.hasReceipt = true;
            return controller.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private static Product Find(string id)
        {
            if (controller == null)
            {
                throw new InvalidOperationException("The store is not initialized.");
            }
            Product product = controller.products.WithID(id);
            if (product == null)
            {
                throw new ArgumentException("No product with id '" + id + "'.");
            }
            return product;
        }
    }
}
