/*
 * Record of one store event; each constructor sets the type and the one field that type uses.
 */
using UnityEngine.Purchasing;

public class StoreMessage
{
  public STORE_MSG_TYPE type;
  public string productID;
  public PurchaseFailureReason purchaseFailureReason;
  public InitializationFailureReason initFailureReason;

  public StoreMessage(string productID)
  {
    this.type = STORE_MSG_TYPE.PURCHASE_COMPLETE;
    this.productID = productID;
    // Unused reason fields are filled with PurchasingUnavailable, so readers must check type
    // before trusting them.
    this.purchaseFailureReason = PurchaseFailureReason.PurchasingUnavailable;
    this.initFailureReason = InitializationFailureReason.PurchasingUnavailable;
  }

  public StoreMessage(PurchaseFailureReason purchaseFailureReason)
  {
    this.type = STORE_MSG_TYPE.PURCHASE_FAILURE;
    // Failure messages carry no product ID.
    this.productID = null;
    this.purchaseFailureReason = purchaseFailureReason;
    this.initFailureReason = InitializationFailureReason.PurchasingUnavailable;
  }

  public StoreMessage(InitializationFailureReason initFailureReason)
  {
    this.type = STORE_MSG_TYPE.INIT_FAILURE;
    this.productID = null;
    this.purchaseFailureReason = PurchaseFailureReason.PurchasingUnavailable;
    this.initFailureReason = initFailureReason;
  }
}
