/*
 * Pairs a store product's display name and store ID with its type; empty has null name and ID.
 */
using UnityEngine.Purchasing;

public struct ProductData
{
	public ProductData(string name, string id, ProductType type)
	{
		this.name = name;
		this.id = id;
		this.type = type;
	}

	public static readonly ProductData empty = new ProductData(null, null, ProductType.Consumable);

	public string name;

	public string id;

	public ProductType type;
}
