/*
 * Chapter and level picker drawn over a map: a magnifier travels along the iTween path "MapPath",
 * where chapter n sits at point index 2n, and choosing a chapter brings in a big magnifier listing
 * its levels as ball buttons. Start reports this object to GameController, wires the buttons and
 * enters State.Start; GameUpdate, the IController entry point, then runs input handling, magnifier
 * movement and background fading on each call. ChangeState does all layer animation and button
 * toggling, and delayed transitions go through the SwitchToState coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelSelectController : MonoBehaviour, IController {
	enum State {
		Start, MagnifierStop, MagnifierMoving, LevelSelectStart, LevelSelect, End
	}
	enum ChapterBgState {
		Normal, FadeIn, FadeOut
	}
	public string backgroundMusic;
	public GameObject MapLayer;
	public GameObject MagnifierSliderLayer;
	public GameObject MagnifierLayer;
	public GameObject BigMagnifierLayer;
	public UIButton SelectButton;
	public UIButton UpButton;
	public UIButton DownButton;
	public UIButton backButton;
	public UIButton topBackButton;
	public UIButton bottomBackButton;
	public UIButton rightBackButton;
	public List<OTSprite> ChapterBgList;
	InputHelper inputHelper;
	State currentState;
	ChapterBgState currentChapterBgState;
	int currentChapterBg;
	private readonly float moveStep = 0.2f;
	private LevelData levelData;
	
	private int currentChapter;
	private int totalChapters;
	/// <summary>
	/// Highest level index the player may start in the shown chapter, refreshed by ShowBalls and
	/// checked by BallButton_onClickButton.
	/// </summary>
	private int levelReached;
	public List<UIButton> ballButtons;
	private float currentMagnifierPos;
	private float targetMagnifierPos;
	private int pathLength;
	/// <summary>
	/// Set by the map buttons so the following HandleInput call skips once and the same mouse
	/// release is not also read as a tap on the map.
	/// </summary>
	private bool inputHandled = false;
	
	void Start () {
		GameController.Instance.ReportController(this);
		if(GoogleAnalytics.instance)
			GoogleAnalytics.instance.LogScreen("Level Select");
		inputHelper = GameController.Instance.InputHelper;
		inputHelper.Active = true;
		
		pathLength = iTweenPath.GetPath("MapPath").Length;
		// With chapters on even indices, a path of 7 points gives 1 + 7 / 2 = 4 chapters at
		// indices 0, 2, 4 and 6.
		totalChapters = 1 + pathLength / 2;
		iTween.ScaleTo(MapLayer, iTween.Hash("x", 1, "y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(MagnifierSliderLayer, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easetype", iTween.EaseType.easeInOutCubic));
		SelectButton.onClickButton += SelectButton_onClickButton;
		UpButton.onClickButton += UpButton_onClickButton;
		DownButton.onClickButton += DownButton_onClickButton;
		topBackButton.onClickButton += BackButton_onClickButton;
		bottomBackButton.onClickButton += BackButton_onClickButton;
		rightBackButton.onClickButton += BackButton_onClickButton;
		
		float xPos = (OT.view.camera.pixelWidth * Utilities.GetScreenScale() - 140) / 2;
		backButton.transform.position = new Vector3(xPos, 615);
		backButton.onClickButton += menuButton_onClickButton;
		PrepareBallButtons();
		ChangeState(State.Start);
		GameController.Instance.MusicPlayer.Play(backgroundMusic);
	}

	/// <summary>
	/// Input is switched off before leaving, and End stops HandleInput and ball clicks from acting
	/// during the scene switch.
	/// </summary>
	void menuButton_onClickButton (GameObject sender)
	{
		inputHelper.Active = false;
		GameController.Instance.SwitchScene("MainMenu");
		ChangeState(State.End);
	}

	
	/// <summary>
	/// Level selection opens only for chapters up to UserDataManager.ChapterReached; inputHandled
	/// is set either way.
	/// </summary>
	void SelectButton_onClickButton (GameObject sender)
	{
		if (GameController.Instance.UserDataManager.ChapterReached >= currentChapter)
			ChangeState(State.LevelSelectStart);
		inputHandled = true;
	}

	void UpButton_onClickButton (GameObject sender)
	{
		// The magnifier path stores one point per chapter at every even index, so chapter n sits
		// at index 2n; stepping up is only allowed while the next even index still exists. As with
		// swipes, the buttons move the magnifier only on the map.
		if ((currentState == State.MagnifierStop || currentState == State.MagnifierMoving) && currentChapter*2 < pathLength - 1)
		{
			currentChapter++;
			targetMagnifierPos = CalculatePointPercent(currentChapter);
			ChangeState(State.MagnifierMoving);
		}
		inputHandled = true;
	}
	
	void DownButton_onClickButton (GameObject sender)
	{
		if ((currentState == State.MagnifierStop || currentState == State.MagnifierMoving) && currentChapter > 0)
		{
			currentChapter--;
			targetMagnifierPos = CalculatePointPercent(currentChapter);
			ChangeState(State.MagnifierMoving);
		}
		inputHandled = true;
	}

	void BackButton_onClickButton (GameObject sender)
	{
		if (currentState == State.LevelSelectStart || currentState == State.LevelSelect)
			ChangeState(State.Start);

	}
	
	void PrepareBallButtons() {
		for(int i=0;i<ballButtons.Count;i++) {
			ballButtons[i].onClickButton += BallButton_onClickButton;
		}
	}

	/// <summary>
	/// The ball's position in ballButtons is its level index in the current chapter, and only
	/// indices up to levelReached can start. End is set first so further clicks return early during
	/// the one-second wait.
	/// </summary>
	void BallButton_onClickButton (GameObject sender)
	{
		if (currentState == State.End)
			return;
		int index = ballButtons.IndexOf(sender.GetComponent<UIButton>());
		if (index <= levelReached)
		{
			ChangeState(State.End);
			levelData = GameController.Instance.GameDataManager.ChapterDataList[currentChapter].LevelDataList[index];
			HideBalls(index);
			StartCoroutine(StartGame(levelData, 1.0f));
		}
	}
	
	/// <summary>
	/// The delay lets the one-second shrink of the chosen ball in HideBalls play before input is
	/// switched off and the scene "Level" plus the level ID is loaded.
	/// </summary>
	private IEnumerator StartGame(LevelData levelData, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		OTDebug.Message("Level"+levelData.ID);
		inputHelper.Active = false;
		GameController.Instance.SwitchScene("Level"+levelData.ID, true);
	}

	/// <summary>
	/// Nothing runs in Start, while the intro animation plays and SwitchToState is still due to
	/// move on to MagnifierStop.
	/// </summary>
	public void GameUpdate ()
	{
		if (currentState == State.Start)
			return;
		HandleInput();
		UpdateMagnifier();
		UpdateLevelBg();
	}
	
	/// <summary>
	/// In level select Escape goes back to the map; on the map Escape returns to the main menu, a
	/// vertical swipe moves one chapter, and a mouse release without a swipe picks the chapter
	/// nearest the tapped point.
	/// </summary>
	void HandleInput ()
	{
		if (inputHandled)
		{
			inputHandled = false;
			return;	
		}
		if(currentState == State.LevelSelectStart || currentState == State.LevelSelect)
		{
			if (Input.GetKeyUp(KeyCode.Escape)) 
			{
				ChangeState(State.Start);
				return;
			}
		} else if (currentState != State.End)
		{
			if (Input.GetKeyUp(KeyCode.Escape)) 
			{
				inputHelper.Active = false;
				GameController.Instance.SwitchScene("MainMenu");
				ChangeState(State.End);
				return;
			}
			if (inputHelper.Swiped)
			{
				if (inputHelper.SwipeType == Vector2.up)
				{
					if (currentChapter*2 < pathLength - 1)
					{
						currentChapter++;
						targetMagnifierPos = CalculatePointPercent(currentChapter);
						ChangeState(State.MagnifierMoving);
					}
				}
				else if(inputHelper.SwipeType == -Vector2.up)
				{
					if (currentChapter > 0)
					{
						currentChapter--;
						targetMagnifierPos = CalculatePointPercent(currentChapter);
						ChangeState(State.MagnifierMoving);
					}
				}
			} else if (Input.GetMouseButtonUp(0))
			{
				OTDebug.Message("## mouse");
				Vector3 closestPoint;
				float traveledPercentage;
				float distanceInterval = (float)1/(pathLength*2);
				Vector3[] pointList = iTweenPath.GetPath("MapPath");
				Utilities.GetClosestPointOnPath(pointList, OT.view.mouseWorldPosition, distanceInterval, out closestPoint, out traveledPercentage);
				int i;
				// Starting from a distance of 1 means some chapter always wins, and strict < keeps
				// the earlier chapter on a tie. With 7 points and a tap at 0.4, chapters sit at 0,
				// 0.333, 0.667 and 1, so chapter 1 wins at distance 0.067.
				float traveledDistance = 1;
				for (i = 0; i < totalChapters; i++)
				{
					float levelPos = CalculatePointPercent(i);
					float dist = Mathf.Abs(levelPos - traveledPercentage);
					if (dist < traveledDistance)
					{
						currentChapter = i;
						targetMagnifierPos = levelPos;
						traveledDistance = dist;
						ChangeState(State.MagnifierMoving);
					}	
				}
			}
		}
	}

	void UpdateMagnifier ()
	{
		if (currentState == State.MagnifierMoving)
		{
			// Closes the gap at moveStep times (1 + 6 × gap) per second, so a gap of 0.5 moves at
			// 0.8 per second and slows near the goal; within 0.005 the magnifier counts as arrived
			// and MagnifierStop is entered.
			if (Mathf.Abs(currentMagnifierPos - targetMagnifierPos) > 0.005)
			{
				int direction = (currentMagnifierPos - targetMagnifierPos) < 0 ? 1 : -1;
				float speedupFactor = 1 + Mathf.Abs(currentMagnifierPos - targetMagnifierPos) * 6;
				currentMagnifierPos = Mathf.Clamp(currentMagnifierPos + (moveStep * speedupFactor) * direction * Time.deltaTime, 0, 1);
				iTween.PutOnPath(MagnifierLayer, iTweenPath.GetPath("MapPath"), currentMagnifierPos);
			} else
			{
				ChangeState(State.MagnifierStop);
			}
		}
	}
	
	/// <summary>
	/// Eases the alpha of the current chapter background toward 1 (rate 3) or 0 (rate 8) and snaps
	/// it to the end value once within 0.01, returning to Normal.
	/// </summary>
	void UpdateLevelBg(){
		OTSprite chapterBg = ChapterBgList[currentChapterBg];
		if(currentChapterBgState == ChapterBgState.FadeIn){
			Vector2 lerpResult = iTween.Vector2Update(new Vector2(chapterBg.alpha,1),Vector2.one,3);
			chapterBg.alpha = lerpResult.x;
			if(lerpResult.x>0.99){
				currentChapterBgState = ChapterBgState.Normal;
				chapterBg.alpha = 1;
			}
		}else if(currentChapterBgState == ChapterBgState.FadeOut){
			Vector2 lerpResult = iTween.Vector2Update(new Vector2(chapterBg.alpha,1),Vector2.zero,8);
			chapterBg.alpha = lerpResult.x;
			if(lerpResult.x<0.01){
				currentChapterBgState = ChapterBgState.Normal;
				chapterBg.alpha = 0;
			}
		}
	}

	/// <summary>
	/// currentState is only overwritten at the end, so each branch tests the previous state; pairs
	/// matched by no branch, such as entering End, only record the new state.
	/// </summary>
	void ChangeState (State newState)
	{
		if (newState == State.Start)
		{
			SelectButton.isEnabled = false;
			// Moves the magnifier back to the current chapter's point while the big magnifier
			// slides up out of view; MagnifierStop follows after one second.
			int startPos = currentChapter * 2;
			iTween.MoveTo(MagnifierLayer, iTween.Hash("position", iTweenPath.GetPath("MapPath")[startPos], "delay", 0.5f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			iTween.MoveTo(BigMagnifierLayer, iTween.Hash("x", 0, "y", 1200f, "time", 0.5f, "easetype", iTween.EaseType.easeInSine));
			topBackButton.isEnabled = false;
			bottomBackButton.isEnabled = false;
			rightBackButton.isEnabled = false;
			StartCoroutine(SwitchToState(State.MagnifierStop, 1.0f));
		}
		else if (currentState == State.MagnifierStop && newState == State.MagnifierMoving)
		{
			SelectButton.isEnabled = false;
			currentChapterBgState = ChapterBgState.FadeOut;
		}
		else if ((currentState == State.Start && newState == State.MagnifierStop) || (currentState == State.MagnifierMoving && newState == State.MagnifierStop))
		{
			HideBalls();
			SelectButton.isEnabled = true;
			ChapterBgList[currentChapterBg].alpha = 0;
			// Background index is chapter + 1 when that chapter is reached and the list has that
			// entry, otherwise 0: with 5 backgrounds, chapter 2 reached gives index 3 and chapter
			// 2 not reached gives 0.
			currentChapterBg = (GameController.Instance.UserDataManager.ChapterReached >= currentChapter && currentChapter+1 < ChapterBgList.Count) ? currentChapter + 1 : 0;
			currentChapterBgState = ChapterBgState.FadeIn;
		}
		else if (newState == State.LevelSelectStart)
		{
			SelectButton.isEnabled = false;
			topBackButton.isEnabled = true;
			bottomBackButton.isEnabled = true;
			rightBackButton.isEnabled = true;
			// The map magnifier drops out of view and the big magnifier slides in; the balls
			// appear after 0.7 s when SwitchToState enters LevelSelect.
			iTween.MoveTo(MagnifierLayer, iTween.Hash("x", 0, "y", -1000f, "time", 0.4f, "easetype", iTween.EaseType.easeInSine));
			currentChapterBgState = ChapterBgState.FadeOut;
			iTween.MoveTo(BigMagnifierLayer, iTween.Hash("x", 0, "y", 0f, "time", 0.6f, "easetype", iTween.EaseType.easeOutSine));
			StartCoroutine(SwitchToState(State.LevelSelect, 0.7f));
		} else if (newState == State.LevelSelect)
		{
			ShowBalls();
		}
			
		currentState = newState;
	}
	
	/// <summary>
	/// Nothing is shown if the current chapter has no entry in ChapterDataList, and balls beyond
	/// the chapter's level count are left untouched.
	/// </summary>
	public void ShowBalls()
	{
		GameDataManager gameDataManager = GameController.Instance.GameDataManager;
		UserDataManager userDataManager = GameController.Instance.UserDataManager;
		ChapterData chapterData = (currentChapter < gameDataManager.ChapterDataList.Count ? gameDataManager.ChapterDataList[currentChapter] : null);
		if (chapterData != null)
		{
			int levelsAvailable = chapterData.LevelDataList.Count;
			levelReached = userDataManager.GetLevelReached(chapterData);
			for(int i=0;i<ballButtons.Count && i < levelsAvailable;i++) {
				UserDataManager.UserData userData = userDataManager.GetUserData(chapterData.LevelDataList[i].ID);
				GameDataManager.RankingBall ranking = userData != null ? gameDataManager.GetRankingBall(userData) : GameDataManager.RankingBall.Unranked;
				// Frame per ranking is Gold 1, Silver 3, Bronze 0, and 2 for unranked or levels
				// without user data; Reload reapplies the normal look so the new frame shows.
				int frameIndex = 2;
				if(ranking == GameDataManager.RankingBall.Gold) 
					frameIndex = 1;
				else if(ranking == GameDataManager.RankingBall.Silver) 
					frameIndex = 3;
				else if(ranking == GameDataManager.RankingBall.Bronze) 
					frameIndex = 0;
				ballButtons[i].NormalFrameIndex = ballButtons[i].HoverFrameIndex = ballButtons[i].FocusFrameIndex = frameIndex;
				ballButtons[i].Reload();
				// Unranked balls are grayed when beyond levelReached and bronze-tinted when
				// playable; ranked balls get a white tint.
				if(ranking == GameDataManager.RankingBall.Unranked) {
					ballButtons[i].bgSprite.tintColor = (levelReached < i) ? Utilities.GrayBallColor : Utilities.BronzeBallColor;
				} else {
					ballButtons[i].bgSprite.tintColor = Color.white;
				}
				if (ballButtons[i].TextSprite != null)
				ballButtons[i].TextSprite.alpha = (levelReached < i) ? 0 : 1;
				if(i==0) 
					iTween.ScaleTo(ballButtons[0].gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
				else
					iTween.ScaleTo(ballButtons[i].gameObject, iTween.Hash("x", 1, "y", 1, "delay", 0.05f*i, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
			}
		}
	}

	public void HideBalls()
	{
		HideBalls(-1);
	}

	/// <summary>
	/// A negative selectedBall collapses every ball at once; otherwise the chosen ball shrinks over
	/// one second and the others in 0.4 s, staggered by 0.05 s per index.
	/// </summary>
	public void HideBalls(int selectedBall)
	{
		for (int i = 0; i < ballButtons.Count; i++)
		{
			if (i == selectedBall) {
				iTween.ScaleTo (ballButtons [i].gameObject, iTween.Hash ("x", 0, "y", 0, "time", 1.0f, "easetype", iTween.EaseType.easeInBack));
			} else if (selectedBall >= 0) {
				iTween.ScaleTo (ballButtons [i].gameObject, iTween.Hash ("x", 0, "y", 0, "delay", 0.05f * i, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
			} else {
				ballButtons [i].gameObject.transform.localScale = Utilities.ZeroZeroOne;
			}
		}	
	}
	
	/// <summary>
	/// After the wait the transition happens only if the expected state still holds, so pressing
	/// back during the 0.7 s before LevelSelect drops the pending switch.
	/// </summary>
	private IEnumerator SwitchToState(State newState, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		if (newState == State.MagnifierStop && currentState == State.Start)
		{
			ChangeState(State.MagnifierStop);	
		}
		if (newState == State.LevelSelect && currentState == State.LevelSelectStart)
		{
			ChangeState(State.LevelSelect);	
		}
		
	}

	/// <summary>
	/// Chapter n's point index 2n as a fraction of the path: with 7 points, chapter 2 gives 4 / 6 ≈
	/// 0.667.
	/// </summary>
	float CalculatePointPercent (int level)
	{
		return (((float)level*2) / (pathLength-1));
	}
	



}
