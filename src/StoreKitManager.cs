/*
 * Runs iOS in-app purchases and restores by calling StoreKitBinding, taking the results back as
 * string callbacks in the public lowercase methods, and reporting them through static events and
 * GUIDialogs. Three flags (purchaseIsBeingMade, productListIsBeingUpdated,
 * transactionsAreBeingRestored) gate requests so that only one of each kind is in flight. A
 * purchase or restore asked for before a product list exists is stored in actionToContinue. Then a
 * product request is made, and productsReceived replays the stored call once the list arrives. The
 * Singleton property and Awake keep one instance alive across scene loads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StoreKitManager : MonoBehaviour
{
	/// <summary>
	/// Holds the last requested purchase. TryContinuePurchase replays it with these values, and
	/// productPurchased compares the receipt's identifier against it.
	/// </summary>
	private string purchaseProductIdentifier	= string.Empty;
	private	int		purchaseQuantity			= 0;
	private	bool	purchaseIsBeingMade			= false;
	
	/// <summary>
	/// Passed unchanged to StoreKitBinding.requestProductData. If it is null or empty,
	/// UpdateProductList refuses to send a request and drops any pending continuation.
	/// </summary>
	private	string productIdentifiersList	= string.Empty;
	private	bool	productListIsBeingUpdated	= false;
	
	/// <summary>
	/// Stays null until the first productsReceived. The Try methods treat a null list and an empty
	/// list the same way, as a list that needs fetching.
	/// </summary>
	private	List<StoreKitProduct>	productList	= null;

	private bool transactionsAreBeingRestored	= false;
	
	/// <summary>
	/// Holds at most one deferred request, so a later Try call overwrites an earlier one. It is
	/// cleared before it is invoked, which lets the replayed call set it again.
	/// </summary>
	private	Action	actionToContinue			= null;
	
	public string ProductIdentifiersList
	{
		get
		{
			return productIdentifiersList;
		}
		set
		{
			productIdentifiersList = value;
			Debug.Log ("Product identifiers list set to: " + productIdentifiersList);
		}
	}

	#region events & delegates
	public delegate void ProductListReceivedEventHandler(List<StoreKitProduct> productList);
	public delegate void ProductPurchasedEventHandler(string productIdentifier, string receipt, int quantity);
	public delegate void StoreKitEmptyEventHandler();
	public delegate void StoreKitErrorEventHandler(string error);
	public delegate void StoreKitStringEventHandler(string response);
	public delegate void ValidateReceiptSuccessfulEventHandler();

	public static event ProductPurchasedEventHandler	purchaseSuccessful;
	public static event ProductListReceivedEventHandler	productListReceived;
	public static event StoreKitErrorEventHandler			productListRequestFailed;
	public static event StoreKitErrorEventHandler			purchaseFailed;
	public static event StoreKitErrorEventHandler			purchaseCancelled;
	public static event StoreKitErrorEventHandler			receiptValidationFailed;
	public static event StoreKitStringEventHandler			receiptValidationRawResponseReceived;
	public static event ValidateReceiptSuccessfulEventHandler	receiptValidationSuccessful;
	public static event StoreKitErrorEventHandler			restoreTransactionsFailed;
	public static event StoreKitEmptyEventHandler			restoreTransactionsFinished;	
	#endregion
	
	#region singleton
	private static StoreKitManager	singleton;
	public static StoreKitManager Singleton
	{
		get
		{
			// First looks for an existing component in the scene, then creates one. AddComponent
			// runs Awake before the assignment, so Awake has already registered the new instance
			// and the assignment stores the same object.
			if(singleton == null)
			{
				singleton = FindObjectOfType(typeof(StoreKitManager)) as StoreKitManager;
				if(singleton == null)
				{
					singleton = new GameObject("StoreKitManager").AddComponent<StoreKitManager>();
				}
			}
			return singleton;
		}
	}
	private void Awake()
	{
		this.name = this.GetType().ToString();
		
		// On other platforms the manager removes itself. The public Try methods also check IsiOS,
		// so there they only log.
		if(!Utilities.IsiOS)
		{
			Destroy(this.gameObject);
			return;
		}

		//touch the singleton to ensure that one exists and set the singleton.
		//this only needs to be done in Awake and not OnDestroy since we probably won't
		//see another typeof(StoreKitManager) wind up in the new scene after we are destroyed. 
		if(singleton == null)
		{
			// The first instance claims the singleton and survives scene loads. Any later
			// duplicate reaches the branch below and destroys itself.
			singleton = this;
			
			DontDestroyOnLoad(this.gameObject);
		}
		else if(singleton != this)
		{
			Destroy(this.gameObject);
			return;
		}
	}
	
	private void OnDestroy()
	{
		// Clearing the field lets the Singleton getter find or create a fresh instance later.
		if(singleton == this)
			singleton = null;
	}
	#endregion
	
	#region public functions
	private void TryContinuePurchase()
	{
		// Replays the stored arguments through the full set of checks, this time against the
		// freshly received list.
		TryPurchaseProduct(purchaseProductIdentifier, purchaseQuantity);
	}

	public void TryPurchaseProduct(string productIdentifier, int quantity)
	{
		if(!Utilities.IsiOS)
		{
			Debug.Log("Can't purchase product via StoreKitManager on non-iOS platform.");
			return;
		}
		purchaseProductIdentifier	= productIdentifier;
		purchaseQuantity			= quantity;
		
		// The order of the checks matters. A request made during a fetch, or before any list
		// exists, is queued instead of rejected. The busy-purchase and restoring checks apply only
		// once a list is present.
		if(productListIsBeingUpdated)
		{
			Debug.Log("Product list is already being updated.");
			GUIDialogs.Singleton.EnableProgressDialog("Working...");
			actionToContinue = new Action(TryContinuePurchase);
		}
		else if(productList == null || productList.Count == 0)
		{
			Debug.Log("Product list must be updated.");
			GUIDialogs.Singleton.EnableProgressDialog("Working...");
			actionToContinue = new Action(TryContinuePurchase);
			UpdateProductList();
		}
		else if(purchaseIsBeingMade)
		{
			Debug.LogError("A purchase is already being made: " + purchaseProductIdentifier + " quantity: " + purchaseQuantity);
			GUIDialogs.Singleton.EnableModalDialog("Error",
						"A purchase is already being made.");
		}
		else if(transactionsAreBeingRestored)
		{
			Debug.LogError("Transactions are being restored! Can't make a purchase.");
			GUIDialogs.Singleton.EnableModalDialog("Error",
							"Previous purchases are being restored.\nPlease try again soon.");
		}
		else
		{
			// A linear search by exact identifier. It returns null if the App Store response did
			// not include that product.
			StoreKitProduct productToBePurchased = productList.Find(delegate (StoreKitProduct x) {
				return x.productIdentifier == productIdentifier;
			});
			
			if(productToBePurchased == null)
			{
				//this error should not really ever occur unless Apple changes the permissable length of product identifiers
				//since the identifier has been left to the user, we are in the case where the user didn't bother to follow a
				//convention but added their suffixes willynilly. we should in this case prompt the user to use a convention
				Debug.LogError("Could not find product with product id: " + productIdentifier
					+ " in productList that was populated by data from App Store!");
				GUIDialogs.Singleton.ShowProgressDialog = false;
				GUIDialogs.Singleton.EnableModalDialog("Error", "Product could not be purchased.\nPlease try again soon.");
			}
			else
			{
				GUIDialogs.Singleton.EnableProgressDialog("Working...");
				// Set before the native call. Only productPurchased, productPurchaseFailed and
				// productPurchaseCancelled clear it.
				purchaseIsBeingMade = true;
				
				StoreKitBinding.purchaseProduct(productIdentifier, quantity);
				
			}
		}
	}
	#endregion
	
	#region private functions
	private void UpdateProductList()
	{
		if(productListIsBeingUpdated)
		{
			Debug.LogError("Product list is already being updated. Someone shouldn't have called UpdateProductList.");
			return;
		}
		if(productIdentifiersList == null || productIdentifiersList == string.Empty)
		{
			Debug.LogError("Product identifiers list has not been filled out, can't request product data");
			if(actionToContinue != null)
			{
				GUIDialogs.Singleton.ShowProgressDialog = false;
				GUIDialogs.Singleton.EnableModalDialog("Error", "Couldn't obtain product list.\nPlease try again soon.");
				actionToContinue = null;
			}
			return;
		}
		
		// Cleared again by productsReceived or productsRequestDidFail.
		productListIsBeingUpdated = true;
		StoreKitBinding.requestProductData(productIdentifiersList);
	}
	#endregion
	
	/// <summary>
	/// Runs the same list check as the Try methods but queues no continuation and shows no dialog,
	/// so it only prefetches the list.
	/// </summary>
	public void UpdateProductListIfNecessary()
	{
		if(productListIsBeingUpdated)
		{
			Debug.Log("Product list is already being updated.");
		}
		else if(productList == null || productList.Count == 0)
		{
			Debug.Log("Product list must be updated.");
			UpdateProductList();
		}
		else
		{
			Debug.Log("Product list is already up to date.");
		}
	}
	
	//called via Obj-C when a product has been purchased
	public void productPurchased(string returnValue)
	{
		// Cleared first so that even an unparsable result unblocks later purchases.
		purchaseIsBeingMade = false;
		
		// Expects exactly three fields separated by "|||": identifier, receipt and quantity. For
		// example "a|||r|||2" gives quantity 2. Empty entries are dropped, so "a||||||2" yields
		// two values and goes to purchaseFailed.
		string[] values = returnValue.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);
		if(values.Length != 3)
		{
			if(purchaseFailed != null)
				purchaseFailed("Could not parse receipt information: " + returnValue);
			return;
		}
		
		string productIdentifier = values[0];
		// A mismatch is only logged. The success path carries on with the identifier taken from
		// the receipt.
		if(purchaseProductIdentifier != productIdentifier)
		{
			Debug.LogError("Product identifier from receipt isn't the same as " +
							"purchaseToBeMade's product identifier:\n" +
							"purchaseProductIdentifier: " + purchaseProductIdentifier +
							" productIdentifier: " + productIdentifier);
		}
		
		GUIDialogs.Singleton.ShowProgressDialog = false;
		GUIDialogs.Singleton.EnableModalDialog("Success!", "Purchase successful! Thanks for your support!");
		
		string receipt		= values[1];
		// The third field must parse as an integer for int.Parse. By this point the success dialog
		// is already shown.
		int		quantity	= int.Parse(values[2]);

		if(purchaseSuccessful != null)
			purchaseSuccessful(productIdentifier, receipt, quantity);
	}
	public void productPurchaseFailed(string error)
	{
		purchaseIsBeingMade = false;
		GUIDialogs.Singleton.ShowProgressDialog = false;
		GUIDialogs.Singleton.EnableModalDialog("Error", "Product could not be purchased.\nPlease try again soon.");
		
		if(purchaseFailed != null)
			purchaseFailed(error);
		
		Debug.Log("Purchase failed with error: " + error);
	}
	public void productPurchaseCancelled(string error)
	{
		purchaseIsBeingMade = false;
		GUIDialogs.Singleton.ShowProgressDialog = false;
		GUIDialogs.Singleton.EnableModalDialog("Warning", "Product purchase canceled.");
		
		if(purchaseCancelled != null)
			purchaseCancelled(error);
		
		Debug.Log("Purchase canceled with error: " + error);
	}
	
	//called via Obj-C when transactions are restored
	public void restoreCompletedTransactionsFailed(string error)
	{
		transactionsAreBeingRestored = false;
		GUIDialogs.Singleton.ShowProgressDialog = false;
		GUIDialogs.Singleton.EnableModalDialog("Error", "Previous purchases could not be restored.");

		if(restoreTransactionsFailed != null)
		{
			restoreTransactionsFailed(error);
		}
		
		Debug.Log("Restore completed transactions failed with error: " + error);
	}
	
	/// <summary>
	/// The string parameter is never read.
	/// </summary>
	public void restoreCompletedTransactionsFinished(string empty)
	{
		transactionsAreBeingRestored = false;
		GUIDialogs.Singleton.ShowProgressDialog = false;
		GUIDialogs.Singleton.EnableModalDialog("Success","Previous purchases have been restored.");

		if(restoreTransactionsFinished != null)
		{
			restoreTransactionsFinished();
		}
	}
	
	//called via Obj-C when product list has been populated via apple servers
	public void productsReceived(string productString)
	{
		// Replaces any earlier list instead of merging into it.
		productList = new List<StoreKitProduct>();
		
		// Products are separated by "||||", and StoreKitProduct.productFromString parses each
		// piece.
		string[] values = productString.Split(new string[] { "||||" }, StringSplitOptions.RemoveEmptyEntries);
		
		for(int i = 0; i < values.Length; ++i)
		{
			productList.Add(StoreKitProduct.productFromString(values[i]));
		}
		
		Debug.Log ("Products received!");
		foreach(StoreKitProduct prod in productList)
		{
			Debug.Log ("Product: " + prod);
		}
		
		if(productListReceived != null)
			productListReceived(productList);

        // An empty result cancels the pending continuation. Otherwise the replayed call would see
        // an empty list, request again, and repeat the cycle for as long as the store returns
        // nothing.
        if (productList.Count == 0 && actionToContinue != null) {
            GUIDialogs.Singleton.ShowProgressDialog = false;
            GUIDialogs.Singleton.EnableModalDialog("Error", "Couldn't obtain product list.\nPlease try again soon.");
            actionToContinue = null;
        }
		
		// This must be cleared before the continuation runs. Otherwise the replayed Try call would
		// take the "already being updated" branch and queue itself again without ever continuing.
		productListIsBeingUpdated = false;
		
		if(actionToContinue != null)
		{
			// Copied to a local and cleared first, so the invoked call may queue a new
			// continuation without it being wiped.
			Action action	= actionToContinue;
			actionToContinue	= null;
			
			action();
		}
	}
	public void productsRequestDidFail(string error)
	{
		productListIsBeingUpdated = false;
		// Drops any queued purchase or restore, so the user has to start it again.
		actionToContinue = null;
		
		if(productListRequestFailed != null)
			productListRequestFailed(error);
		
		Debug.Log("Products request failed with error: " + error);
		
		GUIDialogs.Singleton.ShowProgressDialog = false;
		GUIDialogs.Singleton.EnableModalDialog("Error", "Couldn't obtain product list.\nPlease try again soon.");
	}
	
	//called via Obj-C when receipt has been validated via apple servers
	public void validateReceiptFailed(string error)
	{
		if(receiptValidationFailed != null)
			receiptValidationFailed(error);

		Debug.Log("Receipt validation failed with error: " + error);
	}
	public void validateReceiptRawResponse(string response)
	{
		if(receiptValidationRawResponseReceived != null)
			receiptValidationRawResponseReceived(response);
	}
	public void validateReceiptFinished(string statusCode)
	{
		// Only the exact string "0" counts as success. Any other status goes to
		// receiptValidationFailed with the code appended.
		if(statusCode == "0")
		{
			if(receiptValidationSuccessful != null)
				receiptValidationSuccessful();
		}
		else
		{
			if(receiptValidationFailed != null)
				receiptValidationFailed("Receipt validation failed with statusCode: " + statusCode);
		}
	}
	
	/// <summary>
	/// Uses the same gating order as TryPurchaseProduct and queues itself as the continuation.
	/// restoreCompletedTransactionsFinished or restoreCompletedTransactionsFailed clears the
	/// restore flag.
	/// </summary>
	public void TryRestoreTransactions()
	{
		if(!Utilities.IsiOS)
		{
			Debug.Log("Can't restore transactions via StoreKitManager on non-iOS platform.");
			return;
		}
		
		if(productListIsBeingUpdated)
		{
			Debug.Log("Product list is already being updated.");
			GUIDialogs.Singleton.EnableProgressDialog("Working...");
			actionToContinue = new Action(TryRestoreTransactions);
		}
		else if(productList == null || productList.Count == 0)
		{
			Debug.Log("Product list must be updated.");
			GUIDialogs.Singleton.EnableProgressDialog("Working...");
			actionToContinue = new Action(TryRestoreTransactions);
			UpdateProductList();
		}
		else if(purchaseIsBeingMade)
		{
			Debug.LogError("A purchase is already being made: " + purchaseProductIdentifier + " quantity: " + purchaseQuantity);
			GUIDialogs.Singleton.EnableModalDialog("Error",
						"A purchase is already being made.");
		}
		else if(transactionsAreBeingRestored)
		{
			Debug.LogError("Transactions are being restored! Can't make a purchase.");
			GUIDialogs.Singleton.EnableModalDialog("Error",
							"Previous purchases are being restored.\nPlease try again soon.");
		}
		else
		{
			GUIDialogs.Singleton.EnableProgressDialog("Working...");
			transactionsAreBeingRestored = true;
			StoreKitBinding.restoreCompletedTransactions();
		}
	}
}
