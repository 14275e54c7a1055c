using CyraRex;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
	static void CrashAndDecline(float dt = 1f / 30f)
	{
		Assert.True(Race.Crash());
		Host.Run(0.2f);
		Tap.Button("NoThanks");
		Host.Run(1.5f, dt);
		Assert.True(GameOverController.isOpen);
	}

	[Fact]
	public void GameOverCreditsTheCoinFormulaOnceAndReportsTheRun()
	{
		Race.Start(GameType.TIME_ATTACK, 1);
		DataController data = DataController.instance;
		data.coins = 0;
		Achievements.pendingAchievements?.Clear();
		PGS.achievements.Clear();
		PGS.SignIn();
		// 20 s on the gas past cars (near misses), a second in the oncoming lanes, a crash, no continue.
		Race.Pads.gasPressed();
		Assert.True(Race.Drive(() => Race.Car.maxGasDuration > 20.5f, 30f, Race.Beside));
		Race.Drive(() => false, 1f, () => -2.5f);
		TrafficController.instance.maxAICount = 5;
		// At 12 frames a second the count's last frame falls past its end: it still shows the full amount.
		CrashAndDecline(1f / 12f);
		float score = GameController.getFinalScore(), km = GameController.getFinalDistance();
		int coins = (int)(score / 100f) + (int)(km * 100f) + GameController.getFinalNearPass() * 20 + (int)(GameController.finalHighspeedDuration * 10f) + (int)(GameController.finalWrongLaneDuration * 4f);
		Assert.True(GameController.getFinalNearPass() > 0 && GameController.finalHighspeedDuration > 0f && GameController.finalWrongLaneDuration > 0f);
		Assert.Equal(coins, data.coins);
		Host.Run(2f, 1f / 12f);
		Assert.Equal("+" + coins, GameOverController.instance.totalCoinsLabel.text);
		Assert.Equal((coins, (int)score, km, true), (data.coins, data.highscoreForTimeAttack, data.highscoreForMaxDistance, GameOverController.instance.newHighScore.enabled));
		Assert.Contains("newHighScore: " + I2.Loc.ScriptLocalization.newhighscore, Command("show"));
		// Signed in, the scores and the coins go to the leaderboards and events; achievements unlock.
		Assert.Equal(((long)score, (long)(km * 100f), coins), (PGS.scores["YOUR_PGS_LEADERBOARD_ID_TIME_ATTACK"], PGS.scores["YOUR_PGS_LEADERBOARD_ID_DISTANCE_OVERALL"], PGS.events["YOUR_PGS_EVENT_ID_COINS_COLLECTED"]));
		Assert.Contains("YOUR_PGS_ACHIEVEMENT_ID_GAS_20_SECONDS", PGS.achievements);
		PGS.SignOut();
	}

	[Fact]
	public void RecordsAreKeptUnlessBeatenAndInterstitialsArePaced()
	{
		Race.Start(GameType.TIME_ATTACK);
		PGS.SignOut();
		PGS.scores.Clear();
		DataController data = DataController.instance;
		data.highscoreForTimeAttack = 1000000;
		data.highscoreForMaxDistance = 100f;
		int shown = Adunion4Unity.interstitials.Count;
		CrashAndDecline();
		Host.Run(1f);
		// A lower run keeps the records; signed out, nothing goes to the leaderboards.
		Assert.Equal((1000000, 100f, false, 0), (data.highscoreForTimeAttack, data.highscoreForMaxDistance, GameOverController.instance.newHighScore.enabled, PGS.scores.Count));
		Assert.DoesNotContain("newHighScore", Command("show"));
		// Every game over shows one; the paced one comes too unless one was shown in the last 120 s.
		Assert.Equal(shown + 2, Adunion4Unity.interstitials.Count);
		Tap.Button("Restart");
		Host.Run(2f);
		CrashAndDecline();
		Assert.Equal(shown + 3, Adunion4Unity.interstitials.Count);
		data.lastInterstitialDisplayTime -= 121;
		Tap.Button("Restart");
		Host.Run(2f);
		CrashAndDecline();
		Assert.Equal(shown + 5, Adunion4Unity.interstitials.Count);
	}

	[Fact]
	public void OneWayRunBecomesTheRecordThatTheModeScreenShows()
	{
		Race.Start(GameType.ENDLESS);
		CrashAndDecline();
		int score = (int)GameController.getFinalScore();
		Assert.Equal((score, 0), (DataController.instance.highscoreForOneWay, DataController.instance.highscoreForTwoWay));
		Tap.Button("Home");
		Host.Run(2f);
		foreach (string name in new[] { "Play", "Next", "village" })
		{
			Tap.Button(name);
		}
		Assert.True(score > 0);
		Assert.Equal(score.ToString(), ModeSelectController.instance.gameModes[0].highScoreLabel.text);
	}
}
