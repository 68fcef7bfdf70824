/*
 * End-of-level results panel. Show reads the level's maximum and earned points, derives medal
 * thresholds, stores a new best score, sends the highscore and enters ShowDelay. LocalUpdate then
 * runs on real time: it waits slideDelay and slides the panel in. It then either counts the score
 * up, revealing each medal ball as its threshold is passed, or on a failed level goes straight to
 * the result text. Each button handler switches scene and slides the panel away through the End
 * state.
 */
using UnityEngine;

public class SummaryLayer : MonoBehaviour {
	public ScoreBall scoreBall1;
	public ScoreBall scoreBall2;
	public ScoreBall scoreBall3;

	public OTTextSprite summaryText;

	public OTTextSprite finalScoreText;
	public GameObject highscoreGO;

	public UIButton replayButton;
	public UIButton levelSelectButton;
	public UIButton nextButton;

	private static readonly string summaryTextWin = "Well done!";
	private static readonly string summaryTextLose = "Fail!";
	private static readonly float slideDelay = 1.0f;
	private static readonly float slideTime = 1.0f;
	private static readonly float countingTime = 3.0f;

	public enum State {
		Init,
		ShowDelay,
		Showing,
		CountingPoints,
		CountingDone,
		End
	}
	private State currentState;

	private float timer;

	private float currentPoints;
	/// <summary>
	/// Derived from the maximum, so a full score takes countingTime seconds and a lower one
	/// proportionally less. E.g., max 900 with 3 s gives 300 per second, so 450 earned counts up in
	/// 1.5 s.
	/// </summary>
	private float pointsPerSecond;

	private int totalPointsMax;
	private int totalPointsEarned;
	/// <summary>
	/// Stays 0 when no record exists yet, so any positive first score shows the highscore badge.
	/// </summary>
	private int scoreToBeat;

	private int bronzeThreshold;
	private int silverThreshold;
	private int goldThreshold;

	/// <summary>
	/// Played only when it holds a clip; this class does not load it.
	/// </summary>
	private static AudioClip pointsClip;

	// Use this for initialization
	void Start() {
		replayButton.onClickButton += replayButton_onClickButton;
		levelSelectButton.onClickButton += MenuButton_onClickButton;
		nextButton.onClickButton += NextButton_onClickButton;
	}

	void replayButton_onClickButton(GameObject sender) {
		// Reloads the scene that is currently open.
		StartCoroutine(GameController.Instance.SwitchScene(Application.loadedLevelName, true, 0.5f));
		ChangeState(State.End);
	}

	void MenuButton_onClickButton(GameObject sender) {
		StartCoroutine(GameController.Instance.SwitchScene("LevelSelect", true, 0.3f));
		ChangeState(State.End);
	}

	void NextButton_onClickButton(GameObject sender) {
		int nextLevelId = GameController.Instance.LevelController.levelId + 1;
		LevelData nextLevelData = GameController.Instance.GameDataManager.LevelDataList.Find(x => x.ID == nextLevelId);
		// Past level id 108, ChapterReached goes up by one while it is at most 1.
		if(nextLevelId > 108 && GameController.Instance.UserDataManager.ChapterReached <= 1 && GameController.Instance.UserDataManager.ChapterReached <= 2)
			GameController.Instance.UserDataManager.ChapterReached++;
		// With no data for the next id, the player goes to Ranking with a nickname prompt instead.
		if(nextLevelData != null) {
			StartCoroutine(GameController.Instance.SwitchScene("Level" + nextLevelId, true, 0.5f));
		} else {
			GameController.Instance.PromptEnterNick = true;
			StartCoroutine(GameController.Instance.SwitchScene("Ranking", true, 0.5f));
		}

		ChangeState(State.End);
	}

	private void Hide() {
		iTween.MoveTo(gameObject, iTween.Hash("ignoretimescale", true, "y", 1300f, "time", 0.8f, "easetype", iTween.EaseType.easeInQuint));
	}

	public void Show() {
		LevelData levelData = GameController.Instance.LevelController.levelData;

		totalPointsMax = GameController.Instance.LevelController.totalPointsMax;
		totalPointsEarned = GameController.Instance.LevelController.totalPointsEarned;
		// Thresholds are percentages of the maximum, truncated to int. E.g., MinBronze 40 with a
		// maximum of 250 gives 100.
		bronzeThreshold = (int)((levelData.MinBronze / 100.0f) * totalPointsMax);
		silverThreshold = (int)((levelData.MinSilver / 100.0f) * totalPointsMax);
		goldThreshold = (int)((levelData.MinGold / 100.0f) * totalPointsMax);

		// add UserData if none exist
		UserDataManager.UserData userData = GameController.Instance.UserDataManager.GetUserData(levelData.ID);
		// On a first play, earned and max points become the record and are saved at once.
		if(userData == null) {
			userData = new UserDataManager.UserData(levelData.ID, totalPointsEarned, totalPointsMax);
			GameController.Instance.UserDataManager.UserDataList.Add(userData);
			GameController.Instance.UserDataManager.Save();
		} else {
			// The record is only replaced by a higher score; an equal score keeps it and skips
			// saving.
			scoreToBeat = userData.Points;

			if(totalPointsEarned > scoreToBeat) {
				userData.Points = totalPointsEarned;
				userData.MaxPoints = totalPointsMax;

				GameController.Instance.UserDataManager.Save();
			}
		}

		GameController.Instance.SendHighscore();

		// Next is hidden on failure before anything is shown.
		if(LevelFailed()) {
			nextButton.gameObject.SetActive(false);
		}

		pointsPerSecond = totalPointsMax / countingTime;

		// realtimeSinceStartup ignores Time.timeScale, so the sequence runs even when game time is
		// stopped.
		timer = Time.realtimeSinceStartup;

		ChangeState(State.ShowDelay);

		Utilities.ClearRealTime();
	}

	public void LocalUpdate() {
		if(currentState == State.ShowDelay) {
			if(Time.realtimeSinceStartup > timer + slideDelay) {
				timer = Time.realtimeSinceStartup;
				ChangeState(State.Showing);
			}
		} else if(currentState == State.Showing) {
			if(Time.realtimeSinceStartup > timer + slideTime) {
				timer = Time.realtimeSinceStartup;

				if(LevelFailed()) {
					ChangeState(State.CountingDone);
				} else {
						ChangeState(State.CountingPoints);
				}
			}
		} else if(currentState == State.CountingPoints) {
            // While counting, the points clip is started again every frame.
            if (GameController.Instance.UserDataManager.SoundEffects && pointsClip) {
				AudioSource.PlayClipAtPoint(pointsClip, Vector2.zero);
				Debug.Log("Play pointsClip");
			}


			currentPoints += pointsPerSecond * Utilities.realDeltaTime;
			// Counting stops once it passes the earned score and snaps to it; with 0 earned it
			// stops on the first frame.
			if(currentPoints > totalPointsEarned || totalPointsEarned == 0) {
				currentPoints = totalPointsEarned;
				ChangeState(State.CountingDone);
			}

			// The medal checks still run on the frame counting finishes, after the snap, so every
			// threshold reached shows its ball. The totalPointsEarned > 0 test keeps a zero
			// threshold from showing a medal for zero points.
			if(currentPoints >= bronzeThreshold && !scoreBall1.isVisible && totalPointsEarned > 0) {
				scoreBall1.Show();
			}
			if(currentPoints >= silverThreshold && !scoreBall2.isVisible && totalPointsEarned > 0) {
				scoreBall2.Show();
			}
			if(currentPoints >= goldThreshold && !scoreBall3.isVisible && totalPointsEarned > 0) {
				scoreBall3.Show();
			}

			finalScoreText.text = ((int)currentPoints).ToString();
		}
    }

	/// <summary>
	/// Animations start when a state is entered; LocalUpdate only handles the timing between
	/// states.
	/// </summary>
	private void ChangeState(State newState) {
		if(newState == State.Showing) {
			iTween.MoveTo(gameObject, iTween.Hash("ignoretimescale", true, "y", 101f, "time", slideTime, "easetype", iTween.EaseType.easeOutQuint));
		} else if(newState == State.CountingDone) {
			if(!LevelFailed()) {
				summaryText.text = summaryTextWin;
				// The highscore badge appears only on a win that beats the stored record.
				if(totalPointsEarned > scoreToBeat) {
					iTween.ScaleTo(highscoreGO, iTween.Hash("ignoretimescale", true, "x", 0.9f, "y", 0.9f, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
				}
			} else {
				summaryText.text = summaryTextLose;
			}

			iTween.ScaleTo(summaryText.gameObject, iTween.Hash("ignoretimescale", true, "x", 1f, "y", 1f, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
		} else if(newState == State.End) {
			Hide();
		}
		currentState = newState;
	}

	/// <summary>
	/// The level counts as failed if the score is below bronze, no points were earned, the mission
	/// is incomplete, or freddy is dead.
	/// </summary>
	private bool LevelFailed() {
		return
		  totalPointsEarned < bronzeThreshold ||
		  totalPointsEarned <= 0 ||
		  !GameController.Instance.LevelController.MissionComplete ||
		  !FreddyAliveOrNotExist();
	}

	private bool FreddyAliveOrNotExist() {
		// A level without a freddy passes this check.
		if(!GameController.Instance.LevelController.freddy)
			return true;
		// Either the component's alive flag or the animator's Alive parameter being false counts
		// as dead.
		if(!GameController.Instance.LevelController.freddy.alive || !GameController.Instance.LevelController.freddy.animator.GetBool("Alive"))
			return false;
		return true;
	}

}
