/*
 * Registers with GameController, keeps the logo object alive across scene loads, slides it to the
 * centre after 0.5 s, starts the music and switches to the main menu after 1.5 s; Escape quits.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenController : MonoBehaviour, IController
{
	public GameObject RennoNixLogo;
	
	public string backgroundMusic;
	
	// Use this for initialization
	void Start()
	{
		GameController.Instance.ReportController(this);
		
		DontDestroyOnLoad(RennoNixLogo);
		
		iTween.MoveTo(RennoNixLogo, iTween.Hash("x", 0f, "y", 0f, "delay", 0.5f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		
		StartCoroutine(SwitchToMainMenu(1.5f));
		
		GameController.Instance.MusicPlayer.Play(backgroundMusic);
	}
	
	private IEnumerator SwitchToMainMenu(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		GameController.Instance.SwitchScene("MainMenu", false);
	}
	
	public void GameUpdate()
	{
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
