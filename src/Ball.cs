/*
 * Controls one ball in the playfield. It counts collisions, plays a bump sound scaled by impact
 * speed, removes itself when it hits the bottom border, and explodes after stalling. Both removal
 * paths go through DestroyBall, which reports to the level controller before destroying the
 * object.
 */
using UnityEngine;

public class Ball : MonoBehaviour 
{
	public bool isAnimationBall;

	public enum Type
	{
		Orange=0,
		Red=1,
		Green=2,
		Violet=3,
		Blue=4,
		Yellow=5,
		BonusClock=101,
		BonusHeart=102,
        BonusDoubleSegment = 103,
        BubleGum = 104,
        ExplodingBall = 105,
        BouncyBall = 106
        
	}
	
	public Type ballType;
	
	public float dynamicFriction = 0.7f;
	public float staticFriction = 0.7f;
	public PhysicMaterialCombine frictionCombine;
	
	public float bounciness = 0.8f;
	public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Multiply;

	private float timeDestroy = 2f;

	private AudioSource audioSource;
	public bool eated;
	public GameObject explosionSprite;
	private Animator explosionAnimation;
	private bool explosion;
	
	private float elapsedTimeDestroy=0;

	private float ballMagnitude;

	public float bouncinessCount;
	
	void Start()
	{
		audioSource = GetComponent<AudioSource>();
	}
	
	void Update()
	{
		ballMagnitude = gameObject.transform.rigidbody.velocity.magnitude;
		// A ball counts as stalled when it moves at 60 or slower at y 700 or below and is neither
		// eaten nor an animation ball. Two seconds of continuous stall make it explode, and any
		// movement resets the timer.
		if(gameObject.transform.rigidbody.velocity.magnitude <=60 && gameObject.transform.position.y <=700 && !eated && !isAnimationBall)
		{
			elapsedTimeDestroy +=Time.deltaTime;
			if(elapsedTimeDestroy >=timeDestroy)
			{
				elapsedTimeDestroy=0;
				InstantiateExplosion();
				DestroyBall();
			}
		}
		else
		{
			elapsedTimeDestroy=0;
		}
	}

	public bool IsBonus() 
	{
		// Colour types use 0 to 5 and bonus types start at 101, so any value above 100 is a bonus.
		return (int)ballType >100;
		
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		bouncinessCount++;
		
		if (collision.gameObject.tag.Equals("BorderBottom"))
		{
			DestroyBall();
		}
		else if (collision.gameObject.tag.Equals("Border") || collision.gameObject.tag.Equals("ball"))
		{
			if(GameController.Instance.UserDataManager.SoundEffects)
			{
				float velocityMagnitude = gameObject.rigidbody.velocity.magnitude;
				if(audioSource != null && velocityMagnitude > 80)
				{
					// Volume grows with speed: an impact at 250 gives 0.5. Impacts at 80 or below
					// play no sound, and speeds above 500 give a value over 1.
					audioSource.volume = Mathf.Abs(velocityMagnitude / 500f);
					audioSource.Play();
				}
			}
		}
	}

	public void DestroyBall()
	{
		GameController.Instance.LevelController.OnBallDestroy(this);
		Destroy(gameObject);
	}

	public void InstantiateExplosion()
	{
		Instantiate(explosionSprite, gameObject.transform.position + new Vector3(0, 0, -50), Quaternion.Euler(Vector3.zero));
	}

}// Class ends here
