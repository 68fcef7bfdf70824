/*
 * Tutorial pop-up that slides in with Show. When its play button is clicked, it slides out and
 * switches the level controller to Normal. The long variant slides to y 15 instead of 101, and
 * both variants hide to y 1160. The buy button is optional, and its handler does nothing.
 */
using UnityEngine;

public class TutorialWindowScript : MonoBehaviour {
    public UIButton playButton;
    public UIButton buyButton;

    public bool isLongTutorial;
    public bool trialWindow = false;

    // Use this for initialization
    void Start() {
        playButton.onClickButton += playButton_onClickButton;
        // Only the buy button is checked; the play button must be assigned or Start fails.
        if(buyButton)
            buyButton.onClickButton += buyButton_onClickButton;
    }

    void buyButton_onClickButton(GameObject sender) {}

    void playButton_onClickButton(GameObject sender) {
        Hide();
        // The level switches to Normal immediately, while the slide-out is still playing.
        GameController.Instance.LevelController.ChangeState(LevelController.State.Normal); 
    }

	public enum State {
		Init,
		ShowDelay,
		Showing,
		Play
	}
    private State currentState = State.Init;

	private float timer;


    internal void LocalUpdate() {
	}

	private void Hide() {
        if (isLongTutorial) {
            iTween.MoveTo(gameObject, iTween.Hash("ignoretimescale", true, "y", 1160f, "time", 0.8f, "easetype", iTween.EaseType.easeInQuint));
        } else {
            iTween.MoveTo(gameObject, iTween.Hash("ignoretimescale", true, "y", 1160f, "time", 0.8f, "easetype", iTween.EaseType.easeInQuint));
        }
    }

    public void Show() {
        if (isLongTutorial) {
            iTween.MoveTo(gameObject, iTween.Hash("ignoretimescale", true, "y", 15f, "time", 1.2f, "easetype", iTween.EaseType.easeOutQuint));
        } else {
            iTween.MoveTo(gameObject, iTween.Hash("ignoretimescale", true, "y", 101f, "time", 1.2f, "easetype", iTween.EaseType.easeOutQuint));
        }
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool GetIsTrial() {
        return false;
    }
}
