/// <summary>
/// Holds the string keys for the game's PlayerPrefs storage, plus the separator char for lists
/// stored in one string. The values are what is stored on the device, so changing a value, not just
/// a constant's name, makes the code read a different key and lose sight of data saved under the
/// old one; Options reads the music, snuggle and gameCenter settings through these constants. No
/// two values here are equal, which keeps each setting in its own slot.
/// </summary>
public class PrefKeys
{
	public const string playerPoints = "playerPoints";

	public const string levelPrefPrefix = "_level";
	public const string custLevelPrefix = "_custom";
	public const string lastEditedLevelID = "LastEditedLevel";
	public const string lastPlayedGameLevel = "LastPlayedGameLevel";
	
	public const string musicEnabled = "music";
	public const string snuggleEnabled = "snuggle";
	/// <summary>
	/// Options reads this key with a default of 1, so a device that never stored it counts as
	/// enabled.
	/// </summary>
	public const string gameCenterEnabled = "gameCenter";
	
	public const string tutorialCompleted = "tutorialCompleted";
	
	public const string numTimesEnteredLevelEditorScene = "numTimesEnteredLevelEditorScene";
	public const string numTimesEnteredLevelEditorMenuLS = "numTimesEnteredLevelEditorMenuLS";
	
	public const string customLevelID = "customLevelID";
	
	/// <summary>
	/// Portal levels downloaded: their names, joined by prefDelimiter, and each one's XML under the
	/// prefix and its name.
	/// </summary>
	public const string savedLevels = "savedLevels";
	public const string savedLevelPrefix = "_saved";
	
	public const string jumpToLevelSelect = "jumpToLevelSelect";
	
	public const string safariWarning = "safariWarning";
	
	public const string numTimesUntilShowRating = "numTimesUntilShowRating";
	
	public const string firstLoadHappened = "firstLoadHappened";
	/// <summary>
	/// A key separate from firstLoadHappened, so setting one says nothing about the other.
	/// </summary>
	public const string v15firstLoadHappened = "v15firstLoadHappened";
	public const string numTimesLaunched = "numTimesLaunched";
	public const string levelSelectTutorialShown = "levelSelectTutorialShown";
	public const string levelPortalTutorialShown = "levelPortalTutorialShown";
	
	public const string gcAchievementDelayID = "gcAchievementDelayID";
	public const string gcAchievementDelayVal = "gcAchievementDelayVal";
	
	public const string previousPrefsCleared = "previousPrefsCleared";
	
	public const string levelLobbyUsername = "levelLobbyUsername";
	public const string levelLobbyUserID = "levelLobbyUserID";
	/// <summary>
	/// The stored value is gcUsernameSuffix, which differs from the constant's name; look up stored
	/// data by the value.
	/// </summary>
	public const string levelLobbyGCUsernameSuffix = "gcUsernameSuffix";
	
	public const string playerRatingPrefix = "playerRating";
	
	public const string editorPlatformOverride = "editorPlatformOverride";
	
	public const string hasSeenRatingArea = "hasSeenRatingArea";
	
	public const string dlcZooTruckPurchased = "dlcZooTruckPurchased";
	public const string dlcLevelsUnlockedPurchased = "dlcLevelsUnlockedPurchased";
	public const string dlcLevPack1Purchased = "dlcLevPack1Purchased";
	public const string dlcLevPack2Purchased = "dlcLevPack2Purchased";
	public const string dlcFreezeTime = "dlcFreezeTime";
	public const string dlcNumUpPowerupsLeft = "dlcNumUpPowerupsLeft";
	
	public const string carMaterialNumber = "carMaterialNumber";
	public const string indieSupporter = "indieSupporter";
	public const string solidSupporter = "solidSupporter";
	public const string hardcoreSupporter = "hardcoreSupporter";
	
	public const string dlcZebraTruckPurchased = "dlcZebraTruckPurchased";
	public const string dlcLeopardTruckPurchased = "dlcLeopardTruckPurchased";
	public const string dlcHippieTruckPurchased = "dlcHippieTruckPurchased";
	public const string dlcDragonTruckPurchased = "dlcDragonTruckPurchased";
	public const string dlcStarsTruckPurchased = "dlcStarsTruckPurchased";
	public const string dlcFireTruckPurchased = "dlcFireTruckPurchased";
	public const string dlcHolidayTruckPurchased = "dlcHolidayTruckPurchased";
	
	public const string dlcCharacters1Purchased = "dlcCharacters1Purchased";
	public const string enabledDlcCharacters1 = "enabledDlcCharacters1";
	
	public const string hasSeenDLCMenu2 = "hasSeenDLCMenu2";
	
	public const string priorOwner = "priorOwner";
	
	public const string ownershipCheckOccurred = "ownershipCheckOccurred";
	
	public const string lastNewsSeen = "lastNewsSeen";
	
	/// <summary>
	/// Because stored lists are joined on this char, an entry that itself contains '%' would not
	/// come back as one entry when the list is split.
	/// </summary>
	public const char prefDelimiter = '%';
	
}
