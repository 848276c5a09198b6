/*
 * Checks the level text format and the saved player data outside any scene: parsing, writing and
 * loading levels, placing a ball from its cell, saving level, lives and the countdown start, and
 * how lives are earned back and lost. Two tests switch the current culture and restore it
 * afterwards.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class LevelDataTests : GameTest
{
	[Fact]
	public void ALevelIsTurnsThenBallsAndABadBallIsLoggedNotThrown()
	{
		// On a device whose decimal separator is a comma, too.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// With a comma-decimal culture, 0.5 must still parse from a dot.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			LevelData ld = new LevelData();
			// The turn count comes first, then '|'-separated balls; the bad entry x_1 is logged
			// yet still takes index 1, so ball 7 lands at index 2.
			ld.ParseLevelData("5|3_2-0.5_4-1|x_1|7_0-0_27-0");
			Assert.Equal(5, ld.totalTurn);
			Assert.Equal(3, ld.lstBall.Count);
			Assert.Equal((3, 2, 0.5f, 4, 1f), (ld.lstBall[0].ballNumber, ld.lstBall[0].row, ld.lstBall[0].rowPadding, ld.lstBall[0].col, ld.lstBall[0].colPadding));
			Assert.Contains("ParseFromLevelData error", log.ToString());
			Assert.Equal((7, 27), (ld.lstBall[2].ballNumber, ld.lstBall[2].col));

			Assert.Equal("3_2-0.5_4-1", LevelData.BallToData(ld.lstBall[0]));
			BallInfo back = new BallInfo();
			LevelData.ParseBall(ref back, LevelData.BallToData(ld.lstBall[0]));
			// Writing and then parsing a ball gives an equal BallInfo.
			Assert.Equivalent(ld.lstBall[0], back);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void LevelsLoadThroughResourcesAndPaddingShiftsByTheRadius()
	{
		LevelData ld = LevelData.LoadLevelFromFile("21");
		Assert.Equal((17, 16), (ld.totalTurn, ld.lstBall.Count));

		SphereCollider root = new GameObject("root", typeof(SphereCollider)).GetComponent<SphereCollider>();
		Vector3 p = LevelData.GetBallPos(new Vector3(1, 2, 3), root, new BallInfo { row = 2, col = 3, rowPadding = 1, colPadding = 2 });
		// The expected point fits one unit per cell plus padding times a radius of 0.5: x is 1 + 3
		// + 2 × 0.5 = 5, z is 3 − 2 − 1 × 0.5 = 0.5, and y stays 2.
		Assert.Equal((5f, 2f, 0.5f), (p.x, p.y, p.z));
	}
}

public class UserDataTests : GameTest
{
	[Fact]
	public void ANewPlayerHasLevelOneAndTwentyLivesAndSavedValuesReadBackWithTheLevelCapped()
	{
		UserData user = new UserData();
		user.LoadData();
		Assert.Equal((1, 20), (user.currentLevel, user.currentHeart));
		user.currentLevel = 25;
		user.currentHeart = 7;
		user.startTimeCountDownIncreaseHear = new DateTime(2026, 12, 13, 10, 5, 0);
		// On a device whose calendar counts other years, too.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// A culture whose calendar counts other years must not change the reloaded countdown
		// start.
		CultureInfo.CurrentCulture = new CultureInfo("th-TH");
		try
		{
			user.SaveData();
			UserData back = new UserData();
			back.LoadData();
			// Level 25 reads back capped at 21.
			Assert.Equal((21, 7), (back.currentLevel, back.currentHeart));
			Assert.Equal(user.startTimeCountDownIncreaseHear, back.startTimeCountDownIncreaseHear);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void LivesComeBackPerWholeTwentyMinutesUpToTwentyAndTheRestCountsOn()
	{
		DateTime start = DateTime.Now.AddMinutes(-45);
		UserData user = new UserData { currentHeart = 10, startTimeCountDownIncreaseHear = start };
		user.CalculateAndIncreaseHeart();
		Assert.Equal(12, user.currentHeart);
		// Forty-five minutes hold two whole 20-minute periods: two lives are earned, and the start
		// moves 40 minutes so the other 5 keep counting.
		Assert.Equal(start.AddMinutes(40), user.startTimeCountDownIncreaseHear);
		user.startTimeCountDownIncreaseHear = DateTime.Now.AddHours(-10);
		user.CalculateAndIncreaseHeart();
		// Ten hours would earn 30 lives, but the total stops at 20.
		Assert.Equal(20, user.currentHeart);
	}

	[Fact]
	public void LosingALifeStartsTheCountdownOnlyFromFullAndStopsAtZero()
	{
		UserData user = new UserData { currentHeart = 20 };
		user.DecreaseHeart();
		Assert.Equal(19, user.currentHeart);
		Assert.True(DateTime.Now - user.startTimeCountDownIncreaseHear < TimeSpan.FromMinutes(1));
		DateTime earlier = user.startTimeCountDownIncreaseHear.AddMinutes(-5);
		user.startTimeCountDownIncreaseHear = earlier;
		user.DecreaseHeart();
		// Below full lives the countdown already runs, so another lost life keeps its start.
		Assert.Equal(earlier, user.startTimeCountDownIncreaseHear);
		user.currentHeart = 0;
		user.DecreaseHeart();
		Assert.Equal(0, user.currentHeart);
	}
}
