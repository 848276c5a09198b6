/*
 * Plays the match scene by typed commands and checks the text screen it prints: level, turns,
 * score, bonus, countdown, hearts, open panels, ball positions, and the aim line with its hint
 * point. Player progress is seeded through PlayerPrefs keys before Program.Start, and Settle runs
 * a shot until every ball stops, so the outcome can be read.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The Match scene as the example builds it, driven by its typed commands (1280 x 720: 40 pixels a unit).</summary>
public class MatchTests : GameTest
{
	[Fact]
	public void StartShowsTheLevelAndAddsLivesEarnedAway()
	{
		string screen = Program.Start();
		// The bonus cases here fit the lives above the five hearts: 20 gives +15, 12 gives +7 and
		// 3 gives +0.
		Assert.Contains("level 1  turns 3  score 0000  bonus +15  time 00:00", screen);
		Assert.Contains("hearts HHHHH", screen);
		Assert.Contains("panels: tutorial\n", screen);
		Assert.Contains("balls: 0(640,140) 1(640,500)\naim (640,140)-(640,480) hint (640,480)", screen);

		PlayerPrefs.SetInt("__currentLevel__", 2);
		PlayerPrefs.SetInt("__currentHeart__", 10);
		// Forty-five minutes away earn two lives, so 10 becomes 12 and the bonus becomes +7.
		PlayerPrefs.SetString("__startTimeCountDownIncreaseHear__", DateTime.Now.AddMinutes(-45).ToString("yyyyMMdd HHmmss"));
		screen = Program.Start();
		Assert.Contains("level 2  turns 4", screen);
		Assert.Contains("bonus +7", screen);
		Assert.DoesNotContain("tutorial", screen);
	}

	[Fact]
	public void PressingTheTableAimsButNotWhilePausedOrWhileTheSliderIsHeld()
	{
		Program.Start();
		// Pressing left of the cue ball at (640,140) aims along its row out to x 80.
		Assert.Contains("aim (640,140)-(80,140) hint (80,140)", Program.Do("click 240 140"));
		Program.Do("menu");
		Assert.Contains("hint (80,140)", Program.Do("click 640 300"));
		Program.Do("resume");
		// After resume, the hint stays at (80,140) through the slider; only a new press on the
		// table re-aims.
		Assert.Contains("hint (80,140)", Program.Do("slider 0"));
		Assert.Contains("hint (640,480)", Program.Do("click 640 300"));
	}

	[Fact]
	public void PowerButtonsMoveAFourteenthAndTheCueFollows()
	{
		Program.Start();
		Program.Do("power+");
		// Each press moves power by 20 / 14 ≈ 1.4285715, and the cue is drawn back 14 pixels per
		// unit of power: 2.857143 gives -40 and 20 gives -280.
		Assert.Contains("power 2.857143 cue -40", Program.Do("power+"));
		Assert.Contains("power 1.4285715 cue -20", Program.Do("power-"));
		Assert.Contains("power 20 cue -280", Program.Do("slider 20"));
	}

	[Fact]
	public void FireStrikesOnlyWithPowerWhileWaitingAndTheTurnEndsWhenAllStop()
	{
		Program.Start();
		Program.Do("click 240 140");
		Program.Do("fire");
		Assert.Equal(GameStatus.WaitForFire, Match.gameStatus);
		Program.Do("power+");
		Assert.DoesNotContain("aim", Program.Do("fire"));
		Assert.Equal(GameStatus.Fire, Match.gameStatus);
		float speed = Match.rbWhiteBall.velocity.magnitude;
		Program.Do("power+");
		Program.Do("fire");
		// A second fire during the roll strikes nothing more, so the cue ball only slows.
		Assert.True(Match.rbWhiteBall.velocity.magnitude < speed);
		string screen = Settle();
		Assert.Contains("turns 2", screen);
		// Once every ball stops, a turn is spent and power returns to 0.
		Assert.Contains("power 0 cue", screen);
		Assert.Contains("aim (", screen);
	}

	[Fact]
	public void APottedBallFadesOutAndScores()
	{
		PlayerPrefs.SetInt("__currentLevel__", 2);
		Program.Start();
		// Letting go of the slider at 20 fires at full power, spending a turn: 4 becomes 3.
		Program.Do("slider 20");
		string screen = Settle();
		Assert.Contains("turns 3  score 0001", screen);
		Assert.Contains("balls: 0(640,467) 2(340,460)\n", screen);
		Assert.DoesNotContain("levelcompleted", screen);
	}

	[Fact]
	public void ClearingTheTableCompletesTheLevelAndNextLevelStartsIt()
	{
		Program.Start();
		Program.Do("slider 20");
		Assert.Contains("levelcompleted", Settle());
		Assert.Equal(2, PlayerPrefs.GetInt("__currentLevel__", 0));
		Assert.Contains("level 2  turns 4", Program.Do("nextlevel"));
	}

	[Fact]
	public void ALastShotThatClearsTheTableWins()
	{
		Program.Start();
		Match.userData.remainningTurn = 1;
		Program.Do("slider 20");
		string screen = Settle();
		Assert.Contains("levelcompleted", screen);
		Assert.DoesNotContain("gameover", screen);
	}

	[Fact]
	public void ACutShotWhoseCueBallRollsOnAfterThePotCompletesTheLevelOnce()
	{
		Program.Start();
		Program.Do("click 633 500");
		Program.Do("slider 20");
		// After 1.5 seconds the cue ball still rolls, though the target is already down.
		Program.Wait(1.5f);
		Assert.True(Match.whiteBall.IsBallMoving());
		Assert.Contains("levelcompleted", Settle());
		// The stored level is 2, not 3, so the completion counted once.
		Assert.Equal(2, PlayerPrefs.GetInt("__currentLevel__", 0));
	}

	[Fact]
	public void OutOfTurnsWithBallsLeftLosesALifeAndPlayAgainRestarts()
	{
		Program.Start();
		Match.userData.remainningTurn = 1;
		Program.Do("click 240 140");
		Program.Do("power+");
		Program.Do("fire");
		string screen = Settle();
		Assert.Contains("panels: tutorial gameover\n", screen);
		Assert.Equal(19, PlayerPrefs.GetInt("__currentHeart__", 0));
		screen = Program.Do("playagain");
		Assert.Contains("turns 3", screen);
		Assert.DoesNotContain("gameover", screen);
	}

	[Fact]
	public void PottingTheCueBallLoses()
	{
		Program.Start();
		Assert.Contains("hint (640,108)", Program.Do("click 640 20"));
		Program.Do("slider 20");
		Assert.Contains("gameover", Settle());
		Assert.Equal(19, PlayerPrefs.GetInt("__currentHeart__", 0));
	}

	[Fact]
	public void BelowTwentyLivesACountdownRunsAndAddsALife()
	{
		PlayerPrefs.SetInt("__currentHeart__", 3);
		string screen = Program.Start();
		// Below 20 lives a 20-minute countdown runs and the bonus is 0.
		Assert.Contains("bonus +0  time 20:00", screen);
		Assert.Contains("hearts HHH--", screen);
		Match.userData.startTimeCountDownIncreaseHear = Match.userData.startTimeCountDownIncreaseHear.AddMinutes(-21);
		// Moving the countdown start 21 minutes back earns one life on the next update.
		Assert.Contains("hearts HHHH-", Program.Do("wait 1"));
	}

	[Fact]
	public void AtNoLivesTheBannerBlocksShotsUntilALifeComesBack()
	{
		PlayerPrefs.SetInt("__currentHeart__", 0);
		Assert.Contains("countdown New live come in 20:00", Program.Start());
		Program.Do("slider 20");
		// The slider shot does not fire while no lives are left.
		Assert.Equal(GameStatus.NoMoreLive, Match.gameStatus);
		Match.userData.startTimeCountDownIncreaseHear = Match.userData.startTimeCountDownIncreaseHear.AddMinutes(-21);
		string screen = Program.Do("wait 1");
		Assert.DoesNotContain("nomorelive", screen);
		Assert.Contains("hearts H----", screen);
		Assert.Equal(GameStatus.WaitForFire, Match.gameStatus);
	}

	[Fact]
	public void MenuFreezesTheGameResumeGoesOnAndRestartKeepsTheLife()
	{
		Program.Start();
		Program.Do("slider 20");
		string frozen = Program.Do("menu");
		Assert.Contains("pausemenu", frozen);
		// While paused no time passes, so waiting prints the same screen.
		Assert.Equal(frozen, Program.Do("wait 1"));
		Assert.NotEqual(frozen.Replace(" pausemenu", ""), Program.Do("resume"));
		Program.Do("menu");
		string screen = Program.Do("restart");
		// Restarting from the menu keeps all 20 lives, so the bonus stays +15.
		Assert.Contains("level 1  turns 3  score 0000  bonus +15", screen);
		Assert.Contains("panels: tutorial\n", screen);
	}

	[Fact]
	public void TestButtonGivesEveryBallTheManagersPhysics()
	{
		PlayerPrefs.SetInt("__currentLevel__", 3);
		Program.Start();
		Match.iMass = 2;
		Program.Do("test");
		Assert.Equal(4, Match.lstBall.Count);
		// Each ball takes the manager's mass of 2, along with the drag and angular drag the test
		// expects.
		Assert.All(Match.lstBall, b => Assert.Equal((2f, 0.035f, 4f), (b.rRigidbody.mass, b.rRigidbody.drag, b.rRigidbody.angularDrag)));
	}

	[Fact]
	public void ANarrowScreenGrowsTheCameraToKeepTheDesignWidth()
	{
		Assert.Contains("camera 9", Program.Start());
		// The camera keeps the 32-unit design width: at 16:9 its size is 16 / (16/9) = 9, and on a
		// square screen it grows to 16.
		Assert.Contains("camera 16", Program.Start("-screen-width", "800", "-screen-height", "800"));
	}

	[Fact]
	public void ScoreShowsFourDigits()
	{
		Program.Start();
		Match.scoreContainer.SetScore(42);
		Assert.Contains("score 0042", Program.Do("wait 0"));
		Match.scoreContainer.SetScore(12345);
		// Only the first four digits show, so 12345 prints as 1234.
		Assert.Contains("score 1234", Program.Do("wait 0"));
	}
}
