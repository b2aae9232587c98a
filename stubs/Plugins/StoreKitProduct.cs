// Stand-in for the StoreKit plug-in's product: the fields of one App Store product, parsed from the
// string that the native side sends (identifier|||title|||description|||price|||currency symbol).
using System;

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;

	public static StoreKitProduct productFromString(string productString)
	{
		string[] parts = productString.Split(new string[] { "|||" }, StringSplitOptions.None);
		StoreKitProduct product = new StoreKitProduct();
		product.productIdentifier = parts[0];
		product.title = parts[1];
		product.description = parts[2];
		product.price = parts[3];
		product.currencySymbol = parts[4];
		return product;
	}

	public override string ToString()
	{
		return productIdentifier + ": " + title + ", " + currencySymbol + price;
	}
}
