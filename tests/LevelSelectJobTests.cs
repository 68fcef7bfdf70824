/*
 * Checks the level-select map, a chapter's level balls and the holiday screen by loading scenes
 * and issuing clicks, drags, taps and keys. The last test replaces the scene builder so that one
 * level cannot be built and checks where the game goes instead.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The chapter map, the level balls and the holiday levels.</summary>
public class LevelSelectJobTests : GameTest
{
	/// <summary>
	/// Passes when the object is within 5 units of the expected position, and puts the actual
	/// position in the failure message.
	/// </summary>
	static void Near(Vector3 expected, GameObject o) => Assert.True(Vector3.Distance(expected, o.transform.position) < 5f, o.transform.position.ToString());

	[Fact]
	public void ButtonsSwipesAndTapsMoveTheMagnifierToAChapter()
	{
		Load("LevelSelect", "wait 1.5");
		var magnifier = Find("MagnifierLayer");
		Near(new Vector3(0, -400, 0), magnifier);
		Run("click UpButton", "wait 2");
		Near(Vector3.zero, magnifier);
		Assert.True(Find<OTSprite>("ChapterBg0").alpha > 0.9f);
		// Dragging from y 900 to 500 brings the magnifier back to y -400 and fades chapter 1 in
		// and chapter 0 out.
		Run("drag 384 900 384 500", "wait 2");
		Near(new Vector3(0, -400, 0), magnifier);
		Assert.True(Find<OTSprite>("ChapterBg1").alpha > 0.9f);
		Assert.Equal(0f, Find<OTSprite>("ChapterBg0").alpha);
		Run("tap 384 1083", "wait 3");
		Near(new Vector3(0, 400, 0), magnifier);
	}

	[Fact]
	public void SelectOpensAReachedChapterWithBallsFromTheSavedMedals()
	{
		Game.UserDataManager.UserDataList.Add(new UserDataManager.UserData(101, 90, 100));
		Game.UserDataManager.UserDataList.Add(new UserDataManager.UserData(102, 10, 100));
		// Select on the upper chapter leaves Ball1 at scale 0, so its balls do not open there.
		Load("LevelSelect", "wait 1.5", "click UpButton", "wait 2", "click SelectButton", "wait 1");
		Assert.Equal(0f, Find("Ball1").transform.localScale.x);
		Run("click DownButton", "wait 2", "click SelectButton", "wait 1.5");
		UIButton Ball(int n) => Find<UIButton>("Ball" + n);
		Assert.Equal(1f, Ball(1).transform.localScale.x);
		// The seeded 90 and 10 give Ball1 frame 1 in white and Ball2 frame 2 in bronze; Ball3,
		// with no stored result, is gray and its label hidden.
		Assert.Equal(1, Ball(1).bgSprite.frameIndex);
		Assert.Equal(Color.white, Ball(1).bgSprite.tintColor);
		Assert.Equal(2, Ball(2).bgSprite.frameIndex);
		Assert.Equal(Utilities.BronzeBallColor, Ball(2).bgSprite.tintColor);
		Assert.Equal(Utilities.GrayBallColor, Ball(3).bgSprite.tintColor);
		Assert.Equal(0f, Ball(3).TextSprite.alpha);
		// Clicking the gray Ball3 does not leave the scene.
		Run("click Ball3", "wait 1.2");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Run("key Escape", "wait 1.2");
		Assert.Equal(0f, Ball(1).transform.localScale.x);
		Run("click SelectButton", "wait 1.5", "click UpButton", "click Ball2", "wait 0.9");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Run("wait 0.2");
		// Level102 loads between 0.9 and 1.1 seconds after Ball2 is clicked.
		Assert.Equal("Level102", Application.loadedLevelName);
	}

	[Fact]
	public void TheMenuButtonAndEscapeOnTheMapReturnToTheMainMenu()
	{
		Load("LevelSelect", "wait 1.5", "click backButton", "wait 0.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Load("LevelSelect", "wait 1.5", "key Escape");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("firstLevelButton", "Level901")]
	[InlineData("secondLevelButton", "Level902")]
	[InlineData("thirdLevelButton", "ChristmasLevel_003")]
	[InlineData("backButton", "MainMenu")]
	public void HolidayButtonsStartTheirLevels(string button, string scene)
	{
		Load("Christmas", "wait 0.1", "click " + button);
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void AHolidayLevelThatCannotLoadFallsBackToTheMainMenu()
	{
		Func<string, Action> builder = Scenes.Builder;
		// Returning null instead of a build action makes Level902 impossible to build; every other
		// name keeps the builder captured on the line above.
		Host.Scenes = name => name == "Level902" ? null : builder(name);
		Load("Christmas", "wait 0.1", "click secondLevelButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
