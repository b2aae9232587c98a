// The rules that the game rests on: scores and medals, the shuffled bag, pending achievements and
// the platform override.
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void ScoresKeepTheBestOfEachAndMeritsCountOnlyNewMedals()
	{
		LevelObject level = new LevelObject("Any");
		level.medalTimes = new[] { 60000, 40000, 25000 };
		// With medal times of 60000, 40000 and 25000, a time of 40000 earns the first two, so
		// equalling a limit counts; 60001 earns none.
		Assert.Equal(2, new LevelScore(level, 40000, 3).medals);
		Assert.Equal(0, new LevelScore(level, 60001, 3).medals);

		LevelScore none = new LevelScore(string.Empty);
		Assert.Equal(string.Empty, none.ToPrefString());
		LevelScore best = new LevelScore("30000%5%2");
		best.AmendWithBetterScores(new LevelScore("35000%7%1"));
		// Amending keeps the lower first field and the higher second and third: 30000 over 35000,
		// 7 over 5, 2 over 1.
		Assert.Equal("30000%7%2", best.ToPrefString());
		best.AmendWithBetterScores(none);
		Assert.Equal("30000%7%2", best.ToPrefString());
		// An empty score adds nothing, and an empty score amended takes all of the other's fields.
		none.AmendWithBetterScores(best);
		Assert.Equal("30000%7%2", none.ToPrefString());

		// New merits are the medals the second score has beyond the first: 2 against 1 gives 1,
		// and the reverse gives 0, not a negative.
		Assert.Equal(1, LevelScore.CalculateNewMerits(new LevelScore("50000%1%1"), best));
		Assert.Equal(0, LevelScore.CalculateNewMerits(best, new LevelScore("50000%1%1")));
	}

	[Fact]
	public void TheShuffledBagGivesEachOnceBeforeAnyRepeats()
	{
		Sequence sequence = new Sequence(5);
		for (int round = 0; round < 3; round++)
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, 5).Select(i => sequence.GetNext()).OrderBy(n => n));
		ElementSequence<string> words = new ElementSequence<string>(new[] { "a", "b" });
		// With two elements, the first two draws are the two different elements.
		Assert.NotEqual(words.GetNext(), words.GetNext());
	}

	[Fact]
	public void AchievementsEarnedAgainReplaceOrAddTheirValue()
	{
		Game.Start("GameLevel");
		Achievement.singleton.EarnAchievement(AchievementTypes.fuzzyRun, 12);
		Achievement.singleton.EarnAchievement(AchievementTypes.fuzzyCatchAchievement, 1, AchievementSaveStyles.Additive);
		// Earning fuzzyRun again replaces 12 with 13, while the additive style sums 1 and 2 to 3;
		// each ID keeps its first place in the %-joined lists.
		Achievement.singleton.EarnAchievement(AchievementTypes.fuzzyRun, 13);
		Achievement.singleton.EarnAchievement(AchievementTypes.fuzzyCatchAchievement, 2, AchievementSaveStyles.Additive);
		Assert.Equal("fuzzyRun%fuzzyCatchAchievement", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));
		Assert.Equal("13%3", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayVal));
	}

	[Fact]
	public void ThePlatformIsTheOverridesNameElseStandalone()
	{
		Game.Fresh();
		// With no override pref set, the platform is Standalone.
		Assert.Equal(Platform.Standalone, Utilities.platform);
		PlayerPrefs.SetString(PrefKeys.editorPlatformOverride, "iPhoneRetina");
		// "iPhoneRetina" counts as iOS; "Android" does not.
		Assert.True(Utilities.IsiOS);
		PlayerPrefs.SetString(PrefKeys.editorPlatformOverride, "Android");
		Assert.False(Utilities.IsiOS);
	}
}
