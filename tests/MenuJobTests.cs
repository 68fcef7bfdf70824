/*
 * Covers the splash screen and the main menu: the timed logo and the switch to MainMenu, the
 * fly-in layout, the scene buttons, the More and Settings sub-menus and the credits layer. Sounds,
 * analytics screens and opened links are checked through printed host lines, and quitting through
 * Host.QuitRequested.
 */
using UnityEngine;
using Xunit;

/// <summary>The splash screen and the main menu.</summary>
public class MenuJobTests : GameTest
{
	[Fact]
	public void StartShowsTheLogoThenLoadsTheMainMenu()
	{
		Load("Splash", "wait 0.1");
		Assert.True(Printed("Sound Music/Menu"));
		var logo = Find("RennoNixLogo");
		Run("wait 1.1");
		Assert.Equal(Vector3.zero, logo.transform.position);
		Assert.Equal("Splash", Application.loadedLevelName);
		// The logo outlives the switch to MainMenu: it is still there afterwards, shrinks below
		// scale 1 within 0.2 seconds and is destroyed within 0.5 more.
		Run("wait 0.4");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Printed("Analytics screen: Main Menu"));
		Assert.NotNull(Game.UserDataManager);
		Run("wait 0.2");
		Assert.True(logo.transform.localScale.x < 1f);
		Run("wait 0.5");
		Assert.True(logo == null);
	}

	[Fact]
	public void EscapeQuitsTheSplash()
	{
		Load("Splash", "key Escape");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TheMenuFliesInAndEscapeLeavesCreditsOrQuits()
	{
		Load("MainMenu", "wait 1.5");
		Assert.Equal(395f, Find("FreddyLogo").transform.position.y);
		Assert.Equal(-580f, Find("SettingsButton").transform.position.y);
		Assert.Contains(Find("PlayButton").GetComponents<iTween>(), t => t.tweenName == "playEffect");
		// While the credits layer is open, Escape closes it and brings the logo back to y 395
		// without quitting; only a second Escape quits.
		Run("click MelriRaButton", "wait 1", "key Escape", "wait 1");
		Assert.False(Host.QuitRequested);
		Assert.Equal(395f, Find("FreddyLogo").transform.position.y);
		Run("key Escape");
		Assert.True(Host.QuitRequested);
	}

	[Theory]
	[InlineData("PlayButton", "LevelSelect")]
	[InlineData("PlayChristmasButton", "Christmas")]
	[InlineData("RatingButton", "Ranking")]
	public void ASceneButtonHidesTheMenuThenSwitches(string button, string scene)
	{
		Load("MainMenu", "wait 1.5", "click " + button, "wait 0.5");
		// Half a second after the click the menu is still loaded with the logo moved up to 940;
		// the new scene follows by 0.8 seconds.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(940f, Find("FreddyLogo").transform.position.y, 0);
		Run("wait 0.3");
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void MoreOpensTheShareAndRatePairAndRateOpensTheStore()
	{
		Load("MainMenu", "wait 1.5", "click MoreButton", "wait 0.5");
		Assert.Equal(-260f, Find("MoreShareButton").transform.position.y);
		Assert.Equal(1f, Find("MoreButtonHideSprite").GetComponent<OTSprite>().alpha);
		Run("click MoreShareRateButton");
		// The rate button prints the opened link at once, with no wait.
		Assert.True(Printed("Application.OpenURL https://store.example/rate"));
		Run("click MoreButton", "wait 0.5");
		// A second click on More sends the share button back down to -580 and shrinks it to scale
		// 0.
		Assert.Equal(-580f, Find("MoreShareButton").transform.position.y);
		Assert.Equal(0f, Find("MoreShareButton").transform.localScale.x);
	}

	[Fact]
	public void TheSoundButtonTurnsSoundOffAndOn()
	{
		Load("MainMenu", "wait 1.5", "click SettingsButton", "wait 0.5");
		Assert.Equal(-420f, Find("SoundButton").transform.position.y);
		Run("click SoundButton");
		Assert.Equal(1f, Find("SoundOffSprite").GetComponent<OTSprite>().alpha);
		Assert.False(Game.UserDataManager.SoundEffects);
		Assert.False(Game.MusicPlayer.GetComponent<AudioSource>().isPlaying);
		// Clearing the lines makes the counts below start here.
		Host.Lines.Clear();
		Run("wait 0.2", "click SettingsButton", "wait 0.5", "click SettingsButton", "wait 0.5");
		// With sound off, opening and closing settings prints no button sound.
		Assert.Equal(0, Count("Sound Effects/menu_buttons"));
		Run("click SoundButton");
		Assert.True(Printed("Sound Music/Menu"));
		// Turning sound on restarts the menu music and prints exactly one button sound.
		Assert.Equal(1, Count("Sound Effects/menu_buttons"));
		Assert.Equal(1f, Find("SoungOnSprite").GetComponent<OTSprite>().alpha);
		Run("wait 0.2", "click SoundButton");
		Restart();
		// Sound is turned off again before Restart, so reading it off afterwards shows the setting
		// was stored, not only held in memory.
		Assert.False(Game.UserDataManager.SoundEffects);
	}

	[Fact]
	public void TheCreditsLayerOpensItsLinksAndGoesBack()
	{
		Load("MainMenu", "wait 1.5", "click MelriRaButton", "wait 1");
		Assert.Equal(625f, Find("BackButton").transform.position.y);
		Assert.Equal(940f, Find("FreddyLogo").transform.position.y);
		Run("click MTWWWButton", "wait 0.2", "click MTFacebookButton", "wait 0.2", "click MTTwitterButton", "wait 0.2", "click MTYouTubeButton");
		// Each of the four link buttons prints one opened link.
		Assert.Equal(4, Count("Application.OpenURL https://"));
		Run("wait 0.2", "click BackButton", "wait 1.5");
		Assert.Equal(725f, Find("BackButton").transform.position.y);
		Assert.Equal(395f, Find("FreddyLogo").transform.position.y);
	}
}
