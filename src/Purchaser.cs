/*
 * Wraps Unity IAP for the fixed product list in productData. The constructor registers each
 * product and starts asynchronous initialization. The store then calls OnInitialized, which stores
 * the controller and sets IsReady, or OnInitializeFailed. Buy looks a product up through the
 * controller and starts the purchase. The store answers through ProcessPurchase or
 * OnPurchaseFailed, and both post a StoreMessage and show the store messenger. Ownership checks
 * rely on receipts for non-consumable products.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class Purchaser : IStoreListener
{
	public bool IsReady
	{
		get
		{
			return this.isReady;
		}
	}

	public Purchaser()
	{
		// Any exception while building or initializing is logged and swallowed, leaving IsReady
		// false.
		try
		{
			ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(), new IPurchasingModule[0]);
			if (configurationBuilder != null)
			{
				for (int i = 0; i < Purchaser.productData.Length; i++)
				{
					configurationBuilder.AddProduct(Purchaser.productData[i].id, Purchaser.productData[i].type);
					Purchaser.Log(string.Concat(new object[]
					{
						"SUCCESS(Purchaser ctor): Product: '",
						Purchaser.productData[i].id,
						"' (",
						Purchaser.productData[i].type,
						") added."
					}));
				}
				// Initialization finishes later through the IStoreListener callbacks, not within
				// this call.
				UnityPurchasing.Initialize(this, configurationBuilder);
				Purchaser.Log("SUCCESS(Purchaser ctor): Unity Purchasing initialized.");
			}
			else
			{
				Purchaser.Log("ERROR(Purchaser ctor): Failed to create ConfigurationBuilder instance.");
			}
		}
		catch (Exception ex)
		{
			Purchaser.Log("ERROR(Purchaser ctor): " + ex.Message);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Lookups, prices and purchases all need this controller; until it is set they return null
		// or false.
		this.controller = controller;
		this.isReady = true;
		Purchaser.Log("Purchaser initialized.");
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		this.isReady = false;
		GUIStoreMessenger.AddMessage(new StoreMessage(error));
		GUIController.ShowStoreMessanger();
		Purchaser.Log("ERROR(Purchaser.OnInitializeFailed): Initialization failed, reason: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (Purchaser.productData == null)
		{
			Purchaser.Log("ERROR(ProcessPurchase): Product data is not set.");
			return PurchaseProcessingResult.Complete;
		}
		// Every branch returns Complete, so the store treats each delivered purchase as finished
		// whether or not it is recognized; only recognized IDs get a message.
		string purchasedID = args.purchasedProduct.definition.id;
		foreach (ProductData productData in Purchaser.productData)
		{
			if (string.Equals(purchasedID, productData.id, StringComparison.Ordinal))
			{
				GUIStoreMessenger.AddMessage(new StoreMessage(productData.id));
				GUIController.ShowStoreMessanger();
				Purchaser.Log(string.Format("Purchaser.ProcessPurchase: PASS. Product: '{0}'", purchasedID));
				return PurchaseProcessingResult.Complete;
			}
		}
		Purchaser.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", purchasedID));
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		GUIStoreMessenger.AddMessage(new StoreMessage(failureReason));
		GUIController.ShowStoreMessanger();
		Purchaser.Log(string.Format("Purchaser.OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	/// <summary>
	/// True only if some non-consumable in the table has a receipt, since consumables always fail
	/// IsProductBought.
	/// </summary>
	public bool IsAnyProductBought()
	{
		if (Purchaser.productData == null)
		{
			return false;
		}
		foreach (ProductData productData in Purchaser.productData)
		{
			if (this.IsProductBought(productData.id))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsProductBought(string productID)
	{
		Product productByID = this.GetProductByID(productID);
		return this.IsProductBought(productByID);
	}

	public bool IsProductBought(Product product)
	{
		// Consumables never count as bought; a non-consumable counts only when the store holds a
		// receipt for it.
		return product != null && product.definition.type != ProductType.Consumable && product.hasReceipt;
	}

	/// <summary>
	/// Returns the first entry matching both name and type, e.g. ("Pizza", NonConsumable) gives
	/// "pizza_first". Returns null for an empty name or no match.
	/// </summary>
	public string GetProductID(string productName, ProductType productType)
	{
		if (string.IsNullOrEmpty(productName) || Purchaser.productData == null)
		{
			return null;
		}
		foreach (ProductData productData in Purchaser.productData)
		{
			if (productData.name == productName && productData.type == productType)
			{
				return productData.id;
			}
		}
		return null;
	}

	private Product GetProductByID(string productID)
	{
		if (string.IsNullOrEmpty(productID))
		{
			Purchaser.Log("ERROR(Purchaser.GetProductByID): Arg 'productID' is null or empty.");
			return null;
		}
		if (this.controller == null)
		{
			Purchaser.Log("ERROR(Purchaser.GetProductByID): Purchaser controller is null.");
			return null;
		}
		return this.controller.products.WithID(productID);
	}

	/// <summary>
	/// Returns true both when a purchase was started and when the product is already owned, so true
	/// does not mean the purchase finished. The outcome arrives later through ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	public bool Buy(string productID)
	{
		bool result;
		try
		{
			Product productByID = this.GetProductByID(productID);
			if (productByID == null)
			{
				Purchaser.Log("ERROR(Purchaser.Buy): Purchasing product (ID: " + productID + ") is not found.");
				result = false;
			}
			else if (!productByID.availableToPurchase)
			{
				Purchaser.Log("ERROR(Purchaser.Buy): Product (ID: " + productID + ") is not available for purchase.");
				result = false;
			}
			else if (this.IsProductBought(productByID))
			{
				Purchaser.Log("SUCCESS(Purchaser.Buy): Purchasing product '" + productByID.definition.id + "' is already bought.");
				result = true;
			}
			else if (this.controller == null)
			{
				Purchaser.Log("ERROR(Purchaser.Buy): Controller is null.");
				result = false;
			}
			else
			{
				this.controller.InitiatePurchase(productByID);
				Purchaser.Log("SUCCESS(Purchaser.Buy): Purchasing product '" + productByID.definition.id + "' asychronously.");
				result = true;
			}
		}
		catch (Exception ex)
		{
			Purchaser.Log("ERROR(Purchaser.Buy): Exception occurred: " + ex.Message);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Maps an ID to its table index, treating a "_first" suffix as the base product. E.g.
	/// "potato_first" matches "potato" at index 0 (prefix, suffix, length 12 = 6 + 6) before its
	/// own entry at index 4 is reached. productID must be non-null.
	/// </summary>
	public static int GetProductIdx(string productID)
	{
		for (int i = 0; i < Purchaser.productData.Length; i++)
		{
			if (productID == Purchaser.productData[i].id || (productID.StartsWith(Purchaser.productData[i].id) && productID.EndsWith("_first") && productID.Length == Purchaser.productData[i].id.Length + "_first".Length))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Null before initialization completes or when the store has no such product; otherwise the
	/// store's localized price text.
	/// </summary>
	public string GetProductPriceByID(string productID)
	{
		if (this.controller == null)
		{
			return null;
		}
		Product product = this.controller.products.WithID(productID);
		if (product == null)
		{
			return null;
		}
		return product.metadata.localizedPriceString;
	}

	private static void Log(string msg)
	{
		StoreLogger.Log(msg);
	}

	/// <summary>
	/// Each name appears twice: as a consumable ID and as a non-consumable ID with the "_first"
	/// suffix. Consumables come first, so GetProductIdx maps both IDs to the consumable's index.
	/// </summary>
	private static readonly ProductData[] productData = new ProductData[]
	{
		new ProductData("Potato", "potato", ProductType.Consumable),
		new ProductData("Beans", "beans", ProductType.Consumable),
		new ProductData("Pizza", "pizza", ProductType.Consumable),
		new ProductData("Caviar", "caviar", ProductType.Consumable),
		new ProductData("Potato", "potato_first", ProductType.NonConsumable),
		new ProductData("Beans", "beans_first", ProductType.NonConsumable),
		new ProductData("Pizza", "pizza_first", ProductType.NonConsumable),
		new ProductData("Caviar", "caviar_first", ProductType.NonConsumable)
	};

	private IStoreController controller;

	private bool isReady;
}
