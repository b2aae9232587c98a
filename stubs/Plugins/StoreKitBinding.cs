// Stand-in for the StoreKit plug-in's binding: an App Store that answers unpaid. Products come from
// StoreKitCatalogue.txt beside it (identifier|||title|||description|||price|||currency symbol, one a
// line). Like the native plug-in it answers by messages to the StoreKitManager object, a frame later.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class StoreKitBinding
{
	static IEnumerator Answer(string method, string value)
	{
		yield return null;
		GameObject.Find("StoreKitManager").SendMessage(method, value);
	}

	static void Send(string method, string value)
	{
		StoreKitManager.Singleton.StartCoroutine(Answer(method, value));
	}

	public static void requestProductData(string productIdentifiers)
	{
		List<string> asked = new List<string>(productIdentifiers.Split(','));
		List<string> found = new List<string>();
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "StoreKitCatalogue.txt")))
		{
			if (asked.Contains(line.Split(new string[] { "|||" }, StringSplitOptions.None)[0]))
				found.Add(line);
		}
		Send("productsReceived", string.Join("||||", found.ToArray()));
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		Debug.Log("App Store: no payment for " + quantity + " x " + productIdentifier);
		Send("productPurchaseFailed", "Payment not made: this store takes no payments");
	}

	public static void restoreCompletedTransactions()
	{
		Send("restoreCompletedTransactionsFinished", string.Empty);
	}
}
