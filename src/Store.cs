/*
 * Static front for purchases that owns one Purchaser created in the static constructor and
 * forwards readiness, bought-state, product ID and price queries to it, answering false or null
 * while no purchaser exists.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public static class Store
{
  private static Purchaser purchaser;

  public static bool IsReady
  {
    get
    {
      if (Store.purchaser != null)
        return Store.purchaser.IsReady;
      return false;
    }
  }

  public static bool IsAnyProductBought
  {
    get
    {
      if (Store.IsReady)
        return Store.purchaser.IsAnyProductBought();
      return false;
    }
  }

  static Store()
  {
    Store.purchaser = new Purchaser();
    if (Store.purchaser != null)
      return;
    DevDebug.Log("ERROR: Failed to create 'Purchaser' instance.");
  }

  /// <summary>
  /// Prefers the NonConsumable product of that name; once that one is bought, the same name is
  /// bought again through its Consumable product ID.
  /// </summary>
  public static bool Buy(string productName)
  {
    if (!Store.IsReady)
    {
      DevDebug.Log("ERROR: Store is not ready.");
      return false;
    }
    string productId = Store.GetProductID(productName, ProductType.NonConsumable);
    if (productId == null)
    {
      DevDebug.Log("ERROR: Product named '" + productName + "' not found.");
      return false;
    }
    if (Store.purchaser.IsProductBought(productId))
    {
      productId = Store.GetProductID(productName, ProductType.Consumable);
      if (productId == null)
      {
        DevDebug.Log("ERROR: Product named '" + productName + "' not found.");
        return false;
      }
    }
    // A false from this method before this point means the store was not ready or no product ID
    // was found; otherwise the result is whatever Purchaser.Buy returns.
    return Store.purchaser.Buy(productId);
  }

  private static string GetProductID(string name, ProductType type)
  {
    if (Store.purchaser != null)
      return Store.purchaser.GetProductID(name, type);
    return null;
  }

  public static string GetProductPriceByID(string productID)
  {
    if (Store.purchaser != null)
      return Store.purchaser.GetProductPriceByID(productID);
    return null;
  }
}
