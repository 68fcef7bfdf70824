/*
 * Animates the pause overlay's title and three buttons in and out, and handles their clicks. The
 * tweens ignore timescale because the level sets Time.timeScale to 0 while paused. Show grows the
 * four objects to full scale in 0.2 s, and Hide shrinks them in 0.1 s. Menu and Replay ask the
 * game controller to switch scene while shrinking the layer over the same 0.3 s they pass to the
 * switch.
 */
using UnityEngine;

public class PauseMenuLayer : MonoBehaviour
{
	public OTTextSprite PausedText;
	
	public UIButton MenuButton;
	public UIButton ReplayButton;
	public UIButton ResumeButton;
	
	// Use this for initialization
	void Start ()
	{
		ResumeButton.onClickButton += ResumeButton_onClickButton;
		ReplayButton.onClickButton += ReplayButton_onClickButton;
		MenuButton.onClickButton += MenuButton_onClickButton;
	}
	
	private void SoundButton_onClickButton (GameObject sender)
	{
	}

	void MenuButton_onClickButton (GameObject sender)
	{
		StartCoroutine(GameController.Instance.SwitchScene("LevelSelect", true, 0.3f));
		HideEffect(0.3f);
	}

	void ReplayButton_onClickButton (GameObject sender)
	{
		// Replay reloads the scene that is loaded now, by name.
		StartCoroutine(GameController.Instance.SwitchScene(Application.loadedLevelName, true, 0.3f));
		HideEffect(0.3f);
	}
	
	void ResumeButton_onClickButton (GameObject sender)
	{
		// Resume goes through the level's ChangeState rather than Hide, so time, the black screen
		// and this layer are restored together.
		GameController.Instance.LevelController.ChangeState(LevelController.State.Normal);
	}
	
	public void Show()
	{
		iTween.ScaleTo(PausedText.gameObject, iTween.Hash("ignoretimescale", true, "x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));	
		
		iTween.ScaleTo(MenuButton.gameObject, iTween.Hash("ignoretimescale", true, "x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));	
		iTween.ScaleTo(ReplayButton.gameObject, iTween.Hash("ignoretimescale", true, "x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));	
		iTween.ScaleTo(ResumeButton.gameObject, iTween.Hash("ignoretimescale", true, "x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
	}
	
	public void Hide()
	{
		HideEffect(0.1f);
	}	
	
	private void HideEffect(float time)
	{
		iTween.ScaleTo(PausedText.gameObject, iTween.Hash("ignoretimescale", true, "x", 0, "y", 0, "time", time, "easetype", iTween.EaseType.easeInBack));	
		
		iTween.ScaleTo(MenuButton.gameObject, iTween.Hash("ignoretimescale", true, "x", 0, "y", 0, "time", time, "easetype", iTween.EaseType.easeInBack));	
		iTween.ScaleTo(ReplayButton.gameObject, iTween.Hash("ignoretimescale", true, "x", 0, "y", 0, "time", time, "easetype", iTween.EaseType.easeInBack));	
		iTween.ScaleTo(ResumeButton.gameObject, iTween.Hash("ignoretimescale", true, "x", 0, "y", 0, "time", time, "easetype", iTween.EaseType.easeInBack));
	}
}
