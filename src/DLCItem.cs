/*
 * Holds one store item's display text, icon, price, product id and purchase pref. An optional
 * toggle pref and consumable settings can be added, and each purchase defaults to one unit.
 */
using UnityEngine;

/// <summary>
/// One item of the DLC menu.
/// </summary>
[System.Serializable]
public class DLCItem
{
	public string dlcName = string.Empty;
	public string dlcDescription = string.Empty;
	public Texture dlcIcon;
	public string dlcPrice = string.Empty;
	public string productIdentifier = string.Empty;
	public string dlcPlayerPref = string.Empty;
	public string togglePlayerPref = string.Empty;
	public bool dlcPurchased;
	public bool dlcConsumable;
	public int dlcConsumableQuantity;
	public int defaultPurchaseQuantity = 1;
	public int dlcOrdering;
	public bool steamIsAvailable = true;
}
