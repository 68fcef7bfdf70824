/*
 * Drives the animated main menu: buttons fly in at start, and clicks move the menu between a main
 * view, a pop-up share/rate pair, a settings pop-up and a credits layer. Buttons that change scene
 * first hide everything. Every visual change is an iTween move or scale tween with staggered
 * delays. ChangeState is the single place that decides which layer to hide before showing another,
 * using currentState as the view being left. Click handlers are wired once in PrepareButtons, and
 * the Escape key is read in GameUpdate.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour, IController
{
	/// <summary>
	/// Which view is on screen; Hide is entered only by the three buttons that switch scene.
	/// </summary>
	private enum State
	{
		Main,
		More,
		Settings,
		MelriRa,
		Hide
	}

	public string backgroundMusic;

	public UIButton PlayButton;
	public UIButton PlayChristmasButton;
	public UIButton SettingsButton;
	public UIButton MelriRaButton;
	public UIButton RatingButton;
	
	public UIButton MoreButton;
	public OTSprite MoreButtonShowSprite;
	public OTSprite MoreButtonHideSprite;
	public UIButton MoreShareButton;
	public UIButton MoreShareRateButton;
	
	public UIButton SoundButton;
	public UIButton OrientationButton;
	public OTSprite SoungOnSprite;
	public OTSprite SoundOffSprite;

	public UIButton BackButton;
	public UIButton MTFacebookButton;
	public UIButton MTTwitterButton;
	public UIButton MTYouTubeButton;
	public UIButton MTWWWButton;
	public GameObject MelriRaLogoHorizontal;
	public GameObject MelriRaCreditsText;
	
	public GameObject FreddyLogo;
	
	private GameObject currentLayer;
	/// <summary>
	/// Starts as Main, the first enum member, so the first click is handled as coming from the main
	/// view.
	/// </summary>
	private State currentState;
	/// <summary>
	/// When false, the settings pop-up holds only the sound button; Start sets it to false.
	/// </summary>
	private bool showOrientationButton;
	
	// Use this for initialization
	void Start()
	{	
		GameController.Instance.ReportController(this);
		
		// GoogleAnalytics.instance may be missing, and then screen logging is skipped.
		if (GoogleAnalytics.instance) {
			GoogleAnalytics.instance.LogScreen("Main Menu");
		}
		
		showOrientationButton = false;
		// Handlers are attached once here, and nothing in this class detaches them.
		PrepareButtons();
		
		// Entry order is the logo first, then the play buttons at 0.4 s, then the bottom row
		// staggered 0.2 s apart (0.4, 0.6, 0.8, 1.0).
		ToggleLogo(true, 0f, 0.5f);
		
		TogglePlayButton(true, 0.4f, 0.4f);
		TogglePlayChristmasButton(true, 0.4f, 0.4f);
		ToggleButton(MoreButton, true, 0.4f);
		ToggleButton(RatingButton, true, 0.6f);
		ToggleButton(SettingsButton, true, 0.8f);
		ToggleButton(MelriRaButton, true, 1f);
		
		GameController.Instance.MusicPlayer.Play(backgroundMusic);
	}
	
	/// <summary>
	/// Hides whatever the previous view showed, then shows the new one. currentState is written
	/// only at the end, so each branch can still test the view being left. Example: clicking
	/// settings while the share pair is open runs the Settings branch, which resets the More button
	/// sprites, tucks the pair away and then fans out the settings buttons.
	/// </summary>
	private void ChangeState(State newState)
	{
		// Hide sweeps everything off with the fastest delays first; the last tween, on the credits
		// button, ends at 0.3 + 0.4 = 0.7 s.
		if (newState == State.Hide) {
			if (currentState == State.More) {
				HideMoreLayer();
			}
			else if (currentState == State.Settings) {
				HideSettingsLayer();
			}
			ToggleLogo(false, 0f, 0.5f);
			TogglePlayButton(false, 0.0f, 0.4f);
			TogglePlayChristmasButton(false, 0.0f, 0.4f);
			ToggleButton(MoreButton, false, 0.0f);
			ToggleButton(RatingButton, false, 0.1f);
			ToggleButton(SettingsButton, false, 0.2f);
			ToggleButton(MelriRaButton, false, 0.3f);
		}
		else if (newState == State.More) {
			if (currentState == State.Settings) {
				HideSettingsLayer();
			}
			// The More button swaps sprites to show its close state; every path out of More swaps
			// them back.
			MoreButtonHideSprite.alpha = 1f;
			MoreButtonShowSprite.alpha = 0f;
			ShowMoreLayer();					
		}
		else if (newState == State.Main) {
			if (currentState == State.More) {
				MoreButtonShowSprite.alpha = 1f;
				MoreButtonHideSprite.alpha = 0f;
				HideMoreLayer();
			}
			else if (currentState == State.Settings) {
				HideSettingsLayer();
			}
			else if (currentState == State.MelriRa) {
				HideMelriRaLayer();
				ToggleLogo(true, 0.2f, 0.5f);
				TogglePlayButton(true, 0.4f, 0.4f);
				TogglePlayChristmasButton(true, 0.4f, 0.4f);
				ToggleButton(MoreButton, true, 0.4f);
				ToggleButton(RatingButton, true, 0.6f);
				ToggleButton(SettingsButton, true, 0.8f);
				ToggleButton(MelriRaButton, true, 1f);
			}
		}
		else if (newState == State.Settings) {
			if (currentState == State.More) {
				MoreButtonShowSprite.alpha = 1f;
				MoreButtonHideSprite.alpha = 0f;
				HideMoreLayer();
			}
			ShowSettingsLayer();
		}
		else if (newState == State.MelriRa) {
			if (currentState == State.More) {
				MoreButtonShowSprite.alpha = 1f;
				MoreButtonHideSprite.alpha = 0f;
				HideMoreLayer();
			}
			else if (currentState == State.Settings) {
				HideSettingsLayer();
			}
			// Entering credits clears the menu in 0.2 s, shorter than Hide, and the credits layer
			// is delayed 0.4 s, so it comes in after the menu has gone.
			ToggleLogo(false, 0f, 0.2f);
			TogglePlayButton(false, 0f, 0.2f);
			TogglePlayChristmasButton(false, 0f, 0.2f);
			ToggleButton(MoreButton, false, 0f);
			ToggleButton(RatingButton, false, 0.03f);
			ToggleButton(SettingsButton, false, 0.06f);
			ToggleButton(MelriRaButton, false, 0.1f);
			ShowMelriRaLayer();
		}
		
		currentState = newState;
	}
	
	/// <summary>
	/// Drops both buttons back to y = -580, the height of the menu row, while shrinking them to
	/// zero.
	/// </summary>
	private void HideMoreLayer()
	{
		iTween.MoveTo(MoreShareButton.gameObject, iTween.Hash("y", -580f, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
		iTween.ScaleTo(MoreShareButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
		
		iTween.MoveTo(MoreShareRateButton.gameObject, iTween.Hash("y", -580f, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
		iTween.ScaleTo(MoreShareRateButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
	}
	
	/// <summary>
	/// Raises the share button to -260 and the rate button to -420, stacking them above the menu
	/// row at -580, and grows them to full size.
	/// </summary>
	private void ShowMoreLayer()
	{
		iTween.MoveTo(MoreShareButton.gameObject, iTween.Hash("y", -260f, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
		iTween.ScaleTo(MoreShareButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
		
		iTween.MoveTo(MoreShareRateButton.gameObject, iTween.Hash("y", -420f, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
		iTween.ScaleTo(MoreShareRateButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", 0.05f, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
	}
	
	/// <summary>
	/// Centres one or two buttons on the settings button's x, 200 units apart. The first offset is
	/// -(count-1)*200/2. With one button it is 0, so the sound button sits straight above the
	/// settings button. With two it is -100, which gives x-100 for sound and x+100 for orientation.
	/// settingsButtonsCounter picks each button's slot.
	/// </summary>
	private void ShowSettingsLayer()
	{
		int settingsButtonsCount = 1;
		int settingsButtonsCounter = 0;
		if (showOrientationButton) {
			settingsButtonsCount++;
		}
		float settingsButtonSpace = 200f;
		float position = (settingsButtonsCount-1) * settingsButtonSpace / -2f;
		
		iTween.MoveTo(SoundButton.gameObject, 
			iTween.Hash("x", SettingsButton.transform.position.x + position + settingsButtonSpace * settingsButtonsCounter, 
				"y", -420f, 
				"time", 0.2f, 
				"easetype", iTween.EaseType.easeOutSine));
		iTween.ScaleTo(SoundButton.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
		settingsButtonsCounter++;
		
		if (showOrientationButton) {
			iTween.MoveTo(OrientationButton.gameObject, 
				iTween.Hash("x", SettingsButton.transform.position.x + position + settingsButtonSpace * settingsButtonsCounter,
					"y", -420f, 
					"time", 0.2f, 
					"easetype", iTween.EaseType.easeOutSine));
			iTween.ScaleTo(OrientationButton.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
			settingsButtonsCounter++;
		}	
	}
	
	/// <summary>
	/// Pulls the settings buttons back to the settings button's x at the menu row height and
	/// shrinks them to zero; the second button follows 0.05 s later.
	/// </summary>
	private void HideSettingsLayer()
	{
		float delayTime = 0f;

		iTween.MoveTo(SoundButton.gameObject, iTween.Hash("x", SettingsButton.transform.position.x, "y", -580f, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
		iTween.ScaleTo(SoundButton.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
		
		if (showOrientationButton) {
			delayTime += 0.05f;
			iTween.MoveTo(OrientationButton.gameObject, iTween.Hash("x", SettingsButton.transform.position.x, "y", -580f, "delay", delayTime, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
			iTween.ScaleTo(OrientationButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", delayTime, "time", 0.2f, "easetype", iTween.EaseType.easeInSine));
		}	
	}
	
	/// <summary>
	/// The credits layer comes in 0.4 s after the call. The link buttons pop in a further 0.05,
	/// 0.05, 0.10 and 0.15 s later, so the first two appear together.
	/// </summary>
	private void ShowMelriRaLayer()
	{
		float delayTime = 0.4f;
		
		// BackButton
		iTween.MoveTo(BackButton.gameObject, iTween.Hash("y", 625f, "delay", delayTime, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
		
		// MelriRa LogoHorizontal
		iTween.ScaleTo(MelriRaLogoHorizontal, iTween.Hash("x", 1, "y", 1, "delay", delayTime, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
		
		// MelriRa Credits Text
		iTween.ScaleTo(MelriRaCreditsText, iTween.Hash("x", 1, "y", 1, "delay", delayTime, "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
		
		// MT web, www, www, www
		float delayStep = 0.05f;
		iTween.ScaleTo(MTWWWButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", delayTime + delayStep, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(MTFacebookButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", delayTime + delayStep, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(MTTwitterButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", delayTime + delayStep * 2, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(MTYouTubeButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", delayTime + delayStep * 3, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
	}
	
	/// <summary>
	/// Reverses the credits layer with a shorter 0.1 s delay, so it clears while the main menu
	/// tweens, delayed 0.2 s and more, come back.
	/// </summary>
	private void HideMelriRaLayer()
	{
		float delayTime = 0.1f;

		// BackButton
		iTween.MoveTo(BackButton.gameObject, iTween.Hash("y", 725f, "delay", delayTime, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
		
		// MelriRa LogoHorizontal
		iTween.ScaleTo(MelriRaLogoHorizontal, iTween.Hash("x", 0, "y", 0, "delay", delayTime, "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
		
		// MelriRa Credits Text
		iTween.ScaleTo(MelriRaCreditsText, iTween.Hash("x", 0, "y", 0, "delay", delayTime, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
		
		// MT web, www, www, www
		float delayStep = 0.05f;
		iTween.ScaleTo(MTWWWButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", delayTime + delayStep, "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
		iTween.ScaleTo(MTFacebookButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", delayTime + delayStep, "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
		iTween.ScaleTo(MTTwitterButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", delayTime + delayStep * 2, "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
		iTween.ScaleTo(MTYouTubeButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", delayTime + delayStep * 3, "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
	}
	
	/// <summary>
	/// The logo rests at y = 395 and is parked at y = 940 when hidden; x is forced to 0 both ways.
	/// </summary>
	private void ToggleLogo(bool show, float delayTime, float time)
	{
		if (show) {
			iTween.MoveTo(FreddyLogo, iTween.Hash("x", 0f, "y", 395f, "delay", delayTime, "time", time, "easetype", iTween.EaseType.easeOutBack));
		}
		else {
			iTween.MoveTo(FreddyLogo, iTween.Hash("x", 0f, "y", 940f, "delay", delayTime, "time", time, "easetype", iTween.EaseType.easeInBack));
		}
	}
	
	/// <summary>
	/// Showing scales the play button to 1; once that finishes, StartPlayButtonEffect is called on
	/// this object to begin the pulse.
	/// </summary>
	private void TogglePlayButton(bool show, float delayTime, float time)
	{
		if (show) {
			iTween.ScaleTo(PlayButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", delayTime, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "StartPlayButtonEffect", "oncompletetarget", gameObject));
		}
		else {
			iTween.ScaleTo(PlayButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", delayTime, "time", time, "easetype", iTween.EaseType.easeInBack));
		}
	}
	
	private void TogglePlayChristmasButton(bool show, float delayTime, float time)
	{
		if (show) {
			iTween.ScaleTo(PlayChristmasButton.gameObject, iTween.Hash("x", 1, "y", 1, "delay", delayTime, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "StartPlayChristmasButtonEffect", "oncompletetarget", gameObject));
		}
		else {
			iTween.ScaleTo(PlayChristmasButton.gameObject, iTween.Hash("x", 0, "y", 0, "delay", delayTime, "time", time, "easetype", iTween.EaseType.easeInBack));
		}
	}
	
	/// <summary>
	/// Pulses the play button between its current scale (1 after the show tween) and 1.1, one
	/// second each way, repeating endlessly through pingPong.
	/// </summary>
	private void StartPlayButtonEffect()
	{
		OTDebug.Message("StartPlayButtonEffect");
		iTween.ScaleTo(PlayButton.gameObject, 
			iTween.Hash(
				"name", "playEffect", 
				"x", 1.1, "y", 1.1, 
				"time", 1f, 
				"easetype", iTween.EaseType.easeInOutSine, 
				"looptype", iTween.LoopType.pingPong));
	}
	
	/// <summary>
	/// Same pulse as the play button, but each swing takes 0.7 s instead of 1 s.
	/// </summary>
	private void StartPlayChristmasButtonEffect()
	{
		OTDebug.Message("StartPlayChristmasEffect");
		iTween.ScaleTo(PlayChristmasButton.gameObject, 
			iTween.Hash(
				"name", "playEffect", 
				"x", 1.1, "y", 1.1, 
				"time", 0.7f, 
				"easetype", iTween.EaseType.easeInOutSine, 
				"looptype", iTween.LoopType.pingPong));
	}
	
	/// <summary>
	/// Moves a bottom-row button to its resting y = -580, or 200 units lower to -780 to hide it; x
	/// is left unchanged.
	/// </summary>
	private void ToggleButton(UIButton button, bool show, float delayTime)
	{
		if (show) {
			iTween.MoveTo(button.gameObject, iTween.Hash("y", -580f, "delay", delayTime, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
		}
		else {
			iTween.MoveTo(button.gameObject, iTween.Hash("y", -780f, "delay", delayTime, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
		}
	}
	
	private void PrepareButtons()
	{
		PlayChristmasButton.onClickButton += PlayChristmasButton_onClickButton;
		PlayButton.onClickButton += playButton_onClickButton;
		RatingButton.onClickButton += RatingButton_onClickButton;
		SettingsButton.onClickButton += SettingsButton_onClickButton;
		MoreButton.onClickButton += MoreButton_onClickButton;
		MelriRaButton.onClickButton += MelriRaButton_onClickButton;
		
		MoreShareButton.onClickButton += MoreShareButton_onClickButton;
		MoreShareRateButton.onClickButton += MoreRateButton_onClickButton;
		
		SoundButton.onClickButton += SoundButton_onClickButton;

		BackButton.onClickButton += BackButton_onClickButton;
		MTWWWButton.onClickButton += MTWWWButton_onClickButton;
		MTFacebookButton.onClickButton += MTFacebookButton_onClickButton;
		MTTwitterButton.onClickButton += MTTwitterButton_onClickButton;
		MTYouTubeButton.onClickButton += MTYouTubeButton_onClickButton;
	}

	/// <summary>
	/// Buttons that change scene hide the menu first; the 0.7 passed to SwitchScene equals the end
	/// of the slowest hide tween (0.3 s delay + 0.4 s).
	/// </summary>
	void PlayChristmasButton_onClickButton (GameObject sender)
	{
		ChangeState(State.Hide);
		StartCoroutine(GameController.Instance.SwitchScene("Christmas", false, 0.7f));
	}
	
	void MTYouTubeButton_onClickButton (GameObject sender)
	{
		GameController.Instance.OpenMTYouTube();
	}

	void MTTwitterButton_onClickButton (GameObject sender)
	{
		GameController.Instance.OpenMTTwitter();
	}

	void MTFacebookButton_onClickButton (GameObject sender)
	{
		GameController.Instance.OpenMTFacebook();
	}

	void MTWWWButton_onClickButton (GameObject sender)
	{
		GameController.Instance.OpenRennonixWWW();
	}

	void BackButton_onClickButton (GameObject sender)
	{
		ChangeState(State.Main);
	}
	
	/// <summary>
	/// A second click on More returns to the main view.
	/// </summary>
	private void MoreButton_onClickButton(GameObject sender)
	{
		if (currentState == State.More) {
			ChangeState(State.Main);
		} else {
			ChangeState(State.More);
		}
	}
	
	/// <summary>
	/// Toggles the settings pop-up in the same way.
	/// </summary>
	private void SettingsButton_onClickButton(GameObject sender)
	{
		if (currentState == State.Settings) {
			ChangeState(State.Main);
		} else {
			ChangeState(State.Settings);
		}
	}
	
	private void RatingButton_onClickButton(GameObject sender)
	{
		ChangeState(State.Hide);
		StartCoroutine(GameController.Instance.SwitchScene("Ranking", false, 0.7f));
	}
	
	private void MelriRaButton_onClickButton(GameObject sender)
	{
		ChangeState(State.MelriRa);
	}
	
	private void playButton_onClickButton(GameObject sender)
	{
		ChangeState(State.Hide);
		StartCoroutine(GameController.Instance.SwitchScene("LevelSelect", false, 0.7f));
	}
	
	private void MoreShareButton_onClickButton(GameObject sender)
	{
		GameController.Instance.Share(RankingController.shareTitle, RankingController.shareMessage, RankingController.shareUrl);
	}
	
	private void MoreRateButton_onClickButton(GameObject sender)
	{
		GameController.Instance.OpenRate();
	}
	
	/// <summary>
	/// Flips sound based on the music player's current Enabled flag and updates both icon sprites,
	/// the saved SoundEffects setting and the player together, so the three stay in agreement.
	/// </summary>
	private void SoundButton_onClickButton(GameObject sender)
	{
		if (GameController.Instance.MusicPlayer.Enabled) {
			SoundOffSprite.alpha = 1f;
			SoungOnSprite.alpha = 0f;
			GameController.Instance.UserDataManager.SoundEffects = false;
			GameController.Instance.MusicPlayer.Enabled = false;
		} else {
			SoungOnSprite.alpha = 1f;
			SoundOffSprite.alpha = 0f;
			GameController.Instance.UserDataManager.SoundEffects = true;
			GameController.Instance.MusicPlayer.Enabled = true;
		}
	}
	
	/// <summary>
	/// Escape, which Unity also raises for the Android back button, leaves the credits layer; from
	/// any other view, including an open pop-up, it quits the application.
	/// </summary>
	public void GameUpdate()
	{
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (currentState == State.MelriRa) {
				ChangeState(State.Main);
			} else {
				Application.Quit();
			}
		}
	}
}
