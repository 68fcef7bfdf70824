/*
 * The game's singleton, created on first use and kept across scenes. It owns the managers, updates the
 * real-time clock and the input helper each frame, then ticks the scene's current controller.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	// The addresses of these pages are not known; these are placeholders.
	private const string mtYouTubeUrl = "https://youtube.example/";
	private const string mtTwitterUrl = "https://twitter.example/";
	private const string mtFacebookUrl = "https://facebook.example/";
	private const string rennonixUrl = "https://www.example/";
	private const string rateUrl = "https://store.example/rate";

	private static GameController instance;
	
	public static GameController Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject gameControllerObject = new GameObject("GameController");
				DontDestroyOnLoad(gameControllerObject);
				instance = gameControllerObject.AddComponent<GameController>();
			}
			return instance;
		}
	}
	
	public UserDataManager UserDataManager { get; private set; }
	public GameDataManager GameDataManager { get; private set; }
	public BlackScreen BlackScreenObject { get; private set; }
	public MusicPlayer MusicPlayer { get; private set; }
	public InputHelper InputHelper { get; private set; }
	public HighscoreService HighscoreService { get; private set; }
	
	public bool PromptEnterNick { get; set; }
	
	private IController currentController;
	
	public LevelController LevelController
	{
		get { return currentController as LevelController; }
	}
	
	public PlatformerLevelController PlatformerLevelController
	{
		get { return currentController as PlatformerLevelController; }
	}
	
	private void Awake()
	{
		instance = this;
		Utilities.ClearRealTime();
		UserDataManager = new UserDataManager();
		UserDataManager.Load();
		GameDataManager = new GameDataManager();
		InputHelper = new InputHelper();
		HighscoreService = new HighscoreService(GameDataManager.HighscoreUrl);
		BlackScreenObject = BlackScreen.Create(gameObject);
		MusicPlayer = gameObject.AddComponent<MusicPlayer>();
		MusicPlayer.Enabled = UserDataManager.SoundEffects;
	}
	
	internal void ReportController(IController controller)
	{
		currentController = controller;
	}
	
	private void Update()
	{
		Utilities.UpdateRealTime();
		InputHelper.LocalUpdate();
		
		// A controller destroyed with its scene compares equal to null until the next one reports.
		if(currentController != null && (currentController as MonoBehaviour) != null)
		{
			currentController.GameUpdate();
		}
	}
	
	public void SwitchScene(string sceneName)
	{
		SwitchScene(sceneName, false);
	}
	
	/// <summary>
	/// leavingLevel is true when the switch enters or leaves a level: time runs again and the black
	/// screen that pause and summary leave on is cleared.
	/// </summary>
	public void SwitchScene(string sceneName, bool leavingLevel)
	{
		Application.LoadLevel(sceneName);
		if(leavingLevel)
		{
			Time.timeScale = 1f;
			BlackScreenObject.Clear();
		}
	}
	
	/// <summary>
	/// Waits on real time, so it also runs while the game's time is stopped.
	/// </summary>
	public IEnumerator SwitchScene(string sceneName, bool leavingLevel, float delay)
	{
		float switchTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < switchTime)
		{
			yield return null;
		}
		SwitchScene(sceneName, leavingLevel);
	}
	
	public void SendHighscore()
	{
		HighscoreService.UpdateScoreAsync(UserDataManager.PlayerName, UserDataManager.GetTotalPoints());
	}
	
	/// <summary>
	/// Hands a title, message and address to the platform's share: here a mail link.
	/// </summary>
	public void Share(string title, string message, string url)
	{
		Application.OpenURL("mailto:?subject=" + System.Uri.EscapeDataString(title) + "&body=" + System.Uri.EscapeDataString(message + " " + url));
	}
	
	public void OpenMTYouTube()
	{
		Application.OpenURL(mtYouTubeUrl);
	}
	
	public void OpenMTTwitter()
	{
		Application.OpenURL(mtTwitterUrl);
	}
	
	public void OpenMTFacebook()
	{
		Application.OpenURL(mtFacebookUrl);
	}
	
	public void OpenRennonixWWW()
	{
		Application.OpenURL(rennonixUrl);
	}
	
	public void OpenRate()
	{
		Application.OpenURL(rateUrl);
	}
}
