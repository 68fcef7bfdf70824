/*
 * Holiday level-select screen: on start it logs the screen to analytics when an analytics instance
 * exists and subscribes four button handlers, the back button returning to the main menu and each
 * of the three level buttons switching to its own scene.
 */
using UnityEngine;

public class HolidaySelectLevel : MonoBehaviour {
	enum State {
		Start, MagnifierStop, MagnifierMoving, LevelSelectStart, LevelSelect, End
	}
	public UIButton backButton;
	public UIButton firstLevelButton;
	public UIButton secondLevelButton;
	public UIButton thirdLevelButton;
	State currentState;
	void Start () {
		if(GoogleAnalytics.instance)
			GoogleAnalytics.instance.LogScreen("Holiday Level Select");
		backButton.onClickButton += backButton_onClickButton;
		firstLevelButton.onClickButton += firstLevelButton_onClickButton;
		secondLevelButton.onClickButton += secondLevelButton_onClickButton;
		thirdLevelButton.onClickButton += thirdLevelButton_onClickButton;
	}
	
	void backButton_onClickButton (GameObject sender)
	{
		GameController.Instance.SwitchScene("MainMenu");
	}

	void thirdLevelButton_onClickButton (GameObject sender)
	{
		// If switching to this level's scene throws, the main menu is loaded instead; the two
		// other level buttons handle failure the same way.
		try {
			GameController.Instance.SwitchScene("ChristmasLevel_003");
		}
		catch {
			GameController.Instance.SwitchScene("MainMenu");
		}
	}
	
	void secondLevelButton_onClickButton (GameObject sender)
	{
		try {
		GameController.Instance.SwitchScene("Level902");
		}
		catch {
			GameController.Instance.SwitchScene("MainMenu");
		}
	}
	
	void firstLevelButton_onClickButton (GameObject sender)
	{
		try {
		GameController.Instance.SwitchScene("Level901");
		}
		catch {
			GameController.Instance.SwitchScene("MainMenu");
		}
	}
}
