/*
 * Drops balls on a timer and chooses each next ball at random. LevelController copies its settings
 * in and calls InitBallList, which splits the level's prefabs into regular and bonus pools. It
 * later calls StartMachine, which sets Running and picks the first ball. While running and not
 * stopped, LocalUpdate advances the drop timer and steps a moving machine between its borders.
 * When the timer reaches timeDropBall, it creates the chosen ball, reports it to the level and
 * picks the next one for the monitor to preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class PipeMachineScript : MonoBehaviour 
{
	[System.Serializable]
	public class BallScoreItem
	{
		public Ball.Type BallType;
		public int Score;
	}
	
	public GameObject ballExplosionAnimation;
	
	public float elapsedTimeDrop;
	private float elapsedTimeMachine;
	
	public  List<BallScoreItem> availableBalls;
	public List<Ball> ballsPrefabs;
	
	private List<Ball> availableBallsPrefabs;
	private List<Ball> availableBonusBallsPrefabs;
	
	private Ball nextBallPrefab;
	
	public bool isStop;
	
	enum State
	{
		Start,
		Running
	}
	
	private State currentState;
	
	#region Setter and Getter Variables
	public bool isStaticPipeMachine = true;
	public bool showAnimation = true;
	public float pipeMachineBorderLeft = -50f;
	public float pipeMachineBorderRight = 50f;
	
	public float stepTransform = 1f;
	public float timeDropBall = 1.6f;
	
	int direction = -1; //left
	public float timeSpeedMachine = 1f;
	
	/// <summary>
	/// Bonus balls still allowed to drop. Set to 0 when the level lists no bonus type, so the empty
	/// bonus pool is never indexed.
	/// </summary>
	public int bonusCount = 1;
	#endregion
	
	// Use this for initialization
	void Start () 
	{
	}
	
	public void InitBallList()
	{
		availableBallsPrefabs = new List<Ball>();
		availableBonusBallsPrefabs = new List<Ball>();
		
		bool gotBonus = false;
		
		foreach(BallScoreItem ballScoreItem in availableBalls)
		{
			Ball ball = ballsPrefabs.Find(delegate(Ball prefab){ return prefab.ballType == ballScoreItem.BallType; });
			// Each availableBalls entry needs a matching prefab. BubleGum, ExplodingBall and
			// BouncyBall join neither pool, so they are never picked here.
			if(ball.ballType != Ball.Type.BubleGum && ball.ballType != Ball.Type.ExplodingBall && ball.ballType != Ball.Type.BouncyBall)
			{
				if(ball.IsBonus())
				{
					gotBonus = true;
					availableBonusBallsPrefabs.Add(ball);
				}
				else
				{
					availableBallsPrefabs.Add(ball);
				}
			}
		}
		
		if(!gotBonus){
			bonusCount = 0;
		}
	}
	
	public void StartMachine(){		
		currentState = State.Running;
		RandomizeNextBall();
	}
	
	// Update is called once per frame
	public void LocalUpdate () 
	{
		if(currentState == State.Running)
		{
			if(!isStop)
			{
				elapsedTimeDrop += Time.deltaTime;
				
				if(!isStaticPipeMachine)
				{
					MoveMachine();
				}
				
				if(elapsedTimeDrop >= timeDropBall) 
				{
					CreateBall();
					RandomizeNextBall();
					elapsedTimeDrop = 0f;
				}
			}
		}
	}
	
	void CreateBall()
	{
		Ball ball = (Ball)Instantiate(nextBallPrefab);
		
		if(ballExplosionAnimation != null)
		{
			ballExplosionAnimation.transform.position = ball.transform.position;

			ball.explosionSprite = ballExplosionAnimation;
		}
		
		OTSprite ballOtSprite = ball.GetComponent<OTSprite>();
		ballOtSprite.position = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y + 7f, 0);
		
		GameController.Instance.LevelController.OnBallCreate(ball);
	}
	
	void RandomizeNextBall()
	{
		// && binds tighter than ||. A bonus is picked when one remains and either the roll lands
		// at 90 or more out of 0–100, about one time in ten, or 10 seconds or less are left.
		if(bonusCount > 0 && (int)Random.Range(0f, 100f) >= 90 || GameController.Instance.LevelController.levelTime <= 10 && bonusCount > 0)
		{
			bonusCount --;
			nextBallPrefab = availableBonusBallsPrefabs[Random.Range(0, availableBonusBallsPrefabs.Count)];
		}
		else
		{
			nextBallPrefab = availableBallsPrefabs[Random.Range(0, availableBallsPrefabs.Count)];
		}
		
		GameController.Instance.LevelController.OnNextBallChanged(nextBallPrefab);
	}
	
	#region Machine Transform
	
	void MoveMachine()
	{
		elapsedTimeMachine += Time.deltaTime;
		
		if(elapsedTimeMachine >= timeSpeedMachine) 
		{
			elapsedTimeMachine = 0f;
			// Moves stepTransform units every timeSpeedMachine seconds, starting left. From x 0
			// with borders ±50 and step 1, it reaches -50 after 50 steps and then turns right.
			transform.Translate(new Vector3(direction * stepTransform, 0, 0));
			BorderCheck();
		}
	}
	
	private void BorderCheck()
	{
		if(transform.position.x >= pipeMachineBorderRight)
		{
			direction = -1;
		}
		if(transform.position.x <= pipeMachineBorderLeft)
		{
			direction = 1;
		}
	}
	
	#endregion
}
