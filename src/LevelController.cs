/*
 * Runs one level. Awake registers with the shared game controller, finds the level data whose ID
 * equals levelId, creates the segments, slides in the pipe machine, counter and monitor, and
 * schedules the switch to Normal. GameUpdate is called from outside and dispatches on State:
 * Normal counts down timed levels, copies the score to the counter, updates the monitor, segments,
 * machine and character, then checks for the end; Ending waits timeEndingState seconds before
 * Summary. Ball and scoring callbacks from other scripts add to totalPointsMax and
 * totalPointsEarned. Every state change goes through ChangeState, which applies each transition's
 * side effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelController : MonoBehaviour, IController
{
	/// <summary>
	/// levelId must match an entry in LevelDataList, because Awake reads levelData.Music right
	/// after the lookup.
	/// </summary>
	public LevelData levelData { get; private set; }
	public string introMoviePath;
	public int gravity = -350;
	public int levelId = 1;
	public enum LevelType
	{
		InTime,
		InCountBall
	}
	
	public LevelType levelType;
	
	public float levelTime = 60.0f;
	public int countBalls = 10;
	public bool showAnimation = true;
	public bool isStaticPipeMachine = true;
	public float pipeMachineBourderLeft = -50f;
	public float pipeMachineBourderRight = 50f;
	public float stepTransform = 1f;
	public float timeSpeedMachine = 1f;
	public float timeDropBall = 1.6f;
	
	public PipeMachineScript pipeMachine;
	public CounterScripts counter;
	public MonitorScripts monitor;
	public FreddyScript freddy;
	public Segment segmentMain;
	public Segment segmentSecond;
	public PauseMenuLayer pauseMenuLayer;
	public UIButton pauseButton;
	public SummaryLayer summaryLayer;
	public TutorialWindowScript tutorialWindow;
	public OTTextSprite pointsLabelPrototype;
	
	public enum State
	{
		Start,
		Normal,
		Paused,
		Ending,
		Summary,
		Tutorial
	}
	
	/// <summary>
	/// Advances only in Ending and is never reset, so a second entry into Ending would go to
	/// Summary on its first frame.
	/// </summary>
	float timer;
	float timeEndingState = 1.0f;
	State currentState;
	public bool MissionComplete = true;
	Vector2 firstPosition;
	
	private int currentBalls;
	
	private List<Ball> ballList;
	
	public int totalPointsEarned;
	public int totalPointsMax;
	
	public List<GameObject> availablePipes;
	
	private void Awake()
	{
		GameController.Instance.ReportController(this);	
		
		if(GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogScreen("Level " + levelId);
		}		
		
		levelData = GameController.Instance.GameDataManager.LevelDataList.Find(delegate(LevelData level){return level.ID == levelId;});
		GameController.Instance.BlackScreenObject.FadeOutTo(0f, 1f);
		
		// Replaces the serialized prefab reference with the scene copy. segmentSecond is optional,
		// and every later use checks it for null.
		segmentMain = Instantiate(segmentMain) as Segment;
		if(segmentSecond != null)
		{
			segmentSecond = Instantiate(segmentSecond) as Segment;
		}
		
		SetPipeMachineParameters();
		SetCounterParameters();
		SetMonitorParameters();
		
		pauseButton.onClickButton += pauseButton_onClickButton;
		
		ballList = new List<Ball>();
		
		StartCoroutine(SwitchToState(State.Normal, 1.5f));
		
		if(tutorialWindow)
		{
			if(tutorialWindow.GetIsTrial())
			{
				Debug.Log("tutorialWindow TRUE");
				// This 1.7 s switch lands after the 1.5 s one, so the machine and monitor have
				// already started. Normal to Tutorial has no side effect in ChangeState, so the
				// only visible change is the window.
				StartCoroutine(SwitchToState(State.Tutorial, 1.7f));
			}
			else
			{
				Debug.Log("tutorialWindow FALSE");
			}
		}
		
		if(freddy != null)
		{
			freddy.OnBonusEaten += freddy_OnBonusEaten;
		}
		
		Utilities.ClearRealTime();
		
		GameController.Instance.MusicPlayer.Play(levelData.Music);
		
		Physics.gravity = new Vector3(0f, gravity, 0f);
		AvailablePipes();

	}
	
	private void AvailablePipes()
	{
		availablePipes = new List<GameObject> ();
		
		foreach(GameObject pipeObject in GameObject.FindGameObjectsWithTag("DestrBall"))
		{
			availablePipes.Add (pipeObject);
		}
	}
	
	private void freddy_OnBonusEaten(Ball.Type ballType)
	{
		if(ballType == Ball.Type.BonusClock)
		{
			AddLevelTime(20);
		}
		
		if(ballType == Ball.Type.BonusHeart)
		{
			freddy.ResetEatingBalls();
		}
		
		if(ballType == Ball.Type.BubleGum)
		{
			freddy.Chewing();
		}
	}
	
	private void pauseButton_onClickButton (GameObject sender)
	{
		if(currentState == State.Normal)
		{
			ChangeState(State.Paused);
		}
	}
	
	IEnumerator SwitchToState(State newState, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		// Once in Tutorial, a pending switch no longer changes state, though Show still runs for a
		// Tutorial request.
		if(currentState != State.Tutorial)
		{
			ChangeState(newState);
		}
	
		if(newState == State.Tutorial)
		{
			tutorialWindow.Show();
		}
	}
	
	// Update is called once per frame
	public void GameUpdate () 
	{
		HandleInput();
		
		if(currentState == State.Normal)
		{
			if(levelType == LevelType.InTime)
			{
				// Clamping to exactly 0 lets the levelTime == 0f test in CheckGameConditions
				// match.
				levelTime -= Time.deltaTime;
				if(levelTime < 0)
				{
					levelTime = 0f;
				}
			}
			
			counter.pointsCount = totalPointsEarned;	
			
			monitor.LocalUpdate(levelTime);
			SegmentsUpdate();
			
			// With no time left no new balls drop, and the level waits for the existing ones to
			// clear.
			if(levelTime > 0)
			{
				pipeMachine.LocalUpdate();
			}
			
			if(freddy != null)
			{
				freddy.LocalUpdate();
			}
			
			CheckGameConditions();
			
		}
		else if(currentState == State.Ending)
		{
			timer += Time.deltaTime;
			
			if(timer > timeEndingState)
			{
				ChangeState(State.Summary);
			}
			
		}
		else if(currentState == State.Summary)
		{
			summaryLayer.LocalUpdate();
		}
		else if(currentState == State.Tutorial)
		{
			tutorialWindow.LocalUpdate();
		}
		
	}
	
	private void SegmentsUpdate()
	{
		segmentMain.LocalUpdate();
		
		if(segmentSecond != null)
		{
			segmentSecond.LocalUpdate();
			
			// Hiding either segment hides the other, so the pair disappears together; the main one
			// is checked first.
			if(segmentMain.currentState == Segment.State.Hidden)
			{
				segmentSecond.Hide();
			}
			else if(segmentSecond.currentState == Segment.State.Hidden)
			{
				segmentMain.Hide();
			}
		}
	}
	
	public void OnApplicationPause(bool pauseState)
	{
		// Only a level in play goes to Paused, whether the app is paused or resumed; the summary,
		// the ending and the tutorial stay as they are.
		if(currentState == State.Normal)
		{
			ChangeState(State.Paused);
		}
	}
	
	public void OnNextBallChanged(Ball nextBall)
	{
		// Called with the prefab chosen for the next drop, so the preview copies that prefab's
		// sprite frame.
		monitor.ChangeFrameIndex(nextBall.GetComponent<OTSprite>().frameIndex);
	}
	
	public void OnBallCreate(Ball newBall)
	{
		ballList.Add(newBall);
		
		// Each created ball's type must appear in availableBalls. totalPointsMax becomes the sum
		// of the base scores of all balls created so far.
		PipeMachineScript.BallScoreItem ballItem = pipeMachine.availableBalls.Find(delegate(PipeMachineScript.BallScoreItem ballitem){ return ballitem.BallType == newBall.ballType; });
		totalPointsMax += ballItem.Score;
	}
	
	public void OnBallDestroy(Ball ballToDestroy)
	{
		ballList.Remove(ballToDestroy);
	}
	
	public void OnBonus(int bonusPoint, Ball ball, Vector3 position, float labelWaitTime, Color labelColor)
	{		
		totalPointsEarned += bonusPoint;

		// The shared prototype is set up right before each label is created from it.
		pointsLabelPrototype.text = bonusPoint.ToString();
		pointsLabelPrototype.position = position;
		pointsLabelPrototype.tintColor = labelColor;
		
		GameObject pointsLabelObject = OT.CreateObject(pointsLabelPrototype);
		pointsLabelObject.transform.localScale = new Vector3(0f, 0f, 1f);
		// The label starts at zero scale, grows to 0.8 over 0.5 s once labelWaitTime has passed,
		// then shrinks back over 0.5 s. With labelWaitTime 0.2 it grows from 0.2 to 0.7 s and
		// shrinks from 0.7 to 1.2 s.
		iTween.ScaleTo(pointsLabelObject, iTween.Hash("x", 0.8f, "y", 0.8f, "delay", labelWaitTime, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));	
		iTween.ScaleTo(pointsLabelObject, iTween.Hash("x", 0f, "y", 0f, "delay", 0.5f + labelWaitTime, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));	
	}
	
	public void OnPointsChange(Ball ball, PointsColliderScript pointsColliderScript, float labelWaitTime, Color labelColor)
	{
		int pointsToAdd = 0;
		
		PipeMachineScript.BallScoreItem ballItem = pipeMachine.availableBalls.Find(delegate(PipeMachineScript.BallScoreItem ballitem){ return ballitem.BallType == ball.ballType; });
		
		if(pointsColliderScript.acceptBalls.Contains(ball.ballType))
		{
			// The int cast truncates toward zero: a base score of 15 gives 22 with a modifier of
			// 1.5 and -7 with -0.5.
			pointsToAdd = (int)(ballItem.Score * pointsColliderScript.correctBallModificator);
		}
		else
		{
			pointsToAdd = (int)(ballItem.Score * pointsColliderScript.wrongBallModificator);
		}
			
		totalPointsEarned += pointsToAdd;
		

		pointsLabelPrototype.text = pointsToAdd.ToString();
		pointsLabelPrototype.position = pointsColliderScript.transform.position;
        pointsLabelPrototype.tintColor = labelColor;
		
		GameObject pointsLabelObject = OT.CreateObject(pointsLabelPrototype);
		pointsLabelObject.transform.localScale = new Vector3(0f, 0f, 1f);
		iTween.ScaleTo(pointsLabelObject, iTween.Hash("x", 0.8f, "y", 0.8f, "delay", labelWaitTime, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));	
		iTween.ScaleTo(pointsLabelObject, iTween.Hash("x", 0f, "y", 0f, "delay", 0.5f + labelWaitTime, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));	
	}
	
	void HandleInput()
	{
		if(currentState == State.Paused)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				ChangeState(State.Normal);
			}
		}
		else if(currentState == State.Normal)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				ChangeState(State.Paused);
				return;
			}
			
			// Press and release start and end drawing on both segments together.
			if(Input.GetMouseButtonDown(0))
			{
				segmentMain.StartDrawing();
				if(segmentSecond != null)
				{
					segmentSecond.StartDrawing();
				}
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				segmentMain.EndDrawing();
				if(segmentSecond != null)
				{
					segmentSecond.EndDrawing();
				}
			}
		}
	}
	
	void SetPipeMachineParameters()
	{
		pipeMachine.isStaticPipeMachine = isStaticPipeMachine;
		pipeMachine.showAnimation = showAnimation;
		pipeMachine.pipeMachineBorderLeft = pipeMachineBourderLeft;
		pipeMachine.pipeMachineBorderRight = pipeMachineBourderRight;

		pipeMachine.stepTransform = stepTransform;
		pipeMachine.timeDropBall = timeDropBall;
		pipeMachine.timeSpeedMachine = timeSpeedMachine;
		// Presetting 90% of the interval makes the first ball come early. With the default 1.6 s,
		// 1.44 s is already counted, so the first drop follows 0.16 s after the machine starts.
		pipeMachine.elapsedTimeDrop = pipeMachine.timeDropBall * 0.9f;
		
		if(showAnimation)
		{
			// The machine drops from y 822 to 703 over one second.
			pipeMachine.gameObject.transform.position = new Vector3(0f, 822f);
			iTween.MoveTo(pipeMachine.gameObject, iTween.Hash("x", 0, "y", 703f, "time", 1f, "easetype", iTween.EaseType.easeInOutBack));
		}
		
		pipeMachine.InitBallList();
	}
	
	void SetCounterParameters()
	{
		float xStart = -257f;
		// Starts above its resting place and slides from y 804 to 624 in one second, keeping x and
		// z.
		counter.gameObject.transform.position = new Vector3(xStart, 804f, counter.gameObject.transform.position.z);
		iTween.MoveTo(counter.gameObject, iTween.Hash("x", xStart, "y", 624f, "time", 1f, "easetype", iTween.EaseType.easeInOutBack));
	}
	
	void SetMonitorParameters()
	{
		float xStart = 196f;
		// Slides from y 1014 to 775 the same way. The level type is copied so the monitor knows
		// whether to show time or ball count.
		monitor.gameObject.transform.position = new Vector3(xStart, 1014f, monitor.gameObject.transform.position.z);
		monitor.levelType = levelType;
		iTween.MoveTo(monitor.gameObject, iTween.Hash("x", xStart, "y", 775f, "time", 1f, "easetype", iTween.EaseType.easeInOutBack));
	}
	
	void CheckGameConditions()
	{
		if(levelType == LevelType.InTime)
		{
			// A timed level ends only when time is 0, ballList is empty and no object tagged
			// "ball" remains. InCountBall levels are not checked here.
			if(levelTime == 0f && ballList.Count == 0 && GameObject.FindGameObjectsWithTag("ball").Length <= 0)
			{
				ChangeState(State.Ending);
			}
			
			if(freddy != null)
			{
				// A dead character goes straight to Summary without the Ending delay. This check
				// runs after the first one, so it wins when both hold in the same frame.
				if(!freddy.alive)
				{
					ChangeState(State.Summary);
				}
			}
		}
	}
	
	void AddLevelTime (int time) {
		levelTime += time;
		monitor.PunchScaleCounter(0.4f);
	}
	
	public void ChangeState(State newState)
	{
		OTDebug.Message("ChangeState ## current:" + currentState + "; new: " + newState);
		
		// Side effects depend on the pair of old and new state. Pairs not listed here, such as
		// Normal to Ending, only update currentState.
		if(currentState == State.Start && newState == State.Normal)
		{
			pipeMachine.StartMachine();
			monitor.StartMonitor();
		}
		else if(currentState == State.Normal && newState == State.Paused)
		{
			// A timescale of 0 stops deltaTime-driven updates, which is why the pause menu tweens
			// ignore timescale.
			Time.timeScale = 0f;
			
			GameController.Instance.BlackScreenObject.FadeInTo(0.8f, null, 5f);
			pauseMenuLayer.Show();
		}
		else if(currentState == State.Paused && newState == State.Tutorial)
		{
			Time.timeScale = 0f;
			
			GameController.Instance.BlackScreenObject.FadeInTo(0.8f, null, 5f);
			pauseMenuLayer.Show();
		}
		else if(currentState == State.Paused && newState == State.Normal)
		{
			Time.timeScale = 1f;
			
			GameController.Instance.BlackScreenObject.FadeOutTo(0f, null, 5f);
			pauseMenuLayer.Hide();
		}
		else if(newState == State.Summary)
		{
			// Summary freezes time from any state, while GameUpdate keeps calling
			// summaryLayer.LocalUpdate.
			Time.timeScale = 0f;
			GameController.Instance.BlackScreenObject.FadeInTo(0.5f, null, 1f, -240);
			summaryLayer.Show();
		}
		
		currentState = newState;
		
	}
	
}
