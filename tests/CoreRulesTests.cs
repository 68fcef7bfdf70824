/*
 * Checks the game's core rules through the running game: medal boundaries and level data, how
 * results and settings survive a restart, which level counts as reached, leaving a paused level, a
 * scene switch delayed while time is stopped, and swipe detection.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>The rules of the game's own classes that every job rests on.</summary>
public class CoreRulesTests : GameTest
{
	[Fact]
	public void MedalThresholdsArePercentOfTheLevelsPoints()
	{
		var data = Game.GameDataManager;
		// The third UserData argument is 250 here. The expected boundaries 75, 150 and 225 are
		// 30%, 60% and 90% of it, and 74 and 149 check the point just below each.
		GameDataManager.RankingBall Medal(int points) => data.GetRankingBall(new UserDataManager.UserData(101, points, 250));
		Assert.Equal(GameDataManager.RankingBall.Unranked, Medal(0));
		Assert.Equal(GameDataManager.RankingBall.Unranked, Medal(74));
		Assert.Equal(GameDataManager.RankingBall.Bronze, Medal(75));
		Assert.Equal(GameDataManager.RankingBall.Bronze, Medal(149));
		Assert.Equal(GameDataManager.RankingBall.Silver, Medal(150));
		Assert.Equal(GameDataManager.RankingBall.Gold, Medal(225));
		Assert.Equal(8, data.ChapterDataList[0].LevelDataList.Count);
		Assert.Contains(data.LevelDataList, level => level.ID == 903);
	}

	[Fact]
	public void SavedResultsAndSettingsSurviveANewRun()
	{
		Game.UserDataManager.UserDataList.Add(new UserDataManager.UserData(101, 80, 100));
		Game.UserDataManager.Save();
		// These settings change after Save, so the checks after Restart expect them to be stored
		// without another Save call.
		Game.UserDataManager.SoundEffects = false;
		Game.UserDataManager.ChapterReached = 1;
		Restart();
		Assert.Equal(80, Game.UserDataManager.GetUserData(101).Points);
		Assert.Equal(80, Game.UserDataManager.GetTotalPoints());
		Assert.False(Game.UserDataManager.SoundEffects);
		Assert.False(Game.MusicPlayer.Enabled);
		Assert.Equal(1, Game.UserDataManager.ChapterReached);
	}

	[Fact]
	public void TheLevelReachedIsTheFirstWithoutAMedal()
	{
		var users = Game.UserDataManager;
		var chapter = Game.GameDataManager.ChapterDataList[0];
		Assert.Equal(0, users.GetLevelReached(chapter));
		users.UserDataList.Add(new UserDataManager.UserData(101, 90, 100));
		users.UserDataList.Add(new UserDataManager.UserData(102, 10, 100));
		// 90 of 100 is above the 30% bronze mark and 10 of 100 is below it, so the count stops at
		// the second level, index 1.
		Assert.Equal(1, users.GetLevelReached(chapter));
	}

	[Fact]
	public void LeavingAPausedLevelRestoresTimeAndClearsTheBlackScreen()
	{
		Load("Level101", "wait 2", "key Escape", "wait 0.5");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0.8f, Game.BlackScreenObject.sprite.alpha, 3);
		Run("click MenuButton", "wait 0.4");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, Game.BlackScreenObject.sprite.alpha);
	}

	[Fact]
	public void TheDelayedSwitchWaitsOnRealTimeWhileTimeIsStopped()
	{
		Load("Christmas");
		Time.timeScale = 0f;
		// Time.timeScale is 0 here, so the switch landing between 0.9 and 1.1 seconds shows that
		// the 1-second delay runs on real time.
		Game.StartCoroutine(Game.SwitchScene("MainMenu", true, 1f));
		Run("wait 0.9");
		Assert.Equal("Christmas", Application.loadedLevelName);
		Run("wait 0.2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The call is made without StartCoroutine, so the call itself is expected to throw for an
		// unknown scene name.
		Assert.Throws<System.ArgumentException>(() => Game.SwitchScene("Level999"));
	}

	[Fact]
	public void ASwipeIsAPressThatMovedAndATapIsNot()
	{
		Load("LevelSelect");
		var input = Game.InputHelper;
		// From (300,300) to (320,600) the vertical move of 300 outweighs the horizontal 20, giving
		// up. The next drag moves 300 left and 20 down, giving left.
		Run("drag 300 300 320 600");
		Assert.True(input.Swiped);
		Assert.Equal(Vector2.up, input.SwipeType);
		Run("drag 300 300 0 280");
		Assert.Equal(-Vector2.right, input.SwipeType);
		Run("tap 300 300");
		Assert.False(input.Swiped);
	}
}
