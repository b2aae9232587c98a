/*
 * Drives an in-game store screen: it builds a horizontal row of item icons from dlcItemList, lets
 * the player drag it with the mouse or touch, snaps to the nearest item, and shows that item's
 * name, description, price tag and buy or toggle controls. Start sorts and lays out the items,
 * reads ownership from PlayerPrefs, and on iOS hands the paid product identifiers to
 * StoreKitManager, whose price-list and purchase events come back through the two delegates.
 * OpenDLCMenu sets menuOpen, which gates all per-frame scrolling in Update, and plays the curtain,
 * fade and pedistal animations. Free purchases, StoreKit purchases and non-consumables already
 * marked owned on Standalone all end in HandleDLCItemPrefs, which records ownership and notifies
 * LevelSelect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DLCMenu : MonoBehaviour {
	
	public Transform	hiddenMenuTransform;
	
	public bool			menuOpen			= false;
	public GameObject[] curtains;
	public GameObject	pedistal;
	public GameObject	fadePlane;
	public GameObject	selectedInfo;
	public GameObject	buyButton;
	
	public Material		alphaFadePlaneMat;
	public Material		solidFadePlaneMat;
	
	public Renderer			itemToggleRenderer;
	public Material 		itemToggleOff;
	public Material			itemToggleOn;
	
	public List<DLCItem>	dlcItemList;
	public GameObject		itemTemplate;
	public GameObject		itemCheck;
	public GameObject		itemCheckGold;
	public Transform		itemListParent;
	/// <summary>
	/// Index into the sorted dlcItemList, which is also the slot the icon was laid out in by
	/// PopulateList.
	/// </summary>
	public int				currentItemSelected	= 0;
	/// <summary>
	/// Starts at -1 so the first Update with the menu open differs from currentItemSelected and
	/// triggers RefreshInfo.
	/// </summary>
	private int				lastItemSelected	= -1;
	
	/// <summary>
	/// Scroll position in item units, negative of the item index: the list is centred on item i
	/// when listPos is -i, because HandleList places the parent at listPos * spaceBetweenItems.
	/// </summary>
	private float	listPos;
	private float 	scrollSlowDownFactor	= .88f;
	private float	spaceBetweenItems		= 8f;
	private float 	maxSpeed				= 0.1f;
	
	public TextMesh nameText;
	public TextMesh descText;
	
	private GameObject			hangTag	= null;
	public GameObject			hangTagPrefab;
	public TextMesh 			priceText;
	public Renderer				priceTextGlowPlane;
	
	/// <summary>
	/// Keyed by item index; a destroyed check reads as null in Unity, which lets
	/// SpawnPurchasedCheck replace it.
	/// </summary>
	private Dictionary<int, GameObject> purchasedCheckMarks				= new Dictionary<int, GameObject>();
	
	private float		lastSwipe, deltaSwipe, vel;
	private float		swipeSpeed				= .25f;
	private const		string freePriceString  = "FREE!";
	
	/// <summary>
	/// Resting scale of the price text, restored after each iTween punch so repeated punches don't
	/// drift the size.
	/// </summary>
	private Vector3		startPriceScale			= new Vector3(0.13f,0.09f,0.10f);
	private Vector3		startBuyRot;
	
	private Vector3		descTextLocalPosition;
	private Vector3		nameTextLocalPosition;
	
	private bool		hasSeenDLCMenu;
	
	public static DLCMenu	singleton;
	
	private void Awake () {
		
		// Assigned before the StoreKit subscriptions so other scripts can reach the menu as soon
		// as events can arrive.
		singleton = this;
	
		if (Utilities.IsiOS) {
			StoreKitManager.purchaseSuccessful += PurchaseSuccessfulDelegate;
			StoreKitManager.productListReceived += ProductListReceivedDelegate;
		}
		
		// Any stored value other than 1, including the default 0 for a missing key, counts as not
		// yet seen.
		hasSeenDLCMenu = PlayerPrefs.GetInt ("hasSeenDLCMenu2") == 1 ? true : false;
	}
	
	private void Start () {
		
		// Suffixing runs before the product identifier list is built and before prices are matched
		// by identifier, so both use the iPad identifiers.
		if (Utilities.platform == Platform.iPad) {
			foreach (DLCItem dlcItem in dlcItemList) {
				dlcItem.productIdentifier += "_HD";
			}
		}
		
		// remove Steam-unsupported items
		if (Utilities.platform == Platform.Standalone) {
			// Removal happens before PopulateList so icon positions, check marks and indices only
			// cover the remaining items.
			dlcItemList.RemoveAll(x => x.steamIsAvailable == false);
		}
		
		QueryListDetails ();
		PopulateList ();
		descTextLocalPosition = descText.transform.localPosition;
		nameTextLocalPosition = nameText.transform.localPosition;
		
		if (Utilities.IsiOS) {
			// Joins the identifiers of paid items with commas; e.g. items A (paid), B (free), C
			// (paid) give "A," then "A,C", since the comma is left out only at the last index.
			string productIdStr = string.Empty;
			for (int i = 0, iMax = dlcItemList.Count; i < iMax; i++) {
				DLCItem iDLCItem = dlcItemList[i];
				if (iDLCItem.dlcPrice != freePriceString) {
					productIdStr += iDLCItem.productIdentifier;
					if (i != iMax - 1) {
						productIdStr += ',';
					}
				}
			}
			StoreKitManager.Singleton.ProductIdentifiersList = productIdStr;
		} else if (Utilities.platform == Platform.Standalone) {
			StartCoroutine (CheckDLCOwnershipStatus());
		}
	}
	
	private void OnDestroy () {
		
		// Unsubscribing keeps StoreKitManager's static events from calling back into a destroyed
		// menu.
		if (Utilities.IsiOS) {
			StoreKitManager.purchaseSuccessful -= PurchaseSuccessfulDelegate;
			StoreKitManager.productListReceived -= ProductListReceivedDelegate;
		}
	}
	
	/// <summary>
	/// Polls every 0.1 s for the lifetime of the component; while the menu is open it waits a
	/// further 0.1 s for each paid item not yet purchased.
	/// </summary>
	private IEnumerator CheckDLCOwnershipStatus () {
		while (true) {
			yield return new WaitForSeconds(0.1f);
			
			if (menuOpen) {
				for (int i = 0; i < dlcItemList.Count; i++) {
					DLCItem dlcItem = dlcItemList[i];
					if (dlcItem.dlcPurchased == false && dlcItem.dlcPrice != freePriceString) {
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Must run before PopulateList, which reads dlcPurchased to decide where check marks go.
	/// </summary>
	private void QueryListDetails () {
		for (int i = 0, iMax = dlcItemList.Count; i < iMax; i++) {
			DLCItem iDLCItem = dlcItemList[i];
			if (Utilities.IsiOS) {
				iDLCItem.dlcPurchased = PlayerPrefs.GetInt(iDLCItem.dlcPlayerPref) > 0 ? true : false;
			} else if (Utilities.platform == Platform.Standalone) {
				// Consumables and free items take their state from the stored pref; paid
				// non-consumables keep the dlcPurchased value they already carry and the pref is
				// made to match it.
				if (iDLCItem.dlcConsumable || iDLCItem.dlcPrice == freePriceString) {
					// just do the query every time for a consumable DLC
					iDLCItem.dlcPurchased = PlayerPrefs.GetInt(iDLCItem.dlcPlayerPref) > 0 ? true : false;
				} else {
					// for non-consumable DLC:
					if (iDLCItem.dlcPurchased) {
						// set prefs to purchased if DLC is found to be purchased
						HandleDLCItemPrefs(iDLCItem);
					} else {
						// purchased not found: zero out the prefs if the non-consumable is not found as purchased
						if (PlayerPrefs.GetInt(iDLCItem.dlcPlayerPref, 0) != 0) {
							// Clears a stale ownership pref; level pack 1 also needs LevelSelect
							// to re-check ownership and rebuild its buckets.
							PlayerPrefs.SetInt(iDLCItem.dlcPlayerPref, 0);
							if (iDLCItem.dlcPlayerPref == "dlcLevPack1Purchased") {
								LevelSelect.Singleton.CheckDLCOwnership();
								LevelSelect.Singleton.ForceReloadBuckets();
							}
						}
					}
				}
			}
		}
	}
	
	private void PopulateList () {
		// Sorting ascending by dlcOrdering fixes the index order used everywhere else; List.Sort
		// is not stable, so items with equal ordering may swap places.
		dlcItemList.Sort(DLCItemComp);
		for (int i = 0, iMax = dlcItemList.Count; i < iMax; i++) {
			GameObject item = Instantiate(itemTemplate) as GameObject;
			item.transform.parent = itemListParent;
			item.name = "item"+i;
			item.renderer.material.mainTexture = dlcItemList[i].dlcIcon;
			Vector3 pos = Vector3.zero;
			// Items sit 8 units apart along x, e.g. item 3 at x = 24, matching the spacing
			// HandleList scrolls by.
			pos.x += i * spaceBetweenItems;
			item.transform.localPosition = pos;
		
			if (dlcItemList[i].dlcPurchased) { SpawnPurchasedCheck(i); }
		}
	}

	/// <summary>
	/// Coroutine for both opening and closing; level-select input is off for its duration and
	/// turned back on only after the last wait, about 1.1 s when opening.
	/// </summary>
	public IEnumerator OpenDLCMenu (bool open) {
		print ((open ? "Opening" : "Closing") + " DLC menu...");
		
		// disable this immediately so it can't be double-tapped while performing opening/closing animations.
		GUIController.sharedInstance.LevelSelectInputEnabled = false;
		
		SetupHangTag(open);
		
		if (open && Utilities.IsiOS) {
			StoreKitManager.Singleton.UpdateProductListIfNecessary();
		}
		
		// Set early so Update starts scrolling and RefreshInfo while the opening animations still
		// play.
		menuOpen = open;
		
		if (!hasSeenDLCMenu) {
			hasSeenDLCMenu = true;
			PlayerPrefs.SetInt ("hasSeenDLCMenu2", 1);
			
			// destroy the LevelSelectNewIcon, if any
			LevelSelectNewIcon newIconToDestroy = FindObjectOfType(typeof(LevelSelectNewIcon)) as LevelSelectNewIcon;
			// FindObjectOfType returns null when no such icon exists, so the first viewing works
			// without one.
			if (newIconToDestroy != null) {
				Destroy(newIconToDestroy.gameObject);
			}
		}
		
		// toggle game menu of levels
		LevelList.instance.InputEnabled	= !open;
        LevelList.instance.Draw			= !open;
		
		// toggle the level selection overlay input
		ToggleLevelSelectInput(!open);
		
		if (open) {
			LevelSelect.Singleton.SlideOutBanner(0.2f);
			yield return new WaitForSeconds(0.2f);
		} else {
			// place the TopBanner back on
			LevelSelect.Singleton.SlideIn("TopBanner", 0.5f);
		}
		
		if (open) {
			startBuyRot = buyButton.transform.localEulerAngles;
			
			// fade in the fade plane
			fadePlane.renderer.enabled = true;
			// Runs alongside the rest of this coroutine instead of being waited on.
			StartCoroutine(HandleFadePlane());
			
			// toggle curtains on and play animations
			foreach (GameObject curtain in curtains) {
				curtain.renderer.enabled = true;
				if (curtain.name == "curtainl") {
					// iPhone and iPhoneRetina play the clips suffixed "3x2"; other platforms play
					// the plain clip names.
					curtain.animation.Play ("curtainLeftAnim"+((Utilities.platform == Platform.iPhone || Utilities.platform == Platform.iPhoneRetina) ? "3x2" : String.Empty));
				} else {
					curtain.animation.Play ("curtainRightAnim"+((Utilities.platform == Platform.iPhone || Utilities.platform == Platform.iPhoneRetina) ? "3x2" : String.Empty));
				}
			}
			
			// fade in the selectedInfo
			FadeInChildRenderers(selectedInfo.transform);
			selectedInfo.animation.Play();
			yield return new WaitForSeconds(.5f);

			// toggle pedistal on and play animation
			pedistal.renderer.enabled = true;
			pedistal.animation.Play();

			// fade in the menu items and check
			FadeInChildRenderers(hiddenMenuTransform);
			
			yield return new WaitForSeconds(.4f);
			
			// fade in glow plane
			if (hangTag) {
				// The glow plane is skipped by FadeInChildRenderers and is turned on here once the
				// other renderers have begun fading.
				priceTextGlowPlane.enabled = true;
			}

		} else {
			// instantly hide the menu objects
			EnableChildRenderers(hiddenMenuTransform, open);
		}
	
		// re-enable this immediately after the animation finishes
		GUIController.sharedInstance.LevelSelectInputEnabled = true;
	}

	private IEnumerator HandleFadePlane () {
		if (Utilities.platform == Platform.iPad) {
			// on iPad, switch up the materials so that the iPhone 4 curtain tops don't show up through 
			// the fade overlay, but through the level select background
			fadePlane.renderer.material = alphaFadePlaneMat;
			// Waits for the fade to finish before swapping to the solid material; at speed 2
			// reaching 0.85 takes about 0.4 s.
			yield return StartCoroutine(FadeAlpha(fadePlane.renderer, true, 0.85f, 2f));
			fadePlane.renderer.material = solidFadePlaneMat;
		} else {
			// on other platforms, just fade in the fade plane with its current material.
			StartCoroutine(FadeAlpha(fadePlane.renderer, true, 0.85f, 1f));
		}
	}

	/***** Update *****/
	private void Update () {
		
		// Nothing scrolls or refreshes while the menu is closed.
		if (!menuOpen) { return; }
		
		HandleSwipe();
		HandleList();
		
		// Any change of selection, from snapping or ForceSelectItem, starts exactly one
		// RefreshInfo here.
		if (lastItemSelected != currentItemSelected) {
			lastItemSelected = currentItemSelected;
			StartCoroutine (RefreshInfo());
		}
	}
	
	private void HandleSwipe () {
		if (Input.GetMouseButtonDown(0)) {
			lastSwipe = Input.mousePosition.x;
		} else if (Input.GetMouseButton(0)) {
			if (GUIController.sharedInstance.InputEnabled) {
				float mousePosX = Input.mousePosition.x;
				// Velocity scales with pixels moved times frame time; e.g. a 100 px drag in a 1/60
				// s frame gives 100 * 0.0167 * 0.25, about 0.42, which HandleList clamps to 0.1.
				deltaSwipe = (((mousePosX - lastSwipe) * Time.deltaTime) * swipeSpeed);
				vel = deltaSwipe;
				lastSwipe = mousePosX;
			}
		} else {
			
			// when mouse is up, don't slow down the list, just move towards the nearest item
			MoveTowardItem (RoundTo(listPos));
		}
	}
	
	private void HandleList () {
		
		if (Mathf.Abs(vel) > 0) {
			// Decays velocity to 88% each frame, e.g. 0.1 becomes 0.088 then about 0.077.
			vel *= scrollSlowDownFactor;
		}
		
		listPos += Mathf.Clamp(vel, -maxSpeed, maxSpeed);
		Vector3 pos = itemListParent.transform.localPosition;
		pos.x = listPos * spaceBetweenItems;
		itemListParent.transform.localPosition = pos;
		
		if (hangTag != null) {
			// Pushes the hinged price tag sideways in proportion to scroll speed so it swings as
			// the list moves.
			hangTag.rigidbody.AddForce (new Vector3(vel * 30, 0, 0));
		}
		
	}
	
	private void MoveTowardItem (int itemNum) {
		if (Input.GetMouseButton(0)) { return; }
		currentItemSelected = itemNum;
		// Covers 10% of the remaining distance to -itemNum each frame, so the snap slows as it
		// nears the item.
		listPos = Mathf.Lerp (listPos, -itemNum, 0.1f);
	}
	
	
	private IEnumerator RefreshInfo () {
		DLCItem dlcItem = dlcItemList[currentItemSelected];
		nameText.text = dlcItem.dlcName;
		int numConsumablesLeft = ConsumableCount(currentItemSelected);
		// Non-consumable descriptions receive -1 from ConsumableCount; consumables show the stored
		// count wherever the description places {0}.
		descText.text = String.Format(dlcItem.dlcDescription, numConsumablesLeft);
		
		if (hangTag) {
			priceText.text = dlcItem.dlcPrice;
		}
		
		NudgeTextYHeight ();
		
		if (SupporterBadge.singleton != null) {
			SupporterBadge.singleton.RefreshBadge();
		}
		
		// handle toggles if needed
		if (dlcItemList[currentItemSelected].togglePlayerPref != String.Empty && PlayerPrefs.GetInt(dlcItemList[currentItemSelected].dlcPlayerPref) == 1) {
			itemToggleRenderer.enabled = true;
			if (PlayerPrefs.GetInt (dlcItemList[currentItemSelected].togglePlayerPref) == 0) {
				itemToggleRenderer.material = itemToggleOff;
			} else {
				itemToggleRenderer.material = itemToggleOn;
			}
		} else {
			itemToggleRenderer.enabled = false;
		}
		
		if (hangTag) {
			priceText.transform.localScale = startPriceScale;
		}
		
		iTween.PunchPosition(nameText.gameObject, new Vector3(0,.1f,0), .8f);
		
		if (hangTag) {
			iTween.PunchScale (priceText.gameObject, new Vector3(.1f, .1f, .1f), .5f);
		}
		
		bool purchased = dlcItem.dlcPurchased;
		bool consumable = dlcItem.dlcConsumable;
		if (purchased && !consumable) {
			// Owned non-consumables get a half-grey buy button and no punch animation; consumables
			// stay buyable after purchase.
			buyButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		} else {
			iTween.PunchRotation (buyButton, new Vector3(20, 20, 40), 1);
			buyButton.renderer.material.color = Color.white;
		}
		
		buyButton.GetComponent<Button>().buttonEnabled = !purchased || consumable;
		
		// Waits until the 1 s rotation punch has ended, then restores the rotation captured in
		// OpenDLCMenu.
		yield return new WaitForSeconds (1.1f);
		buyButton.transform.localEulerAngles = startBuyRot;
		
		if (hangTag) {
			priceText.transform.localScale = startPriceScale;
		}
		
	}
	
	private void ForceSelectItem (int itemNum) {
		currentItemSelected = itemNum;
		StartCoroutine(RefreshInfo());
	}

	// handles the price HangTag, dynamically instantiating it when opening the menu
	private void SetupHangTag (bool state) {
		
		if (state == false) {
			// Closing always destroys the tag; opening only spawns one when none exists, so
			// reopening doesn't stack tags.
			Destroy (hangTag);
		} else if (hangTag == null) {
			hangTag = Instantiate(hangTagPrefab) as GameObject;
			hangTag.transform.parent = GameObject.Find("hangTagConnectedRB").transform;
			hangTag.transform.localPosition = Vector3.zero;
			hangTag.transform.localRotation = Quaternion.Euler(new Vector3(0, 5, 0));
			// Price text and glow plane are looked up by name after the prefab is spawned,
			// replacing the serialized references.
			priceText = GameObject.Find("itemPriceText").GetComponent<TextMesh>();
			priceTextGlowPlane = GameObject.Find("glowBG").renderer;
			
			// Hinge around the y axis, offset 0.1 along z, so the tag can swing under the forces
			// HandleList applies.
			HingeJoint hingeJoint = hangTag.AddComponent<HingeJoint>();
			hingeJoint.anchor = new Vector3(0, 0, 0.1f);
			hingeJoint.axis = new Vector3(0, 1, 0f);
			
			if (dlcItemList != null && dlcItemList[currentItemSelected] != null) {
				priceText.text = dlcItemList[currentItemSelected].dlcPrice;
			}
		}
	}
	
	/***** Purchase Methods *****/
	public void BuyButton () {
		Buy(currentItemSelected);
	}
	
	private void Buy (int itemNum) {
		if (itemNum < 0 || itemNum >= dlcItemList.Count) {
			Debug.LogError ("Given itemNum index for DLCMenu.Buy is out of range: "+itemNum);
			return;
		}
		
		DLCItem dlcItem = dlcItemList[itemNum];
		// Owned non-consumables are refused here as well as by the greyed-out button.
		if (dlcItem.dlcPurchased && dlcItem.dlcConsumable == false) {
			Debug.LogError ("Item already purchased! You shouldn't have been able to hit this since the button should have been grayed out...");
			return;
		}

		// Free items are granted locally; paid items go to StoreKit on iOS, and its success
		// callback later calls ItemPurchased.
		if (dlcItem.dlcPrice == freePriceString) {
			ItemPurchased(dlcItem, itemNum);
		} else if (Utilities.IsiOS) {
			StoreKitManager.Singleton.TryPurchaseProduct (dlcItem.productIdentifier, dlcItem.defaultPurchaseQuantity);
		}
	}
	
	public void ProductListReceivedDelegate (List<StoreKitProduct> productList) {
		foreach (StoreKitProduct product in productList) {
			UpdateProductPrice(product);
		}
	}
	
	private void UpdateProductPrice (StoreKitProduct product) {
		DLCItem dlcItem = dlcItemList.Find(x => x.productIdentifier == product.productIdentifier);
		if (dlcItem == null) {
			Debug.LogError ("Could not find DLC Item with product identifier: "+product.productIdentifier);
			return;
		}
		
		// Concatenates symbol and price, e.g. "$" and "0.99" give "$0.99", replacing the default
		// price string.
		dlcItem.dlcPrice = product.currencySymbol+product.price;
		
		// Updates the visible tag only when the repriced item is the selected one and a tag
		// exists.
		if (dlcItemList.IndexOf(dlcItem) == currentItemSelected && hangTag) {
			priceText.text = dlcItem.dlcPrice;
		}
	}
	
	public void PurchaseSuccessfulDelegate(string productIdentifier, string receipt, int quantity) {
		ItemPurchased(productIdentifier);
	}
	
	public void RestorePurchases () {
		if (Utilities.IsiOS) {
			iPhoneUtilities.Singleton.ShowAlertOfType((int)iPhoneUtilities.AlertType.RestoreTransAsked);
		} else {
			Debug.LogError ("Restore purchases should not be called on platform "+Utilities.platform);
		}
	}
	
	public void ItemToggle () {
		string playerPref = dlcItemList[currentItemSelected].togglePlayerPref;
		if (playerPref != String.Empty && PlayerPrefs.GetInt(dlcItemList[currentItemSelected].dlcPlayerPref) == 1) {
			int newValue = PlayerPrefs.GetInt(playerPref, 0);
			// Flips the stored toggle between 0 and 1, with a missing key read as 0, then redraws
			// so the toggle material matches.
			PlayerPrefs.SetInt (playerPref, newValue == 0 ? 1 : 0);
			StartCoroutine (RefreshInfo ());
		}
	}
	
	public void ItemPurchased (string productIdentifier) {
		Debug.Log ("Item purchased with product identifier: "+productIdentifier);
		DLCItem dlcItem = dlcItemList.Find(x => x.productIdentifier == productIdentifier);
		if (dlcItem == null) {
			Debug.LogError ("Could not find DLC Item with product identifier: "+productIdentifier);
			return;
		}
		
		// IndexOf gives the sorted position, which is where PopulateList placed the icon and where
		// the check mark must go.
		ItemPurchased(dlcItem, dlcItemList.IndexOf(dlcItem));
	}
	
	private void ItemPurchased (DLCItem dlcItem, int itemNum) {
		
		HandleDLCItemPrefs(dlcItem);
		
		SpawnPurchasedCheck(itemNum);
		
		StartCoroutine(RefreshInfo());
	}
	
	private void HandleDLCItemPrefs (DLCItem dlcItem) {
		if (dlcItem.dlcConsumable) {
			int curConsumablesSaved = PlayerPrefs.GetInt(dlcItem.dlcPlayerPref);
			// Consumables accumulate, e.g. 3 stored plus a quantity of 5 saves 8; non-consumables
			// just store 1.
			PlayerPrefs.SetInt (dlcItem.dlcPlayerPref, curConsumablesSaved+dlcItem.dlcConsumableQuantity);
			dlcItem.dlcPurchased = true;
			print ("Number of consumable : "+PlayerPrefs.GetInt(dlcItem.dlcPlayerPref));
		} else {
			PlayerPrefs.SetInt (dlcItem.dlcPlayerPref, 1);
			dlcItem.dlcPurchased = true;
		}
		
		if (dlcItem.dlcPlayerPref == "dlcLevelsUnlockedPurchased") {
			Bucket lockedBucket = LevelSelect.Singleton.GetNextLockedBucket();
			// All levels are unlocked only when some bucket is still locked and it isn't the one
			// named "The End..?".
			if (lockedBucket != null && lockedBucket.name != "The End..?") {
				// there is a bucket that needs to be unlocked, so unlock it with the purchase
				LevelSelect.Singleton.UnlockAllLevels();
			}
			
		}
		if (dlcItem.dlcPlayerPref == "dlcLevPack1Purchased") {
			LevelSelect.Singleton.CheckDLCOwnership();
			if (LevelSelect.Singleton.IsGameBuckets) {
				LevelSelect.Singleton.RefreshSetBuckets();
			}
		}
		if (dlcItem.dlcPlayerPref == "dlcLevPack2Purchased") {
			LevelSelect.Singleton.CheckDLCOwnership();
			if (LevelSelect.Singleton.IsGameBuckets) {
				LevelSelect.Singleton.RefreshSetBuckets();
			}
		}
		if (dlcItem.dlcPlayerPref == "dlcZooTruckPurchased") {
			PlayerPrefs.SetInt("carMaterialNumber", 1);
		}
		if (dlcItem.dlcPlayerPref == "dlcCharacters1Purchased") {
			PlayerPrefs.SetInt("enabledDlcCharacters1", 1);
		}
		
		StartCoroutine(RefreshInfo());
	}


 #region Animation
	
	private void EnableChildRenderers (Transform tr, bool state) {
		Renderer[] rens = tr.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rens) {
			r.enabled = state;
		}
	}


	/// <summary>
	/// Orders items ascending by dlcOrdering for List.Sort; equal values compare as 0.
	/// </summary>
	private int DLCItemComp (DLCItem it1, DLCItem it2) {
		int order1 = it1.dlcOrdering;
		int order2 = it2.dlcOrdering;
		
		if (order1 < order2) {
			return -1;
		} else if (order1 > order2) {
			return 1;
		}
		return 0;
	}
	
	private void SpawnPurchasedCheck (int checkNum) {
		// A new check is made when the index has no entry or its stored object has been destroyed;
		// otherwise the existing one is kept.
		if (!purchasedCheckMarks.ContainsKey(checkNum) || (purchasedCheckMarks.ContainsKey(checkNum) && purchasedCheckMarks[checkNum] == null)) {
			GameObject newCheck = null;
			if (dlcItemList[checkNum].dlcConsumable) {
				newCheck = Instantiate(itemCheckGold) as GameObject;
			} else {
				newCheck = Instantiate(itemCheck) as GameObject;
			}
			newCheck.transform.parent = itemListParent;
			// Copies the world rotation into the local rotation, so the prefab's own rotation is
			// kept relative to the list parent.
			newCheck.transform.localRotation = newCheck.transform.rotation;
			newCheck.name = "item"+checkNum+"purchaseCheck";
			Vector3 pos = Vector3.zero;
			// Places the check at the item's x then offsets it to the icon's upper-right corner,
			// e.g. item 2 at (18.5, 2.5, -0.1).
			pos.x += checkNum * spaceBetweenItems;
			// line up the check with the upper right corner of the item square
			pos.y += 2.50f;
			pos.x += 2.50f;
			pos.z -= 0.10f;
			newCheck.transform.localPosition = pos;
		
			if (purchasedCheckMarks.ContainsKey(checkNum)) {
				purchasedCheckMarks[checkNum] = newCheck;
			} else {
				purchasedCheckMarks.Add(checkNum, newCheck);
			}
			
			// Checks made while the menu is open are shown at once; otherwise they stay hidden
			// until the menu next fades them in.
			if (menuOpen) {
				newCheck.renderer.enabled = true;
			}
			
			
		} else {
			Debug.Log ("DLC Item "+dlcItemList[checkNum].dlcName+" already has a valid check on it.");
		}
	}
	
	private void ToggleLevelSelectInput (bool toggle) {
		BoxCollider[] colliders = LevelSelect.Singleton.transform.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider b in colliders) {
			// The restore, buy and toggle colliders always get the opposite isTrigger setting to
			// the rest; BackButton is in neither group and is left unchanged.
			if (b.name != "BackButton" && b.name != "buyButton" && b.name != "restoreButton" && b.name != "itemToggle") {
				b.isTrigger = !toggle;
			}
			if (b.name == "restoreButton" || b.name == "buyButton" || b.name == "itemToggle") {
				b.isTrigger = toggle;
			}
		}
	}
	
	private void FadeInChildRenderers (Transform tr) {
		Renderer[] rens = tr.GetComponentsInChildren<Renderer>();
		List<Renderer> renList = new List<Renderer>();
		foreach (Renderer ren in rens) {
			// Only renderers that are currently off are faded in; the glow plane and toggle are
			// skipped because OpenDLCMenu and RefreshInfo decide their visibility.
			if (ren.enabled == false && ren.name != "glowBG" && ren.name != "itemToggle") {
				renList.Add (ren);
			}
		}
		
		foreach (Renderer r in renList) {
			r.enabled = true;
			if (r.material.HasProperty("_Color")) {
				Color thisColor = r.material.color;
				// Alpha is zeroed in the same frame the renderer is enabled, so nothing draws at
				// full opacity before the fade starts.
				thisColor.a = 0;
				r.material.color = thisColor;
			}
		}
		
		foreach (Renderer r in renList) {
			StartCoroutine(FadeAlpha(r, true, 1f));
		}
		
		StartCoroutine (RefreshInfo());
	}
	
	/// <summary>
	/// Raises alpha by deltaTime * speedModifier per frame from 0; once it passes destinationAlpha
	/// - 0.04 it is set to exactly destinationAlpha. Materials without _Color end at once.
	/// </summary>
	private IEnumerator FadeAlpha(Renderer r, bool fadein, float destinationAlpha, float speedModifier=1f) {
		if (r.material.HasProperty("_Color")) {
			Color newColor = r.material.color;
			newColor.a = 0f;
			r.material.color = newColor;

			while (true) {
				newColor = r.material.color;
				newColor.a += 1f * Time.deltaTime * speedModifier;
				r.material.color = newColor;

				if (newColor.a <= destinationAlpha - .04f) {
					yield return null;
				} else {
					newColor.a = destinationAlpha;
					r.material.color = newColor;
					yield break;
				}
			}
		}
	}
	
	private int RoundTo (float input) {
		// Turns a scroll position into an index, e.g. -2.4 rounds to -2, giving item 2; results
		// are clamped to 0..Count-1, so 0.3 gives item 0.
		return Mathf.Clamp((Mathf.RoundToInt(input) * -1), 0, dlcItemList.Count - 1);
	}
	
	private int ConsumableCount (int idx) {
		if (dlcItemList[idx].dlcConsumable) {
			return PlayerPrefs.GetInt(dlcItemList[idx].dlcPlayerPref);
		} else {
			return -1;
		}
	}
	
	/// <summary>
	/// Named items get their description raised 0.5 and name raised 0.35 from the positions saved
	/// in Start; other items return to those saved positions.
	/// </summary>
	private void NudgeTextYHeight () {
		if (dlcItemList[currentItemSelected].dlcPlayerPref == "hardcoreSupporter" || dlcItemList[currentItemSelected].dlcPlayerPref == "indieSupporter" || dlcItemList[currentItemSelected].dlcPlayerPref == "dlcFireTruckPurchased" || dlcItemList[currentItemSelected].dlcPlayerPref == "dlcDragonTruckPurchased" || dlcItemList[currentItemSelected].dlcPlayerPref == "dlcCharacters1Purchased") {
			Vector3 newDescLocalPos = descTextLocalPosition;
			newDescLocalPos.y += 0.50f;
			descText.transform.localPosition = newDescLocalPos;
			
			newDescLocalPos = nameTextLocalPosition;
			newDescLocalPos.y += 0.35f;
			nameText.transform.localPosition = newDescLocalPos;
		} else {
			descText.transform.localPosition = descTextLocalPosition;
			nameText.transform.localPosition = nameTextLocalPosition;
		}
		
	}
	
#endregion

}
