// Test hook of the billing stand-in (Unity IAP has no such class). For tests only: it acts
// on the controller of the last UnityPurchasing.Initialize, and nothing in the app, the
// player or a setting calls it.
namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        internal static StoreController controller;

        // Gives the product a receipt, as the store does for a paid product.
        public static void GrantReceipt(string id)
        {
            controller.products.WithID(id).hasReceipt = true;
        }
    }
}
