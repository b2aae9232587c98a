// The DLC menu, the StoreKit manager over the unpaid store, and the Game Center manager. Only these
// tests make a purchase succeed, by calling StoreKitManager.productPurchased as the native side would.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Waits two seconds after the click so the menu has finished opening.
	/// </summary>
	static void OpenDlcMenu(string platform = null)
	{
		Game.Start("MainMenu", platform);
		Game.Click("PlayButton");
		Game.Click("dlcMenuButton");
		Host.Seconds(2);
	}

	/// <summary>
	/// A press, a move of dx pixels and a release over two frames, then two seconds for the menu to
	/// settle; a dx of -100 moves to the next item.
	/// </summary>
	static void Swipe(float dx)
	{
		Host.MoveMouse(500, 300);
		Host.MouseButton(true);
		Host.Frame();
		Host.MoveMouse(500 + dx, 300);
		Host.Frame();
		Host.MouseButton(false);
		Host.Seconds(2);
	}

	[Fact]
	public void TheDlcMenuOpensSwipesGrantsAFreeItemAndCloses()
	{
		Game.Start("MainMenu");
		Game.Click("PlayButton");
		// NewIcon shows until the DLC menu is first opened, and stays gone after the scene is
		// loaded again.
		Assert.NotNull(GameObject.Find("NewIcon"));
		Game.Click("dlcMenuButton");
		Host.Seconds(2);
		Assert.True(DLCMenu.singleton.menuOpen);
		Assert.True(Game.Find("curtainl").renderer.enabled);
		// While the menu is open the level list is not drawn and the GameLevelsButton collider
		// becomes a trigger; closing the menu undoes both.
		Assert.False(LevelList.instance.Draw);
		Assert.Null(GameObject.Find("NewIcon"));
		Assert.True(Game.Find<BoxCollider>("GameLevelsButton").isTrigger);
		Assert.Equal("FREE!", Game.Text("itemPriceText"));
		Game.Click("buyButton");
		// Buying the free first item sets carMaterialNumber to 1, shows its check mark and
		// disables the buy button.
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.carMaterialNumber));
		Assert.NotNull(GameObject.Find("item0purchaseCheck"));
		Assert.False(Game.Find<Button>("buyButton").buttonEnabled);

		Swipe(-100);
		Assert.Equal("Unlock All Levels", Game.Text("itemName"));
		Game.Click("buyButton");
		// Off iOS the buy button does not grant the paid unlock.
		Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.dlcLevelsUnlockedPurchased));
		Game.Click("BackButton");
		Assert.False(DLCMenu.singleton.menuOpen);
		Assert.True(LevelList.instance.Draw);
		Assert.False(Game.Find<BoxCollider>("GameLevelsButton").isTrigger);

		Host.LoadScene("MainMenu");
		Host.Frame();
		Game.Click("PlayButton");
		Assert.Null(GameObject.Find("NewIcon"));
	}

	[Fact]
	public void OnIosAPaidItemShowsTheStoresPriceFailsUnpaidAndRestoreAsksFirst()
	{
		OpenDlcMenu("iPad");
		Swipe(-100);
		// On iOS the price text comes from the store's product list.
		Assert.Equal("$2.99", Game.Text("itemPriceText"));
		Game.Click("buyButton", 2);
		// With no payment the purchase fails, shows this message and leaves
		// dlcLevelsUnlockedPurchased at 0.
		Assert.Contains("Product could not be purchased.\nPlease try again soon.", Host.drawn);
		Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.dlcLevelsUnlockedPurchased));
		Game.Gui("OK");

		Game.Click("restoreButton");
		// Restore first raises native alert type 3; button 1 confirms, and the restored message
		// follows within two frames.
		Assert.Equal(3, iPhoneUtilities.Singleton.alertType);
		iPhoneUtilities.Singleton.SendMessage("DidDismissWithButtonIndex", "1");
		Host.Frames(2);
		Assert.Contains("Previous purchases have been restored.", Host.drawn);
	}

	[Fact]
	public void EachPaidPurchaseTakesEffect()
	{
		OpenDlcMenu("iPhone");
		StoreKitManager store = StoreKitManager.Singleton;
		// productPurchased takes the product ID, the receipt and a last field separated by "|||",
		// as the native side sends them.
		store.productPurchased("unlockAll|||receipt|||1");
		Host.Frame();
		Assert.Contains("Purchase successful! Thanks for your support!", Host.drawn);
		// Unlock all lists Rough Roads' levels in the level select at once, but The End..? stays
		// locked.
		Assert.Contains("   Bumpy Hills  0/3", LevelSelect.Singleton.rowTexts);
		Assert.Contains("The End..? (locked: 6 points)", LevelSelect.Singleton.rowTexts);
		store.productPurchased("levelPack1|||receipt|||1");
		Assert.Contains("   Pack Road  0/3", LevelSelect.Singleton.rowTexts);
		store.productPurchased("powerups10|||receipt|||1");
		store.productPurchased("powerups10|||receipt|||1");
		// Each powerups10 purchase adds 10, so two make 20.
		Assert.Equal(20, PlayerPrefs.GetInt(PrefKeys.dlcFreezeTime));
		Host.Frame();
		// The check mark of item 4, the powerups item, appears after a frame.
		Assert.NotNull(GameObject.Find("item4purchaseCheck"));

		store.productPurchased("characterPack1|||receipt|||1");
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.enabledDlcCharacters1));
		Swipe(-100);
		Swipe(-100);
		Swipe(-100);
		// Three swipes from the first item reach the Panda Pack, whose toggle is shown once the
		// pack is owned.
		Assert.Equal("Panda Pack", Game.Text("itemName"));
		Assert.True(Game.Find("itemToggle").renderer.enabled);
		Game.Click("itemToggle");
		// The toggle turns the owned pack off, writing 0 and switching the material to toggleOff.
		Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.enabledDlcCharacters1));
		Assert.Equal("toggleOff", Game.Find("itemToggle").renderer.sharedMaterial.name);
	}

	[Fact]
	public void TheStoreKitManagerHoldsOneRequestAtATimeAndReportsBadAnswers()
	{
		Game.Start("MainMenu", "iPhone");
		List<string> failures = new List<string>();
		// purchaseFailed is static, so this handler is removed again further down.
		StoreKitManager.purchaseFailed += failures.Add;
		StoreKitManager store = StoreKitManager.Singleton;
		store.TryPurchaseProduct("unlockAll", 1);
		store.TryPurchaseProduct("levelPack1", 1);
		Host.Frame();
		// While the first purchase is pending, the ones after it wait and the Working box is
		// drawn.
		Assert.Contains("[box] Working...", Host.drawn);
		store.TryPurchaseProduct("unlockAll", 1);
		Host.Frames(2);
		// Only one failure is reported from these three requests within two frames.
		Assert.Single(failures);

		store.productPurchased("no receipt here");
		// A message without the "|||" fields fails with this text, as the second failure.
		Assert.Equal("Could not parse receipt information: no receipt here", failures[1]);
		bool validated = false;
		StoreKitManager.receiptValidationSuccessful += () => validated = true;
		StoreKitManager.receiptValidationFailed += failures.Add;
		// Status 21007 is reported as a validation failure; status 0 counts as valid.
		store.validateReceiptFinished("21007");
		Assert.False(validated);
		Assert.Equal("Receipt validation failed with statusCode: 21007", failures[2]);
		store.validateReceiptFinished("0");
		Assert.True(validated);

		Game.Start("MainMenu", "iPhone");
		store = StoreKitManager.Singleton;
		// A product list naming an ID the store lacks makes the restore fail with the product-list
		// message.
		store.ProductIdentifiersList = "notInTheStore";
		store.TryRestoreTransactions();
		Host.Frame();
		Assert.Contains("Couldn't obtain product list.\nPlease try again soon.", Host.drawn);
		// Both static handlers come off here so later scenes and tests do not add to this list.
		StoreKitManager.purchaseFailed -= failures.Add;
		StoreKitManager.receiptValidationFailed -= failures.Add;

		// a purchase waiting on a product request that fails is dropped, not replayed by a later list
		Game.Start("MainMenu", "iPhone");
		store = StoreKitManager.Singleton;
		store.TryPurchaseProduct("unlockAll", 1);
		store.StopAllCoroutines(); // the store's answer never comes: the request fails
		store.productsRequestDidFail("offline");
		store.UpdateProductListIfNecessary();
		Host.Frames(3);
		Assert.Contains("Couldn't obtain product list.\nPlease try again soon.", Host.drawn);

		// a waiting purchase of a product that the list lacks ends its progress dialog
		Game.Start("MainMenu", "iPhone");
		StoreKitManager.Singleton.TryPurchaseProduct("notInTheStore", 1);
		Host.Frames(2);
		// The Working box is gone within two frames.
		Assert.DoesNotContain("[box] Working...", Host.drawn);
	}

	[Fact]
	public void GameCenterSignsInOnceAndReportsABatchWhenAllAreDone()
	{
		Game.Start("MainMenu", "iPhone");
		STGameCenterManager gc = STGameCenterManager.Singleton;
		bool reported = false;
		// The handler receives true once a batch has been reported.
		gc.AchievementsReported += ok => reported = ok;
		gc.ReportAchievements(new[] { "medals50Achievement", "fuzzyRun" });
		// This leaderboard request arrives while sign-in is pending and is dropped, as the check
		// on leaderboardID shows later.
		gc.ShowLeaderboard("dropped");
		Assert.True(gc.isWaitingForPlayerAuthentication);
		Host.Frames(3);
		Assert.True(reported);
		// Once all reports are in, the batch is cleared to null.
		Assert.Null(gc.achievementsToReport);
		// a batch sent after the last one's reports came in, but before it was counted, replaces it
		gc.ReportAchievements(new[] { "fuzzyRun" });
		Host.Frame();
		reported = false;
		// This batch replaces the single one sent a frame earlier, and its reports still end with
		// true.
		gc.ReportAchievements(new[] { "medals50Achievement", "fuzzyRun" });
		Host.Frames(2);
		Assert.True(reported);
		Assert.NotEqual("dropped", gc.leaderboardID);

		gc.ReportScore(5, string.Empty);
		// A score with an empty leaderboard ID is ignored, leaving score at 0; with an ID it is
		// kept.
		Assert.Equal(0, gc.score);
		gc.ReportScore(5, "takeItEasy");
		Assert.Equal(5, gc.score);
	}
}
